// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget on its object from `from` to `to`.
using UnityEngine;

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void on_sample(float factor) {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget == null) { return; }
		Color c = widget.color;
		c.a = Mathf.Lerp(from, to, factor);
		widget.color = c;
	}
}
