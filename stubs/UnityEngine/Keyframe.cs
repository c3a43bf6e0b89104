// Stand-in for the game engine's Keyframe: a key of an AnimationCurve.
using System;

namespace UnityEngine {
	[Serializable]
	public struct Keyframe {
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
	}
}
