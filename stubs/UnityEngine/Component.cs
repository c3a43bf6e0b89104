// Stand-in for the game engine's Component and Behaviour.
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		GameObject m_game_object;
		internal bool m_awoken, m_started;
		internal void attach(GameObject go) { m_game_object = go; }

		internal override void destroy_now() {
			if (m_destroyed) { return; }
			// Destroying a Transform here destroys its whole GameObject, while Unity refuses to
			// destroy a Transform and logs an error.
			if (this is Transform) { m_game_object.destroy_now(); return; }
			if (m_game_object.activeInHierarchy && this is Behaviour b && b.enabled) { Engine.call(this, "OnDisable", null); }
			if (m_awoken) { Engine.call(this, "OnDestroy", null); }
			m_destroyed = true;
			m_game_object.m_components.Remove(this);
		}

		public GameObject gameObject { get { return m_game_object; } }
		public Transform transform { get { return m_game_object.transform; } }
		public override string name { get { return m_game_object.name; } set { m_game_object.name = value; } }
		public string tag { get { return m_game_object.tag; } set { m_game_object.tag = value; } }
		/// <summary>
		/// Any string is compared here; Unity logs an error when the tag is not defined in its tag
		/// list.
		/// </summary>
		public bool CompareTag(string t) { return m_game_object.tag == t; }

		public Component GetComponent(System.Type type) { return m_game_object.GetComponent(type); }
		public T GetComponent<T>() { return m_game_object.GetComponent<T>(); }
		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (var c in m_game_object.m_components) { if (!c.m_destroyed && c is T t) { list.Add(t); } }
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool include_inactive = false) {
			var all = GetComponentsInChildren<T>(include_inactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool include_inactive = false) {
			var list = new List<T>();
			collect(transform, include_inactive, list);
			return list.ToArray();
		}

		static void collect<T>(Transform t, bool include_inactive, List<T> list) {
			if (!include_inactive && !t.gameObject.activeInHierarchy) { return; }
			foreach (var c in t.gameObject.m_components) { if (!c.m_destroyed && c is T found) { list.Add(found); } }
			foreach (var child in t.m_children.ToArray()) { collect(child, include_inactive, list); }
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) { continue; }
				var c = t.GetComponent<T>();
				if (c != null) { return c; }
			}
			return default(T);
		}

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_game_object.SendMessage(method, value, options); }
		public void BroadcastMessage(string method, SendMessageOptions options) { m_game_object.BroadcastMessage(method, null, options); }
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_game_object.BroadcastMessage(method, value, options); }
	}

	public class Behaviour : Component {
		bool m_enabled = true;
		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled == value) { return; }
				m_enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && gameObject.m_awake) {
					Engine.call(this, value ? "OnEnable" : "OnDisable", null);
				}
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
	}
}
