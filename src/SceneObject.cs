using UnityEngine;

/// <summary>
/// Holds a reference to a scene object in an inspector field; it has no behaviour of its own.
/// </summary>
public class SceneObject : MonoBehaviour {
	public GameObject sceneObject;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
