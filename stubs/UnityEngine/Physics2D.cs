// Stand-in for the game engine's Physics2D queries: answered from the enabled colliders of active
// objects whose layer (GameObject.layer) is in the mask; triggers only while queriesHitTriggers.
namespace UnityEngine {
	public static class Physics2D {
		public static bool queriesHitTriggers { get; set; } = true;

		static bool wanted(Collider2D c, int layer_mask) {
			return (layer_mask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger);
		}

		/// <summary>Fills results with the colliders that overlap the circle, up to its length; returns how many.</summary>
		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask) {
			int count = 0;
			foreach (var c in Physics2DWorld.live_colliders()) {
				if (count >= results.Length) { break; }
				if (wanted(c, layerMask) && c.signed_distance(point, out _) < radius) { results[count++] = c; }
			}
			return count;
		}

		/// <summary>Sweeps a circle from origin along direction up to distance; the first collider it touches, or a hit with a null collider.</summary>
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) {
			var best = new RaycastHit2D();
			float best_t = float.MaxValue;
			direction = direction.normalized;
			foreach (var c in Physics2DWorld.live_colliders()) {
				if (!wanted(c, layerMask)) { continue; }
				// Steps forward by the free distance each time: never past the shape, converging on the contact.
				float t = 0f;
				for (int i = 0; i < 64 && t <= distance && t < best_t; i++) {
					Vector2 centre = origin + direction * t;
					float gap = c.signed_distance(centre, out Vector2 closest) - radius;
					if (gap < 1E-04f) {
						Vector2 v = centre - closest;
						best_t = t;
						best = new RaycastHit2D {
							collider = c, point = closest, centroid = centre, distance = t,
							fraction = distance > 0f && !float.IsInfinity(distance) ? t / distance : 0f,
							normal = v.sqrMagnitude > 1E-12f ? (gap + radius >= 0f ? v.normalized : -v.normalized) : -direction
						};
						break;
					}
					t += gap;
				}
			}
			return best;
		}
	}
}
