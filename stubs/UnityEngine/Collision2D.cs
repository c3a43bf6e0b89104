// Stand-in for the game engine's Collision2D: what OnCollisionEnter2D/Exit2D tell an object of the
// other collider (its object and body), the contact points and the relative velocity.
namespace UnityEngine {
	public class Collision2D {
		public Collider2D collider { get; }
		public Rigidbody2D rigidbody { get; }
		public ContactPoint2D[] contacts { get; }
		public Vector2 relativeVelocity { get; }
		public GameObject gameObject { get { return collider.gameObject; } }

		internal Collision2D(Collider2D other, Rigidbody2D other_body, ContactPoint2D[] contacts, Vector2 relative_velocity) {
			collider = other; rigidbody = other_body; this.contacts = contacts; relativeVelocity = relative_velocity;
		}
	}
}
