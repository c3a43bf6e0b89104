// Stand-in for the UI toolkit's (NGUI, as the game's copy has it) UIScrollView: the object it sits on
// is what scrolls; once set_y_clamp is given a range, its vertical position is kept inside it.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	bool m_clamp_y;
	float m_y_min, m_y_max;

	/// <summary>Keeps the vertical scroll position between min and max.</summary>
	public void set_y_clamp(float min, float max) {
		m_clamp_y = true;
		m_y_min = min;
		m_y_max = max;
		clamp();
	}

	void LateUpdate() { clamp(); }

	void clamp() {
		if (!m_clamp_y) { return; }
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, Mathf.Clamp(p.y, m_y_min, m_y_max), p.z);
	}
}
