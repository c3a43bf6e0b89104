// Stand-in for the game engine's Material: a shader and the values set on it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		public Shader shader;

		public Material(Shader shader) {
			this.shader = shader;
			if (shader != null) { name = shader.name; }
		}

		public void SetVector(string property, Vector4 value) { m_vectors[property] = value; }
	}
}
