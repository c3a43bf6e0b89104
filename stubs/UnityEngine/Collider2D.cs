// Stand-in for the game engine's Collider2D: a shape in world space (the Transform's position and
// lossyScale; circles and boxes ignore rotation) that Physics2DWorld tests each fixed step.
namespace UnityEngine {
	public abstract class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;

		static Collider2D() { Physics2DWorld.attach(); }

		/// <summary>The body on this object or the nearest parent, or null (a static collider).</summary>
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		public abstract Bounds bounds { get; }

		internal Vector2 world_center { get { return transform.TransformPoint(offset); } }

		/// <summary>Distance from p to the shape, negative inside it; closest is the nearest point of its outline.</summary>
		internal abstract float signed_distance(Vector2 p, out Vector2 closest);

		/// <summary>The least thickness of the shape: how far its body may move in one sub-step.</summary>
		internal virtual float thickness { get { return float.MaxValue; } }
	}
}
