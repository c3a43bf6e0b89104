using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button that opens a list of text items (a DropDownList below it). Picking an item makes it
/// the value, and a new value other than null runs onChange; the list stays open until closed.
/// </summary>
public class GCPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private float m_item_width = 300f;
	[SerializeField] private float m_item_height = 40f;

	private string m_value;
	private DropDownList m_drop_down_list;

	public string value
	{
		get { return m_value; }
		set
		{
			if (m_value == value)
			{
				return;
			}

			m_value = value;

			if (m_value != null)
			{
				EventDelegate.Execute(onChange);
			}
		}
	}

	public bool isOpen
	{
		get { return m_drop_down_list != null; }
	}

	/// <summary>
	/// The open list, whose children are the items; null while closed.
	/// </summary>
	public DropDownList DropDownList
	{
		get { return m_drop_down_list; }
	}

	public float background_width
	{
		get { return m_item_width; }
	}

	/// <summary>
	/// Where the item's label is; the list's own place while closed or for no such item.
	/// </summary>
	public Vector3 get_label_position(int index)
	{
		if (m_drop_down_list == null || index < 0 || index >= m_drop_down_list.transform.childCount)
		{
			return transform.position;
		}

		return m_drop_down_list.transform.GetChild(index).position;
	}

	/// <summary>
	/// A tap on the button opens the list with the items, or closes it.
	/// </summary>
	public void OnClick()
	{
		if (isOpen)
		{
			Close();
			return;
		}

		m_drop_down_list = GameHelper.add_child<DropDownList>(this, "DropDownList");
		m_drop_down_list.populate(this, items, m_item_width, m_item_height);
	}

	public void Close()
	{
		if (m_drop_down_list == null)
		{
			return;
		}

		GameHelper.destroy_object(m_drop_down_list);
		m_drop_down_list = null;
	}

	public void select(string item)
	{
		value = item;
	}
}
