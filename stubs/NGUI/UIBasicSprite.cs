// Stand-in for NGUI's UIBasicSprite: the common base of UISprite and UITexture, holding how the
// image is drawn.
using UnityEngine;

public class UIBasicSprite : UIWidget {
	public enum Type { Simple }

	[SerializeField] Type m_type = Type.Simple;

	public Type type { get { return m_type; } set { m_type = value; } }
}
