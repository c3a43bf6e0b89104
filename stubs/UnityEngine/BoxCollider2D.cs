// Stand-in for the game engine's BoxCollider2D: an axis-aligned box of size scaled by the Transform.
namespace UnityEngine {
	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;

		internal Vector2 half_size {
			get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f; }
		}

		public override Bounds bounds {
			get {
				Vector2 c = world_center, h = half_size;
				return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(h.x * 2f, h.y * 2f, 0f));
			}
		}

		internal override float signed_distance(Vector2 p, out Vector2 closest) {
			Vector2 c = world_center, h = half_size, d = p - c;
			float in_x = h.x - Mathf.Abs(d.x), in_y = h.y - Mathf.Abs(d.y);
			if (in_x >= 0f && in_y >= 0f) {
				// Inside: the nearest face is the one of least penetration.
				if (in_x < in_y) { closest = new Vector2(c.x + Mathf.Sign(d.x) * h.x, p.y); return -in_x; }
				closest = new Vector2(p.x, c.y + Mathf.Sign(d.y) * h.y);
				return -in_y;
			}
			closest = new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
			return (p - closest).magnitude;
		}

		internal override float thickness { get { Vector2 h = half_size; return Mathf.Min(h.x, h.y); } }
	}
}
