// Stand-in for NGUI's UICamera: the UI's camera; when the screen's size changes it raises
// onScreenResize (checked each frame while a UICamera is active).
using System;
using UnityEngine;

public class UICamera : MonoBehaviour {
	public static Action onScreenResize;

	static int s_width = -1, s_height = -1;

	void Update() {
		if (s_width < 0) {
			s_width = Screen.width;
			s_height = Screen.height;
			return;
		}
		if (Screen.width == s_width && Screen.height == s_height) { return; }
		s_width = Screen.width;
		s_height = Screen.height;
		onScreenResize?.Invoke();
	}
}
