using System;
using System.Reflection;
using Retro;
using UnityEngine;
using Xunit;

/// <summary>
/// The start and what it shows, from the program's own start: the loading screen and the main scene
/// with the saved game, the world map's kingdoms, levels and locks, the settings, quit and
/// confirmation popups, the screens, HUD and toasts and the debug menu.
/// </summary>
public class StartJobTests : GameStartTest {
	static Transform child(Component parent, string path) {
		Transform found = parent.transform.Find(path);
		Assert.True(found != null, "no " + path + " under " + parent.name);
		return found;
	}

	static bool shows(Component parent, string path) { return child(parent, path).gameObject.activeInHierarchy; }

	static string text(Component parent, string path) { return child(parent, path).GetComponent<UILabel>().text; }

	/// <summary>The debug menu's list entry with that text, pressed.</summary>
	static void pick(string entry) { tap("DropDownList/" + entry); }

	// The start and the saved game -------------------------------------------------------------------

	[Fact]
	public void start_shows_the_loading_hint_then_the_main_scene_with_a_new_game() {
		Program.start();

		LoadingSceneLogic loading = active<LoadingSceneLogic>();
		Assert.NotNull(loading);
		Assert.False(string.IsNullOrEmpty(text(loading, "Hints")));
		Assert.Null(active<Main>());

		Assert.True(run_until(() => active<Main>() != null, 15f));
		run(1f);

		Assert.Null(active<LoadingSceneLogic>());
		Assert.Equal(1, Main.Session);
		Assert.True(Main.IsLoginDateSet);
		Assert.True(Math.Abs((Main.LastConfirmedDate - DateTime.UtcNow).TotalMinutes) < 5);
		Assert.Equal(10, PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium));
		Assert.Equal(5, PlayerResourceManager.Instance.get_amount(PlayerResourceType.Lives));
		Assert.True(active<HUDTop>().IsShowing);
		Assert.True(active<ScreenLogin>().IsShowing);
	}

	[Fact]
	public void a_second_start_in_the_same_data_folder_counts_a_second_session_and_loads_the_save() {
		start_game();
		PlayerResourceManager.Instance.add_amount(PlayerResourceType.CurrencyPremium, 25, PlayerResourceSource.DebugMenu);
		run(1f); // a gem change saves the game

		Engine.reset(); // the program ends; the next one starts on the same data folder
		new_process();
		SaveSystem.load_game_state("BoASave");
		start_game();

		Assert.Equal(2, Main.Session);
		Assert.False(Main.IsFirstSession);
		Assert.Equal(35, PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium));
		Assert.Equal("35", text(active<HUDTop>(), "Global/CurrencyPremium/Label"));
	}

	[Fact]
	public void a_game_state_loaded_after_the_network_date_keeps_that_date() {
		SaveSystem.set_date("Main::LogOffTime", DateTime.UtcNow.AddDays(-1)); // the last session ended a day ago
		SaveSystem.save_game_state("BoASave");
		start_game();
		Assert.True(Main.IsLoginDateSet);

		SaveSystem.load_game_state("BoASave");
		Assert.True(Math.Abs((Main.LastConfirmedDate - DateTime.UtcNow).TotalMinutes) < 5);
	}

	// The world map ----------------------------------------------------------------------------------

	/// <summary>The map page of the kingdom.</summary>
	static WidgetMap page(KingdomType kingdom) {
		WidgetMapScrollable scrollable = Array.Find(UnityEngine.Object.FindObjectsOfType<WidgetMapScrollable>(), x => x.KingdomType == kingdom);
		Assert.True(scrollable != null, "no page of " + kingdom);
		return scrollable.GetComponentInChildren<WidgetMap>();
	}

	[Fact]
	public void the_map_shows_the_kingdoms_levels_with_their_stars_and_locks() {
		SaveSystem.set_int(LevelManager.CURRENT_PROGRESSION_INDEX_SAVE_KEY, 2); // a saved game: two levels done
		start_game();
		LevelManager.Instance.LevelDefinitions.Find(x => x.Index == 0).ScoreTier = ScoreTier.Three;
		LevelManager.Instance.LevelDefinitions.Find(x => x.Index == 1).ScoreTier = ScoreTier.One;

		click("ScreenLogin.on_play_click");
		run(2f);

		ScreenMap map = active<ScreenMap>();
		Assert.NotNull(map);
		WidgetMap meadow = page(KingdomType.Meadow);
		WidgetMap mushroom = page(KingdomType.Mushroom);

		// done levels: their stars; the current one: active and glowing; later ones: not yet
		Assert.True(shows(meadow, "Pips/00/ButtonCompleted"));
		Assert.Equal(new[] { true, true, true }, new[] { shows(meadow, "Pips/00/Stars/0"), shows(meadow, "Pips/00/Stars/1"), shows(meadow, "Pips/00/Stars/2") });
		Assert.Equal(new[] { true, false, false }, new[] { shows(meadow, "Pips/01/Stars/0"), shows(meadow, "Pips/01/Stars/1"), shows(meadow, "Pips/01/Stars/2") });
		Assert.True(shows(meadow, "Pips/02/ButtonActive"));
		Assert.True(shows(meadow, "Pips/02/ActiveGlow"));
		Assert.False(shows(meadow, "Pips/02/Stars"));
		Assert.Equal("4", text(meadow, "Pips/03/Level"));
		Assert.True(shows(meadow, "Pips/03/ButtonInactive"));
		// the roadblock ends the Meadow's 30 levels, locked; the next kingdom's levels wait, numbered on
		Assert.True(shows(meadow, "Pips/29/Locked"));
		Assert.False(shows(meadow, "Pips/29/Level"));
		Assert.False(shows(meadow, "Pips/30"));
		Assert.Equal("30", text(mushroom, "Pips/00/Level"));
		Assert.True(shows(mushroom, "Pips/00/ButtonInactive"));
		// every kingdom has its page, the last telling of more to come
		foreach (KingdomType kingdom in new[] { KingdomType.Desert, KingdomType.Tundra, KingdomType.Fishing, KingdomType.Lava, KingdomType.Sky, KingdomType.Realm }) {
			Assert.True(shows(page(kingdom), "Pips/31"));
		}
		Assert.True(shows(page(KingdomType.ComingSoon), "ComingSoon"));

		// a level not reached yet only says when it unlocks
		tap(child(meadow, "Pips/03/ButtonInactive"));
		run(0.5f);
		PopupGenericMessage message = active<PopupGenericMessage>();
		Assert.NotNull(message);
		Assert.Equal("Unlocks at Level 4", text(message, "Panel/Message"));
		Assert.Null(LevelManager.Instance.PendingLevelDefinition);
	}

	[Fact]
	public void the_roadblock_waits_on_its_timer() {
		SaveSystem.set_int(LevelManager.CURRENT_PROGRESSION_INDEX_SAVE_KEY, 29);
		start_game();
		click("ScreenLogin.on_play_click");
		run(2f);

		WidgetMap meadow = page(KingdomType.Meadow);
		Assert.True(shows(meadow, "Pips/29/Locked"));
		tap(child(meadow, "Pips/29/ButtonActive"));
		run(0.5f);

		LevelLock level_lock = LevelManager.Instance.LevelLock;
		Assert.NotNull(level_lock);
		Assert.True(level_lock.TimeRemainingSeconds > 0f);
		Assert.Equal(29, LevelManager.Instance.CurrentProgressionIndex);
	}

	[Fact]
	public void past_the_final_level_the_story_ends_once_and_the_map_stays_in_use() {
		start_at_map();
		LevelManager levels = LevelManager.Instance;
		int final_level = KingdomManager.Instance.FinalLevelIndex;
		Assert.True(final_level > 190); // past the story's last chapter

		// The debug menu's Set Index puts the player at the final level (its entry on the menu's last page).
		click("WidgetDebug.on_debug_click");
		pick("Level Manager...");
		pick("Set Index...");
		string entry = string.Format("{0}   [ {1} ]", levels.LevelDefinitions[final_level].DisplayIndex.ToString("N0"), final_level.ToString("N0"));
		while (GameObject.Find(entry) == null) { click("WidgetDebug.on_down_click"); }
		pick(entry);
		Assert.Equal(final_level, levels.CurrentProgressionIndex);
		click("WidgetDebug.on_debug_click");
		run(3f);

		// Won, the final level leads past itself: back on the map the ending shows.
		while (PopupManager.Instance.is_any_active()) { PopupManager.Instance.navigate_backwards(); run(0.5f); }
		tap(child(page(KingdomType.Realm), "Pips/31/ButtonActive"));
		click("PopupLevelReady.on_play_click");
		Assert.True(run_until(() => {
			if (PopupManager.Instance.is_any_active()) { PopupManager.Instance.navigate_backwards(); } // the goal, an offer
			TutorialBase tutorial = active<TutorialBase>();
			if (tutorial != null) { click(tutorial.GetType().Name + ".dismiss"); }
			return BallManager.Instance.BallState == BallState.PendingLaunch && !PopupManager.Instance.is_any_active() && tutorial == null;
		}, 10f));
		launch_straight_up();
		click("WidgetDebug.on_debug_click");
		while (GameObject.Find("Level...") == null) { pick("...Go Back"); } // the menu opens where it was left
		pick("Level...");
		pick("Tiger Blood");
		Assert.True(run_until(() => active<PopupLevelComplete>() != null, 30f));
		click("PopupLevelComplete.on_next_click");
		Assert.Equal(final_level + 1, levels.CurrentProgressionIndex);
		Assert.True(run_until(() => {
			if (active<TutorialBase>() != null) { tap(active<TutorialBase>()); } // the map's lessons first
			return active<PopupStoryProgression>() != null;
		}, 10f));
		Assert.True(shows(active<PopupStoryProgression>(), "Pages/Ending"));
		click("PopupStoryProgression.on_next_click");

		// The ending is read: the map's levels play again, and the ending does not come back.
		Assert.True(run_until(() => !PopupManager.Instance.is_any_active(), 5f));
		tap(child(page(KingdomType.Meadow), "Pips/00/ButtonCompleted"));
		Assert.NotNull(active<PopupLevelReady>());
		click("PopupLevelReady.on_close_click");
		run(5f);
		Assert.Null(active<PopupStoryProgression>());
	}

	// Settings, rate us, quit and confirmation -------------------------------------------------------

	[Fact]
	public void settings_then_quit_game_from_clicks() {
		start_game();

		click("ScreenLogin.on_settings_click");
		PopupSettings settings = active<PopupSettings>();
		Assert.NotNull(settings);
		Assert.Equal(StringDefinitions.build_version_number(), text(settings, "Panel/Version"));

		Assert.Contains("OpenURL: https://example.com/privacy", log_of(() => click("PopupSettings.on_privacy_click")));
		bool notifications = Main.NotificationsOn;
		click("PopupSettings.on_notifications_click");
		Assert.Equal(!notifications, Main.NotificationsOn);

		click("PopupSettings.on_quit_click");
		Assert.False(settings.IsShowing);
		PopupQuitGame quit = active<PopupQuitGame>();
		Assert.NotNull(quit);
		click("PopupQuitGame.dismiss");
		Assert.Null(active<PopupQuitGame>());

		// back on the title screen (the bar's quit) asks again; quitting quits
		click("HUDBottom.on_settings_click");
		run(0.5f);
		click("HUDBottom.on_quit_click");
		Assert.NotNull(active<PopupQuitGame>());
		click("PopupQuitGame.on_quit_game_click");
		run(1f);
		Assert.True(Application.isQuitRequested);
	}

	[Fact]
	public void confirmation_runs_its_action_only_when_confirmed() {
		start_game();
		int confirmed = 0;

		PopupManager.Instance.get<PopupConfirmation>().show("Title", "Sure?", () => ++confirmed);
		click("PopupConfirmation.on_decline_click");
		Assert.Equal(0, confirmed);
		Assert.Null(active<PopupConfirmation>());

		PopupManager.Instance.get<PopupConfirmation>().show("Title", "Sure?", () => ++confirmed);
		Assert.Equal("Sure?", text(active<PopupConfirmation>(), "Panel/Message"));
		click("PopupConfirmation.on_confirm_click");
		Assert.Equal(1, confirmed);
		Assert.Null(active<PopupConfirmation>());
	}

	[Fact]
	public void rate_us_opens_the_store_page_and_then_asks_no_more() {
		start_game();
		click("WidgetDebug.on_debug_click");
		pick("UI...");
		pick("Rate Us");
		Assert.NotNull(active<PopupRateUs>());

		Assert.Contains("OpenURL: " + Main.MarketURL, log_of(() => click("PopupRateUs.on_rate_us_click")));
		Assert.Null(active<PopupRateUs>());

		PopupRateUs.Pending = true; // a later rating level
		Assert.False(PopupRateUs.show_if_pending());
		Assert.Null(active<PopupRateUs>());
		PopupRateUs.Pending = false; // as a new run of the program starts
	}

	// Screens, HUD and toasts ------------------------------------------------------------------------

	[Fact]
	public void screens_stack_the_hud_counts_and_a_toast_comes_and_goes() {
		start_game();
		ScreenManager screens = ScreenManager.Instance;
		Assert.Same(active<ScreenLogin>(), screens.debug_get_top_screen());
		Assert.Null(active<ScreenMap>()); // covered by the title screen

		click("ScreenLogin.on_play_click");
		run(2f);
		ScreenMap map = active<ScreenMap>();
		Assert.Same(map, screens.debug_get_top_screen());
		Assert.Null(active<ScreenLogin>());
		Assert.False(Main.Camera.enabled); // a screen covers the world

		click("ScreenMap.navigate_backwards"); // back from the map: the title screen again
		Assert.Same(active<ScreenLogin>(), screens.debug_get_top_screen());
		click("ScreenLogin.on_play_click");
		run(1f);

		HUDTop hud = active<HUDTop>();
		PlayerResourceManager.Instance.add_amount(PlayerResourceType.CurrencyPremium, 40, PlayerResourceSource.DebugMenu);
		run(3f);
		Assert.Equal("50", text(hud, "Global/CurrencyPremium/Label"));
		Assert.Equal("5", text(hud, "Global/Lives/Label"));
		Assert.True(shows(hud, "Global/Lives/Full"));
		Assert.False(shows(hud, "Global/Lives/ButtonAdd"));

		PlayerResourceManager.Instance.remove_amount(PlayerResourceType.Lives, 1, PlayerResourceSource.DebugMenu);
		run(3f);
		Assert.Equal("4", text(hud, "Global/Lives/Label"));
		Assert.True(shows(hud, "Global/Lives/ButtonAdd"));
		Assert.Matches(@"^\d+:\d\d$", text(hud, "Global/Lives/Timer"));

		IAPHelper.purchase("CurrencyPremiumVariant1", _ => { });
		run(1f);
		Assert.NotNull(active<ToastCurrencyPremium>());
		run(4f);
		Assert.Null(active<ToastCurrencyPremium>());
	}

	[Fact]
	public void the_hud_the_toasts_and_the_power_up_widgets_destroyed_leave_no_listener_on_the_games_events() {
		start_game();
		click("ScreenLogin.on_play_click");
		run(2f);
		click("WidgetMapPip.on_click"); // the level's ready popup, with its power-ups
		run(1f);
		foreach (Component view in new Component[] { active<HUDTop>(), UnityEngine.Object.FindObjectOfType<Toaster>(), active<PopupLevelReady>() }) {
			UnityEngine.Object.Destroy(view.gameObject);
		}
		run(FRAME);

		Assert.Empty(listeners_of_destroyed(typeof(WidgetPlayerResource), typeof(ToastCurrencyPremium), typeof(ToastLevelBalls), typeof(ToastLevelCelebration), typeof(WidgetPowerUp)));
	}

	// The debug menu ---------------------------------------------------------------------------------

	[Fact]
	public void debug_menu_opens_and_its_gem_cheat_adds_gems() {
		start_game();
		Assert.NotNull(active<WidgetDebug>());

		click("WidgetDebug.on_debug_click");
		pick("Resources...");
		pick("Gems...");
		pick("Add...");
		pick("+100");

		Assert.Equal(110, PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium));

		pick("...Go Back"); // the gems menu again, with the new amount
		Assert.NotNull(Array.Find(UnityEngine.Object.FindObjectsOfType<DropDownListItem>(), x => x.GetComponent<UILabel>().text == "Gems: 110"));
	}

	[Fact]
	public void debug_menu_raises_the_progression_index_and_the_session() {
		start_game();
		click("WidgetDebug.on_debug_click");
		pick("Level Manager...");
		pick("Index++");
		pick("Index++");
		Assert.Equal(2, LevelManager.Instance.CurrentProgressionIndex);

		pick("...Go Back");
		pick("System...");
		pick("Session...");
		pick("Add...");
		pick("+1");
		Assert.Equal(2, Main.Session);
	}
}
