using UnityEngine;

/// <summary>
/// Base of the Facebook lists (inbox, requests, gifts): the list is fetched again each time the
/// popup shows, every entry selected; the select-all toggle selects or clears them all.
/// </summary>
public abstract class PopupFacebookScrollable : PopupScrollable
{
	[SerializeField] protected UIButton m_button_accept;
	[SerializeField] protected UIToggle m_toggle_select_all;

	public void on_select_all_click()
	{
		m_toggle_select_all.value = !m_toggle_select_all.value;

		foreach (ISortable data in m_scrollable_base.Data)
		{
			WidgetScrollableFacebook.WidgetData widget_data = data as WidgetScrollableFacebook.WidgetData;

			if (widget_data != null)
			{
				widget_data.IsSelected = m_toggle_select_all.value;
			}
		}

		m_scrollable_base.refresh();
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		// The data is listed while the popup shows: fetch_data gives none while it is hidden.
		m_scrollable_base.setup(this, fetch_data());

		if (m_toggle_select_all != null)
		{
			m_toggle_select_all.value = true;
		}
	}
}
