// Stand-in for the game engine's UnityEngine.Object: names, destruction (a destroyed object
// compares equal to null), Instantiate (copies a hierarchy and remaps references inside it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int s_next_id = 1;
		readonly int m_id = s_next_id++;
		internal bool m_destroyed;
		string m_name = string.Empty;

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public int GetInstanceID() { return m_id; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_destroyed); }
		/// <summary>
		/// The type is shown by its short name without namespace, unlike Unity, which gives the
		/// full name, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (!alive(a) || !alive(b)) { return !alive(a) && !alive(b); }
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return alive(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (!alive(obj)) { return; }
			Engine.schedule_destroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) { if (alive(obj)) { obj.destroy_now(); } }
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) { go.transform.root.gameObject.m_persistent = true; }
		}

		internal virtual void destroy_now() { m_destroyed = true; }

		public static T FindObjectOfType<T>() where T : Object {
			foreach (var c in Engine.all_components()) { if (c is T t && c.gameObject.activeInHierarchy) { return t; } }
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			var list = new List<T>();
			foreach (var c in Engine.all_components()) { if (c is T t && c.gameObject.activeInHierarchy) { list.Add(t); } }
			return list.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)instantiate(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)instantiate(original, parent, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)instantiate(original, null, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return instantiate(original, null, position, rotation); }

		static Object instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation) {
			if (!alive(original)) { throw new ArgumentException("The Object you want to instantiate is null."); }
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				var copy = (Object)Activator.CreateInstance(original.GetType());
				copy_serialized(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = clone_hierarchy(source, map);
			foreach (var pair in map) {
				if (pair.Key is Component c && !(c is Transform)) { copy_serialized(c, pair.Value, map); }
			}
			clone.name = source.name + "(Clone)";
			if (parent != null) { clone.transform.SetParent(parent, false); }
			if (position.HasValue) { clone.transform.position = position.Value; }
			if (rotation.HasValue) { clone.transform.rotation = rotation.Value; }
			Engine.awaken(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject clone_hierarchy(GameObject source, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_active_self = source.m_active_self;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (var c in source.m_components) {
				if (c is Transform) { continue; }
				map[c] = go.add_component_raw(c.GetType(), false); // the copy gets the source's own required components
			}
			foreach (Transform child in source.transform) {
				GameObject child_clone = clone_hierarchy(child.gameObject, map);
				child_clone.transform.SetParent(go.transform, false);
			}
			return go;
		}

		internal static bool is_serialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) { return false; }
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) { return false; }
			// The field's type is not checked here, so a public or SerializeField field of any
			// type counts, unlike Unity, which also skips fields of types it cannot serialize,
			// such as a Dictionary, and leaves them at their defaults in a copy.
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		internal static IEnumerable<FieldInfo> serialized_fields(Type t) {
			for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (is_serialized(f)) { yield return f; }
				}
			}
		}

		static void copy_serialized(object from, object to, Dictionary<Object, Object> map) {
			foreach (var f in serialized_fields(from.GetType())) {
				f.SetValue(to, copy_value(f.GetValue(from), f.FieldType, map));
			}
		}

		static object copy_value(object value, Type type, Dictionary<Object, Object> map) {
			if (value == null) { return null; }
			if (value is Object o) { return map.TryGetValue(o, out var mapped) ? mapped : o; }
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string) { return value; }
			if (t.IsArray) {
				var src = (Array)value;
				var dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) { dst.SetValue(copy_value(src.GetValue(i), t.GetElementType(), map), i); }
				return dst;
			}
			if (value is IList list && t.IsGenericType) {
				var dst = (IList)Activator.CreateInstance(t);
				foreach (var item in list) { dst.Add(copy_value(item, t.GetGenericArguments()[0], map)); }
				return dst;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType || (t.IsValueType && !t.IsPrimitive)) {
				object copy = t.IsValueType ? value : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				copy_serialized(value, copy, map);
				return copy;
			}
			return value;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	/// <summary>
	/// Only these three values are declared in this stub, unlike Unity, whose HideFlags also has
	/// the single flags that these values combine.
	/// </summary>
	public enum HideFlags { None = 0, HideAndDontSave = 61, DontSave = 52 }
}
