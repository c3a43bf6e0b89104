// Stand-in for the game engine's AnimationCurve: keys joined by cubic Hermite segments, clamped
// before the first and after the last key.
using System;

namespace UnityEngine {
	[Serializable]
	public class AnimationCurve {
		public Keyframe[] keys = new Keyframe[0];

		public float Evaluate(float time) {
			if (keys == null || keys.Length == 0) { return 0f; }
			if (time <= keys[0].time) { return keys[0].value; }
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time) { return last.value; }
			int i = 1;
			while (keys[i].time < time) { i++; }
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time;
			if (dt <= 0f) { return b.value; }
			// An infinite tangent makes the curve hold its value up to the next key.
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) { return a.value; }
			float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}
}
