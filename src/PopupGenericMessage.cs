using UnityEngine;

/// <summary>
/// A title and a message. By default it closes itself after m_dismiss_delay seconds; a message
/// the player must read or answer (an error, a confirmation) is shown with auto_dismiss false and
/// stays until it is closed.
/// </summary>
public class PopupGenericMessage : PopupBase
{
	[SerializeField] protected UILabel m_title_label;
	[SerializeField] protected UILabel[] m_message_label;
	[SerializeField] private float m_dismiss_delay = 3f;

	private bool m_auto_dismiss;

	public void show(string title, string message, bool auto_dismiss = true)
	{
		m_auto_dismiss = auto_dismiss;

		if (m_title_label != null)
		{
			m_title_label.text = title;
		}

		foreach (UILabel label in m_message_label)
		{
			if (label != null)
			{
				label.text = message;
			}
		}

		show();
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		if (m_auto_dismiss)
		{
			StartCoroutine(timer_coroutine());
		}
	}

	protected override void fetch_seconds()
	{
		m_seconds = m_dismiss_delay;
	}
}
