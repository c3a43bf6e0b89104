// Stand-in for the game engine's Renderer: the drawing order it keeps; nothing is drawn.
namespace UnityEngine {
	public class Renderer : Component {
		public int sortingOrder;
	}
}
