// Stand-in for the game engine's scene loading: a scene is built by the hook the player sets
// (SceneManager.scene_builder); loading holds at 0.9 until activation is allowed, then the old
// scene's objects that are not kept across loads are destroyed and the new one is built.
using System;

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
		public bool isLoaded;
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager {
		static AsyncOperation s_pending;
		static string s_pending_name;
		static Scene s_active = new Scene { name = string.Empty, isLoaded = true };

		/// <summary>Stand-in hook (not an engine API): builds the named scene's objects.</summary>
		public static Action<string> scene_builder;

		public static Scene GetActiveScene() { return s_active; }

		public static AsyncOperation LoadSceneAsync(string name) {
			s_pending = new AsyncOperation { progress = 0.9f };
			s_pending_name = name;
			return s_pending;
		}

		public static void LoadScene(string name) {
			LoadSceneAsync(name);
			update();
		}

		internal static void update() {
			if (s_pending == null || !s_pending.allowSceneActivation) { return; }
			AsyncOperation op = s_pending;
			s_pending = null;
			Engine.unload_scene();
			s_active = new Scene { name = s_pending_name, isLoaded = true };
			scene_builder?.Invoke(s_pending_name);
			op.progress = 1f;
			op.isDone = true;
		}

		internal static void reset() { s_pending = null; s_active = new Scene { name = string.Empty, isLoaded = true }; }
	}
}
