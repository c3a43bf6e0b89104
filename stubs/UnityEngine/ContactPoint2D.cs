// Stand-in for the game engine's ContactPoint2D: where two colliders touch, and the normal pointing
// from the other collider towards the one told of the collision.
namespace UnityEngine {
	public struct ContactPoint2D {
		public Vector2 point { get; }
		public Vector2 normal { get; }
		internal ContactPoint2D(Vector2 point, Vector2 normal) { this.point = point; this.normal = normal; }
	}
}
