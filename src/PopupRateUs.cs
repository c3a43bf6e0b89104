/*
 * Prompts the player to rate the game at fixed progression indices. check_status sets the static
 * Pending when the current index is in LEVELS and not yet suppressed. show_if_pending shows the
 * popup only when nothing else is active, the rate button was never clicked, the index is not
 * suppressed and the network is connected. Any dismissal suppresses the current index. Clicking
 * rate also sets a permanent flag and opens the market URL.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PopupRateUs : PopupBase
{
	#region Constants
	private const string SUPPRESS_SAVE_KEY = "PopupRateUs::Suppress{0}";
	private const string USER_CLICKED_SAVE_KEY = "PopupRateUs::UserClicked";

	/// <summary>
	/// Progression indices at which the prompt may appear.
	/// </summary>
	private static readonly List<int> LEVELS = new List<int>
	{
		16,
		31,
		46,
		63,
		78,
		95,
		110,
		127,
		142,
		159,
		174,
		189
	};
	#endregion

	#region Serialized
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	public static event Action on_rate_us_clicked_event = null;
	#endregion

	#region Implementation
	#endregion

	#region Properties
	public static bool Pending { get; set; }
	#endregion

	#region Public
	public static void check_status()
	{
		int progression_index = MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex;
		// Pending keeps its previous value here; show_if_pending checks the same key again before
		// showing.
		if (SaveSystem.get_bool(string.Format(SUPPRESS_SAVE_KEY, progression_index.ToString()), false))
			return;

		// Any index not in LEVELS sets Pending back to false.
		Pending = LEVELS.Contains(progression_index);
	}

	public static bool show_if_pending()
	{
		if (Pending == false || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;
        if (SaveSystem.get_bool(USER_CLICKED_SAVE_KEY, false) == true)
			return false; // once user clicked, no more popup!

        if (SaveSystem.get_bool(string.Format(SUPPRESS_SAVE_KEY, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex.ToString()), false) == true)
            return false; // if user dismissed or suppressed already, we won't give them more popups until level changes

        // While offline the request stays pending.
        if (NetworkStateManager.isConnected == false) return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupRateUs>().show();
		Pending = false;
		return true;
	}

	public void on_rate_us_click()
	{
		// Dismissing first runs on_dismiss_start, so the current index is suppressed even on a
		// rate click.
		dismiss();

        if(on_rate_us_clicked_event != null)
        	on_rate_us_clicked_event();

		//booleanize to these that are taking a gamble and not necesarilly rating
		SaveSystem.set_bool(USER_CLICKED_SAVE_KEY, true);

		MonoBehaviourSingleton<UIManager>.Instance.open_url(Main.MarketURL);
	}
	#endregion

	#region Overrides
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		SaveSystem.set_bool(string.Format(SUPPRESS_SAVE_KEY, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex.ToString()), true);
	}
	#endregion
}
