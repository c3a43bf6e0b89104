// Stand-in for the game engine's Graphics: blits draw, so here they draw nothing.
namespace UnityEngine {
	public static class Graphics {
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material material, int pass) { }
	}
}
