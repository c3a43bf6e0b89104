/*
 * Runs an in-game debug menu through an NGUI popup list. Each screen is a FunctionMenu: an ordered
 * map from label to action, plus the Populate method that rebuilds it from live game state, and
 * each menu builder ends by calling open_sub_menu. Opening a menu pushes it on m_menu_stack unless
 * the stack top already has the same Name, in which case it counts as a refresh of the screen in
 * view; the back entry pops the stack. Choosing an entry runs its action and then repopulates the
 * current menu, and Update repopulates on a timer for menus with an AutoRefreshInterval. Long
 * menus are paged twenty entries at a time through m_function_index, and a separate info label
 * shows the joined output of m_info_functions each frame. init must run first: it applies the
 * saved anchor side and subscribes to the level, screen and resize events that close, unwind or
 * rebuild the open menu.
 */
using UnityEngine;
using System;
using Facebook;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LeanplumSDK;

/// <summary>
/// Owns the popup, the paging arrows and the info label, and all navigation state. Menu builders
/// never touch the stack or the page index themselves; they hand a finished FunctionMenu to
/// open_sub_menu, which decides whether it is a new level or a rebuild of the one on top.
/// </summary>
public class WidgetDebug : MonoBehaviour
{
	#region Classes

	/// <summary>
	/// One screen of the debug menu. Instances are discarded and rebuilt on every refresh, so the
	/// labels are snapshots of the values at the moment Populate last ran.
	/// </summary>
	private class FunctionMenu
	{
		/// <summary>
		/// Keys are also the on-screen labels, so a label carrying a colour tag or a live number is
		/// a different key from the same text without it. The popup lists entries in the
		/// dictionary's key enumeration order.
		/// </summary>
		public Dictionary<string, Action> FunctionDictionary { get; private set; }
		/// <summary>
		/// The builder that produced this menu; refresh_menu calls it again to get a fresh instance
		/// with current values.
		/// </summary>
		public Action Populate { get; private set; }
		/// <summary>
		/// Seconds between automatic rebuilds while the popup is open, zero meaning none. Update
		/// compares Time.time with m_last_refresh_time, so 1f rebuilds a countdown menu about once
		/// a second.
		/// </summary>
		public float AutoRefreshInterval { get; private set; }
		/// <summary>
		/// Used as the menu's identity. open_sub_menu compares it with the stack top to tell a
		/// rebuild from a new submenu, and the level and screen listeners compare it with literal
		/// method names, so renaming a builder changes that matching. Menus made from the same
		/// anonymous delegate expression report the same name whatever value they captured.
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// When true, on_menu_item_selected does not rebuild after a click and open_sub_menu
		/// attaches an OnClickRepeater to each dropdown row.
		/// </summary>
		public bool CanClickRepeat { get; private set; }

		/// <summary>
		/// populate must not be null, because its Method is read for Name. The dictionary starts
		/// empty; set_current_menu adds the back entry later.
		/// </summary>
		public FunctionMenu(Action populate, float auto_refresh_interval = 0f, bool can_click_repeat = false)
		{
			Populate = populate;
			FunctionDictionary = new Dictionary<string, Action>();
			AutoRefreshInterval = auto_refresh_interval;
			CanClickRepeat = can_click_repeat;
			Name = populate.Method.Name;
		}

		/// <summary>
		/// Adds a read-only row such as a heading or a counter. Choosing one still plays the accept
		/// sound and rebuilds the menu, so it works as a manual refresh.
		/// </summary>
		public void insert_into_menu(string item_name)
		{
			insert_into_menu(item_name, no_op);
		}

		/// <summary>
		/// Null actions and labels that are already present are dropped silently, so the first row
		/// with a given text wins and later rows with the same text never appear.
		/// </summary>
		public void insert_into_menu(string item_name, Action action_to_execute)
		{
			if (action_to_execute == null)
			{
				return;
			}

			if (FunctionDictionary.ContainsKey(item_name))
			{
				return;
			}

			FunctionDictionary.Add(item_name, action_to_execute);
		}

		/// <summary>
		/// Used to insert an entry that is not clickable
		/// </summary>
		private void no_op() {}
	}

	#endregion

	#region Private Variables

	/// <summary>
	/// Label and key of the back entry. set_current_menu adds it to every menu except the main one
	/// and checks page contents against this exact text.
	/// </summary>
	private const string BACK_SELECTION = "...Go Back";
	private const string START_SALE = "Start {0} sale";
	/// <summary>
	/// SaveSystem key under which change_anchor stores the primary anchor side and init reads it
	/// back.
	/// </summary>
	private const string ANCHOR_SAVE_KEY = "DebugAnchor";
	/// <summary>
	/// NGUI colour tags put in front of a label: green marks a toggle that is on, grey an entry
	/// that cannot be used. Because labels are keys, the tag becomes part of the key.
	/// </summary>
	private const string COLOR_ACTIVE = "[92CD00]";
	private const string COLOR_UNAVAILABLE = "[515151]";

	/// <summary>
	/// Limits for Time.timeScale in change_time_scale. The 0.1 value is also the step for the
	/// SegmentChurned attribute and the delay in close_popup_list.
	/// </summary>
	private const float TIME_SCALE_MIN = 0.1f;
	private const float TIME_SCALE_MAX = 10f;
	/// <summary>
	/// Page size. The popup shows at most this many dictionary entries at once, plus an appended
	/// back entry when the page does not already end with it.
	/// </summary>
	private const int NUM_ITEMS = 20;

	[SerializeField] private GCPopupList m_popup_list;
	[SerializeField] private UIPanel m_panel;
	[SerializeField] private UISprite m_button_down;
	[SerializeField] private UISprite m_button_up;
	[SerializeField] private GameObject m_button_skip;
	[SerializeField] private UIAnchor m_anchor_primary;
	[SerializeField] private UIAnchor m_anchor_secondary;
	[SerializeField] private UILabel m_label_info;
	/// <summary>
	/// Both values are copied into each OnClickRepeater that open_sub_menu adds to a repeat-click
	/// menu.
	/// </summary>
	[SerializeField] private float m_repeater_click_rate;
	[SerializeField] private float m_repeater_delay;

	/// <summary>
	/// History of opened menus, with the main menu at the bottom. A rebuild replaces only
	/// m_current_menu, so the stack keeps the instance that was pushed first; going back shows that
	/// older snapshot until it is repopulated.
	/// </summary>
	private Stack<FunctionMenu> m_menu_stack = new Stack<FunctionMenu>();
	/// <summary>
	/// Menu on screen. It is null until the Debug button is first pressed, and on_debug_click uses
	/// that to decide whether to build the main menu.
	/// </summary>
	private FunctionMenu m_current_menu;

	/// <summary>
	/// Providers of the info label's lines, in display order. Contains and Remove use delegate
	/// equality, so the same method group passed again matches an existing entry.
	/// </summary>
	private List<Func<string>> m_info_functions = new List<Func<string>>();
	/// <summary>
	/// Exists only while FPS info is on; toggle_fps_info uses its nullness to pick the direction of
	/// the toggle.
	/// </summary>
	private FPSCounter m_fps_counter;
	/// <summary>
	/// Background sprite of the info label, found once in init; its width places the label in
	/// reposition_info.
	/// </summary>
	private UISprite m_background_info;
	/// <summary>
	/// Time.time of the last rebuild, read by Update for AutoRefreshInterval.
	/// </summary>
	private float m_last_refresh_time;
	/// <summary>
	/// Position in the current menu's key list of the first entry on the visible page. It resets to
	/// zero when a new menu is pushed or the user goes back.
	/// </summary>
	private int m_function_index;

	/// <summary>
	/// Local copy of the SegmentChurned user attribute as last set from this menu. It starts at
	/// zero on each run, and the callers' clamps keep it between 0 and 1.
	/// </summary>
	private float m_segment_churned;

	#endregion

	#region Instance Methods

	/// <summary>
	/// Must run once before the widget is used. It sets the popup's caption, hides the info label
	/// and applies the saved anchor side before any position or button is computed.
	/// </summary>
	public void init()
	{
		m_popup_list.value = "Debug";
		m_background_info = m_label_info.GetComponentInChildren<UISprite>();
		NGUITools.SetActive(m_label_info, false);
		UIAnchor.Side primary_anchor_side = m_anchor_primary.side;
		// The saved side defaults to the primary anchor's inspector side. Layout changes only
		// when the saved value is BottomRight.
		UIAnchor.Side anchor_side = SaveSystem.get_enum<UIAnchor.Side>(ANCHOR_SAVE_KEY, primary_anchor_side);

		// Mirroring the popup's x keeps it on the side of its anchor; change_anchor makes the same
		// flip when the side changes at run time.
		if (anchor_side == UIAnchor.Side.BottomRight)
		{
			m_anchor_primary.side = UIAnchor.Side.BottomRight;
			m_anchor_secondary.side = UIAnchor.Side.BottomLeft;
			m_popup_list.transform.localPosition = new Vector3(-m_popup_list.transform.localPosition.x, m_popup_list.transform.localPosition.y, 0f);
		}

		// Both read the anchor sides, so they run only after the anchors are final.
		reposition_info();
		refresh_buttons();

		// These subscriptions let the widget react to level loads, level exits, screen changes and
		// resizes; the matching listeners close or unwind the open menu.
		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		LevelManager.on_level_quiting_event += on_level_quitting_listener;

		ScreenBase.on_screen_show_event += on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
		UICamera.onScreenResize += on_screen_resize_listener;
	}

	/// <summary>
	/// Hiding takes effect at once. Showing goes through show_if_available, so the panel stays
	/// hidden while any tutorial is active.
	/// </summary>
	public void toggle_visibility()
	{
		if (m_panel.gameObject.activeSelf)
		{
			NGUITools.SetActive(m_panel, false);
		}
		else
		{
			show_if_available();
		}
	}

	#region UI Responses

	/// <summary>
	/// The Debug button toggles the list. When the list is closed and a menu has been visited,
	/// refresh_menu rebuilds that menu and reopens it on the same page, so the user returns where
	/// they left off; the main menu is built only on the first press.
	/// </summary>
	public void on_debug_click()
	{
		if (m_popup_list.isOpen)
		{
			m_popup_list.Close();
			refresh_buttons();
		}
		else if (m_current_menu == null)
		{
			create_main_menu();
		}
		else
		{
			refresh_menu();
		}
	}

	/// <summary>
	/// Only recomputes the arrow buttons, which also hides the skip button.
	/// </summary>
	public void on_skip_click()
	{
		refresh_buttons();
	}

	/// <summary>
	/// The active check matters because Update also calls this from the scroll wheel, and the arrow
	/// is active only when an earlier page exists. From index 25 one press gives 5, the next gives
	/// 0.
	/// </summary>
	public void on_up_click()
	{
		if (!m_button_up.gameObject.activeSelf)
		{
			return;
		}

		m_function_index = Math.Max(0, m_function_index - NUM_ITEMS);
		refresh_menu();
	}

	/// <summary>
	/// The index is capped so the last page stays full instead of running past the end. With 45
	/// keys, index 0 becomes min(25, 20) = 20, then min(25, 40) = 25, which shows keys 25 to 44.
	/// </summary>
	public void on_down_click()
	{
		if (!m_button_down.gameObject.activeSelf)
		{
			return;
		}

		m_function_index = Math.Min(
			Mathf.Max(0, m_current_menu.FunctionDictionary.Keys.Count - NUM_ITEMS),
			m_function_index + NUM_ITEMS
		);

		refresh_menu();
	}

	/// <summary>
	/// Looks up the chosen label in the current menu, plays the accept sound, runs its action and
	/// then rebuilds from live data. If the action opened a submenu, m_current_menu is already that
	/// submenu, so the rebuild repopulates it, and open_sub_menu sees the same Name on top of the
	/// stack and does not push it twice.
	/// </summary>
	public void on_menu_item_selected()
	{
		if (m_current_menu == null)
		{
			return;
		}

		Action function_to_execute;

		// The popup's value is the label, which is also the key, so the text must match exactly,
		// colour tags included.
		if (m_current_menu.FunctionDictionary.TryGetValue(m_popup_list.value, out function_to_execute) && function_to_execute != null)
		{
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.ButtonAccept01, 0f);

			function_to_execute();

			if (!m_current_menu.CanClickRepeat)
			{
				refresh_menu();
			}
		}

		m_popup_list.value = null;
	}

	#endregion

	#region Debug UI Menus

	/// <summary>
	/// Builds the root menu, whose Populate is itself; set_current_menu recognises it by that
	/// delegate and gives it no back entry. Outside a level only the level manager is offered;
	/// inside one, the level and loot tools take its place.
	/// </summary>
	private void create_main_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(create_main_menu);

		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
		{
			debug_menu.insert_into_menu("Level Manager...", on_level_manager_menu);
		}
		else
		{
			debug_menu.insert_into_menu("Level...", on_level_menu);
			debug_menu.insert_into_menu("Loot...", on_loot_menu);
		}

		debug_menu.insert_into_menu("AdManager...", on_ad_manager_menu);
		debug_menu.insert_into_menu("Automation...", on_automation_menu);
		debug_menu.insert_into_menu("Cloud Save...", on_cloud_save_menu);
		debug_menu.insert_into_menu("Cross Promo...", on_cross_promo_menu);
		debug_menu.insert_into_menu("Daily Gift...", on_daily_gift_menu);
		debug_menu.insert_into_menu("Dynamic-D...", on_dynamic_difficulty_menu);
		debug_menu.insert_into_menu("Facebook...", on_facebook_menu);
		debug_menu.insert_into_menu("Leanplum...", on_leanplum_menu);
		debug_menu.insert_into_menu("LP Attributes...", on_leanplum_attributes_menu);
		debug_menu.insert_into_menu("Resources...", on_resource_menu);
		debug_menu.insert_into_menu("Starter Pack...", on_starter_pack_menu);
		debug_menu.insert_into_menu("Statistics...", on_statistics_menu);
		debug_menu.insert_into_menu("System...", on_system_menu);
		debug_menu.insert_into_menu("UI...", on_ui_menu);
		debug_menu.insert_into_menu("Achievements...", on_achievement_stats_menu);

		open_sub_menu(debug_menu);
	}

	#region Level Manager

	/// <summary>
	/// Offered only outside a level, and on_level_setup_start_listener backs out of it by name when
	/// a level starts. All index changes go through debug_set_current_progression_index; Unlock All
	/// passes the last definition's position, so 120 definitions give 119.
	/// </summary>
	private void on_level_manager_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_level_manager_menu);
		debug_menu.insert_into_menu("Current: " + MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
		debug_menu.insert_into_menu("Index++", delegate()
		{
			MonoBehaviourSingleton<LevelManager>.Instance.debug_set_current_progression_index(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex + 1);
		});

		debug_menu.insert_into_menu("Index--", delegate()
		{
			MonoBehaviourSingleton<LevelManager>.Instance.debug_set_current_progression_index(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex - 1);
		});

		debug_menu.insert_into_menu("Unlock All", delegate()
		{
			MonoBehaviourSingleton<LevelManager>.Instance.debug_set_current_progression_index(MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions.Count - 1);
		});

		debug_menu.insert_into_menu("Load Level...", on_level_specific_menu);
		debug_menu.insert_into_menu("Set Index...", on_level_progression_index_menu);
		debug_menu.insert_into_menu("Set ScoreTier to 3", delegate()
		{
			MonoBehaviourSingleton<LevelManager>.Instance.debug_set_level_unlock_score(ScoreTier.Three);
		});

		// Without a level lock the entry stays visible but grey and inert.
		if (MonoBehaviourSingleton<LevelManager>.Instance.LevelLock != null)
		{
			debug_menu.insert_into_menu("Unlock Level...", on_level_unlock_menu);
		}
		else
		{
			debug_menu.insert_into_menu(COLOR_UNAVAILABLE + "Unlock Level...");
		}

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Level

	/// <summary>
	/// With no level loaded the menu opens with only the back entry. Otherwise it lists the level's
	/// name, its index and the score needed for each star tier, then two cheats.
	/// </summary>
	private void on_level_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_level_menu);

		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
		{
			open_sub_menu(debug_menu);
			return;
		}

		debug_menu.insert_into_menu(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.DisplayName);
		debug_menu.insert_into_menu("Index: " + MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
		debug_menu.insert_into_menu("1 Star: " + MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ScoreDefinition.get_required_score(ScoreTier.One));
		debug_menu.insert_into_menu("2 Stars: " + MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ScoreDefinition.get_required_score(ScoreTier.Two));
		debug_menu.insert_into_menu("3 Stars: " + MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ScoreDefinition.get_required_score(ScoreTier.Three));

		debug_menu.insert_into_menu("Tiger Blood", tigers_blood);

		// Removes every remaining level ball, then closes the list after the short delay in
		// close_popup_list.
		debug_menu.insert_into_menu("Seppuku", delegate()
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_all(PlayerResourceType.LevelBalls, PlayerResourceSource.DebugMenu);
			close_popup_list();
		});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Lists only loadable levels: unlock levels and definitions without a valid resource ID are
	/// skipped, and the menu stays empty while a level is running. Each row goes through
	/// load_level, which checks lives first.
	/// </summary>
	private void on_level_specific_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_level_specific_menu);

		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null)
		{
			open_sub_menu(debug_menu);
			return;
		}

		for (int i = 0; i < MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions.Count; ++i)
		{
			// Declared inside the loop body, so each delegate captures its own definition rather
			// than the last one.
			LevelDefinition level_def = MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions[i];

			if (level_def.LevelType == LevelType.UnlockLevel)
			{
				continue;
			}

			if (!level_def.ResourceID.IsValid)
			{
				continue;
			}

			// Two definitions with the same display name give a single row, bound to the first of
			// them.
			debug_menu.insert_into_menu(level_def.DisplayName, delegate()
			{
				load_level(level_def);
			});
		}

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Runs from 0 through KingdomManager's FinalLevelIndex inclusive, so that index must be valid
	/// in LevelDefinitions. The same filters as the load menu apply, and while a level is running
	/// the menu is empty.
	/// </summary>
	private void on_level_progression_index_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_level_progression_index_menu);

		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null)
		{
			open_sub_menu(debug_menu);
			return;
		}

		for (int i = 0; i <= MonoBehaviourSingleton<KingdomManager>.Instance.FinalLevelIndex; ++i)
		{
			LevelDefinition level_def = MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions[i];

			if (level_def.LevelType == LevelType.UnlockLevel)
			{
				continue;
			}

			if (!level_def.ResourceID.IsValid)
			{
				continue;
			}

			// N0 adds thousands separators and no decimals. A definition with DisplayIndex 12 and
			// Index 15 shows as "12   [ 15 ]".
			string display_index = level_def.DisplayIndex.ToString("N0");
			string index = level_def.Index.ToString("N0");

			debug_menu.insert_into_menu(string.Format("{0}   [ {1} ]", display_index, index), delegate()
			{
				set_level_progression_index(level_def);
			});
		}

		open_sub_menu(debug_menu);
	}

	#region Unlock Levels

	/// <summary>
	/// Rebuilt every second so the remaining time counts down. The three entries pass 300, 60 and 0
	/// seconds to debug_end_early.
	/// </summary>
	private void on_level_unlock_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_level_unlock_menu, 1f);

		if (MonoBehaviourSingleton<LevelManager>.Instance.LevelLock != null)
		{
			debug_menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer(MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.TimeRemainingSeconds));

			debug_menu.insert_into_menu("End in 5:00", delegate()
			{
				MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.debug_end_early(300f);
			});

			debug_menu.insert_into_menu("End in 1:00", delegate()
			{
				MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.debug_end_early(60f);
			});

			debug_menu.insert_into_menu("End now", delegate()
			{
				MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.debug_end_early(0f);
			});
		}

		open_sub_menu(debug_menu);
	}

	#endregion

	#endregion

	#region Loot

	/// <summary>
	/// Offered only inside a level. Each entry drops one random loot item of that resource type
	/// near the top edge, through spawn_loot.
	/// </summary>
	private void on_loot_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_loot_menu);

		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
		{
			open_sub_menu(debug_menu);
			return;
		}

		debug_menu.insert_into_menu(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.CurrencyPremium], delegate()
		{
			spawn_loot(PlayerResourceType.CurrencyPremium);
		});

		debug_menu.insert_into_menu(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.LevelScore], delegate()
		{
			spawn_loot(PlayerResourceType.LevelScore);
		});

		debug_menu.insert_into_menu(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.PowerUpMagicMissile], delegate()
		{
			spawn_loot(PlayerResourceType.PowerUpMagicMissile);
		});

		debug_menu.insert_into_menu(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.PowerUpMultiBall], delegate()
		{
			spawn_loot(PlayerResourceType.PowerUpMultiBall);
		});

		debug_menu.insert_into_menu(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.PowerUpSlowField], delegate()
		{
			spawn_loot(PlayerResourceType.PowerUpSlowField);
		});

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Dynamic Difficulty

	/// <summary>
	/// Rebuilt every second. The rating row opens the rating editor, assist and fail data appear
	/// only inside a level, and the Logging row flips LogPointSpending, turning green while it is
	/// on.
	/// </summary>
	private void on_dynamic_difficulty_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_dynamic_difficulty_menu, 1f);
		debug_menu.insert_into_menu("P-Rating: " + MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.PlayerRating.ToString("0.000"), on_player_rating_menu);

		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null)
		{
			debug_menu.insert_into_menu("Current AP: " + MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.CurrentLevelAssistPoints.ToString("N0"), on_assist_points_menu);
			debug_menu.insert_into_menu("Max AP: " + MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.MaxAssistPoints.ToString("N0"));
			debug_menu.insert_into_menu("Num Fails: " + MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.CurrentLevelNumFails.ToString("N0"));
			debug_menu.insert_into_menu("Num Launches: " + MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.CurrentLevelNumLaunches.ToString("N0"));
			debug_menu.insert_into_menu("BallInfo", on_ball_information_menu);
		}

		debug_menu.insert_into_menu(
			string.Format("{0}Logging: {1}", MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.LogPointSpending ? COLOR_ACTIVE : string.Empty, MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.LogPointSpending),
			delegate ()
			{
				MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.LogPointSpending = !MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.LogPointSpending;
			});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// One read-only row per live ball, rebuilt every second. Balls whose speed and acceleration
	/// text match share one row, because duplicate labels are dropped.
	/// </summary>
	private void on_ball_information_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_ball_information_menu, 1f);
		List<Ball> ball_list = MonoBehaviourSingleton<BallManager>.Instance.debug_get_current_balls();

		for (int i = 0;  i < ball_list.Count;  ++i)
		{
			Ball ball = ball_list[i];
			debug_menu.insert_into_menu("Speed: " + ball.CurrentSpeed + " AccTime: " + ball.AccelerationTime);
		}

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Changes the rating in fixed steps of 1.0 and 0.1 through debug_change_player_rating; the
	/// one-second rebuild shows the new value.
	/// </summary>
	private void on_player_rating_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_player_rating_menu, 1f);
		debug_menu.insert_into_menu("Player Rating: " + MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.PlayerRating.ToString("0.000"));

		debug_menu.insert_into_menu("+ 1.0", delegate ()
		{
			MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.debug_change_player_rating(1f);
		});

		debug_menu.insert_into_menu("- 1.0", delegate ()
		{
			MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.debug_change_player_rating(-1f);
		});

		debug_menu.insert_into_menu("+ 0.1", delegate ()
		{
			MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.debug_change_player_rating(0.1f);
		});

		debug_menu.insert_into_menu("- 0.1", delegate ()
		{
			MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.debug_change_player_rating(-0.1f);
		});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Max and Min pass plus and minus MaxAssistPoints as the change, and the other entries pass
	/// fixed steps of 1000 and 100.
	/// </summary>
	private void on_assist_points_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_assist_points_menu, 1f);
		// Choosing this row reopens the same menu, which open_sub_menu treats as a rebuild because
		// the Name matches the stack top.
		debug_menu.insert_into_menu("Current AP: " + MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.CurrentLevelAssistPoints.ToString("N0"), on_assist_points_menu);

		debug_menu.insert_into_menu("Max", delegate ()
		{
			MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.debug_change_assist_points(MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.MaxAssistPoints);
		});

		debug_menu.insert_into_menu("Min", delegate ()
		{
			MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.debug_change_assist_points(-MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.MaxAssistPoints);
		});

		debug_menu.insert_into_menu("+ 1000.0", delegate ()
		{
			MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.debug_change_assist_points(1000f);
		});

		debug_menu.insert_into_menu("- 1000.0", delegate ()
		{
			MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.debug_change_assist_points(-1000f);
		});

		debug_menu.insert_into_menu("+ 100.0", delegate ()
		{
			MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.debug_change_assist_points(100f);
		});

		debug_menu.insert_into_menu("- 100.0", delegate ()
		{
			MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.debug_change_assist_points(-100f);
		});

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Power Ups

	/// <summary>
	/// Below the required progression index only the requirement is shown. Otherwise it shows
	/// today's incent power-up counts and an entry that readies it early and flags its popup to
	/// show.
	/// </summary>
	private void on_power_ups_incent_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_power_ups_incent_menu, 1f);

		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex < ABVariables.INCENT_POWER_UP_RPI.Value)
		{
			debug_menu.insert_into_menu("Required Index: " + ABVariables.INCENT_POWER_UP_RPI.Value.ToString("N0"));
		}
		else
		{
			// Attempts still needed, floored at zero: 10 required against 7 made shows 3, against
			// 12 made shows 0.
			debug_menu.insert_into_menu("Attempts Remaining: " + Mathf.Max(0, MonoBehaviourSingleton<PowerUpManager>.Instance.IncentLevelAttempts - Statistics.TotalAttempts).ToString("N0"));
			debug_menu.insert_into_menu("Num Activated Total: " + Statistics.NumIncentPowerUpActivated.ToString("N0"));
			debug_menu.insert_into_menu("Num Activated Today: " + MonoBehaviourSingleton<PowerUpManager>.Instance.NumIncentActivated.ToString("N0"));
			debug_menu.insert_into_menu("Num Remaining Today: " + MonoBehaviourSingleton<PowerUpManager>.Instance.NumRemainingIncent.ToString("N0"));

			debug_menu.insert_into_menu("Ready Early", delegate()
			{
				MonoBehaviourSingleton<PowerUpManager>.Instance.debug_ready_incent();
				PopupPowerUpIncent.debug_auto_show_early();
			});
		}
		open_sub_menu(debug_menu);
	}

	private void on_power_up_timed_menu(PowerUpTimed power_up)
	{
		FunctionMenu debug_menu = new FunctionMenu(delegate ()
		{
			on_power_up_timed_menu(power_up);
		}, 1f);

		if (power_up.IsActive)
		{
			debug_menu.insert_into_menu(StringDefinitions.build_timer(power_up.TimeRemaining));

			debug_menu.insert_into_menu("Extend", delegate ()
			{
				power_up.activate();
			});

			debug_menu.insert_into_menu("Reset", delegate ()
			{
				power_up.deactivate();
			});
		}
		else
		{
			debug_menu.insert_into_menu("Activate", delegate ()
			{
				power_up.activate();
			});
		}

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Resources

	/// <summary>
	/// Score is offered only inside a level. Premium currency and lives share on_resource_sub_menu,
	/// with the resource type captured in each delegate.
	/// </summary>
	private void on_resource_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_resource_menu);

		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null)
		{
			debug_menu.insert_into_menu("Score...", on_resource_score_menu);
		}

		debug_menu.insert_into_menu(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[PlayerResourceType.CurrencyPremium] + "...", delegate ()
			{
				on_resource_sub_menu(PlayerResourceType.CurrencyPremium);
			});

		debug_menu.insert_into_menu(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[PlayerResourceType.Lives] + "...", delegate ()
			{
				on_resource_sub_menu(PlayerResourceType.Lives);
			});

		debug_menu.insert_into_menu("Power Ups...", on_resource_power_up_menu);

		debug_menu.insert_into_menu("Reset All", delegate ()
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.debug_reset_all();
		});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Every enum value after PowerUpsStart is treated as a power-up, so the list follows the
	/// enum's order and values, and a type added after that marker shows up here without other
	/// changes.
	/// </summary>
	private void on_resource_power_up_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_resource_power_up_menu);

		foreach (PlayerResourceType type in Enum.GetValues(typeof(PlayerResourceType)))
		{
			if (type <= PlayerResourceType.PowerUpsStart)
			{
				continue;
			}

			// Copied into a variable scoped to this iteration so each delegate keeps its own type.
			PlayerResourceType power_up_type = type;

			debug_menu.insert_into_menu(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[type] + "...", delegate()
			{
				on_resource_sub_menu(power_up_type);
			});
		}

		debug_menu.insert_into_menu("Incent...", on_power_ups_incent_menu);

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Reads the level's tier scores once, when built. The tier entries set the score to exactly
	/// that value; the step entries add to it.
	/// </summary>
	private void on_resource_score_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_resource_score_menu);

		int score_tier_one = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ScoreDefinition.get_required_score(ScoreTier.One);
		int score_tier_two = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ScoreDefinition.get_required_score(ScoreTier.Two);
		int score_tier_three = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ScoreDefinition.get_required_score(ScoreTier.Three);

		debug_menu.insert_into_menu("Total: " + MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ScoreDefinition.ScoreTotal.ToString("N0"));

		debug_menu.insert_into_menu("1 Star: " + score_tier_one.ToString("N0"), delegate()
		{
			set_resource_amount(PlayerResourceType.LevelScore, score_tier_one);
		});

		debug_menu.insert_into_menu("2 Star: " + score_tier_two.ToString("N0"), delegate()
		{
			set_resource_amount(PlayerResourceType.LevelScore, score_tier_two);
		});

		debug_menu.insert_into_menu("3 Star: " + score_tier_three.ToString("N0"), delegate()
		{
			set_resource_amount(PlayerResourceType.LevelScore, score_tier_three);
		});

		debug_menu.insert_into_menu("+100", delegate()
		{
			change_resource_amount(PlayerResourceType.LevelScore, 100);
		});

		debug_menu.insert_into_menu("+1,000", delegate()
		{
			change_resource_amount(PlayerResourceType.LevelScore, 1000);
		});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Menus built here all share one Name because they come from the same delegate expression, so
	/// open_sub_menu treats two of them as the same menu. Lives get IAP and regen submenus, premium
	/// currency gets the gem sale, and the red Clear entry removes the whole amount.
	/// </summary>
	private void on_resource_sub_menu(PlayerResourceType resource_type)
	{
		FunctionMenu debug_menu = new FunctionMenu(delegate ()
		{
			on_resource_sub_menu(resource_type);
		});

		string display_name = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[resource_type];
		string quantity = display_name + ": " + MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(resource_type).ToString("N0");
		debug_menu.insert_into_menu(quantity);

		if (resource_type == PlayerResourceType.Lives)
		{
			debug_menu.insert_into_menu("Max IAP...", on_max_lives_iap_menu);
			debug_menu.insert_into_menu("Regen...", on_regen_lives_menu);
		}

		if (resource_type == PlayerResourceType.CurrencyPremium)
		{
			debug_menu.insert_into_menu("Gem Sale...", on_gem_sale_menu);
		}

		debug_menu.insert_into_menu("Add...", delegate ()
		{
			on_resource_add_menu(resource_type);
		});

		debug_menu.insert_into_menu("Subtract...", delegate ()
		{
			on_resource_subtract_menu(resource_type);
		});

		debug_menu.insert_into_menu("[BB0000]Clear " + display_name, delegate ()
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_all(resource_type, PlayerResourceSource.DebugMenu);
		});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Three exclusive states: no valid product, already bought, or eligible. Reset deletes the
	/// saved keys that match the ProductBase purchase-count prefix, the same reset as in the
	/// starter pack menu.
	/// </summary>
	private void on_max_lives_iap_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_max_lives_iap_menu, 1f);
		ProductIAP max_lives_iap = LivesMaxIAP.Product;

		if (max_lives_iap == null)
		{
			debug_menu.insert_into_menu("Unavailable::No Valid Product");
		}
		else if (MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedMaxLivesIAP)
		{
			debug_menu.insert_into_menu("Unavailable::Already Purchased");
			debug_menu.insert_into_menu("Reset Purchase History", delegate()
			{
				SaveSystem.delete_matching_keys("ProductBase::NumPurchases::");
			});
		}
		else
		{
			debug_menu.insert_into_menu(string.Format("RPI: {0}", ABVariables.LIVES_MAX_IAP_RPI.Value));
			// Not clamped, so 5 required attempts against 8 made shows -3.
			debug_menu.insert_into_menu(string.Format("Remaining Attempts (Popup): {0}", PopupLivesMaxIAP.LevelAttempts - Statistics.TotalAttempts));

			debug_menu.insert_into_menu("Ready now", delegate()
			{
				PopupLivesMaxIAP.debug_auto_show_early();
			});
		}

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Rebuilt every second. At max it shows the amount; below max it shows when the next life is
	/// due in local time and its countdown, and the entries pass 300, 60 or 0 seconds to
	/// debug_ready_life_early.
	/// </summary>
	private void on_regen_lives_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_regen_lives_menu, 1f);

		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.is_amount_maxed(PlayerResourceType.Lives))
		{
			debug_menu.insert_into_menu("At Max: " + MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.Lives));
		}
		else
		{
			DateTime date_life_ready = MonoBehaviourSingleton<PlayerResourceManager>.Instance.DateLifeReady.ToLocalTime();
			debug_menu.insert_into_menu(string.Format("Ready: {0} {1}",
				date_life_ready.ToShortDateString(), date_life_ready.ToLongTimeString()));
			debug_menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer(MonoBehaviourSingleton<PlayerResourceManager>.Instance.SecondsUntilLifeReady));

			debug_menu.insert_into_menu("Ready in 5:00", delegate()
			{
				MonoBehaviourSingleton<PlayerResourceManager>.Instance.debug_ready_life_early(300f);
			});

			debug_menu.insert_into_menu("Ready in 1:00", delegate()
			{
				MonoBehaviourSingleton<PlayerResourceManager>.Instance.debug_ready_life_early(60f);
			});

			debug_menu.insert_into_menu("Ready now", delegate()
			{
				MonoBehaviourSingleton<PlayerResourceManager>.Instance.debug_ready_life_early(0f);
			});
		}

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Every resource gets +1 and +10. The header row is the resource's plural name and does
	/// nothing.
	/// </summary>
	private void on_resource_add_menu(PlayerResourceType resource_type)
	{
		FunctionMenu debug_menu = new FunctionMenu(delegate ()
		{
			on_resource_add_menu(resource_type);
		});

		string display_name = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[resource_type];
		debug_menu.insert_into_menu(display_name);

		debug_menu.insert_into_menu("+1", delegate ()
		{
			change_resource_amount(resource_type, 1);
		});

		debug_menu.insert_into_menu("+10", delegate ()
		{
			change_resource_amount(resource_type, 10);
		});

		// Only premium currency gets the larger steps, up to 100,000,000.
		if (resource_type == PlayerResourceType.CurrencyPremium)
		{
			debug_menu.insert_into_menu("+100", delegate ()
			{
				change_resource_amount(resource_type, 100);
			});

			debug_menu.insert_into_menu("+1,000", delegate ()
			{
				change_resource_amount(resource_type, 1000);
			});

			debug_menu.insert_into_menu("+10,000", delegate ()
			{
				change_resource_amount(resource_type, 10000);
			});

			debug_menu.insert_into_menu("+100,000,000", delegate ()
			{
				change_resource_amount(resource_type, 100000000);
			});
		}

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Mirror of the add menu with negative deltas; change_resource_amount turns each into a
	/// remove_amount call of its absolute value.
	/// </summary>
	private void on_resource_subtract_menu(PlayerResourceType resource_type)
	{
		FunctionMenu debug_menu = new FunctionMenu(delegate ()
		{
			on_resource_subtract_menu(resource_type);
		});

		string display_name = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[resource_type];
		debug_menu.insert_into_menu(display_name);

		debug_menu.insert_into_menu("-1", delegate ()
		{
			change_resource_amount(resource_type, -1);
		});

		debug_menu.insert_into_menu("-10", delegate ()
		{
			change_resource_amount(resource_type, -10);
		});

		if (resource_type == PlayerResourceType.CurrencyPremium)
		{
			debug_menu.insert_into_menu("-100", delegate ()
			{
				change_resource_amount(resource_type, -100);
			});

			debug_menu.insert_into_menu("-1,000", delegate ()
			{
				change_resource_amount(resource_type, -1000);
			});

			debug_menu.insert_into_menu("-10,000", delegate ()
			{
				change_resource_amount(resource_type, -10000);
			});

			debug_menu.insert_into_menu("-100,000,000", delegate ()
			{
				change_resource_amount(resource_type, -100000000);
			});
		}

		open_sub_menu(debug_menu);
	}

	#endregion

	#region UI

	/// <summary>
	/// Tutorial flags, the debug anchor and the widget's own visibility, plus a Rate Us popup test.
	/// </summary>
	private void on_ui_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_ui_menu);

		debug_menu.insert_into_menu("Rate Us", delegate()
		{
			show_popup<PopupRateUs>();
		});

		debug_menu.insert_into_menu("Complete All Tutorials", delegate()
		{
			// Finds every type in TutorialBase's assembly that derives from it, directly or not,
			// and saves its completion flag under "TutorialBase::Complete::" plus the type's
			// simple name. Reset deletes keys that match that prefix.
			foreach (Type tutorial_type in typeof(TutorialBase).Assembly.GetTypes().Where(x => x.IsSubclassOf(typeof(TutorialBase))))
			{
				SaveSystem.set_bool("TutorialBase::Complete::" + tutorial_type.Name, true);
			}
		});

		debug_menu.insert_into_menu("Reset All Tutorials", delegate()
		{
			SaveSystem.delete_matching_keys("TutorialBase::Complete::");
		});

		debug_menu.insert_into_menu("Change Debug Anchor", change_anchor);
		debug_menu.insert_into_menu("Hide Widget", toggle_visibility);

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Shows the popup of type T when PopupManager has one, then closes the debug list; when get
	/// returns null, nothing is shown and the list stays open.
	/// </summary>
	private void show_popup<T>() where T : PopupBase
	{
		PopupBase popup = MonoBehaviourSingleton<PopupManager>.Instance.get<T>();

		if (popup != null)
		{
			popup.show();
			close_popup_list();
		}
	}

	#endregion

	#region Game Play Automation

	/// <summary>
	/// Each flag row flips one GameplayAutomation setting and is green while it is on. Since the
	/// colour is part of the label, the rebuilt menu holds a new key for that row.
	/// </summary>
	private void on_automation_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_automation_menu);

		if (MonoBehaviourSingleton<GameplayAutomation>.Instance.Active)
		{
			debug_menu.insert_into_menu(COLOR_ACTIVE + "Automate", delegate ()
			{
				// Do nothing!
			});
		}
		else
		{
			debug_menu.insert_into_menu("Automate", delegate ()
			{
				close_popup_list();
			});
		}

		// Reads the flag at build time; the rebuild after a click shows the flipped value.
		debug_menu.insert_into_menu((MonoBehaviourSingleton<GameplayAutomation>.Instance.DismissUI ? COLOR_ACTIVE : string.Empty) + "Dismiss UI", delegate ()
		{
			MonoBehaviourSingleton<GameplayAutomation>.Instance.DismissUI = !MonoBehaviourSingleton<GameplayAutomation>.Instance.DismissUI;
		});

		debug_menu.insert_into_menu((MonoBehaviourSingleton<GameplayAutomation>.Instance.UseMorannon ? COLOR_ACTIVE : string.Empty) + "Morannon", delegate ()
		{
			MonoBehaviourSingleton<GameplayAutomation>.Instance.UseMorannon = !MonoBehaviourSingleton<GameplayAutomation>.Instance.UseMorannon;
		});

		debug_menu.insert_into_menu((MonoBehaviourSingleton<GameplayAutomation>.Instance.PurchaseBalls ? COLOR_ACTIVE : string.Empty) + "Purchase Balls", delegate ()
		{
			MonoBehaviourSingleton<GameplayAutomation>.Instance.PurchaseBalls = !MonoBehaviourSingleton<GameplayAutomation>.Instance.PurchaseBalls;
		});

		debug_menu.insert_into_menu((MonoBehaviourSingleton<GameplayAutomation>.Instance.UsePowerUps ? COLOR_ACTIVE : string.Empty) + "Use Power Ups", delegate ()
		{
			MonoBehaviourSingleton<GameplayAutomation>.Instance.UsePowerUps = !MonoBehaviourSingleton<GameplayAutomation>.Instance.UsePowerUps;
		});

		debug_menu.insert_into_menu((MonoBehaviourSingleton<GameplayAutomation>.Instance.UseTigersBlood ? COLOR_ACTIVE : string.Empty) + "Use Tigers Blood", delegate ()
		{
			MonoBehaviourSingleton<GameplayAutomation>.Instance.UseTigersBlood = !MonoBehaviourSingleton<GameplayAutomation>.Instance.UseTigersBlood;
		});

		debug_menu.insert_into_menu((MonoBehaviourSingleton<GameplayAutomation>.Instance.PerformSeppuku ? COLOR_ACTIVE : string.Empty) + "Perform Seppuku", delegate ()
		{
			MonoBehaviourSingleton<GameplayAutomation>.Instance.PerformSeppuku = !MonoBehaviourSingleton<GameplayAutomation>.Instance.PerformSeppuku;
		});

		debug_menu.insert_into_menu((MonoBehaviourSingleton<GameplayAutomation>.Instance.RepeatLevel ? COLOR_ACTIVE : string.Empty) + "Repeat Level", delegate ()
		{
			MonoBehaviourSingleton<GameplayAutomation>.Instance.RepeatLevel = !MonoBehaviourSingleton<GameplayAutomation>.Instance.RepeatLevel;
		});

		debug_menu.insert_into_menu((MonoBehaviourSingleton<GameplayAutomation>.Instance.DebugSprites ? COLOR_ACTIVE : string.Empty) + "Display Debug Sprites", delegate ()
		{
			MonoBehaviourSingleton<GameplayAutomation>.Instance.DebugSprites = !MonoBehaviourSingleton<GameplayAutomation>.Instance.DebugSprites;
		});

		debug_menu.insert_into_menu("Time...", on_time_menu);

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Achievements

	/// <summary>
	/// Read-only achievement counters. Levels Complete shows the current progression index.
	/// </summary>
	private void on_achievement_stats_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_achievement_stats_menu);
		debug_menu.insert_into_menu("Levels Complete: " + MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex.ToString("N0"));
		debug_menu.insert_into_menu("Stars: " + MonoBehaviourSingleton<LevelManager>.Instance.ScoreTiersEarned.ToString("N0"));
		debug_menu.insert_into_menu("Power Ups Used: " + Achievements.TotalPowerUpsUsed.ToString("N0"));
		debug_menu.insert_into_menu("Minitaurs: " + Achievements.TotalMinitaursDefeated.ToString("N0"));
		debug_menu.insert_into_menu("Painguins: " + Achievements.TotalPainguinsDefeated.ToString("N0"));
		debug_menu.insert_into_menu("Baby Dragons: " + Achievements.TotalBabyDragonsDefeated.ToString("N0"));
		debug_menu.insert_into_menu("Highest Bounce Streak: " + Achievements.HighestBounceStreak.ToString("N0"));

		debug_menu.insert_into_menu("Cheats...", on_achievement_cheats_menu);

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Adds to achievement counters directly. The iOS-only entry resets all achievements through
	/// the Game Center adapter.
	/// </summary>
	private void on_achievement_cheats_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_achievement_cheats_menu);

		debug_menu.insert_into_menu("PowerUps +5", delegate()
		{
			// All three power-up entries increment the same ACHIEVEMENT_POWER_UPS_USED_5 id, by 5,
			// 25 and 50.
			Achievements.debug_increment_achievement_value(Achievements.ACHIEVEMENT_POWER_UPS_USED_5.Id, 5);
		});

		debug_menu.insert_into_menu("PowerUps +25", delegate()
		{
			Achievements.debug_increment_achievement_value(Achievements.ACHIEVEMENT_POWER_UPS_USED_5.Id, 25);
		});

		debug_menu.insert_into_menu("PowerUps +50", delegate()
		{
			Achievements.debug_increment_achievement_value(Achievements.ACHIEVEMENT_POWER_UPS_USED_5.Id, 50);
		});

		debug_menu.insert_into_menu("Minitaurs +5", delegate()
		{
			Achievements.debug_increment_achievement_value(Achievements.ACHIEVEMENT_DEFEAT_MINITAURS.Id, 5);
		});

		debug_menu.insert_into_menu("Painguins +5", delegate()
		{
			Achievements.debug_increment_achievement_value(Achievements.ACHIEVEMENT_DEFEAT_PAINGUINS.Id, 5);
		});

		debug_menu.insert_into_menu("Baby Dragons +5", delegate()
		{
			Achievements.debug_increment_achievement_value(Achievements.ACHIEVEMENT_DEFEAT_BABY_DRAGONS.Id, 5);
		});

		if (Platforms.IsiOS)
		{
			debug_menu.insert_into_menu("Reset Achievements", delegate()
			{
				GameCenterAchievementsAdapter.DEBUG_reset_all_achievements();
			});
		}

		open_sub_menu(debug_menu);
	}

	#endregion

	/// <summary>
	/// Read-only snapshot of lifetime statistics, rebuilt only when an entry is chosen. F1 and F2
	/// fix one and two decimals.
	/// </summary>
	private void on_statistics_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_statistics_menu);
		debug_menu.insert_into_menu("Total Level Attempts: " + Statistics.TotalAttempts.ToString("N0"));
		debug_menu.insert_into_menu("Stars: " + MonoBehaviourSingleton<LevelManager>.Instance.ScoreTiersEarned.ToString("N0"));
		debug_menu.insert_into_menu("Total Play Time: " + StringDefinitions.build_timer(Statistics.TotalPlayTime));
		debug_menu.insert_into_menu(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[PlayerResourceType.CurrencyPremium] + " Acquired: " + Statistics.get_num_acquired(PlayerResourceType.CurrencyPremium).ToString("N0"));
		debug_menu.insert_into_menu("Daily Gifts Acquired: " + Statistics.NumDailyGiftCollected.ToString("N0"));
		debug_menu.insert_into_menu("Incent Power Ups: " + Statistics.NumIncentPowerUpActivated.ToString("N0"));
		debug_menu.insert_into_menu("Loot Aquired: " + Statistics.NumLootAquired.ToString("N0"));
		// P1 prints a ratio as a percentage with one decimal, so 0.256 shows as 25.6 with a
		// percent sign.
		debug_menu.insert_into_menu("% Loot Aquired: " + Statistics.PercentLootAquired.ToString("P1"));
		debug_menu.insert_into_menu("% EoLC Loot Aquired: " + Statistics.PercentLevelCelebrationLootAquired.ToString("P1"));
		debug_menu.insert_into_menu("Total Power Up Time: " + StringDefinitions.build_timer(Statistics.TotalPowerUpTime));

		debug_menu.insert_into_menu("Balls Lost: " + Statistics.NumBallsLost.ToString("N0"));
		debug_menu.insert_into_menu("Avg Lost Ball Lifetime: " + Statistics.AverageLostBallLifetime.ToString("F1"));
		// Counts purchases of the single-ball variant of the LevelBalls product.
		debug_menu.insert_into_menu("Extra Balls Purchased: " + MonoBehaviourSingleton<ProductManager>.Instance.get_product(PlayerResourceType.LevelBalls, ProductStandardPlayerResource.Variant.One).NumPurchases.ToString("N0"));

		debug_menu.insert_into_menu("Avg Paddle Hits / Ball: " + Statistics.AveragePaddleBouncesPerBall.ToString("F2"));
		debug_menu.insert_into_menu("Avg Dmg / Normal Ball: " + Statistics.AverageDamagePerNormalBall.ToString("F2"));
		debug_menu.insert_into_menu("Avg Dmg / Fireball: " + Statistics.AverageDamagePerFireBall.ToString("F2"));
		debug_menu.insert_into_menu("Avg Dmg / Lightning Ball: " + Statistics.AverageDamagePerLightningBall.ToString("F2"));
		debug_menu.insert_into_menu("Avg Dmg / Barrel: " + Statistics.AverageDamagePerExplosiveBarrel.ToString("F2"));

		debug_menu.insert_into_menu("Power Ups...", on_power_up_statistics_menu);

		// Per-level statistics need a loaded level, so the entry appears only inside one.
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null)
		{
			debug_menu.insert_into_menu("Level Statistics...", on_level_statistics_menu);
		}

		open_sub_menu(debug_menu);
	}

	private void on_level_statistics_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_level_statistics_menu);
		debug_menu.insert_into_menu("Times Completed: " + Statistics.get_times_completed(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition));
		debug_menu.insert_into_menu("Play Time: " + StringDefinitions.build_timer(Statistics.get_play_time(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition)));
		debug_menu.insert_into_menu("High Score: " + MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.Score.ToString("N0"));
		debug_menu.insert_into_menu("Balls Lost: " + Statistics.get_num_balls_lost(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition).ToString("N0"));
		debug_menu.insert_into_menu("Assist Points: " + Statistics.get_assist_points(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition).ToString("N0"));
		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Uses the same after-PowerUpsStart rule as on_resource_power_up_menu and shows how many of
	/// each type were spent.
	/// </summary>
	private void on_power_up_statistics_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_power_up_statistics_menu);

		foreach (PlayerResourceType type in Enum.GetValues(typeof(PlayerResourceType)))
		{
			if (type <= PlayerResourceType.PowerUpsStart)
			{
				continue;
			}

			debug_menu.insert_into_menu(
				StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[type] +
				" Activated: " +
				Statistics.get_num_spent(type).ToString("N0")
			);
		}

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Each entry toggles lines in the info label, and is green when its first provider is in
	/// m_info_functions. FPS adds three lines and Interstitials two; Clear Info removes them all.
	/// </summary>
	private void on_info_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_info_menu);
		debug_menu.insert_into_menu("Clear Info", clear_info);

		debug_menu.insert_into_menu(
			(m_info_functions.Contains(get_item_count_info) ? COLOR_ACTIVE : string.Empty) + "Items Count",
			toggle_item_count_info
		);

		debug_menu.insert_into_menu(
			(m_info_functions.Contains(get_date_time_info) ? COLOR_ACTIVE : string.Empty) + "DateTime",
			toggle_date_time_info
		);

		debug_menu.insert_into_menu(
			(m_info_functions.Contains(get_fps_info) ? COLOR_ACTIVE : string.Empty) + "FPS",
			toggle_fps_info
		);

		debug_menu.insert_into_menu(
			(m_info_functions.Contains(get_interstitial_placement_info) ? COLOR_ACTIVE : string.Empty) + "Interstitials",
			toggle_interstitial_info
		);

		open_sub_menu(debug_menu);
	}

	#region Ad Manager

	/// <summary>
	/// Rebuilt every second. Frequency cap rows show the number shown against the A/B limit and the
	/// cap's remaining time; the skip entries and the two interstitial entries call AdManager's
	/// debug hooks.
	/// </summary>
	private void on_ad_manager_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_ad_manager_menu, 1f);
		debug_menu.insert_into_menu("Tapjoy Sale...", on_tapjoy_sale_menu);

		debug_menu.insert_into_menu("Interstitials RPI: " + ABVariables.INTERSTITIALS_UNLOCK_LEVEL.Value);
		// Time left on the cooldown, floored at zero: a 60 second cooldown 45 seconds in shows
		// 15.0, and 90 seconds in shows 0.0.
		float time_remaining_global_interstitial_cooldown
			= Mathf.Max(0f, AdManager.GlobalInterstitialCooldownSeconds - AdManager.SecondsSinceLastGlobalInterstitial);
		debug_menu.insert_into_menu("Global Interstitial Cooldown: " + time_remaining_global_interstitial_cooldown.ToString("0.0"));

		float time_remaining_external_interstitial_cooldown
			= Mathf.Max(0f, AdManager.ExternalInterstitialCooldownSeconds - AdManager.SecondsSinceLastExternalInterstitial);
		debug_menu.insert_into_menu("External Interstitial Cooldown: " + time_remaining_external_interstitial_cooldown.ToString("0.0"));

		debug_menu.insert_into_menu("Idle Interstitial: " + MonoBehaviourSingleton<AdManager>.Instance.IdleInterstitialTimeRemainingSeconds.ToString("0.0"));

		debug_menu.insert_into_menu(string.Format("Global Freq Cap: {0}/{1} TimeLeft: {2}",
			MonoBehaviourSingleton<AdManager>.Instance.GlobalFrequencyCapInterstitialsShownCount.ToString(),
			ABVariables.INTERSTITIAL_GLOBAL_FREQUENCY_CAP_LIMIT.Value,
			StringDefinitions.build_timer(MonoBehaviourSingleton<AdManager>.Instance.GlobalFrequencyCapTimeRemaining)));

		debug_menu.insert_into_menu(string.Format("External Freq Cap: {0}/{1} TimeLeft: {2}",
			MonoBehaviourSingleton<AdManager>.Instance.ExternalFrequencyCapInterstitialsShownCount.ToString(),
			ABVariables.INTERSTITIAL_EXTERNAL_FREQUENCY_CAP_LIMIT.Value,
			StringDefinitions.build_timer(MonoBehaviourSingleton<AdManager>.Instance.ExternalFrequencyCapTimeRemaining)));

		debug_menu.insert_into_menu("Last Placement: " + MonoBehaviourSingleton<AdManager>.Instance.LastPlacementName);
		debug_menu.insert_into_menu("Last Status: " + MonoBehaviourSingleton<AdManager>.Instance.LastStatus);
		debug_menu.insert_into_menu(string.Format("Levels Attempted: ({0}) / Completed ({1})", MonoBehaviourSingleton<AdManager>.Instance.LevelsAttempted, MonoBehaviourSingleton<AdManager>.Instance.LevelsCompleted));

		debug_menu.insert_into_menu("Skip Global Cooldown", delegate()
		{
			MonoBehaviourSingleton<AdManager>.Instance.debug_skip_global_interstitial_cooldown();
		});

		debug_menu.insert_into_menu("Skip External Cooldown", delegate()
		{
			MonoBehaviourSingleton<AdManager>.Instance.debug_skip_external_interstitial_cooldown();
		});

		debug_menu.insert_into_menu("Skip Global Frequency Cap Timer", delegate()
		{
			MonoBehaviourSingleton<AdManager>.Instance.debug_skip_global_frequency_cap_cooldown();
		});

		debug_menu.insert_into_menu("Skip External Frequency Cap Timer", delegate()
		{
			MonoBehaviourSingleton<AdManager>.Instance.debug_skip_external_frequency_cap_cooldown();
		});

		debug_menu.insert_into_menu("Skip Levels Attempted Cooldown", delegate()
		{
			MonoBehaviourSingleton<AdManager>.Instance.debug_skip_levels_attempted_cooldown();
		});

		debug_menu.insert_into_menu("Skip Levels Complete Cooldown", delegate()
		{
			MonoBehaviourSingleton<AdManager>.Instance.debug_skip_levels_completed_cooldown();
		});

		debug_menu.insert_into_menu("Request Interstitial", delegate()
		{
			MonoBehaviourSingleton<AdManager>.Instance.request_interstitial(InterstitialPlacement.Debug);
		});

		debug_menu.insert_into_menu("Force Show Interstitial", delegate()
		{
			MonoBehaviourSingleton<AdManager>.Instance.debug_force_show_interstitial();
		});

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Cloud Save

	/// <summary>
	/// One entry per save type in GCCloudSaveManager.header, each opening that type's stored ids.
	/// Post saves now through Main.
	/// </summary>
	private void on_cloud_save_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_cloud_save_menu);
		Dictionary<string, List<int>> save_states = GCCloudSaveManager.header;

		foreach (string key in save_states.Keys)
		{
			// Read here so each row's delegate captures the list for its own key.
			List<int> ids = save_states[key];

			debug_menu.insert_into_menu("Save Type: " + key, delegate ()
			{
				on_cloud_save_ids_menu(key, ids);
			});
		}

		debug_menu.insert_into_menu("Post (Save)", delegate ()
		{
			MonoBehaviourSingleton<Main>.Instance.save(true);
		});

		// The last-posted id and the clear entry appear only once an id has been posted.
		string last_id = BoACloudSaveManager.LastPostedFacebookId;

		if (!string.IsNullOrEmpty(last_id))
		{
			debug_menu.insert_into_menu("Last ID: " + last_id);
			debug_menu.insert_into_menu("Clear User Data", clear_user_data);
		}

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Clears cloud data for the last posted Facebook id, read again when the entry is chosen.
	/// </summary>
	private void clear_user_data()
	{
		GCCloudDataHandler.clear_user_data(new List<string> { BoACloudSaveManager.LastPostedFacebookId });
	}

	/// <summary>
	/// Lists the stored ids of one save type; choosing one loads that state.
	/// </summary>
	private void on_cloud_save_ids_menu(string save_type, List<int> ids)
	{
		FunctionMenu debug_menu = new FunctionMenu(delegate ()
		{
			on_cloud_save_ids_menu(save_type, ids);
		});

		foreach (int id in ids)
		{
			// Each id is read as seconds since DateTimeUtilities.UNIX_EPOCH to build the date
			// label. The load dereferences CurrentUser, so a Facebook user must be logged in.
			debug_menu.insert_into_menu(string.Format("ID: {0} Date: {1} ", id, DateTimeUtilities.UNIX_EPOCH.AddSeconds(id).ToLongDateString()), delegate ()
			{
				GCCloudSaveManager.load_save_state(
					GCFacebookManager.Instance.CurrentUser.Id,
					GCFacebookManager.Instance.CurrentUser.SecondaryIds,
					save_type,
					id
				);
			});
		}

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Cross Promo

	/// <summary>
	/// Shows the cross-promo settings as read-only rows, except the package name, which opens the
	/// list of candidates.
	/// </summary>
	private void on_cross_promo_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_cross_promo_menu);
		// Stripped from the asset URLs to shorten the labels: a ButtonURL of root_url followed by
		// "button.png" shows as just "button.png".
		string root_url = string.Format("{0}{1}/", CrossPromo.ROOT_URL, CrossPromo.GameName.ToLower());

		debug_menu.insert_into_menu(CrossPromo.PackageName, on_cross_promo_package_name_menu);
		debug_menu.insert_into_menu(CrossPromo.ROOT_URL);
		debug_menu.insert_into_menu(CrossPromo.ButtonURL.Replace(root_url, string.Empty));
		debug_menu.insert_into_menu(CrossPromo.PopupURL.Replace(root_url, string.Empty));
		debug_menu.insert_into_menu(CrossPromo.MarketFilename.Replace(root_url, string.Empty));
		debug_menu.insert_into_menu(CrossPromo.MarketURL);

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Entries do nothing when chosen; names that repeat in PackageNameList appear once.
	/// </summary>
	private void on_cross_promo_package_name_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_cross_promo_package_name_menu);

		for (int i = 0;  i < CrossPromo.PackageNameList.Length;  ++i)
		{
			string package_name = CrossPromo.PackageNameList[i];

			debug_menu.insert_into_menu(package_name, delegate ()
			{
				// Do nothing!
			});
		}

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Daily Gift

	/// <summary>
	/// Rebuilt every second. Shows the gift count, the doubling delay, the ready time in local time
	/// and its countdown; the entries pass 300, 60 or 0 seconds to debug_ready_gift_early.
	/// </summary>
	private void on_daily_gift_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_daily_gift_menu, 1f);
		DateTime date_gift_ready = PopupDailyGift.DateGiftReady.ToLocalTime();
		debug_menu.insert_into_menu("Daily Gifts Acquired: " + Statistics.NumDailyGiftCollected.ToString("N0"));
		debug_menu.insert_into_menu("Daily Gift Doubling Delay: " + ABVariables.DAILY_GIFT_DOUBLING_DELAY.Value);
		debug_menu.insert_into_menu(string.Format("Ready: {0} {1}",
			date_gift_ready.ToShortDateString(), date_gift_ready.ToLongTimeString()));
		debug_menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer(PopupDailyGift.SecondsUntilGiftReady));

		debug_menu.insert_into_menu("Ready in 5:00", delegate()
		{
			PopupDailyGift.debug_ready_gift_early(300f);
		});

		debug_menu.insert_into_menu("Ready in 1:00", delegate()
		{
			PopupDailyGift.debug_ready_gift_early(60f);
		});

		debug_menu.insert_into_menu("Ready now", delegate()
		{
			PopupDailyGift.debug_ready_gift_early(0f);
		});

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Facebook

	/// <summary>
	/// Rebuilt every second. Logged in, it shows account, invite and request counters, the friends
	/// list once loaded, and the invite tools; logged out, it offers the login popup and login.
	/// Delete Saved Data is always there.
	/// </summary>
	private void on_facebook_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_facebook_menu, 1f);
		// Falls back to the text "Null" when there is no current user.
		string user_name = GCFacebookManager.Instance.CurrentUser != null ? GCFacebookManager.Instance.CurrentUser.FullName : "Null";

		debug_menu.insert_into_menu("Initialized: " + GCFacebookManager.Instance.IsInitialized);

		if (GCFacebookManager.Instance.IsLoggedIn)
		{
			debug_menu.insert_into_menu("App ID: " + FB.AppId);
			debug_menu.insert_into_menu("User ID: " + GCFacebookManager.Instance.CurrentUser.Id);
			debug_menu.insert_into_menu("User: " + user_name);
			debug_menu.insert_into_menu("Invites Sent: " + MonoBehaviourSingleton<SocialManager>.Instance.NumInviteSent);
			debug_menu.insert_into_menu("Invites Remaining: " + MonoBehaviourSingleton<SocialManager>.Instance.NumRemainingInvites);
			debug_menu.insert_into_menu("Requests Sent: " + MonoBehaviourSingleton<SocialManager>.Instance.NumRequestSent);
			debug_menu.insert_into_menu("Requests Remaining: " + MonoBehaviourSingleton<SocialManager>.Instance.NumRemainingRequests);

			if (GCFacebookManager.Instance.FriendsLoaded)
			{
				debug_menu.insert_into_menu(string.Format("Friends ({0})...",
					GCFacebookManager.Instance.Friends.Count), on_friends_menu);
			}

			// The invite tools unlock at the A/B progression threshold; below it, only the
			// threshold is shown.
			if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= ABVariables.FACEBOOK_INVITE_POPUP_RPI.Value)
			{
				debug_menu.insert_into_menu("Facebook Invite native...", on_facebook_invite_native_menu);
			}
			else
			{
				debug_menu.insert_into_menu("Facebook Invite RPI: " + ABVariables.FACEBOOK_INVITE_POPUP_RPI.Value);
			}
			debug_menu.insert_into_menu("Logout", delegate()
			{
				GCFacebookManager.Instance.logout();
			});
		}
		else
		{
			debug_menu.insert_into_menu("Facebook Login popup...", on_facebook_login_popup_menu);
			debug_menu.insert_into_menu("Login", delegate()
			{
				GCFacebookManager.Instance.login();
			});
		}

		debug_menu.insert_into_menu("Delete Saved Data", delegate()
		{
			MonoBehaviourSingleton<SocialManager>.Instance.debug_delete_save_data();
		});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Friends with the same full name appear once, since labels are keys.
	/// </summary>
	private void on_friends_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_friends_menu);

		foreach (GCFacebookFriend friend in GCFacebookManager.Instance.Friends)
		{
			debug_menu.insert_into_menu(friend.FullName);
		}

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Shows when the invite popup may next appear and lets its cooldown be set to 5, 1 or 0
	/// minutes.
	/// </summary>
	private void on_facebook_invite_native_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_facebook_invite_native_menu, 1f);
		DateTime date_until_can_show = InternalInterstitialPopupFacebookInvite.DateUntilCanShow.ToLocalTime();
		debug_menu.insert_into_menu(string.Format("Popup can show: {0} {1}",
			date_until_can_show.ToShortDateString(), date_until_can_show.ToLongTimeString()));
		debug_menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer(InternalInterstitialPopupFacebookInvite.SecondsUntilCanShow));

		debug_menu.insert_into_menu("Ready in 5:00", delegate()
		{
			InternalInterstitialPopupFacebookInvite.debug_set_cooldown(TimeSpan.FromMinutes(5));
		});

		debug_menu.insert_into_menu("Ready in 1:00", delegate()
		{
			InternalInterstitialPopupFacebookInvite.debug_set_cooldown(TimeSpan.FromMinutes(1));
		});

		debug_menu.insert_into_menu("Ready now", delegate()
		{
			InternalInterstitialPopupFacebookInvite.debug_set_cooldown(TimeSpan.Zero);
		});

		// The invite request is offered either way: as Show now when SocialManager allows invites,
		// otherwise as Force show beside the counters that block it.
		Action show_popup_now = delegate()
		{
			string invite_message = "Come play Brick Breaker Hero with me!";
			GCFacebookManager.Instance.show_app_invite_request(invite_message, invite_message, "AppInvite", null);
		};

		if (MonoBehaviourSingleton<SocialManager>.Instance.can_send_invites())
		{
			debug_menu.insert_into_menu("Show now", show_popup_now);
		}
		else
		{
			debug_menu.insert_into_menu("Time to invite count reset: " + MonoBehaviourSingleton<SocialManager>.Instance.TimeToInviteCountReset);
			debug_menu.insert_into_menu("Invites Sent: " + MonoBehaviourSingleton<SocialManager>.Instance.NumInviteSent);
			debug_menu.insert_into_menu("Invites Remaining: " + MonoBehaviourSingleton<SocialManager>.Instance.NumRemainingInvites);
			debug_menu.insert_into_menu("Force show", show_popup_now);
		}

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Same cooldown controls as the invite menu, for the login popup; Show now opens
	/// PopupFacebookInfo straight away.
	/// </summary>
	private void on_facebook_login_popup_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_facebook_login_popup_menu, 1f);
		DateTime date_until_can_show = InternalInterstitialPopupFacebookLogin.DateUntilCanShow.ToLocalTime();
		debug_menu.insert_into_menu(string.Format("Popup can show: {0} {1}",
			date_until_can_show.ToShortDateString(), date_until_can_show.ToLongTimeString()));
		debug_menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer(InternalInterstitialPopupFacebookLogin.SecondsUntilCanShow));

		debug_menu.insert_into_menu("Ready in 5:00", delegate()
		{
			InternalInterstitialPopupFacebookLogin.debug_set_cooldown(TimeSpan.FromMinutes(5));
		});

		debug_menu.insert_into_menu("Ready in 1:00", delegate()
		{
			InternalInterstitialPopupFacebookLogin.debug_set_cooldown(TimeSpan.FromMinutes(1));
		});

		debug_menu.insert_into_menu("Ready now", delegate()
		{
			InternalInterstitialPopupFacebookLogin.debug_set_cooldown(TimeSpan.Zero);
		});

		debug_menu.insert_into_menu("Show now", delegate()
		{
			PopupFacebookInfo popup_facebook_info = MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookInfo>();
			popup_facebook_info.show();
		});

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Leanplum

	/// <summary>
	/// One entry per A/B variable, labelled by its Leanplum name, each opening a view of its
	/// dashboard and local values.
	/// </summary>
	private void on_leanplum_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_leanplum_menu);
		List<ABTestManager.ABVariableData> ab_variable_data = ABTestManager.all_ab_variable_data;

		for (int i = 0;  i < ab_variable_data.Count;  ++i)
		{
			// Declared inside the loop, so each delegate keeps its own variable.
			ABTestManager.ABVariableData variable_data = ab_variable_data[i];

			debug_menu.insert_into_menu(variable_data.LeanplumName, delegate ()
			{
				on_leanplum_variable_menu(variable_data);
			});
		}

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Lists the dashboard name and value, a red separator, then the local name and value, with an
	/// arrow before each value line. Duplicate lines are dropped, so if both names match the local
	/// one is not shown.
	/// </summary>
	private void on_leanplum_variable_menu(ABTestManager.ABVariableData variable_data)
	{
		FunctionMenu debug_menu = new FunctionMenu(delegate ()
		{
			on_leanplum_variable_menu(variable_data);
		});

		debug_menu.insert_into_menu("Dashboard:");
		debug_menu.insert_into_menu(variable_data.LeanplumName);
		print_data(debug_menu, variable_data.LeanplumValue, " => ");

		debug_menu.insert_into_menu("[BB0000]-------");
		debug_menu.insert_into_menu("Local:");
		debug_menu.insert_into_menu(variable_data.LocalName);
		print_data(debug_menu, variable_data.LocalValue, " -> ");

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Steps the SegmentChurned attribute, clamped to 0..1. From 0.95, "+ 0.1" and "+ 1.0" both
	/// give 1.
	/// </summary>
	private void on_leanplum_attributes_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_leanplum_attributes_menu, 1f);
		debug_menu.insert_into_menu("SegmentChurned: " + m_segment_churned.ToString("0.000"));

		debug_menu.insert_into_menu("+ 1.0", delegate ()
		{
			update_leanplum_attribute("SegmentChurned", Mathf.Clamp(m_segment_churned + 1f, 0f, 1f));
		});

		debug_menu.insert_into_menu("- 1.0", delegate ()
		{
			update_leanplum_attribute("SegmentChurned", Mathf.Clamp(m_segment_churned - 1f, 0f, 1f));
		});

		debug_menu.insert_into_menu("+ 0.1", delegate ()
		{
			// TIME_SCALE_MIN supplies the 0.1 step here.
			update_leanplum_attribute("SegmentChurned", Mathf.Clamp(m_segment_churned + TIME_SCALE_MIN, 0f, 1f));
		});

		debug_menu.insert_into_menu("- 0.1", delegate ()
		{
			update_leanplum_attribute("SegmentChurned", Mathf.Clamp(m_segment_churned - TIME_SCALE_MIN, 0f, 1f));
		});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Only SegmentChurned is handled; any other name is ignored. The local value keeps full float
	/// precision and the rounded value is sent through Leanplum.SetUserAttributes.
	/// </summary>
	private void update_leanplum_attribute(string which_attribute, float what_value)
	{
		if ("SegmentChurned" == which_attribute)
		{
			m_segment_churned = what_value;
			Dictionary<string, object> attribute_dictionary = new Dictionary<string, object>();
			// Rounding to one decimal removes the float drift that repeated 0.1 steps leave in the
			// local value.
			attribute_dictionary[which_attribute] = (float) Math.Round(m_segment_churned, 1);
			Leanplum.SetUserAttributes(attribute_dictionary);
		}
	}

	/// <summary>
	/// Turns a value into rows: a string gives one row per line, an object array one per element,
	/// anything else one from ToString, each with the prefix. "a\nb" with " =&gt; " gives " =&gt;
	/// a" and " =&gt; b". raw_data and array elements must not be null, since they reach ToString.
	/// </summary>
	private void print_data(FunctionMenu menu, object raw_data, string prefix = "")
	{
		if (raw_data is string)
		{
			string atom = raw_data as string;
			string[] molecules = atom.Split(new char[] { '\n' });

			for (int j = 0; j < molecules.Length; ++j)
			{
				menu.insert_into_menu(prefix + molecules[j]);
			}
		}
		else if (raw_data is object[])
		{
			// Repeated element texts collapse into one row.
			object[] terse_data = raw_data as object[];

			for (int i = 0; i < terse_data.Length; ++i)
			{
				menu.insert_into_menu(prefix + terse_data[i].ToString());
			}
		}
		else
		{
			menu.insert_into_menu(prefix + raw_data.ToString());
		}
	}

	#endregion

	#region System

	/// <summary>
	/// Time, session, id and info tools, plus resource flushing, saving and a full data wipe.
	/// </summary>
	private void on_system_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_system_menu);
		debug_menu.insert_into_menu("Time...", on_time_menu);
		debug_menu.insert_into_menu("Session...", on_session_menu);
		debug_menu.insert_into_menu("IDs...", on_ids_menu);
		debug_menu.insert_into_menu("Info...", on_info_menu);

		debug_menu.insert_into_menu(string.Format("{0}Allow Flushing: {1}",
			Main.IsFlushingAllowed ? COLOR_ACTIVE : string.Empty, Main.IsFlushingAllowed), delegate()
		{
			Main.IsFlushingAllowed = !Main.IsFlushingAllowed;
		});

		// Bound to the ResourceManager instance that exists when the menu is built.
		debug_menu.insert_into_menu("Flush Now!", MonoBehaviourSingleton<ResourceManager>.Instance.flush);

		debug_menu.insert_into_menu("Save", delegate ()
		{
			MonoBehaviourSingleton<Main>.Instance.save(true);
		});

		debug_menu.insert_into_menu("Delete Data & Quit", delegate ()
		{
			// This entry only creates the object; its DebugDataWipe component does the wiping.
			new GameObject().AddComponent<DebugDataWipe>();
		});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Rebuilt every second to show the current scale. Max and Min are steps of plus or minus 10
	/// that the clamp pins at 10 and 0.1.
	/// </summary>
	private void on_time_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_time_menu, 1f);
		debug_menu.insert_into_menu("Time Scale: " + Time.timeScale.ToString("0.00"));

		debug_menu.insert_into_menu("Default", delegate ()
		{
			// Sets the scale directly, without the clamp.
			Time.timeScale = 1f;
		});

		debug_menu.insert_into_menu("Max", delegate ()
		{
			change_time_scale(TIME_SCALE_MAX);
		});

		debug_menu.insert_into_menu("Min", delegate ()
		{
			change_time_scale(-TIME_SCALE_MAX);
		});

		debug_menu.insert_into_menu("+ 1.0", delegate ()
		{
			change_time_scale(1f);
		});

		debug_menu.insert_into_menu("- 1.0", delegate ()
		{
			change_time_scale(-1f);
		});

		debug_menu.insert_into_menu("+ 0.1", delegate ()
		{
			change_time_scale(TIME_SCALE_MIN);
		});

		debug_menu.insert_into_menu("- 0.1", delegate ()
		{
			change_time_scale(-TIME_SCALE_MIN);
		});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Shows Main.Session and opens the add and subtract submenus.
	/// </summary>
	private void on_session_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_session_menu);
		debug_menu.insert_into_menu("Session: " + Main.Session);

		debug_menu.insert_into_menu("Add...", delegate ()
		{
			on_session_add_menu();
		});

		debug_menu.insert_into_menu("Subtract...", delegate ()
		{
			on_session_subtract_menu();
		});

		debug_menu.insert_into_menu("[BB0000]Clear", delegate ()
		{
			// Passes the negative of the current session count as the change.
			Main.debug_change_session(-Main.Session);
		});

		open_sub_menu(debug_menu);
	}

	private void on_session_add_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_session_add_menu);
		debug_menu.insert_into_menu("Session: " + Main.Session);

		debug_menu.insert_into_menu("+1", delegate ()
		{
			Main.debug_change_session(1);
		});

		debug_menu.insert_into_menu("+10", delegate ()
		{
			Main.debug_change_session(10);
		});

		debug_menu.insert_into_menu("+100", delegate ()
		{
			Main.debug_change_session(100);
		});

		debug_menu.insert_into_menu("+1,000", delegate ()
		{
			Main.debug_change_session(1000);
		});

		open_sub_menu(debug_menu);
	}

	private void on_session_subtract_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_session_subtract_menu);
		debug_menu.insert_into_menu("Session: " + Main.Session);

		debug_menu.insert_into_menu("-1", delegate ()
		{
			Main.debug_change_session(-1);
		});

		debug_menu.insert_into_menu("-10", delegate ()
		{
			Main.debug_change_session(-10);
		});

		debug_menu.insert_into_menu("-100", delegate ()
		{
			Main.debug_change_session(-100);
		});

		debug_menu.insert_into_menu("-1,000", delegate ()
		{
			Main.debug_change_session(-1000);
		});

		open_sub_menu(debug_menu);
	}

	/// <summary>
	/// Read-only identifiers for the device and the Facebook app.
	/// </summary>
	private void on_ids_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_ids_menu);
		debug_menu.insert_into_menu("Advertiser ID: " + Main.AdvertiserID);
		debug_menu.insert_into_menu("Vendor ID: " + DeviceUtilities.vendor_id);
		debug_menu.insert_into_menu("FB App ID: " + FB.AppId);
		// The user id is read only when logged in, since CurrentUser is dereferenced.
		debug_menu.insert_into_menu("FB User ID: " + (GCFacebookManager.Instance.IsLoggedIn ? GCFacebookManager.Instance.CurrentUser.Id : "not-logged-in"));
		open_sub_menu(debug_menu);
	}

	#endregion

	#region Tapjoy Sale

	/// <summary>
	/// Below the A/B progression threshold only the threshold is shown. Above it: sale status, when
	/// the popup may next appear and its countdown, cooldown setters for 5, 1 and 0 minutes, and an
	/// entry that shows the popup directly.
	/// </summary>
	private void on_tapjoy_sale_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_tapjoy_sale_menu, 1f);
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= ABVariables.TAPJOY_REQUIRED_PROGRESSION_INDEX.Value)
		{
			DateTime date_until_can_show = InternalInterstitialPopupTapjoySale.DateUntilCanShow.ToLocalTime();
			if (MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.TapjoySale))
			{
				debug_menu.insert_into_menu("Sale time remaining: " + StringDefinitions.build_timer(MonoBehaviourSingleton<SaleManager>.Instance.get_sale_display_time(SaleManager.SaleType.TapjoySale)));
			}
			else
			{
				debug_menu.insert_into_menu("Tapjoy sale inactive!");
			}
			debug_menu.insert_into_menu(string.Format("Popup can show: {0} {1}",
				date_until_can_show.ToShortDateString(), date_until_can_show.ToLongTimeString()));
			debug_menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer(InternalInterstitialPopupTapjoySale.SecondsUntilCanShow));

			debug_menu.insert_into_menu("Ready in 5:00", delegate()
			{
				InternalInterstitialPopupTapjoySale.debug_set_cooldown(TimeSpan.FromMinutes(5));
			});

			debug_menu.insert_into_menu("Ready in 1:00", delegate()
			{
				InternalInterstitialPopupTapjoySale.debug_set_cooldown(TimeSpan.FromMinutes(1));
			});

			debug_menu.insert_into_menu("Ready now", delegate()
			{
				InternalInterstitialPopupTapjoySale.debug_set_cooldown(TimeSpan.Zero);
			});

			debug_menu.insert_into_menu("Show now", delegate()
			{
				PopupTapjoySale popup_tapjoy_sale = MonoBehaviourSingleton<PopupManager>.Instance.get<PopupTapjoySale>();
				popup_tapjoy_sale.show();
			});
		}
		else
		{
			debug_menu.insert_into_menu("Tapjoy RPI: " + ABVariables.TAPJOY_REQUIRED_PROGRESSION_INDEX.Value);
		}

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Gem Sale

	/// <summary>
	/// Same layout as the Tapjoy menu, using the gem sale, its popup and its own threshold.
	/// </summary>
	private void on_gem_sale_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_gem_sale_menu, 1f);
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= ABVariables.GEM_SALE_RPI.Value)
		{
			DateTime date_until_can_show = InternalInterstitialPopupGemSale.DateUntilCanShow.ToLocalTime();
			if (MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.GemSale))
			{
				debug_menu.insert_into_menu("Sale time remaining: " + StringDefinitions.build_timer(MonoBehaviourSingleton<SaleManager>.Instance.get_sale_display_time(SaleManager.SaleType.GemSale)));
			}
			else
			{
				debug_menu.insert_into_menu("Gem sale inactive!");
			}
			debug_menu.insert_into_menu(string.Format("Popup can show: {0} {1}",
				date_until_can_show.ToShortDateString(), date_until_can_show.ToLongTimeString()));
			debug_menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer(InternalInterstitialPopupGemSale.SecondsUntilCanShow));

			debug_menu.insert_into_menu("Ready in 5:00", delegate()
			{
				InternalInterstitialPopupGemSale.debug_set_cooldown(TimeSpan.FromMinutes(5));
			});

			debug_menu.insert_into_menu("Ready in 1:00", delegate()
			{
				InternalInterstitialPopupGemSale.debug_set_cooldown(TimeSpan.FromMinutes(1));
			});

			debug_menu.insert_into_menu("Ready now", delegate()
			{
				InternalInterstitialPopupGemSale.debug_set_cooldown(TimeSpan.Zero);
			});

			debug_menu.insert_into_menu("Show now", delegate()
			{
				PopupGemSale popup_gem_sale = MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGemSale>();
				popup_gem_sale.show();
			});
		}
		else
		{
			debug_menu.insert_into_menu("Gem Sale RPI: " + ABVariables.GEM_SALE_RPI.Value);
		}

		open_sub_menu(debug_menu);
	}


	private void on_sale_currency_premium_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_sale_currency_premium_menu, 1f);

		if (IAPHelper.IsSaleActive)
		{
			debug_menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer(SaleCurrencyPremiumBase.TimeRemainingSeconds));

			debug_menu.insert_into_menu("End in 5:00", delegate()
			{
			});

			debug_menu.insert_into_menu("End in 1:00", delegate()
			{
			});

			debug_menu.insert_into_menu("End now", delegate()
			{
			});
		}

		debug_menu.insert_into_menu("Process Sales", delegate()
		{
			IAPHelper.process_sales();
		});

		open_sub_menu(debug_menu);
	}

	#endregion

	#region Starter Pack

	/// <summary>
	/// Three exclusive states: available with cooldown controls, unavailable after an IAP purchase,
	/// or not yet unlocked, showing the three A/B thresholds.
	/// </summary>
	private void on_starter_pack_menu()
	{
		FunctionMenu debug_menu = new FunctionMenu(on_starter_pack_menu, 1f);

		if (StarterPack.IsAvailable)
		{
			DateTime date_until_can_show = InternalInterstitialPopupStarterPack.DateUntilCanShow.ToLocalTime();
			debug_menu.insert_into_menu(string.Format("Can show: {0} {1}",
				date_until_can_show.ToShortDateString(), date_until_can_show.ToLongTimeString()));

			debug_menu.insert_into_menu("Remaining: " + StringDefinitions.build_timer(InternalInterstitialPopupStarterPack.SecondsUntilCanShow));

			debug_menu.insert_into_menu("Ready in 5:00", delegate()
			{
				InternalInterstitialPopupStarterPack.debug_set_cooldown(TimeSpan.FromMinutes(5));
			});

			debug_menu.insert_into_menu("Ready in 1:00", delegate()
			{
				InternalInterstitialPopupStarterPack.debug_set_cooldown(TimeSpan.FromMinutes(1));
			});

			debug_menu.insert_into_menu("Ready now", delegate()
			{
				InternalInterstitialPopupStarterPack.debug_set_cooldown(TimeSpan.Zero);
			});

			debug_menu.insert_into_menu("Show now", delegate()
			{
				PopupStarterPack popup_starter_pack = MonoBehaviourSingleton<PopupManager>.Instance.get<PopupStarterPack>();
				popup_starter_pack.show();
			});
		}
		else if (MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedProductIAP)
		{
			debug_menu.insert_into_menu("Unavailable::HasPurchasedProductIAP");
		}
		else
		{
			debug_menu.insert_into_menu("Popup RPI: " + ABVariables.STARTER_POPUP_STARTER_PACK_RPI.Value);
			debug_menu.insert_into_menu("Map Button RPI: " + ABVariables.STARTER_SCREEN_MAP_RPI.Value);
			debug_menu.insert_into_menu("Shop RPI: " + ABVariables.STARTER_POPUP_CURRENCY_PREMIUM_RPI.Value);
		}

		// Deletes the saved keys that match the ProductBase purchase-count prefix.
		debug_menu.insert_into_menu("Reset Purchase History", delegate()
		{
			SaveSystem.delete_matching_keys("ProductBase::NumPurchases::");
		});

		open_sub_menu(debug_menu);
	}

	#endregion

	/// <summary>
	/// The drop appears one unit below the level's top edge, shifted sideways by a random amount
	/// between -3 and 3.
	/// </summary>
	private void spawn_loot(PlayerResourceType player_resource_type)
	{
		Vector3 position = MonoBehaviourSingleton<LevelManager>.Instance.EdgeTop.transform.position
			+ new Vector3(UnityEngine.Random.Range(-3f, 3f), -1f, 0f);
		MonoBehaviourSingleton<LootManager>.Instance.spawn_random(player_resource_type, position, SpawnSource.Debug);
	}

	/// <summary>
	/// Marks every objective of the running level complete, then closes the list after the short
	/// delay; does nothing outside a level.
	/// </summary>
	private void tigers_blood()
	{
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
		{
			return;
		}

		foreach (ObjectiveBase objective in MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.Objectives)
		{
			objective.debug_complete();
		}

		close_popup_list();
	}

	/// <summary>
	/// Adds delta and clamps to 0.1..10: from 9.5, +1 gives 10; from 0.15, -0.1 gives 0.1 rather
	/// than 0.05.
	/// </summary>
	private void change_time_scale(float delta)
	{
		Time.timeScale = Mathf.Clamp(Time.timeScale + delta, TIME_SCALE_MIN, TIME_SCALE_MAX);
	}

	/// <summary>
	/// A positive delta adds; zero or negative removes its absolute value, so 0 calls remove_amount
	/// with 0. Either way PopupManager is then asked to show pending popups, as in
	/// set_resource_amount.
	/// </summary>
	private void change_resource_amount(PlayerResourceType resource_type, int delta)
	{
		if (delta > 0)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(resource_type, delta, PlayerResourceSource.DebugMenu);
		}
		else
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(resource_type, Mathf.Abs(delta), PlayerResourceSource.DebugMenu);
		}

		MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
	}

	private void set_resource_amount(PlayerResourceType resource_type, int amount)
	{
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.set_amount(resource_type, amount, PlayerResourceSource.DebugMenu);
		MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
	}

	/// <summary>
	/// Needs at least one life: without one it shows the max-lives offer when one is pending,
	/// otherwise the lives popup, and loads nothing.
	/// </summary>
	private void load_level(LevelDefinition level_definition)
	{
		if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.Lives, 1))
		{
			if (!PopupLivesMaxIAP.show_if_pending())
			{
				PopupLives popup_resource = MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLives>();
				popup_resource.show();
			}
			return;
		}

		MonoBehaviourSingleton<LevelManager>.Instance.prep_level(level_definition);

		// prep_level leaves PendingLevel null when it could not prepare the definition, which is
		// reported in a generic error popup; otherwise the level-ready popup opens and the list
		// closes.
		if (MonoBehaviourSingleton<LevelManager>.Instance.PendingLevel == null)
		{
			PopupGenericMessage popup_generic_message = MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>();
			popup_generic_message.show("Error", string.Format("Invalid data:\n\n{0}", level_definition.ToString()), false);
			return;
		}

		show_popup<PopupLevelReady>();
	}

	/// <summary>
	/// Changes only the saved progression index; nothing is loaded.
	/// </summary>
	private void set_level_progression_index(LevelDefinition level_definition)
	{
		MonoBehaviourSingleton<LevelManager>.Instance.debug_set_current_progression_index(level_definition.Index);
	}

	#region Toggle Info

	/// <summary>
	/// Adds the counter and its three lines together, or removes them together and destroys the
	/// counter. Unity reports a destroyed component as null, so after Destroy completes the next
	/// call takes the add branch.
	/// </summary>
	private void toggle_fps_info()
	{
		if (m_fps_counter == null)
		{
			m_fps_counter = gameObject.AddComponent<FPSCounter>();
			add_info_tracking(get_fps_info);
			add_info_tracking(get_average_fps_info);
			add_info_tracking(get_lowest_fps_info);
		}
		else
		{
			remove_info_tracking(get_fps_info);
			remove_info_tracking(get_average_fps_info);
			remove_info_tracking(get_lowest_fps_info);
			Destroy(m_fps_counter);
		}
	}

	private string get_fps_info()
	{
		return "Fps: " + m_fps_counter.FPS.ToString("f2");
	}

	private string get_average_fps_info()
	{
		return "Avg: " + m_fps_counter.AverageFPS.ToString("f2");
	}

	/// <summary>
	/// LowestFPS still at float.MaxValue means no frame has been measured yet.
	/// </summary>
	private string get_lowest_fps_info()
	{
		if (m_fps_counter.LowestFPS == float.MaxValue)
		{
			return "Low: Waiting";
		}

		return "Low: " + m_fps_counter.LowestFPS.ToString("f2");
	}

	/// <summary>
	/// Presence in m_info_functions picks the direction; the date and interstitial toggles follow
	/// the same pattern.
	/// </summary>
	private void toggle_item_count_info()
	{
		if (m_info_functions.Contains(get_item_count_info))
		{
			remove_info_tracking(get_item_count_info);
		}
		else
		{
			add_info_tracking(get_item_count_info);
		}
	}

	private string get_item_count_info()
	{
		return "Items: " + MonoBehaviourSingleton<WorldObjectManager>.Instance.get_spawned_object_count(Vitality.Invulnerable);
	}

	private void toggle_date_time_info()
	{
		if (m_info_functions.Contains(get_date_time_info))
		{
			remove_info_tracking(get_date_time_info);
		}
		else
		{
			add_info_tracking(get_date_time_info);
		}
	}

	private string get_date_time_info()
	{
		DateTime last_confirmed_date = Main.LastConfirmedDate.ToLocalTime();
		return string.Format("Last Confirmed Date:\n{0} {1}",
			last_confirmed_date.ToShortDateString(), last_confirmed_date.ToLongTimeString());
	}

	/// <summary>
	/// Placement and status lines are added and removed together; only the placement line is
	/// checked.
	/// </summary>
	private void toggle_interstitial_info()
	{
		if (m_info_functions.Contains(get_interstitial_placement_info))
		{
			remove_info_tracking(get_interstitial_placement_info);
			remove_info_tracking(get_interstitial_status_info);
		}
		else
		{
			add_info_tracking(get_interstitial_placement_info);
			add_info_tracking(get_interstitial_status_info);
		}
	}

	private string get_interstitial_placement_info()
	{
		return "Last Placement: " + MonoBehaviourSingleton<AdManager>.Instance.LastPlacementName;
	}

	private string get_interstitial_status_info()
	{
		return "Last Status: " + MonoBehaviourSingleton<AdManager>.Instance.LastStatus;
	}

	#endregion

	/// <summary>
	/// Moves the widget between the bottom-left and bottom-right corners, closes and mirrors the
	/// popup, places the info label again and saves the new side for init.
	/// </summary>
	private void change_anchor()
	{
		// The secondary anchor takes the primary's old side; the primary then flips, with any side
		// other than BottomLeft becoming BottomLeft.
		m_anchor_secondary.side = m_anchor_primary.side;
		
		if (m_anchor_primary.side == UIAnchor.Side.BottomLeft)
		{
			m_anchor_primary.side = UIAnchor.Side.BottomRight;
		}
		else
		{
			m_anchor_primary.side = UIAnchor.Side.BottomLeft;
		}

		m_popup_list.Close();
		m_popup_list.transform.localPosition = new Vector3(-m_popup_list.transform.localPosition.x, m_popup_list.transform.localPosition.y, 0f);
		reposition_info();
		SaveSystem.set_enum<UIAnchor.Side>(ANCHOR_SAVE_KEY, m_anchor_primary.side);
	}

	/// <summary>
	/// With the secondary anchor on the right, the label moves left by the background's width plus
	/// its local x so it grows away from the corner: width 200 at x 10 gives -210. Otherwise it
	/// sits at 0. Update calls this every frame.
	/// </summary>
	private void reposition_info()
	{
		float display_x_position = (m_anchor_secondary.side == UIAnchor.Side.BottomRight ? -m_background_info.width - m_background_info.transform.localPosition.x : 0f);
		m_label_info.transform.localPosition = new Vector3(display_x_position, 0f, 0f);
	}

	/// <summary>
	/// Closes the list after a 0.1 wait through GameHelper.wait_to_call. Callers run inside
	/// on_menu_item_selected, which rebuilds and reopens the menu right after the action, so an
	/// immediate close would be undone by that rebuild.
	/// </summary>
	private void close_popup_list()
	{
		GameHelper.wait_to_call(this, delegate ()
		{
			NGUITools.SetActive(m_button_up, false);
			NGUITools.SetActive(m_button_down, false);
			m_popup_list.Close();
		}, TIME_SCALE_MIN, false);
	}

	/// <summary>
	/// Makes menu current and fills the popup with the visible page: up to NUM_ITEMS keys from
	/// m_function_index, then the back entry if the page does not already end with it. With 45 keys
	/// including back, index 20 shows keys 20 to 39 plus back, 21 rows; index 25 shows 25 to 44,
	/// ending in back, 20 rows.
	/// </summary>
	private void set_current_menu(FunctionMenu menu)
	{
		m_current_menu = menu;

		// Back is also added to the dictionary, so it counts towards paging and a click on it
		// finds go_back_a_menu. A parent reopened from the stack already holds it, hence the
		// check. Delegate equality with create_main_menu keeps it off the main menu.
		if (!m_current_menu.FunctionDictionary.ContainsKey(BACK_SELECTION) && menu.Populate != create_main_menu)
		{
			m_current_menu.insert_into_menu(BACK_SELECTION, go_back_a_menu);
		}

		m_popup_list.items = new List<string>();
		List<string> entry_list = new List<string>(m_current_menu.FunctionDictionary.Keys);

		for (int i = m_function_index; i < entry_list.Count && m_popup_list.items.Count < NUM_ITEMS; ++i)
		{
			m_popup_list.items.Add(entry_list[i]);
		}

		// The appended copy makes back reachable from every page, not just the last.
		if (GameHelper.last(m_popup_list.items) != BACK_SELECTION && menu.Populate != create_main_menu)
		{
			m_popup_list.items.Add(BACK_SELECTION);
		}
	}

	/// <summary>
	/// Skip is always hidden. Up and down show only while the popup is open and an earlier or later
	/// page exists; down uses the same count as on_down_click, so 45 keys at index 25 gives 45 &gt;
	/// 45, false, and it hides.
	/// </summary>
	private void refresh_buttons()
	{
		NGUITools.SetActive(m_button_skip, false);

		if (!m_popup_list.isOpen)
		{
			NGUITools.SetActive(m_button_up, false);
			NGUITools.SetActive(m_button_down, false);
			return;
		}

		NGUITools.SetActive(m_button_up, m_function_index > 0);
		NGUITools.SetActive(m_button_down, m_current_menu.FunctionDictionary.Keys.Count > m_function_index + NUM_ITEMS);

		const float PADDING = 4f;

		// With a left anchor the arrows go past the list's right edge, with a right anchor at its
		// left edge; both are pulled in by PADDING and raised 5 units.
		Vector3 button_offset = new Vector3(
			(m_anchor_primary.side == UIAnchor.Side.BottomLeft ? m_popup_list.background_width : 0f) - PADDING,
			5f,
			0f
		);

		m_button_up.transform.position = m_popup_list.get_label_position(0);
		// The down arrow lines up with the second-last row, the one above the trailing back entry
		// on pages that have it.
		m_button_down.transform.position = m_popup_list.get_label_position(m_popup_list.items.Count - 2);
		m_button_up.transform.localPosition += button_offset;
		m_button_down.transform.localPosition += button_offset;

		UIWidget.Pivot target_pivot = m_anchor_primary.side == UIAnchor.Side.BottomLeft ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
		m_button_up.pivot = m_button_down.pivot = target_pivot;

		m_button_up.ResizeCollider();
		m_button_down.ResizeCollider();
	}

	/// <summary>
	/// Shows menu, first deciding whether it is new. The popup closes before its items change and
	/// reopens through OnClick, then the arrows are placed against the new rows.
	/// </summary>
	private void open_sub_menu(FunctionMenu menu, bool add_to_stack = true)
	{
		m_popup_list.Close();

		// A matching Name on the stack top means the same menu rebuilt, so nothing is pushed and
		// the page index is kept; go_back_a_menu passes false to reopen a parent already on the
		// stack.
		if (m_menu_stack.Count > 0 && m_menu_stack.Peek().Name == menu.Name)
		{
			add_to_stack = false;
		}

		if (add_to_stack)
		{
			m_function_index = 0;
			m_menu_stack.Push(menu);
		}

		set_current_menu(menu);
		m_popup_list.OnClick();
		refresh_buttons();

		// Each visible row gets a repeater that resends OnPress at the configured rate and delay.
		if (menu.CanClickRepeat && m_popup_list.DropDownList != null)
		{
			foreach (Transform child in m_popup_list.DropDownList.transform)
			{
				OnClickRepeater repeater = child.gameObject.AddComponent<OnClickRepeater>();
				repeater.Message = "OnPress";
				repeater.ClickRate = m_repeater_click_rate;
				repeater.Delay = m_repeater_delay;
			}
		}
	}

	/// <summary>
	/// Rebuilds the current menu through its Populate, which ends in open_sub_menu, and stamps the
	/// time for Update's auto-refresh. Before the first menu exists it does nothing.
	/// </summary>
	private void refresh_menu()
	{
		if (m_current_menu == null)
		{
			return;
		}

		m_current_menu.Populate();
		m_last_refresh_time = Time.time;
	}

	/// <summary>
	/// Pops the current menu and reopens the one below on its first page without pushing it again.
	/// The reopened parent is the instance pushed when it was first opened; on_menu_item_selected's
	/// rebuild then refreshes its values.
	/// </summary>
	private void go_back_a_menu()
	{
		m_function_index = 0;

		// The main menu is never popped: with one menu left the list only closes.
		if (m_menu_stack.Count > 1)
		{
			m_menu_stack.Pop();
			open_sub_menu(m_menu_stack.Peek(), false);
		}
		else
		{
			m_popup_list.Close();
		}
	}

	/// <summary>
	/// The first provider also shows the label; a provider already present is skipped, so each line
	/// appears once.
	/// </summary>
	private void add_info_tracking(Func<string> info_func)
	{
		if (m_info_functions.Count == 0)
		{
			NGUITools.SetActive(m_label_info, true);
		}
		else if (m_info_functions.Contains(info_func))
		{
			return;
		}

		m_info_functions.Add(info_func);
	}

	/// <summary>
	/// Hides the label when the last provider is gone; removing one that is absent only re-runs
	/// that check.
	/// </summary>
	private void remove_info_tracking(Func<string> info_func)
	{
		m_info_functions.Remove(info_func);

		if (m_info_functions.Count == 0)
		{
			NGUITools.SetActive(m_label_info, false);
		}
	}

	private void clear_info()
	{
		m_info_functions.Clear();
		NGUITools.SetActive(m_label_info, false);

		// The FPS info is off again, so its counter goes with it.
		if (m_fps_counter != null)
		{
			Destroy(m_fps_counter);
		}
	}

	#endregion

	#endregion

	#region Listener Functions

	/// <summary>
	/// When a level starts loading, the level manager menu, which the main menu offers only outside
	/// a level, is left by going back, and the list closes either way.
	/// </summary>
	private void on_level_setup_start_listener()
	{
		if (!m_popup_list.isOpen)
		{
			return;
		}

		if (m_current_menu.Name == "on_level_manager_menu")
		{
			go_back_a_menu();
		}

		m_popup_list.Close();
	}

	/// <summary>
	/// Mirror of the setup listener for leaving a level: the level and loot menus, offered only
	/// inside one, are backed out of before the list closes.
	/// </summary>
	private void on_level_quitting_listener(LevelQuitSource quit_source)
	{
		if (!m_popup_list.isOpen)
		{
			return;
		}

		if (m_current_menu.Name == "on_level_menu" || m_current_menu.Name == "on_loot_menu")
		{
			go_back_a_menu();
		}

		m_popup_list.Close();
	}

	private void on_level_setup_complete_listener()
	{
		show_if_available();
	}

	/// <summary>
	/// While the list is open, it goes back until no menu named on_world_menu remains in the stack,
	/// then rebuilds what is left so it reflects the new screen.
	/// </summary>
	private void on_screen_show_listener(ScreenBase screen)
	{
		if (!m_popup_list.isOpen)
		{
			return;
		}

		// FirstOrDefault searches the whole stack, not just its top.
		while (m_menu_stack.FirstOrDefault(x => x.Name == "on_world_menu") != null)
		{
			go_back_a_menu();
		}

		refresh_menu();
	}

	/// <summary>
	/// Rebuilds an open menu so values tied to the closed screen are read again.
	/// </summary>
	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		if (!m_popup_list.isOpen)
		{
			return;
		}

		refresh_menu();
	}

	private void on_screen_resize_listener()
	{
		toggle_game_object();
	}

	/// <summary>
	/// Turning the object off and on makes Unity run OnDisable and OnEnable on its components, so
	/// the layout follows the new screen size; an open menu is then rebuilt. Nothing happens while
	/// the object is inactive.
	/// </summary>
	private void toggle_game_object()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
			gameObject.SetActive(true);
			
			if (m_popup_list.isOpen)
			{
				refresh_menu();
			}
		}
	}

	/// <summary>
	/// The arrows are refreshed even when the panel stays hidden for an active tutorial.
	/// </summary>
	private void show_if_available()
	{
		refresh_buttons();

		if (MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return;
		}

		NGUITools.SetActive(m_panel, true);

		if (m_popup_list.isOpen)
		{
			refresh_menu();
		}
	}

	#endregion

	#region Monobehaviors

	/// <summary>
	/// Each frame the visible info label gets each provider's output, one per line in list order,
	/// and is placed again. While the list is open, a wheel step pages the menu; otherwise menus
	/// with an auto-refresh interval are rebuilt once that many seconds have passed since the last
	/// rebuild.
	/// </summary>
	void Update()
	{
		if (m_label_info.gameObject.activeSelf && m_info_functions.Count > 0)
		{
			string info = m_info_functions[0]();

			for (int i = 1; i < m_info_functions.Count; ++i)
			{
				info += "\n" + m_info_functions[i]();
			}

			m_label_info.text = info;
			reposition_info();
		}

		if (!m_popup_list.isOpen)
		{
			return;
		}

		// Positive for scrolling up, negative for down; the paging methods ignore it while their
		// arrow is hidden.
		float mouse_scroll = Input.GetAxis("Mouse ScrollWheel");

		if (mouse_scroll > 0)
		{
			on_up_click();
		}
		else if (mouse_scroll < 0)
		{
			on_down_click();
		}
		else if (m_current_menu.AutoRefreshInterval > 0f && Time.time - m_last_refresh_time >= m_current_menu.AutoRefreshInterval)
		{
			refresh_menu();
		}
	}

	#endregion
}
