// Stand-in for UnityEngine (the engine): GameObject, Component, Behaviour — hierarchy, tags, activation,
// components (Add/Get, in children and parents), Find among active objects, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		Transform transformValue;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transformValue = (Transform)Attach(typeof(Transform));
			EngineLoop.objects.Add(this);
			foreach (Type type in components) AddComponent(type);
		}

		/// <summary>
		/// Any string is accepted as a tag, and CompareTag and the tag searches only compare
		/// strings; Unity reports an error for a tag that is not defined in its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored; Unity accepts only layers 0 to 31 and reports an error otherwise.
		/// </summary>
		public int layer { get; set; }
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return transformValue; } }
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = transformValue; t != null; t = t.parent) {
					if (!t.gameObject.activeSelfValue) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool before = activeInHierarchy;
			activeSelfValue = value;
			if (before != activeInHierarchy) EngineLoop.ActiveChanged(this, !before);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		internal Component Attach(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = this;
			components.Add(c);
			if (c is MonoBehaviour m && !isAsset) EngineLoop.behaviours.Add(m);
			return c;
		}

		// RectTransform replaces the plain Transform, as in Unity.
		internal Transform ReplaceTransform(Type type)
		{
			Transform old = transformValue;
			if (old.GetType() == type) return old;
			var t = (Transform)Activator.CreateInstance(type, true);
			t.gameObjectValue = this;
			t.TakeOver(old);
			components[components.IndexOf(old)] = t;
			old.destroyed = true;
			return transformValue = t;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
			// DisallowMultipleComponent is not checked, so a second copy of such a component is
			// attached; Unity refuses it and logs an error.
			Component c = Attach(type);
			if (c is MonoBehaviour m) EngineLoop.Activate(m);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && Alive(c)); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && Alive(c)).ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			Collect(type, includeInactive, found);
			return found.ToArray();
		}

		void Collect(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(GetComponents(type));
			foreach (Transform child in transformValue.children) child.gameObject.Collect(type, includeInactive, found);
		}

		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
		public Component GetComponentInParent(Type type) { return GetComponentsInParent(type).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			for (Transform t = transformValue; t != null; t = t.parent) {
				if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents(type));
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			// Messages go to every live behaviour whether or not the object is active; Unity sends
			// no messages to inactive objects.
			foreach (MonoBehaviour m in GetComponents<MonoBehaviour>()) {
				received |= value == null ? EngineLoop.Send(m, methodName) : EngineLoop.Send(m, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal static IEnumerable<GameObject> Live { get { return EngineLoop.objects.ToArray().Where(go => Alive(go) && go.activeInHierarchy); } }

		// A name may be a path ("Parent/Child"); only active objects are found.
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			return Live.FirstOrDefault(go => {
				Transform t = go.transform;
				for (int i = parts.Length - 1; i >= 0; i--, t = t.parent) {
					if (t == null || t.name != parts[i]) return false;
				}
				return !name.StartsWith("/") || t == null;
			});
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return Live.FirstOrDefault(go => go.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Live.Where(go => go.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue?.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public bool CompareTag(string tag) { return gameObject.tag == tag; }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObject.GetComponentsInParent<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled {
			get { return enabledValue; }
			set {
				if (enabledValue == value) return;
				enabledValue = value;
				if (this is MonoBehaviour m && m.awoken && gameObject.activeInHierarchy) {
					if (value) EngineLoop.Enable(m); else EngineLoop.Disable(m);
				}
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
	}
}
