// Stand-in for the game engine's RaycastHit2D: the first collider a cast met (collider null when none),
// where, the surface normal, the cast shape's centre then (centroid) and the share of the cast length.
namespace UnityEngine {
	public struct RaycastHit2D {
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Vector2 centroid { get; internal set; }
		public float distance { get; internal set; }
		public float fraction { get; internal set; }
	}
}
