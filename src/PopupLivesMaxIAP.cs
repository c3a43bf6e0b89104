/*
 * Decides when to offer the max-lives purchase, then shows the offer. check_status sets Pending
 * once total attempts reach a saved threshold. show_if_pending acts only when no popup or tutorial
 * is active: it moves the threshold forward by a cooldown and shows the popup. While shown, the
 * popup displays the current and doubled max lives, and any change in lives dismisses it.
 */
using UnityEngine;
using System.Diagnostics;

public class PopupLivesMaxIAP : PopupProducts
{
	/// <summary>
	/// The saved value is the total-attempt count at which the offer may appear again. It is a
	/// threshold, not a count of attempts made.
	/// </summary>
	private const string LEVEL_ATTEMPTS_SAVE_KEY = "PopupLivesMaxIAP::LevelsAttempted";

	[SerializeField] private UILabel m_lives_max_label_description;
	[SerializeField] private UILabel m_lives_max_label_current;
	[SerializeField] private UILabel m_lives_max_label_new;

	public static bool Pending { get; set; }

	public static int LevelAttempts
	{
		get { return SaveSystem.get_int(LEVEL_ATTEMPTS_SAVE_KEY, 0); }
		private set { SaveSystem.set_int(LEVEL_ATTEMPTS_SAVE_KEY, value); }
	}

	/// <summary>
	/// This goes negative once the threshold has passed. For example, a threshold of 30 with 25
	/// total attempts gives 5.
	/// </summary>
	public static int LevelAttemptsRemaining { get { return LevelAttempts - Statistics.TotalAttempts; } }

	[Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
	public static void debug_auto_show_early()
	{
		Pending = true;
		MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
	}

	public static void check_status()
	{
		Pending = LivesMaxIAP.IsAvailable &&
				  Statistics.TotalAttempts >= LevelAttempts;
	}

	public static bool show_if_pending()
	{
		// When the product is unavailable, the flag is cleared instead of left waiting.
		if (!LivesMaxIAP.IsAvailable)
		{
			Pending = false;
			return false;
		}

		if (!Pending ||
			MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
			MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return false;
		}

		// The threshold moves ahead before showing, so the next check_status waits a full
		// cooldown. For example, 40 total attempts and a cooldown of 10 store 50.
		LevelAttempts = Statistics.TotalAttempts + ABVariables.LIVES_MAX_IAP_POPUP_COOLDOWN.Value;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLivesMaxIAP>().show();

		Pending = false;

		return true;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		m_lives_max_label_current.text = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value.ToString();
		// The offer is always to double the value currently configured.
		m_lives_max_label_new.text = (ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value * 2).ToString();
		m_lives_max_label_description.text = string.Format("Double Your Max Lives From {0} to {1}!", m_lives_max_label_current.text, m_lives_max_label_new.text);
	}

	protected override void fetch_products()
	{
		m_products = new ProductBase[] { LivesMaxIAP.Product };
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();

		PlayerResource.on_lives_changed_event += on_player_resource_lives_changed_listener;
	}

	private void on_player_resource_lives_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		if (!this.IsShowing)
		{
			return;
		}

		dismiss();
	}
}
