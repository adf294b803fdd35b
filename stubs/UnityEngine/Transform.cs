// Stand-in for UnityEngine (the engine): Transform (parent/children, local and world position, rotation, scale)
// and RectTransform (anchors, pivot, sizeDelta, anchoredPosition, offsets, rect; a parent that is no
// RectTransform counts as the screen).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		protected Transform() { }

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }

		public Vector3 position {
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		/// <summary>
		/// This multiplies scales axis by axis and ignores rotation. Unity derives lossyScale from
		/// the world matrix, so the two differ under a rotated parent with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return parentValue == null ? localScaleValue : Scale(parentValue.lossyScale, localScaleValue); } }
		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }
		public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }
		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPositionValue + localRotationValue * Scale(localScaleValue, point);
			return parentValue == null ? p : parentValue.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentValue == null ? point : parentValue.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(localRotationValue) * (p - localPositionValue), localScaleValue);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position = position + (relativeTo == Space.Self ? rotation * translation : translation);
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
			if (relativeTo == Space.Self) localRotationValue = localRotationValue * q;
			else rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }

		public Transform root { get { return parentValue == null ? this : parentValue.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Any root returns 0 here. Unity gives a root its index among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }
		public bool IsChildOf(Transform other) { return this == other || (parentValue != null && parentValue.IsChildOf(other)); }
		/// <summary>
		/// This enumerates a copy of the child list, so reparenting or destroying children inside a
		/// foreach skips none of them. Unity's enumerator reads the children by index as it goes,
		/// so there it can skip some.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentValue || (newParent != null && newParent.IsChildOf(this))) return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			AttachTo(newParent);
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				localScaleValue = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
			}
			if (wasActive != gameObject.activeInHierarchy && gameObject.activeSelf) EngineLoop.ActiveChanged(gameObject, !wasActive);
		}

		internal void AttachTo(Transform newParent)
		{
			parentValue?.children.Remove(this);
			parentValue = newParent;
			newParent?.children.Add(this);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetSiblingIndex(int index)
		{
			// A root stays where it is here. In Unity, changing a root's sibling index reorders
			// the scene's root objects.
			if (parentValue == null) return;
			List<Transform> siblings = parentValue.children;
			siblings.Remove(this);
			siblings.Insert(System.Math.Max(0, System.Math.Min(index, siblings.Count)), this);
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray()) child.SetParent(null);
		}

		// Finds a child (inactive ones too) by name or by a path of names.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		internal virtual void CopyFrom(Transform other)
		{
			localPositionValue = other.localPositionValue;
			localRotationValue = other.localRotationValue;
			localScaleValue = other.localScaleValue;
		}

		internal void TakeOver(Transform old)
		{
			CopyFrom(old);
			parentValue = old.parentValue;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform child in children) child.parentValue = this;
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		internal static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}

	public class RectTransform : Transform
	{
		Vector2 anchorMinValue = new Vector2(0.5f, 0.5f), anchorMaxValue = new Vector2(0.5f, 0.5f);
		Vector2 pivotValue = new Vector2(0.5f, 0.5f), sizeDeltaValue = new Vector2(100, 100);

		public Vector2 anchorMin { get { return anchorMinValue; } set { anchorMinValue = value; } }
		public Vector2 anchorMax { get { return anchorMaxValue; } set { anchorMaxValue = value; } }
		public Vector2 pivot { get { return pivotValue; } set { pivotValue = value; } }
		public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }

		Rect parentRect {
			get {
				if (parent is RectTransform p) return p.rect;
				return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
			}
		}

		// Where the anchors put the pivot, in the parent's local space.
		Vector2 anchorReference {
			get {
				Rect p = parentRect;
				return new Vector2(p.x + p.width * Lerp(anchorMinValue.x, anchorMaxValue.x, pivotValue.x),
					p.y + p.height * Lerp(anchorMinValue.y, anchorMaxValue.y, pivotValue.y));
			}
		}

		public Rect rect {
			get {
				Rect p = parentRect;
				float w = p.width * (anchorMaxValue.x - anchorMinValue.x) + sizeDeltaValue.x;
				float h = p.height * (anchorMaxValue.y - anchorMinValue.y) + sizeDeltaValue.y;
				return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
			}
		}

		public Vector2 anchoredPosition {
			get { Vector2 a = anchorReference; return new Vector2(localPosition.x - a.x, localPosition.y - a.y); }
			set { Vector2 a = anchorReference; localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
		}

		public Vector2 offsetMin {
			get { Vector2 a = anchoredPosition; return new Vector2(a.x - sizeDeltaValue.x * pivotValue.x, a.y - sizeDeltaValue.y * pivotValue.y); }
			set {
				Vector2 old = offsetMin, a = anchoredPosition;
				float dx = value.x - old.x, dy = value.y - old.y;
				sizeDeltaValue = new Vector2(sizeDeltaValue.x - dx, sizeDeltaValue.y - dy);
				anchoredPosition = new Vector2(a.x + dx * (1 - pivotValue.x), a.y + dy * (1 - pivotValue.y));
			}
		}

		public Vector2 offsetMax {
			get { Vector2 a = anchoredPosition; return new Vector2(a.x + sizeDeltaValue.x * (1 - pivotValue.x), a.y + sizeDeltaValue.y * (1 - pivotValue.y)); }
			set {
				Vector2 old = offsetMax, a = anchoredPosition;
				float dx = value.x - old.x, dy = value.y - old.y;
				sizeDeltaValue = new Vector2(sizeDeltaValue.x + dx, sizeDeltaValue.y + dy);
				anchoredPosition = new Vector2(a.x + dx * pivotValue.x, a.y + dy * pivotValue.y);
			}
		}

		static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

		internal override void CopyFrom(Transform other)
		{
			base.CopyFrom(other);
			if (other is RectTransform r) {
				anchorMinValue = r.anchorMinValue;
				anchorMaxValue = r.anchorMaxValue;
				pivotValue = r.pivotValue;
				sizeDeltaValue = r.sizeDeltaValue;
			}
		}
	}
}
