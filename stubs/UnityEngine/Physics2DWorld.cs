// Stand-in for the game engine's 2D physics step (not an engine API). After FixedUpdate in each fixed
// step (Engine.fixed_step): bodies move by their velocity (a dynamic body in sub-steps, so it does not
// pass through thin walls, nor through a collider it touches and moves into), overlapping colliders
// are found, a solid overlap pushes dynamic bodies out along the contact normal (velocity is left
// alone: the game turns its own balls), and OnCollisionEnter2D/Exit2D (both solid; Enter again when a
// body moves into a solid contact it keeps) or OnTriggerEnter2D/Stay2D/Exit2D (either a trigger) go to
// the MonoBehaviours of both objects and of their bodies' objects. A pair needs a body on one side; a
// solid pair needs a dynamic one. Not handled: edge against edge, box rotation, gravity.
using System.Collections.Generic;

namespace UnityEngine {
	internal static class Physics2DWorld {
		// A pair in contact stays in contact while the gap between them is under this.
		const float k_skin = 0.01f;

		struct Pair { public Collider2D a, b; public bool trigger; }

		static Dictionary<(int, int), Pair> s_touching = new Dictionary<(int, int), Pair>();
		static bool s_attached;

		internal static void attach() {
			if (s_attached) { return; }
			s_attached = true;
			Engine.fixed_step += step;
		}

		/// <summary>The enabled colliders of active objects.</summary>
		internal static List<Collider2D> live_colliders() {
			var list = new List<Collider2D>();
			foreach (var c in Object.FindObjectsOfType<Collider2D>()) { if (c.enabled) { list.Add(c); } }
			return list;
		}

		static bool is_dynamic(Rigidbody2D body) { return body != null && !body.isKinematic; }
		static Vector2 velocity(Rigidbody2D body) { return body != null ? body.velocity : Vector2.zero; }

		static void step() {
			List<Collider2D> colliders = live_colliders();
			var bodies = new Rigidbody2D[colliders.Count];
			for (int i = 0; i < colliders.Count; i++) { bodies[i] = colliders[i].attachedRigidbody; }
			foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) { move(body, colliders, bodies); }

			var boxes = new Bounds[colliders.Count];
			for (int i = 0; i < colliders.Count; i++) { boxes[i] = colliders[i].bounds; }
			var now = new Dictionary<(int, int), Pair>();
			var enters = new List<(Pair pair, Vector2 normal, Vector2 point)>();
			var stays = new List<Pair>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Rigidbody2D ra = bodies[i], rb = bodies[j];
					if (ra == rb) { continue; }
					Collider2D a = colliders[i], b = colliders[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !is_dynamic(ra) && !is_dynamic(rb)) { continue; }
					if (!near(boxes[i], boxes[j])) { continue; }
					var key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
					bool was = s_touching.ContainsKey(key);
					if (!contact(a, b, velocity(ra) - velocity(rb), out Vector2 normal, out Vector2 point, out float depth)) { continue; }
					if (depth <= (was ? -k_skin : 0f)) { continue; }
					var pair = new Pair { a = a, b = b, trigger = trigger };
					now[key] = pair;
					if (!trigger && depth > 0f) { separate(ra, rb, normal, depth); }
					if (!was || (!trigger && depth > 0f && Vector2.Dot(velocity(ra) - velocity(rb), normal) < 0f)) { enters.Add((pair, normal, point)); }
					else if (trigger) { stays.Add(pair); }
				}
			}

			var exits = new List<Pair>();
			foreach (var old in s_touching) { if (!now.ContainsKey(old.Key)) { exits.Add(old.Value); } }
			s_touching = now;
			foreach (var p in exits) {
				string message = p.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D";
				send(p.a, p.b, message, p.trigger, new ContactPoint2D[0]);
				send(p.b, p.a, message, p.trigger, new ContactPoint2D[0]);
			}
			foreach (var e in enters) {
				string message = e.pair.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
				send(e.pair.a, e.pair.b, message, e.pair.trigger, new[] { new ContactPoint2D(e.point, e.normal) });
				send(e.pair.b, e.pair.a, message, e.pair.trigger, new[] { new ContactPoint2D(e.point, -e.normal) });
			}
			foreach (var p in stays) {
				send(p.a, p.b, "OnTriggerStay2D", true, null);
				send(p.b, p.a, "OnTriggerStay2D", true, null);
			}
		}

		static bool near(Bounds a, Bounds b) {
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x - k_skin <= bmax.x && bmin.x - k_skin <= amax.x && amin.y - k_skin <= bmax.y && bmin.y - k_skin <= amax.y;
		}

		// Moves a body by its velocity for one fixed step; a dynamic body goes in steps of half its
		// thickness and stops at the first solid collider it newly runs into.
		static void move(Rigidbody2D body, List<Collider2D> colliders, Rigidbody2D[] bodies) {
			if (body.m_move_target.HasValue) {
				body.position = body.m_move_target.Value;
				body.m_move_target = null;
				return;
			}
			Vector2 delta = body.velocity * Time.fixedDeltaTime;
			if (delta.sqrMagnitude == 0f) { return; }
			if (body.isKinematic) { body.position += delta; return; }
			var own = new List<Collider2D>();
			var others = new List<Collider2D>();
			float thickness = float.MaxValue;
			for (int i = 0; i < colliders.Count; i++) {
				if (colliders[i].isTrigger) { continue; }
				if (bodies[i] == body) { own.Add(colliders[i]); thickness = Mathf.Min(thickness, colliders[i].thickness); }
				else { others.Add(colliders[i]); }
			}
			int steps = own.Count == 0 ? 1 : Mathf.Clamp(Mathf.CeilToInt(delta.magnitude / Mathf.Max(thickness * 0.5f, 0.005f)), 1, 64);
			var touching = new HashSet<Collider2D>(others.FindAll(o => overlaps(own, o, Vector2.zero) && !overlaps(own, o, delta)));
			for (int k = 0; k < steps; k++) {
				body.position += delta / steps;
				if (others.Exists(o => !touching.Contains(o) && overlaps(own, o, Vector2.zero))) { break; }
			}
		}

		// Whether the body's colliders overlap the other; with a motion, only where it goes into the other.
		static bool overlaps(List<Collider2D> own, Collider2D other, Vector2 motion) {
			foreach (var c in own) {
				if (contact(c, other, motion, out Vector2 normal, out _, out float depth) && depth > 0f && (motion == Vector2.zero || Vector2.Dot(motion, normal) < 0f)) { return true; }
			}
			return false;
		}

		static void separate(Rigidbody2D ra, Rigidbody2D rb, Vector2 normal, float depth) {
			bool da = is_dynamic(ra), db = is_dynamic(rb);
			if (da && db) { ra.position += normal * depth * 0.5f; rb.position -= normal * depth * 0.5f; }
			else if (da) { ra.position += normal * depth; }
			else if (db) { rb.position -= normal * depth; }
		}

		static int rank(Collider2D c) { return c is CircleCollider2D ? 0 : c is BoxCollider2D ? 1 : 2; }

		/// <summary>
		/// How far a and b overlap (negative: the gap between them), the contact point and the normal
		/// pointing from b towards a; motion is a's velocity against b's, used when the normal cannot be
		/// told from the shapes. False for a pair of edges.
		/// </summary>
		internal static bool contact(Collider2D a, Collider2D b, Vector2 motion, out Vector2 normal, out Vector2 point, out float depth) {
			if (rank(a) > rank(b)) {
				bool found = contact(b, a, -motion, out normal, out point, out depth);
				normal = -normal;
				return found;
			}
			if (a is CircleCollider2D circle) {
				Vector2 c = circle.world_center;
				float s = b.signed_distance(c, out point);
				Vector2 v = c - point;
				float m = v.magnitude;
				normal = m > 1E-06f ? (s >= 0f ? v / m : -v / m) : -motion.normalized;
				if (normal == Vector2.zero) { normal = Vector2.up; }
				depth = circle.world_radius - s;
				return true;
			}
			var box = (BoxCollider2D)a;
			if (b is BoxCollider2D other) {
				Vector2 ca = box.world_center, cb = other.world_center, ha = box.half_size, hb = other.half_size, d = ca - cb;
				float over_x = ha.x + hb.x - Mathf.Abs(d.x), over_y = ha.y + hb.y - Mathf.Abs(d.y);
				if (over_x < over_y) { normal = new Vector2(Mathf.Sign(d.x), 0f); depth = over_x; }
				else { normal = new Vector2(0f, Mathf.Sign(d.y)); depth = over_y; }
				point = (Vector2.Max(ca - ha, cb - hb) + Vector2.Min(ca + ha, cb + hb)) * 0.5f;
				return true;
			}
			if (b is EdgeCollider2D edge) {
				Vector2[] w = edge.world_points;
				normal = Vector2.up; point = box.world_center; depth = float.MinValue;
				for (int i = 0; i < Mathf.Max(w.Length - 1, 1) && w.Length > 0; i++) {
					Vector2 from = w[i], to = w[Mathf.Min(i + 1, w.Length - 1)];
					// Nearest pair of points of the segment and the box, by projecting back and forth.
					Vector2 p = EdgeCollider2D.closest_on_segment(from, to, box.world_center), q;
					for (int k = 0; k < 4; k++) {
						box.signed_distance(p, out q);
						p = EdgeCollider2D.closest_on_segment(from, to, q);
					}
					float s = box.signed_distance(p, out q);
					if (-s <= depth) { continue; }
					depth = -s;
					point = p;
					Vector2 v = s < 0f ? p - q : q - p;
					normal = v.sqrMagnitude > 1E-12f ? v.normalized : -motion.normalized;
				}
				if (normal == Vector2.zero) { normal = Vector2.up; }
				return depth > float.MinValue;
			}
			normal = Vector2.up; point = Vector2.zero; depth = 0f;
			return false;
		}

		static void send(Collider2D receiver, Collider2D other, string message, bool trigger, ContactPoint2D[] contacts) {
			if (receiver == null || !receiver.gameObject.activeInHierarchy) { return; }
			Rigidbody2D body = receiver.attachedRigidbody, other_body = other != null ? other.attachedRigidbody : null;
			object arg = trigger ? (object)other : new Collision2D(other, other_body, contacts, velocity(body) - velocity(other_body));
			deliver(receiver.gameObject, message, arg);
			if (body != null && body.gameObject != receiver.gameObject) { deliver(body.gameObject, message, arg); }
		}

		// Messages reach disabled MonoBehaviours too, as in the engine.
		static void deliver(GameObject go, string message, object arg) {
			foreach (var c in go.GetComponents<MonoBehaviour>()) {
				if (!go.activeInHierarchy) { return; }
				if (c != null) { Engine.call(c, message, arg); }
			}
		}
	}
}
