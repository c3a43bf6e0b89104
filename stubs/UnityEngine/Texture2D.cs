// Stand-in for the game engine's Texture2D: an image asset known by its name, with no pixels.
namespace UnityEngine {
	public class Texture2D : Texture { }
}
