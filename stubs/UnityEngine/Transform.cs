// Stand-in for the game engine's Transform: hierarchy, local and world position, rotation, scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> m_children = new List<Transform>();
		Transform m_parent;
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
		/// <summary>
		/// A transform with no parent always reports index 0 in this stub, unlike Unity, which
		/// gives its place among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }
		public void SetSiblingIndex(int index) {
			// Reordering a transform that has no parent does nothing here, unlike Unity, which
			// moves it among the scene's root objects.
			if (m_parent == null) { return; }
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(Mathf.Clamp(index, 0, m_parent.m_children.Count), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public bool IsChildOf(Transform other) {
			for (Transform t = this; t != null; t = t.m_parent) { if (t == other) { return true; } }
			return false;
		}

		public void SetParent(Transform new_parent) { SetParent(new_parent, true); }
		public void SetParent(Transform new_parent, bool world_position_stays) {
			if (new_parent == m_parent) { return; }
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool was_active = gameObject.activeInHierarchy;
			if (m_parent != null) { m_parent.m_children.Remove(this); }
			m_parent = new_parent;
			if (m_parent != null) { m_parent.m_children.Add(this); }
			if (world_position_stays) {
				position = pos; rotation = rot;
				Vector3 ps = m_parent == null ? Vector3.one : m_parent.lossyScale;
				localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
			}
			if (was_active != gameObject.activeInHierarchy) { Engine.on_active_changed(gameObject, !was_active); }
		}

		static float div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 lossyScale {
			get {
				Vector3 s = localScale;
				for (Transform p = m_parent; p != null; p = p.m_parent) { s = Vector3.Scale(s, p.localScale); }
				return s;
			}
		}

		public Vector3 position {
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return rotation * Vector3.Scale(lossyScale, p) + position; }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(div(local.x, s.x), div(local.y, s.y), div(local.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		/// <summary>
		/// The step is added in the parent's space, so a scaled parent scales the distance moved;
		/// Unity moves the transform exactly delta world units along its own axes.
		/// </summary>
		public void Translate(Vector3 delta) { localPosition += localRotation * delta; }
		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		/// <summary>
		/// The turn is the shortest one from forward to the target, so roll is left to chance,
		/// unlike Unity, which also keeps the local up axis toward world up.
		/// </summary>
		public void LookAt(Vector3 target) { rotation = Quaternion.FromToRotation(Vector3.forward, target - position); }

		public Transform Find(string path) {
			Transform t = this;
			foreach (var part in path.Split('/')) {
				Transform found = null;
				foreach (var child in t.m_children) { if (child.name == part) { found = child; break; } }
				if (found == null) { return null; }
				t = found;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public void DetachChildren() { foreach (var c in m_children.ToArray()) { c.SetParent(null); } }
	}
}
