using UnityEngine;

/// <summary>
/// An item of a DropDownList: its label, which a press on it picks.
/// </summary>
public class DropDownListItem : MonoBehaviour
{
	private DropDownList m_list;
	private UILabel m_label;

	public void setup(DropDownList list, string text, float width, float height)
	{
		m_list = list;

		m_label = gameObject.AddComponent<UILabel>();
		m_label.text = text;
		m_label.width = Mathf.RoundToInt(width);
		m_label.height = Mathf.RoundToInt(height);
		m_label.pivot = UIWidget.Pivot.Left;
	}

	public void OnPress(bool pressed)
	{
		if (pressed)
		{
			m_list.select(m_label.text);
		}
	}
}
