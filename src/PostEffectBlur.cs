/*
 * Blurs everything this camera and the lower-depth cameras draw, then shows the blurred image on
 * screen. When enabled, it allocates a texture scaled down by the downsample shift, renders the
 * lower-depth cameras into it in depth order, and points this camera at it. After each frame,
 * OnPostRender runs the blur shader passes between pooled temporary textures and copies the result
 * to the screen. Disabling returns the camera to normal output and frees the texture and material.
 */
using System.Linq;
using UnityEngine;


[ExecuteInEditMode]
[RequireComponent( typeof(Camera) )]
[AddComponentMenu("Image Effects/Blur/Blur (Optimized)")]
public class PostEffectBlur : PostEffectsBase
{
	public enum BlurType
	{
		StandardGauss = 0,
		SgxGauss = 1,
	}
	
	/// <summary>
	/// A null destination makes Graphics.Blit write to the screen.
	/// </summary>
	private const RenderTexture SCREEN = null;

	[SerializeField]
	BlurType m_blur_type;
 
	[SerializeField]
	Shader m_blur_shader = null;
	
	[SerializeField]
	[Range(0, 4)]
	int m_downsample;
 
	[Range(0, 4)]
	[SerializeField]
	int m_blur_iterations;
 
	[SerializeField]
	[Range(0, 10)]
	float m_blur_size;
 
	Material m_blur_material = null;
	
	RenderTexture m_render_texture = null;
	
	Camera m_camera;
	
	public float BlurSize
	{	
		get{ return m_blur_size; }
		set{ m_blur_size = value; }
	}
	
	protected override bool check_resources()
	{
		check_support( false );
		
		m_blur_material = check_shader_and_create_material( m_blur_shader, m_blur_material );
 
		if( !is_supported )
			report_auto_disable();
		
		return is_supported;
	}
	
	void OnDisable() 
	{
		m_camera.targetTexture = null;
		
		RenderTexture.ReleaseTemporary( m_render_texture );
		
		DestroyImmediate( m_blur_material );
	}
	
	
	void OnEnable()
	{
		// Size is fixed here, so changing downsample takes effect only after re-enabling; for
		// example, 1920 >> 2 gives 480.
		var w = m_camera.pixelWidth >> m_downsample;
		var h = m_camera.pixelHeight >> m_downsample;
		
		m_render_texture = RenderTexture.GetTemporary( w, h, 24 );
		m_render_texture.filterMode = FilterMode.Bilinear;
		
		if( !m_render_texture.IsCreated() )
			m_render_texture.Create();
		
		// Runs once per enable, so the lower-depth cameras are captured only at that moment,
		// underneath this camera's own drawing.
		foreach( var c in Camera.allCameras.Where( x => x.depth < m_camera.depth ).OrderBy( x => x.depth ) )
		{
			c.targetTexture = m_render_texture;
			c.Render();
			c.targetTexture = null;
		}
		
		m_camera.targetTexture = m_render_texture;
	}
 
	void OnPostRender()
	{
		m_camera.targetTexture = null;
		
		// When the material cannot be prepared, the unblurred texture is still copied so the
		// screen is not left empty.
		if( !check_resources() )
		{
			Graphics.Blit( m_render_texture, SCREEN );
			return;
		}
		
		// The offset scales with the downsample: downsample 2 gives 0.25, so a blur size of 4
		// yields offsets (1, -1).
		float unit_pixel = 1.0f / (1 << m_downsample);
		
		m_blur_material.SetVector("_Parameter", new Vector4( m_blur_size * unit_pixel, -m_blur_size * unit_pixel, 0.0f, 0.0f ) );
		 
		int rtW = m_render_texture.width;
		int rtH = m_render_texture.height;
 
		RenderTexture buffer = RenderTexture.GetTemporary( rtW, rtH, 0, m_render_texture.format );
		buffer.filterMode = FilterMode.Bilinear;
		buffer.DiscardContents();
		
		Graphics.Blit( m_render_texture, buffer, m_blur_material, 0 );
 
		// StandardGauss uses passes 1 and 2; SgxGauss uses passes 3 and 4.
		int pass_offset = m_blur_type == BlurType.StandardGauss ? 0 : 2;

		for( int i = 0; i < m_blur_iterations; i++ )
		{ 
			float extra = i * 1.0f;

			// Each iteration widens the offset by one unit: with base 1, the iteration at i = 1
			// uses (2, -2).
			m_blur_material.SetVector( "_Parameter", new Vector4( m_blur_size * unit_pixel + extra, -m_blur_size * unit_pixel - extra, 0.0f, 0.0f ) );
 
			// vertical blur
			var buffer2 = RenderTexture.GetTemporary( rtW, rtH, 0, m_render_texture.format );
			buffer2.filterMode = FilterMode.Bilinear;
			buffer2.DiscardContents();
			
			Graphics.Blit( buffer, buffer2, m_blur_material, 1 + pass_offset );
			RenderTexture.ReleaseTemporary( buffer );
 
			buffer = buffer2;
 
			buffer2 = RenderTexture.GetTemporary( rtW, rtH, 0, m_render_texture.format );
			buffer2.filterMode = FilterMode.Bilinear;
			buffer2.DiscardContents();
			
			// horizontal blur
			Graphics.Blit( buffer, buffer2, m_blur_material, 2 + pass_offset );
			RenderTexture.ReleaseTemporary( buffer );
			
			buffer = buffer2;
		}
		
		Graphics.Blit( buffer, SCREEN );
		buffer.DiscardContents();
		RenderTexture.ReleaseTemporary( buffer );
	}
	
	void Awake()
	{
		// Awake runs before OnEnable, so the camera is cached before OnEnable uses it.
		m_camera = GetComponent<Camera>();
	}
}
