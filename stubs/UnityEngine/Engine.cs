// Stand-in for the game engine's player loop (not an engine API): the player or a test steps the
// clock with Engine.step, which runs FixedUpdate, Start, Update, coroutines, Invoke, LateUpdate,
// end-of-frame coroutines, due destroys and a pending scene switch, in the engine's order.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal enum Phase { Fixed, Update, EndOfFrame }

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float time)> s_destroys = new List<(Object, float)>();
		static readonly List<(MonoBehaviour owner, string method, float time, float repeat)> s_invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		static float s_fixed_accumulator;

		internal static event Action fixed_step;

		/// <summary>Advances the clock by one frame of the given seconds and runs that frame.</summary>
		public static void step(float seconds) {
			Time.advance(seconds);
			s_fixed_accumulator += Time.deltaTime;
			while (s_fixed_accumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0) {
				s_fixed_accumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				broadcast("FixedUpdate");
				fixed_step?.Invoke();
				run_coroutines(Phase.Fixed);
			}
			foreach (var c in active_behaviours()) {
				if (c.m_awoken && !c.m_started && !c.m_destroyed && c.isActiveAndEnabled) { c.m_started = true; call(c, "Start", null); }
			}
			broadcast("Update");
			run_coroutines(Phase.Update);
			run_invokes();
			broadcast("LateUpdate");
			run_coroutines(Phase.EndOfFrame);
			foreach (var d in s_destroys.ToArray()) {
				if (d.time <= Time.time) { s_destroys.Remove(d); d.obj.destroy_now(); }
			}
			SceneManagement.SceneManager.update();
		}

		/// <summary>Steps frames of the given length until the seconds have passed.</summary>
		public static void run(float seconds, float frame = 1f / 30f) {
			for (float t = 0; t < seconds; t += frame) { step(frame); }
		}

		/// <summary>Destroys every object and resets the clock: a fresh start for a test.</summary>
		public static void reset() {
			// Objects made while others are destroyed (a singleton asked for in OnDestroy) go in a later pass.
			for (int pass = 0; pass < 10 && s_objects.Count > 0; pass++) {
				foreach (var go in s_objects.ToArray()) { if (go.transform.parent == null) { go.destroy_now(); } }
			}
			s_objects.Clear(); s_coroutines.Clear(); s_destroys.Clear(); s_invokes.Clear();
			s_fixed_accumulator = 0;
			Time.reset();
			SceneManagement.SceneManager.reset();
			PlayerPrefs.forget();
			is_quitting = false;
		}

		public static bool is_quitting { get; private set; }

		/// <summary>The application is quit: OnApplicationQuit reaches every active behaviour.</summary>
		internal static void quit() {
			if (is_quitting) { return; }
			is_quitting = true;
			foreach (var b in active_behaviours()) { call(b, "OnApplicationQuit", null); }
		}

		/// <summary>The device sends the application to the background (true) or brings it back (false).</summary>
		public static void pause(bool paused) {
			foreach (var b in active_behaviours()) { call(b, "OnApplicationPause", paused); }
		}

		internal static void register(GameObject go) { s_objects.Add(go); }
		internal static void unregister(GameObject go) { s_objects.Remove(go); s_coroutines.RemoveAll(c => c.m_owner.gameObject == go); }
		internal static IEnumerable<GameObject> all_objects() { return s_objects.ToArray(); }
		internal static IEnumerable<Component> all_components() {
			foreach (var go in s_objects.ToArray()) { foreach (var c in go.m_components.ToArray()) { if (!c.m_destroyed) { yield return c; } } }
		}

		static IEnumerable<Behaviour> active_behaviours() {
			foreach (var c in all_components()) { if (c is Behaviour b && b.isActiveAndEnabled) { yield return b; } }
		}

		static void broadcast(string method) {
			foreach (var b in active_behaviours()) { if (b.m_started && b.isActiveAndEnabled) { call(b, method, null); } }
		}

		internal static void schedule_destroy(Object obj, float time) { s_destroys.Add((obj, time)); }

		/// <summary>Destroys the objects of the scene that are not kept across loads.</summary>
		internal static void unload_scene() {
			foreach (var go in s_objects.ToArray()) { if (go.transform.parent == null && !go.m_persistent) { go.destroy_now(); } }
		}

		internal static void awaken(GameObject go) {
			go.m_awake = true;
			mark(go.transform);
			if (go.activeInHierarchy) { enable_tree(go); }
		}

		static void mark(Transform t) { foreach (Transform child in t) { child.gameObject.m_awake = true; mark(child); } }

		internal static void awaken_component(Component c) {
			if (!c.gameObject.activeInHierarchy) { return; }
			c.m_awoken = true;
			call(c, "Awake", null);
			if (c is Behaviour b && b.enabled && !c.m_destroyed) { call(c, "OnEnable", null); }
		}

		static void enable_tree(GameObject go) {
			if (!go.m_active_self || go.m_destroyed) { return; }
			foreach (var c in go.m_components.ToArray()) {
				if (c.m_destroyed) { continue; }
				if (!c.m_awoken) { c.m_awoken = true; call(c, "Awake", null); }
				if (c is Behaviour b && b.enabled && !c.m_destroyed && go.activeInHierarchy) { call(c, "OnEnable", null); }
			}
			foreach (Transform child in go.transform) { enable_tree(child.gameObject); }
		}

		static void disable_tree(GameObject go) {
			if (!go.m_active_self) { return; }
			foreach (var c in go.m_components.ToArray()) {
				if (c is Behaviour b && b.enabled && c.m_awoken) { call(c, "OnDisable", null); }
			}
			s_coroutines.RemoveAll(co => co.m_owner.gameObject == go);
			foreach (Transform child in go.transform) { disable_tree(child.gameObject); }
		}

		internal static void on_active_changed(GameObject go, bool became_active) {
			if (!go.m_awake) { return; }
			if (became_active) { enable_tree(go); }
			else {
				bool self = go.m_active_self;
				go.m_active_self = true;
				disable_tree(go);
				go.m_active_self = self;
			}
		}

		/// <summary>Gives serialized lists, arrays and [Serializable] fields an empty value, as the engine's serializer does.</summary>
		internal static void prepare_serialized(object target) {
			foreach (var f in Object.serialized_fields(target.GetType())) {
				if (f.GetValue(target) != null) { continue; }
				Type t = f.FieldType;
				if (t.IsArray) { f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0)); }
				else if (t == typeof(string)) { f.SetValue(target, string.Empty); }
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(target, Activator.CreateInstance(t)); }
				else if (!typeof(Object).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)) {
					// The engine's serializer builds such an object without running a constructor when it has no parameterless one.
					object value = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
						? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
					prepare_serialized(value);
					f.SetValue(target, value);
				}
			}
		}

		internal static MethodInfo find_method(Type type, string name) {
			if (s_methods.TryGetValue((type, name), out var m)) { return m; }
			for (Type t = type; t != null && m == null; t = t.BaseType) {
				foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
				}
			}
			s_methods[(type, name)] = m;
			return m;
		}

		/// <summary>Calls a message method by name, as the engine does; an exception is logged and the frame goes on.</summary>
		internal static object call(object target, string method, object arg) {
			MethodInfo m = find_method(target.GetType(), method);
			if (m == null) { return null; }
			try {
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void start_coroutine(Coroutine co) {
			co.step();
			if (!co.m_done) { s_coroutines.Add(co); }
		}

		internal static void stop_coroutines(MonoBehaviour owner, Predicate<Coroutine> which) {
			foreach (var co in s_coroutines.ToArray()) { if (co.m_owner == owner && which(co)) { co.stop(); s_coroutines.Remove(co); } }
		}

		static void run_coroutines(Phase phase) {
			foreach (var co in s_coroutines.ToArray()) {
				if (!co.ready(phase)) { continue; }
				if (co.m_owner == null || !co.m_owner.gameObject.activeInHierarchy) { co.stop(); s_coroutines.Remove(co); continue; }
				try { co.step(); }
				catch (Exception e) { co.stop(); Debug.LogException(e); }
				if (co.m_done) { s_coroutines.Remove(co); }
			}
		}

		internal static void invoke(MonoBehaviour owner, string method, float time, float repeat) { s_invokes.Add((owner, method, Time.time + time, repeat)); }
		internal static void cancel_invoke(MonoBehaviour owner, string method) { s_invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }
		internal static bool is_invoking(MonoBehaviour owner, string method) { return s_invokes.Exists(i => i.owner == owner && i.method == method); }

		static void run_invokes() {
			foreach (var i in s_invokes.ToArray()) {
				if (i.time > Time.time) { continue; }
				s_invokes.Remove(i);
				if (i.owner == null) { continue; }
				if (i.repeat >= 0) { s_invokes.Add((i.owner, i.method, i.time + Mathf.Max(i.repeat, 0.0001f), i.repeat)); }
				call(i.owner, i.method, null);
			}
		}
	}
}
