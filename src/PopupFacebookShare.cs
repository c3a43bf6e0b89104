using UnityEngine;

/// <summary>
/// Offers to post a moment of the game to the player's Facebook wall. A post is queued in
/// PendingOptions and shown by show_if_pending when nothing else is on screen.
/// </summary>
public class PopupFacebookShare : PopupBase
{
	/// <summary>
	/// What a post shows: the picture (a name under the game's picture address), its title and its
	/// text. Empty options queue nothing.
	/// </summary>
	public class Options
	{
		public string PictureName { get; set; }
		public string PostName { get; set; }
		public string Description { get; set; }

		public bool IsValid
		{
			get { return !string.IsNullOrEmpty(PictureName) && !string.IsNullOrEmpty(PostName) && !string.IsNullOrEmpty(Description); }
		}
	}

	[SerializeField] private UILabel m_label_description;

	private Options m_options = new Options();

	public static Options PendingOptions { get; set; } = new Options();

	/// <summary>
	/// Shows the queued post to a logged-in player when no popup or tutorial is up; the queue is
	/// cleared only once it shows.
	/// </summary>
	public static bool show_if_pending()
	{
		if (PendingOptions == null || !PendingOptions.IsValid || !GCFacebookManager.Instance.IsLoggedIn ||
			MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return false;
		}

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookShare>().show(PendingOptions);
		PendingOptions = new Options();
		return true;
	}

	public void show(Options options)
	{
		m_options = options;
		show();
	}

	public void on_share_click()
	{
		dismiss();
		MonoBehaviourSingleton<SocialManager>.Instance.post_to_feed(m_options.PictureName, m_options.PostName, m_options.Description);
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		m_label_description.text = m_options.Description;
	}
}
