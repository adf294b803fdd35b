using UnityEngine;

// One shared object of type T: the one already in the scene, else one made on first use on a new
// GameObject that is kept across scene loads.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
			}
			if (_instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				// AddComponent sends Awake, which sets _instance already.
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}

	public Singleton() {
	}

	// A subclass that declares its own Awake hides this one and calls Initialize itself when it is ready
	// (NotificationCenter does so after login).
	protected virtual void Awake() {
		if (_instance == null) {
			_instance = this as T;
		}
		Initialize();
	}

	protected virtual void Initialize() {
	}
}
