// Stand-in for the game engine's RenderTexture: a render target with its size and format, kept in a
// pool of temporary textures as the engine does; nothing is drawn into it.
using System.Collections.Generic;

namespace UnityEngine {
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public class RenderTexture : Texture {
		static readonly List<RenderTexture> s_free = new List<RenderTexture>();
		bool m_created;
		public int depth;
		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
			this.width = width; this.height = height; this.depth = depth; this.format = format;
		}

		public static RenderTexture GetTemporary(int width, int height, int depth) { return GetTemporary(width, height, depth, RenderTextureFormat.Default); }

		/// <summary>A released texture of the same size and format is handed out again, else a new one.</summary>
		public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format) {
			RenderTexture found = s_free.Find(t => t && t.width == width && t.height == height && t.depth == depth && t.format == format);
			if (found == null) { return new RenderTexture(width, height, depth, format); }
			s_free.Remove(found);
			return found;
		}

		public static void ReleaseTemporary(RenderTexture texture) {
			if (texture != null && !s_free.Contains(texture)) { s_free.Add(texture); }
		}

		public bool IsCreated() { return m_created; }
		public bool Create() { m_created = true; return true; }

		/// <summary>Its pixels are of no more use: there are none to drop.</summary>
		public void DiscardContents() { }
	}
}
