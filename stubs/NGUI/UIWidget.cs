// Stand-in for the UI toolkit's (NGUI) UIWidget: a widget holds its colour, size and pivot and knows
// the panel above it; it fits its box collider to its size when asked. Rendering draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public enum Pivot { Left, Center, Right }
	public enum AspectRatioSource { Free }

	[SerializeField] Color m_color = Color.white;
	[SerializeField] int m_width = 100;
	[SerializeField] int m_height = 100;
	[SerializeField] Pivot m_pivot = Pivot.Center;
	[SerializeField] AspectRatioSource m_keep_aspect_ratio = AspectRatioSource.Free;

	internal UIPanel m_panel;

	public Color color { get { return m_color; } set { m_color = value; } }
	public int width { get { return m_width; } set { m_width = value; } }
	public int height { get { return m_height; } set { m_height = value; } }
	public Pivot pivot { get { return m_pivot; } set { m_pivot = value; } }
	public AspectRatioSource keepAspectRatio { get { return m_keep_aspect_ratio; } set { m_keep_aspect_ratio = value; } }

	protected virtual void OnEnable() { ParentHasChanged(); }

	/// <summary>Binds the widget to the panel above it, after its parent changed.</summary>
	public void ParentHasChanged() { m_panel = GetComponentInParent<UIPanel>(); }

	/// <summary>Fits the box collider of the widget's object, if any, to the widget's size and pivot.</summary>
	public void ResizeCollider() {
		BoxCollider2D box = GetComponent<BoxCollider2D>();
		if (box == null) { return; }
		box.size = new Vector2(m_width, m_height);
		float x = m_pivot == Pivot.Left ? m_width * 0.5f : m_pivot == Pivot.Right ? -m_width * 0.5f : 0f;
		box.offset = new Vector2(x, 0f);
	}

	/// <summary>Snaps the widget to whole pixels.</summary>
	public virtual void MakePixelPerfect() {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}
