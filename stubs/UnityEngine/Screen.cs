// Stand-in for the game engine's Screen: the size in pixels of the device's screen (a phone held upright).
namespace UnityEngine {
	public static class Screen {
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}
}
