// Stand-in for the game engine's LineRenderer: keeps its points; nothing is drawn.
namespace UnityEngine {
	public class LineRenderer : Renderer {
		Vector3[] m_positions = new Vector3[0];

		public void SetVertexCount(int count) { System.Array.Resize(ref m_positions, count); }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
	}
}
