// Stand-in for the game engine's EdgeCollider2D: a line through its points, placed by the Transform.
namespace UnityEngine {
	public class EdgeCollider2D : Collider2D {
		public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		internal Vector2[] world_points {
			get {
				var world = new Vector2[points.Length];
				for (int i = 0; i < points.Length; i++) { world[i] = transform.TransformPoint(offset + points[i]); }
				return world;
			}
		}

		public override Bounds bounds {
			get {
				Vector2[] w = world_points;
				var b = new Bounds(w.Length > 0 ? new Vector3(w[0].x, w[0].y, transform.position.z) : transform.position, Vector3.zero);
				foreach (var p in w) { b.Encapsulate(new Vector3(p.x, p.y, transform.position.z)); }
				return b;
			}
		}

		internal override float signed_distance(Vector2 p, out Vector2 closest) {
			Vector2[] w = world_points;
			closest = w.Length > 0 ? w[0] : (Vector2)transform.position;
			float best = w.Length > 0 ? (p - closest).magnitude : float.MaxValue;
			for (int i = 1; i < w.Length; i++) {
				Vector2 q = closest_on_segment(w[i - 1], w[i], p);
				float d = (p - q).magnitude;
				if (d < best) { best = d; closest = q; }
			}
			return best;
		}

		internal static Vector2 closest_on_segment(Vector2 a, Vector2 b, Vector2 p) {
			Vector2 ab = b - a;
			float len = ab.sqrMagnitude;
			return len < 1E-12f ? a : a + ab * Mathf.Clamp01(Vector2.Dot(p - a, ab) / len);
		}
	}
}
