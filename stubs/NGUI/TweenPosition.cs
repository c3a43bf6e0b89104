// Stand-in for NGUI's TweenPosition: tweens its object's local position from `from` to `to`.
using UnityEngine;

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void on_sample(float factor) {
		transform.localPosition = from + (to - from) * factor;
	}
}
