// Stand-in for the game engine's Rigidbody2D: a body that moves by its velocity each fixed step
// (Physics2DWorld); a dynamic (not kinematic) body is pushed out of the solid colliders it runs into.
namespace UnityEngine {
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
		internal Vector2? m_move_target;

		static Rigidbody2D() { Physics2DWorld.attach(); }

		public Vector2 position {
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		/// <summary>The body moves there at the next fixed step.</summary>
		public void MovePosition(Vector2 target) { m_move_target = target; }
	}
}
