// Stand-in for the game engine's LayerMask: a bit for each layer (GameObject.layer) a query takes in.
namespace UnityEngine {
	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}
}
