// Stand-in for UnityEngine (the engine): Object — names, Destroy (an object reads as null once destroyed, as in
// Unity), DontDestroyOnLoad, Instantiate (clones a hierarchy and its components' serialized fields, references
// inside the clone pointing into the clone), FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public string name {
			get { Component c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : objectName; }
			set { Component c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
		}

		public int GetInstanceID() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !Alive(a), bNull = !Alive(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static void Destroy(Object obj, float t = 0f) { EngineLoop.DestroyLater(obj, t); }

		public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		// Active objects only, as in Unity.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineLoop.objects.ToArray()) {
				if (!Alive(go) || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c) && Alive(c)) found.Add(c);
				}
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, false, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, false, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		/// <summary>
		/// MemberwiseClone also copies the readonly id and shares every reference-type field. A
		/// plain Object cloned through Instantiate therefore has the original's GetInstanceID and
		/// the same lists. Unity gives each instance its own ID and copies its serialized data.
		/// </summary>
		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	static class Cloner
	{
		static readonly object Keep = new object();

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, map);
			foreach (var pair in map) {
				if (pair.Key is Component c) CopyComponent(c, (Component)pair.Value, map);
			}
			root.name = source.name + "(Clone)";
			if (parent != null) root.transform.SetParent(parent, worldStays);
			if (position != null) {
				root.transform.position = position.Value;
				root.transform.rotation = rotation.Value;
			}
			EngineLoop.ActivateTree(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, Object> map)
		{
			var go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfValue = source.activeSelf;
			map[source] = go;
			foreach (Component c in source.components) {
				map[c] = c is Transform ? go.ReplaceTransform(c.GetType()) : go.Attach(c.GetType());
			}
			foreach (Transform child in source.transform.children) {
				CopyTree(child.gameObject, map).transform.AttachTo(go.transform);
			}
			return go;
		}

		static void CopyComponent(Component from, Component to, Dictionary<object, Object> map)
		{
			if (from is Transform t) {
				((Transform)to).CopyFrom(t);
				return;
			}
			if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabled;
			for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType) {
				bool standIn = type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
				CopyFields(type, from, to, map, standIn);
			}
		}

		// Unity copies serialized fields: public or [SerializeField] ones (here also the stand-ins' own state);
		// other fields keep what the constructor gave them. ([Serializable] classes are not deep-copied: src has none.)
		static void CopyFields(Type type, object from, object to, Dictionary<object, Object> map, bool all)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
				// Fields whose names begin with '<' are copied even when private. These are
				// auto-property backing fields, which Unity does not serialize unless they are
				// marked with [field: SerializeField].
				if (!all && !f.IsPublic && !f.IsDefined(typeof(SerializeField)) && !f.Name.StartsWith("<")) continue;
				object value = CopyValue(f.GetValue(from), map);
				if (value != Keep) f.SetValue(to, value);
			}
		}

		static object CopyValue(object value, Dictionary<object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type type = value.GetType();
			if (value is Array array) {
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					object item = CopyValue(array.GetValue(i), map);
					if (item == Keep) return Keep;
					copy.SetValue(item, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object element in (IList)value) {
					object item = CopyValue(element, map);
					if (item == Keep) return Keep;
					copy.Add(item);
				}
				return copy;
			}
			return Keep;
		}
	}
}
