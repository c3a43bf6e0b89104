using UnityEngine;

/// <summary>
/// An entry of a Facebook list: a friend, or a request a friend sent, which the player selects
/// (or not) by tapping it. Entries start selected.
/// </summary>
public class WidgetScrollableFacebook : WidgetScrollable
{
	/// <summary>
	/// A friend, or a request with the friend who sent it, and whether the player selected it.
	/// </summary>
	public class WidgetData : ISortable
	{
		public GCFacebookFriend Friend { get; private set; }
		public GCFacebookRequest Request { get; private set; }
		public bool IsSelected { get; set; }

		/// <summary>
		/// Entries keep the order they were listed in.
		/// </summary>
		public int SortWeight
		{
			get { return 0; }
		}

		public WidgetData(GCFacebookFriend friend)
		{
			Friend = friend;
			IsSelected = true;
		}

		public WidgetData(GCFacebookRequest request) : this(request.From)
		{
			Request = request;
		}
	}

	[SerializeField] private WidgetFacebookFriend m_widget_friend;
	[SerializeField] private GameObject m_display_selected;

	private WidgetData m_data;

	public override ISortable Data
	{
		get { return m_data; }
	}

	public override void populate(object data)
	{
		m_data = data as WidgetData;

		if (m_data == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		NGUITools.SetActive(gameObject, true);
		m_widget_friend.populate(m_data.Friend);
		refresh();
	}

	public override void refresh()
	{
		if (m_data != null)
		{
			NGUITools.SetActive(m_display_selected, m_data.IsSelected);
		}
	}

	public void on_click()
	{
		if (m_data == null)
		{
			return;
		}

		m_data.IsSelected = !m_data.IsSelected;
		refresh();
	}
}
