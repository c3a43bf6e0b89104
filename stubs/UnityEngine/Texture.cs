// Stand-in for the game engine's Texture: a name and a size, no image (missing art is a blank placeholder).
namespace UnityEngine {
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object {
		public int width;
		public int height;
		public FilterMode filterMode = FilterMode.Bilinear;
	}
}
