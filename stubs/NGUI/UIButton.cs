// Stand-in for NGUI's UIButton: a tap (OnClick) runs its onClick list, with UIButton.current set to
// the tapped button while the list runs; its normal sprite is shown on the sprite of its object.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	/// <summary>The button whose onClick list is running, else null.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string m_normal_sprite;

	public string normalSprite {
		get { return m_normal_sprite; }
		set {
			m_normal_sprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) { sprite.spriteName = value; }
		}
	}

	/// <summary>A button takes taps while it is enabled and its collider, if it has one, is on.</summary>
	public bool isEnabled {
		get {
			Collider2D box = GetComponent<Collider2D>();
			return isActiveAndEnabled && (box == null || box.enabled);
		}
	}

	/// <summary>A tap on the button.</summary>
	public void OnClick() {
		if (current != null || !isEnabled) { return; }
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
