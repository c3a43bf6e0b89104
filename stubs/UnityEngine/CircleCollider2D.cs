// Stand-in for the game engine's CircleCollider2D: a circle scaled by the larger of the Transform's x and y scale.
namespace UnityEngine {
	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;

		internal float world_radius {
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
		}

		public override Bounds bounds {
			get {
				float d = world_radius * 2f;
				Vector2 c = world_center;
				return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(d, d, 0f));
			}
		}

		internal override float signed_distance(Vector2 p, out Vector2 closest) {
			Vector2 c = world_center, v = p - c;
			float m = v.magnitude, r = world_radius;
			closest = c + (m > 1E-06f ? v / m : Vector2.up) * r;
			return m - r;
		}

		internal override float thickness { get { return world_radius; } }
	}
}
