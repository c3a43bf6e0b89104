// Stand-in for the game engine's SpriteRenderer: keeps its tint; nothing is drawn.
namespace UnityEngine {
	public class SpriteRenderer : Renderer {
		public Color color = new Color(1f, 1f, 1f, 1f);
	}
}
