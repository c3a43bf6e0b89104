// Stand-in for the game engine's clock: stepped by Engine.step, never by the wall clock.
namespace UnityEngine {
	public static class Time {
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void advance(float seconds) {
			unscaledDeltaTime = seconds;
			unscaledTime += seconds;
			realtimeSinceStartup += seconds;
			// deltaTime here is the whole step scaled by timeScale with no upper limit, unlike
			// Unity, which caps it at Time.maximumDeltaTime.
			deltaTime = seconds * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void reset() {
			time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
