// Stand-in for the game engine's Sprite: an image asset known by its name, with no pixels.
namespace UnityEngine {
	public class Sprite : Object { }
}
