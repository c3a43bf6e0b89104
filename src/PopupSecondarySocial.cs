/*
 * Platform-specific social menu. The title and button group switch between Game Center on iOS and
 * Google Play Games on every other platform. Leaderboard and achievement clicks first raise a
 * static event and then open the view through an adapter name chosen by platform. Sign out raises
 * its event, logs out through GCGooglePlayGamesManager and dismisses. The sign-out button is
 * visible only while logged in.
 */
using System;
using UnityEngine;

public class PopupSecondarySocial : PopupBase
{
	#region Constants
	private const string GAME_CENTER_TITLE = "Game Center";
	private const string GOOGLE_PLAY_GAMES_TITLE = "Google Play Games";
	#endregion

	#region Serialized
	[SerializeField]
	private UILabel m_title_label;

	[SerializeField]
	private GameObject m_sign_out_button;

	[SerializeField]
	private GameObject m_game_center_buttons;

	[SerializeField]
	private GameObject m_google_play_games_buttons;
	#endregion
	
	#region Callbacks
	public static event Action on_leaderboards_click_event;
	public static event Action on_achievements_click_event;
	public static event Action on_signout_click_event;
	#endregion

	#region Overrides
	#endregion
	
	#region Implementation
	#endregion

	#region Public
	public void on_leaderboards_click()
	{
		if(on_leaderboards_click_event != null)
			on_leaderboards_click_event();

		// The adapter is picked by name; every non-iOS platform gets the Google Play Games one.
		string adapter = string.Empty;
		if (Platforms.IsiOS)
		{
			adapter = "GameCenterLeaderboardsAdapter";
		}
		else
		{
			adapter = "GooglePlayGamesLeaderboardsAdapter";
		}

		LeaderboardsManager.show_leaderboards(adapter);
	}

	public void on_achievements_click()
	{
		if(on_achievements_click_event != null)
			on_achievements_click_event();

		// The same platform split as leaderboards, for the achievements adapter.
		string adapter = string.Empty;
		if (Platforms.IsiOS)
		{
			adapter = "GameCenterAchievementsAdapter";
		}
		else
		{
			adapter = "GooglePlayGamesAchievementsAdapter";
		}

		AchievementsManager.show_achievements(adapter);
	}
	
	public void on_sign_out_click()
	{
		if(on_signout_click_event != null)
			on_signout_click_event();

		// Called on every platform, not only on Android.
		GCGooglePlayGamesManager.Instance.logout();
		dismiss();
	}
	#endregion

	#region Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		// Login state is read only at show; a change while the popup is open does not update the
		// button.
		update_buttons();

		m_title_label.text = Platforms.IsiOS ? GAME_CENTER_TITLE : GOOGLE_PLAY_GAMES_TITLE;

		// Exactly one of the two button groups is active.
		NGUITools.SetActive(m_google_play_games_buttons, !Platforms.IsiOS);
		NGUITools.SetActive(m_game_center_buttons, Platforms.IsiOS);
	}
	#endregion




	private void update_buttons()
	{
		if (GCGooglePlayGamesManager.Instance.IsLoggedIn)
		{
			NGUITools.SetActive(m_sign_out_button, true);
		}
		else
		{
			NGUITools.SetActive(m_sign_out_button, false);
		}
	}
}
