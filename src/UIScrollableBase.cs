using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of a scrollable screen or popup, on the view's own object: the widgets
/// (WidgetScrollable) under the grid show the data in order, one a widget; a widget is copied
/// when there are more data than widgets, and the widgets left over are given no data. The
/// content under the scroll view moves; the view's centre is the scroll view's parent.
/// </summary>
public class UIScrollableBase : MonoBehaviour
{
	[SerializeField] private UIScrollView m_scroll_view;
	[SerializeField] private UIPanel m_panel;
	[SerializeField] private UIGrid m_grid;
	[SerializeField] private float m_center_duration = 0.5f;

	private UIBase m_owner;
	private ISortable[] m_data = new ISortable[0];
	private List<WidgetScrollable> m_widgets = new List<WidgetScrollable>();

	public ISortable[] Data
	{
		get { return m_data; }
	}

	/// <summary>
	/// The panel that draws the list; the list's own when none is set.
	/// </summary>
	public UIPanel Panel
	{
		get
		{
			if (m_panel == null)
			{
				m_panel = GetComponentInChildren<UIPanel>(true);
			}

			return m_panel;
		}
	}

	public Transform ScrollViewTransform
	{
		get { return ScrollView.transform; }
	}

	public Transform GridTransform
	{
		get { return Grid.transform; }
	}

	// The view sets the list up from its own Awake, which may run before this one's, so the parts
	// not set in the prefab are found when first needed.
	private UIScrollView ScrollView
	{
		get
		{
			if (m_scroll_view == null)
			{
				m_scroll_view = GetComponentInChildren<UIScrollView>(true);
			}

			return m_scroll_view;
		}
	}

	private UIGrid Grid
	{
		get
		{
			if (m_grid == null)
			{
				m_grid = GetComponentInChildren<UIGrid>(true);
			}

			return m_grid;
		}
	}

	/// <summary>
	/// Gives the widgets the data, in order; it may be called again with new data.
	/// </summary>
	public void setup(UIBase owner, ISortable[] data)
	{
		m_owner = owner;
		m_data = data ?? new ISortable[0];

		m_widgets.Clear();
		m_widgets.AddRange(GameHelper.get_components_in_direct_children<WidgetScrollable>(GridTransform, true));

		while (m_widgets.Count < m_data.Length && m_widgets.Count > 0)
		{
			m_widgets.Add(GameHelper.clone(m_widgets[0], true));
		}

		for (int i = 0; i < m_widgets.Count; i++)
		{
			if (i < m_data.Length)
			{
				NGUITools.SetActive(m_widgets[i], true);
				m_widgets[i].populate(m_data[i]);
			}
			else
			{
				m_widgets[i].populate(null);
			}
		}

		Grid.Reposition();
	}

	public void refresh()
	{
		foreach (WidgetScrollable widget in m_widgets)
		{
			if (widget != null && widget.Data != null)
			{
				widget.refresh();
			}
		}
	}

	/// <summary>
	/// Dragging the list follows the view's input.
	/// </summary>
	public void toggle_additional_input(bool available)
	{
		ScrollView.enabled = available;
	}

	/// <summary>
	/// Moves the list at once so the widget showing the data is in the view's centre.
	/// </summary>
	public IEnumerator snap_to_data_coroutine(ISortable data)
	{
		WidgetScrollable widget = m_widgets.Find(x => x != null && x.Data == data);

		if (widget != null)
		{
			ScrollViewTransform.localPosition += get_center_offset(widget.transform);
		}

		yield return null;
	}

	/// <summary>
	/// Moves the list over m_center_duration seconds so the transform ends in the view's centre;
	/// the view takes no input meanwhile.
	/// </summary>
	public IEnumerator center_on_transform_coroutine(Transform target)
	{
		if (target == null)
		{
			yield break;
		}

		if (m_owner != null)
		{
			m_owner.disable_input(this);
		}

		Vector3 from = ScrollViewTransform.localPosition;
		Vector3 to = from + get_center_offset(target);
		float elapsed = 0f;

		while (elapsed < m_center_duration)
		{
			yield return null;
			elapsed += Time.deltaTime;
			ScrollViewTransform.localPosition = Vector3.Lerp(from, to, Mathf.Clamp01(elapsed / m_center_duration));
		}

		ScrollViewTransform.localPosition = to;

		if (m_owner != null)
		{
			m_owner.enable_input(this);
		}
	}

	/// <summary>
	/// How far the list must move, in its parent's space, for the target to sit on the view's
	/// centre.
	/// </summary>
	private Vector3 get_center_offset(Transform target)
	{
		Transform view = ScrollViewTransform.parent != null ? ScrollViewTransform.parent : transform;
		Vector3 offset = -view.InverseTransformPoint(target.position);
		offset.z = 0f;
		return offset;
	}
}
