/*
 * Wraps an NGUI sprite or texture on the same object as an icon. The icon can take a new image by
 * sprite name, by resource path or from another texture, and is then resized to fit optional
 * maximum width and height. validate finds the component lazily and caches it as the sizing
 * target, and every change call goes through it first. An optional silhouette icon on another
 * object mirrors each image change and receives the same size limits.
 */
using UnityEngine;

public class WidgetIcon2D : MonoBehaviour
{
#region System Members
	
	/// <summary>
	/// These getters call validate, so the components are resolved even when they are read before
	/// any change call.
	/// </summary>
	public UISprite Sprite { get { validate(); return m_sprite; } }
	public UITexture Texture { get { validate(); return m_texture; } }
	
	public int MaxWidth { get { return m_max_width; } set { m_max_width = value; clamp_size(); } }
	public int MaxHeight { get { return m_max_height; } set { m_max_height = value; clamp_size(); } }

	public Transform Center
	{
		get
		{
			if (m_center == null)
				m_center = GameHelper.add_child<Transform>(this, "Center");
			
			// The "Center" child is created on first use, and on every access it is moved to the
			// sprite's local center.
			m_center.transform.localPosition = UIHelper.local_center(Sprite);
			return m_center;
		}
	}

	[HideInInspector][SerializeField] private UISprite m_sprite;
	[HideInInspector][SerializeField] private UITexture m_texture;
	
	[SerializeField] private WidgetIcon2D m_silhouette;
	
	// Prevent texture warp when these values are greater than 0.
	[SerializeField] private int m_max_width;
	[SerializeField] private int m_max_height;
	[SerializeField] private bool m_clamp_scale;
	
	private UIBasicSprite m_basic_sprite;
	private Transform m_center;
	
#endregion

#region Public Methods

	public void change_sprite(string sprite_name, UIAtlas atlas = null)
	{
		if (string.IsNullOrEmpty(sprite_name))
			return;
		
		if (!validate())
			return;
		
		if (atlas != null)
			m_sprite.atlas = atlas;
		
		NGUITools.SetActive(gameObject, true);
		m_sprite.spriteName = sprite_name;
		
		clamp_size();

		if (m_silhouette != null)
			m_silhouette.change_sprite(sprite_name, atlas);
	}
	
	public void change_texture(string texture_name)
	{
		if (!validate())
			return;
		
		NGUITools.SetActive(gameObject, true);
		m_texture.mainTexture = Resources.Load(texture_name, typeof(Texture2D)) as Texture2D;
		
		clamp_size();

		if (m_silhouette != null)
			m_silhouette.change_texture(m_texture);
	}
	
	public void change_texture(UITexture texture)
	{
		if (texture == null)
			return;
		
		if (!validate())
			return;
		
		NGUITools.SetActive(gameObject, true);
		m_texture.mainTexture = texture.mainTexture;
		
		clamp_size();
		
		if (m_silhouette != null)
			m_silhouette.change_texture(texture);
	}
	
	public void unload_texture()
	{
		if (m_texture == null)
			return;
		
		// The reference is kept before clearing, so the asset is unloaded only after the widget no
		// longer points at it.
		Texture temp = m_texture.mainTexture;
		m_texture.mainTexture = null;
		Resources.UnloadAsset(temp);

	}

	public void clamp_size()
	{
		if (!validate())
			return;
		
		// Free aspect plus MakePixelPerfect reset the widget to its native size, so the multiplier
		// scales native dimensions rather than the size from an earlier clamp.
		m_basic_sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		m_basic_sprite.MakePixelPerfect();
		
		float multiplier = 1f;
		if (m_max_width > 0)
			multiplier = (float) m_max_width / (float) m_basic_sprite.width;
		
		// The smaller ratio wins. For a 200x50 native size: a max of 100x100 gives min(0.5, 2) =
		// 0.5, so 100x25. A height-only max of 100 gives min(MaxValue, 2) = 2, which scales up.
		if (m_max_height > 0)
			multiplier = Mathf.Min((m_max_width > 0) ? multiplier : float.MaxValue, (float) m_max_height / (float) m_basic_sprite.height);

		// With m_clamp_scale set, the icon only shrinks and never grows.
		if (m_clamp_scale)
			multiplier = Mathf.Clamp01(multiplier);

		m_basic_sprite.width = Mathf.FloorToInt(m_basic_sprite.width * multiplier);
		m_basic_sprite.height = Mathf.FloorToInt(m_basic_sprite.height * multiplier);
		
		if (m_silhouette != null)
		{
			m_silhouette.MaxWidth = m_max_width;
			m_silhouette.MaxHeight = m_max_height;
		}
	}
	
	private bool validate()
	{
		// When both a sprite and a texture exist, the texture is assigned last and becomes the
		// sizing target.
		if (m_basic_sprite == null)
		{
			if (m_sprite == null)
				m_sprite = GetComponent<UISprite>();
			
			if (m_sprite != null)
			{
				m_sprite.type = UISprite.Type.Simple;
				m_basic_sprite = m_sprite;
			}
			
			if (m_texture == null)
				m_texture = GetComponent<UITexture>();
			
			if (m_texture != null)
				m_basic_sprite = m_texture;
		}

		// The silhouette must be a different object.
		if (m_silhouette != null && m_silhouette.gameObject == gameObject)
			m_silhouette = null;
		
		// Each validate pushes the current image to the silhouette, so it stays in step even when
		// only sizing was requested.
		if (m_silhouette != null)
		{
			if (m_sprite != null)
				m_silhouette.change_sprite(m_sprite.spriteName);
			else
				m_silhouette.change_texture(m_texture);
		}
		
		return m_basic_sprite != null;
	}
#endregion
}
