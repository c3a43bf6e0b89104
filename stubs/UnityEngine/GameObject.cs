// Stand-in for the game engine's GameObject: components, active flags, tags, layers, lookups.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active_self = true;
		internal bool m_persistent;
		internal bool m_awake;
		/// <summary>
		/// Any string is kept here, while Unity throws when a tag that is not defined is assigned.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, false) {
			foreach (var t in components) { add_component_raw(t); }
			Engine.awaken(this);
		}

		internal GameObject(string name, bool awaken) {
			this.name = name;
			transform = new Transform();
			transform.attach(this);
			m_components.Add(transform);
			Engine.register(this);
			if (awaken) { Engine.awaken(this); }
		}

		public bool activeSelf { get { return m_active_self; } }
		public bool activeInHierarchy {
			get { return !m_destroyed && m_active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value) {
			if (m_active_self == value) { return; }
			bool was = activeInHierarchy;
			m_active_self = value;
			if (was != activeInHierarchy) { Engine.on_active_changed(this, !was); }
		}

		/// <summary>Adds the component without waking it; with add_required, also the components its [RequireComponent] names.</summary>
		internal Component add_component_raw(Type type, bool add_required = true) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.attach(this);
			m_components.Add(c);
			Engine.prepare_serialized(c);
			foreach (RequireComponent req in add_required ? type.GetCustomAttributes(typeof(RequireComponent), true) : new object[0]) {
				foreach (var t in new[] { req.m_Type0, req.m_Type1 }) {
					if (t != null && GetComponent(t) == null) { add_component_raw(t); }
				}
			}
			return c;
		}

		public Component AddComponent(Type type) {
			var c = add_component_raw(type);
			if (m_awake) { Engine.awaken_component(c); }
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (var c in m_components) { if (!c.m_destroyed && type.IsInstanceOfType(c)) { return c; } }
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return transform.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool include_inactive = false) { return transform.GetComponentInChildren<T>(include_inactive); }
		public T[] GetComponentsInChildren<T>(bool include_inactive = false) { return transform.GetComponentsInChildren<T>(include_inactive); }
		public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

		/// <summary>
		/// The options argument is ignored here: unlike Unity with RequireReceiver, a message that
		/// nothing receives logs no error.
		/// </summary>
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			foreach (var c in m_components.ToArray()) { Engine.call(c, method, value); }
		}
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			foreach (var c in GetComponentsInChildren<Component>(true)) { Engine.call(c, method, value); }
		}
		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }

		public static GameObject Find(string name) {
			// Only an exact name matches here; Unity also accepts a path with '/' down the
			// hierarchy.
			foreach (var go in Engine.all_objects()) { if (go.name == name && go.activeInHierarchy) { return go; } }
			return null;
		}

		internal override void destroy_now() {
			if (m_destroyed) { return; }
			foreach (Transform child in transform) { child.gameObject.destroy_now(); }
			bool was_active = activeInHierarchy;
			foreach (var c in m_components.ToArray()) {
				if (was_active && c is Behaviour b && b.enabled) { Engine.call(c, "OnDisable", null); }
				if (m_awake) { Engine.call(c, "OnDestroy", null); }
				c.m_destroyed = true;
			}
			if (transform.parent != null) { transform.parent.m_children.Remove(transform); }
			m_destroyed = true;
			Engine.unregister(this);
		}
	}
}
