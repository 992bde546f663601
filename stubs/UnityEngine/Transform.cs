// Part of the Unity engine stand-in: Transform (the object tree, local and world position, rotation, scale, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		private Vector3 localPositionValue = Vector3.zero;
		private Quaternion localRotationValue = Quaternion.identity;
		private Vector3 localScaleValue = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentRef == null ? localPositionValue : parentRef.TransformPoint(localPositionValue); }
			set { localPositionValue = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentRef == null ? localRotationValue : parentRef.rotation * localRotationValue; }
			set { localRotationValue = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentRef == null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t.parentRef)
				p = t.localRotationValue * Vector3.Scale(t.localScaleValue, p) + t.localPositionValue;
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentRef != null) p = parentRef.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
			return new Vector3(Div(p.x, localScaleValue.x), Div(p.y, localScaleValue.y), Div(p.z, localScaleValue.z));
		}
		private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : TransformDirection(translation); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotationValue = localRotationValue * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// A root always reports 0 here; Unity gives its index among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return parentRef == null ? 0 : parentRef.children.IndexOf(this); }
		public void SetSiblingIndex(int index) { if (parentRef == null) return; parentRef.children.Remove(this); parentRef.children.Insert(Mathf.Clamp(index, 0, parentRef.children.Count), this); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentRef) if (t == p) return true; return false; }
		public void DetachChildren() { foreach (Transform c in children.ToList()) c.SetParent(null); }

		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// No check stops p from being this transform or one of its descendants, which would make a
		/// cycle in the tree; Unity refuses such a parent.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentRef) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentRef != null) parentRef.children.Remove(this);
			parentRef = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScaleValue = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive && !gameObject.isAsset) EngineLoop.ActivationChanged(gameObject, isActive);
		}

		// Finds a child by name or by a path of names ("a/b/c"). Under a placeholder a missing path gives blank placeholder children.
		public Transform Find(string n)
		{
			if (string.IsNullOrEmpty(n)) return null;
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part && !c.gameObject.destroyed) { next = c; break; }
				if (next == null)
				{
					if (!t.gameObject.isPlaceholder) return null;
					next = EngineLoop.PlaceholderChild(t, part);
				}
				t = next;
			}
			return t;
		}
		[Obsolete] public Transform FindChild(string n) { return Find(n); }

		/// <summary>
		/// Enumerates a copy of the child list, so reparenting children during the loop does not
		/// disturb it.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) yield break;
			yield return gameObject;
			foreach (Transform c in children.ToList())
			{
				if (!includeInactive && !c.gameObject.activeSelf) continue;
				foreach (GameObject go in c.SelfAndDescendants(includeInactive)) yield return go;
			}
		}
	}
}
