// Stand-in for NGUI's UISprite: holds its atlas and sprite name (a name, no image).
using UnityEngine;

public class UISprite : UIBasicSprite {
	[SerializeField] UIAtlas m_atlas;
	[SerializeField] string m_sprite_name;

	public UIAtlas atlas { get { return m_atlas; } set { m_atlas = value; } }
	public string spriteName { get { return m_sprite_name; } set { m_sprite_name = value; } }
}
