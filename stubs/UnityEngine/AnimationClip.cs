// Stand-in for the game engine's AnimationClip: a named clip with its length and wrap mode, no curves.
namespace UnityEngine {
	public class AnimationClip : Object {
		public float length;
		public WrapMode wrapMode = WrapMode.Once;
	}
}
