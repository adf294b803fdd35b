// The engine's part that scene and prefab files would play: builds a scene's objects with their inspector
// references set. A field of a component or GameObject type that the host leaves empty gets a fresh child
// object named after the field, as a scene would have it wired.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class SceneKit
{
	const int Depth = 3;

	public static T Add<T>(string name = null, Transform parent = null) where T : Component
	{
		return (T)Add(typeof(T), name ?? typeof(T).Name, parent, Depth);
	}

	static Component Add(Type type, string name, Transform parent, int depth)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		Component component = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
		Wire(component, depth);
		return component;
	}

	// Fills the empty object references of a component (public or [SerializeField]) with new children.
	public static void Wire(Component component, int depth = Depth)
	{
		if (depth <= 0) return;
		for (Type t = component.GetType(); t != null && !(t.Namespace ?? "").StartsWith("UnityEngine"); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (f.GetValue(component) is UnityEngine.Object current && current) continue;
				if (f.FieldType == typeof(GameObject)) {
					GameObject child = new GameObject(f.Name, typeof(RectTransform), typeof(UnityEngine.UI.Image));
					child.transform.SetParent(component.transform, false);
					f.SetValue(component, child);
				} else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) {
					f.SetValue(component, Add(f.FieldType, f.Name, component.transform, depth - 1));
				}
			}
		}
	}
}
