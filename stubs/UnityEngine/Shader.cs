// Stand-in for the game engine's Shader: a named asset; every shader is supported, as nothing is drawn.
namespace UnityEngine {
	public class Shader : Object {
		public bool isSupported { get { return true; } }
	}
}
