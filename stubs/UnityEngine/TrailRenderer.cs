// Stand-in for the game engine's TrailRenderer: keeps how long its trail lasts; nothing is drawn.
namespace UnityEngine {
	public class TrailRenderer : Renderer {
		public float time = 5f;
	}
}
