using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The open list of a GCPopupList: one child an item, top to bottom, each a label the player
/// presses to pick it.
/// </summary>
public class DropDownList : MonoBehaviour
{
	private GCPopupList m_owner;

	public void populate(GCPopupList owner, List<string> items, float item_width, float item_height)
	{
		m_owner = owner;

		for (int i = 0; i < items.Count; i++)
		{
			DropDownListItem item = GameHelper.add_child<DropDownListItem>(this, items[i]);
			item.transform.localPosition = new Vector3(0f, -(i + 1) * item_height, 0f);
			item.setup(this, items[i], item_width, item_height);
		}
	}

	public void select(string item)
	{
		if (m_owner != null)
		{
			m_owner.select(item);
		}
	}
}
