// Stand-in for NGUI's UITexture: a widget showing a texture (a name and a size, no image).
using UnityEngine;

public class UITexture : UIBasicSprite {
	[SerializeField] Texture m_main_texture;

	public Texture mainTexture { get { return m_main_texture; } set { m_main_texture = value; } }

	/// <summary>Sizes the widget to its texture, then snaps it to whole pixels.</summary>
	public override void MakePixelPerfect() {
		if (m_main_texture != null) {
			width = m_main_texture.width;
			height = m_main_texture.height;
		}
		base.MakePixelPerfect();
	}
}
