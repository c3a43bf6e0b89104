using System;
using System.IO;
using System.Reflection;
using Retro;
using UnityEngine;
using Xunit;

/// <summary>
/// The support jobs from the program's own start: notifications and push rewards, achievements,
/// metrics, tutorials, the level editor's save data and the visual helpers.
/// </summary>
public class SupportJobTests : GameStartTest {
	// Notifications and push rewards -----------------------------------------------------------------

	/// <summary>The fire time the manager gives a time: out of the blackout hours (22:00 to 09:00).</summary>
	static DateTime out_of_blackout(DateTime time) {
		if (time.Hour >= 9 && time.Hour < 22) { return time; }
		DateTime nine = time.Date.AddHours(9);
		return nine < time ? nine.AddDays(1) : nine;
	}

	[Fact]
	public void reminders_are_scheduled_when_the_game_pauses_and_a_push_reward_is_paid_on_resume() {
		start_game();
		PlayerResourceManager resources = PlayerResourceManager.Instance;

		// Full lives: nothing to announce.
		string log = log_of(() => Engine.pause(true));
		Assert.DoesNotContain("Notification scheduled: Notification00", log);
		Assert.Contains("Notification scheduled: Notification04", log); // lapsed, a week away
		Engine.pause(false);

		Assert.True(resources.remove_amount(PlayerResourceType.Lives, 2, PlayerResourceSource.LevelFailed));
		run(2f);
		DateTime lives_full = DateTime.Now.AddSeconds(resources.SecondsUntilLivesFull);
		log = log_of(() => Engine.pause(true));

		GameNotificationManager notifications = GameNotificationManager.Instance;
		DateTime fire_time = notifications.get_notification(NotificationType.LivesFull).FireTime;
		Assert.Contains("Notification scheduled: Notification00 \"Lives refilled\" at " + fire_time, log);
		Assert.True(resources.SecondsUntilLivesFull > 60f);
		Assert.InRange((fire_time - out_of_blackout(lives_full)).TotalSeconds, -5, 5);

		DateTime lapsed = notifications.get_notification(NotificationType.PlayerLapsed).FireTime;
		Assert.InRange((lapsed - out_of_blackout(DateTime.Now.AddDays(7))).TotalMinutes, -1, 1);
		Assert.Contains("Notification scheduled: Notification04 \"Long time no see\" at " + lapsed, log);

		// The game comes back from a push that carries a reward: paid once, with a message.
		int gems = resources.get_amount(PlayerResourceType.CurrencyPremium);
		typeof(GCPushNotifications).GetProperty("push_notification_reward_information").SetValue(null, "currencypremium:5");
		Engine.pause(false);
		run(1f);
		Assert.Equal(gems + 5, resources.get_amount(PlayerResourceType.CurrencyPremium));
		Assert.Null(GCPushNotifications.push_notification_reward_information);
		Assert.True(active<PopupGenericMessage>() != null);

		// A push with data the game cannot read pays nothing and is dropped.
		Engine.pause(true);
		typeof(GCPushNotifications).GetProperty("push_notification_reward_information").SetValue(null, "Diamonds:5");
		Engine.pause(false);
		run(1f);
		Assert.Equal(gems + 5, resources.get_amount(PlayerResourceType.CurrencyPremium));
		Assert.Null(GCPushNotifications.push_notification_reward_information);
	}

	[Fact]
	public void a_notification_opened_today_counts_toward_todays_cap() {
		string cap = ABVariables.NOTIFICATIONS_MAX_PER_DAY.Name;
		ABTestManager.make_server_send_for_test(cap, 1);
		try {
			start_game();
			UnityEngine.Object.FindObjectOfType<NotificationMessenger>().process_notification(null); // opened now
			Assert.True(PlayerResourceManager.Instance.remove_amount(PlayerResourceType.Lives, 1, PlayerResourceSource.LevelFailed));
			run(1f);
			Engine.pause(true);
			Assert.True(GameNotificationManager.Instance.get_notification(NotificationType.LivesFull).FireTime.Date > DateTime.Today);
		}
		finally { ABTestManager.make_server_send_for_test(cap, null); }
	}

	// Metrics ----------------------------------------------------------------------------------------

	/// <summary>The events GameMetrics holds until the analytics service starts.</summary>
	static System.Collections.ICollection queued_metrics_events {
		get { return (System.Collections.ICollection)typeof(GameMetrics).GetField("s_event_queue", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
	}

	[Fact]
	public void metrics_events_wait_for_the_advertiser_id_and_then_go_out() {
		// A fresh process: the analytics service has not started and no event waits.
		typeof(GameMetrics).GetField("s_metrics_initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		queued_metrics_events.GetType().GetMethod("Clear").Invoke(queued_metrics_events, null);
		DebugManager.LogLevel = LogLevel.ConsoleOnly;

		string before = log_of(() => GameMetrics.track_event(new MetricEventData("EarlyEvent", "Support"), MetricsLevel.MEDIUM));
		Assert.DoesNotContain("EarlyEvent", before);
		Assert.Single(queued_metrics_events);

		string log = log_of(() => start_game());

		Assert.False(string.IsNullOrEmpty(Metrics.AdvertiserID));
		Assert.Empty(queued_metrics_events);
		Assert.Single(log.Split('\n'), x => x.StartsWith("[Metrics] EarlyEvent Support/"));

		// Once the service runs, an event goes out as it happens, with the global data.
		log = log_of(() => GameMetrics.track_event(new MetricEventData("LateEvent", "Support"), MetricsLevel.MEDIUM));
		Assert.Contains("[Metrics] LateEvent Support/", log);
		Assert.Contains("[ProgressionIndex, 0]", log);
	}

	// The player's way into a level --------------------------------------------------------------------

	/// <summary>Taps the level's pip on the map, plays it from its ready popup and taps its goal away.</summary>
	static void play_level(int index) {
		active<ScreenMap>().debug_click_pip(index);
		click("PopupLevelReady.on_play_click");
		Assert.True(run_until(() => active<PopupLevelObjective>() != null, 10f));
		click("PopupLevelObjective.dismiss");
	}

	// Achievements -----------------------------------------------------------------------------------

	[Fact]
	public void power_ups_used_in_play_raise_the_achievement_until_it_unlocks() {
		start_at_map();
		Assert.Equal(0, Achievements.TotalPowerUpsUsed);

		// Every power-up in stock (a gift) and picked on the level's ready popup.
		active<ScreenMap>().debug_click_pip(0);
		foreach (PowerUpBase power_up in PowerUpManager.Instance.PowerUps) {
			PlayerResourceManager.Instance.add_amount(power_up.PlayerResourceType, 1, PlayerResourceSource.DebugMenu);
		}
		foreach (WidgetPowerUp widget in active<PopupLevelReady>().GetComponentsInChildren<WidgetPowerUp>()) {
			tap(widget);
		}
		string log = log_of(() => {
			click("PopupLevelReady.on_play_click");
			Assert.True(run_until(() => active<PopupLevelObjective>() != null, 10f));
			click("PopupLevelObjective.dismiss");
			tap_away_lessons();
			int used_before_launch = Achievements.TotalPowerUpsUsed;
			Assert.True(used_before_launch > 0);

			// The launch fires the power-ups picked for it.
			Vector2 above = (Vector2)Paddle.Instance.LaunchTransformCenter.position + new Vector2(0f, 5f);
			touch(above, true);
			run(4 * FRAME);
			touch(above, false);
			Assert.True(run_until(() => BallManager.Instance.BallState == BallState.InPlay, 1f));
			run(1f);
			while (active<TutorialBase>() != null) { tap(active<TutorialBase>()); run(1f); }
			run(5f);
			Assert.True(Achievements.TotalPowerUpsUsed > used_before_launch);
		});
		Assert.True(Achievements.TotalPowerUpsUsed >= 5);
		Assert.Equal(Achievements.TotalPowerUpsUsed, SaveSystem.get_int("Achievements::PowerUpsUsed"));
		Assert.Single(log.Split('\n'), x => x.Trim() == "Achievement unlocked: Novice Mage");
		Assert.DoesNotContain("Achievement unlocked: Mage's Apprentice", log);
	}

	// Tutorials --------------------------------------------------------------------------------------

	/// <summary>The lessons that come up, one at a time and over no popup, each tapped away, until the ball waits on the paddle.</summary>
	static System.Collections.Generic.List<string> tap_away_lessons() {
		var shown = new System.Collections.Generic.List<string>();
		int frames_ready = 0;
		Assert.True(run_until(() => {
			TutorialBase tutorial = active<TutorialBase>();
			if (tutorial != null) {
				Assert.True(Main.IsWorldPaused && TutorialManager.Instance.is_any_active());
				Assert.False(PopupManager.Instance.is_any_active());
				Assert.Single(UnityEngine.Object.FindObjectsOfType<TutorialBase>());
				shown.Add(tutorial.GetType().Name);
				tap(tutorial); // a tap anywhere on it
				Assert.True(TutorialBase.is_complete(tutorial.GetType()));
			}
			bool ready = BallManager.Instance.BallState == BallState.PendingLaunch && !TutorialManager.Instance.is_any_active() && !Main.IsWorldPaused;
			frames_ready = ready ? frames_ready + 1 : 0;
			return frames_ready > 15;
		}, 10f));
		return shown;
	}

	[Fact]
	public void the_first_level_teaches_its_goal_and_the_launch_once() {
		start_at_map();
		play_level(0);

		// The level's kind (destroy all) when it is set up, then the launch gesture when the ball waits.
		Assert.Equal(new[] { "TutorialLevelTypeDestroyAll", "TutorialInputGesture" }, tap_away_lessons());

		// Quit and played again: both lessons are complete and stay away.
		click("HUDBottom.on_quit_click");
		click("PopupQuitLevel.on_quit_click");
		Assert.True(run_until(() => LevelManager.Instance.CurrentLevel == null && active<ScreenMap>() != null, 10f));
		play_level(0);
		Assert.Empty(tap_away_lessons());
	}

	// The level editor -------------------------------------------------------------------------------

	[Fact]
	public void the_level_editor_places_an_object_whose_saved_data_reads_back_into_the_level() {
		start_game();

		// Out of the editor the canvas turns itself off; in it, holding a level, it stays on.
		LevelEditorCanvas prefab = Resources.Load<LevelEditorCanvas>("LevelEditorCanvas");
		Assert.False(UnityEngine.Object.Instantiate(prefab).gameObject.activeSelf);
		Application.isEditor = true;
		LevelEditorCanvas editor = UnityEngine.Object.Instantiate(prefab);
		Application.isEditor = false;
		Assert.True(editor.gameObject.activeSelf);
		LevelBase level = editor.GetComponentInChildren<LevelBase>();

		// The brush (a 1x1 brick of one hit) over a free cell may be placed there.
		Cell cell = LevelCells.get_cell(new IntVector2(3, 5));
		touch(cell.Position, true);
		touch(cell.Position, false);
		editor.clear_actives();
		Assert.Same(cell, editor.ActiveCell);
		Assert.True(editor.IsPlacementValid);
		ResourceID brush = editor.Brush;
		Assert.Equal(WorldObjectManager.Instance.fetch_resource_id(WorldObjectType.Brick, Footprint._1x1).ID, brush.ID);

		// Placed with the brush into the level's objects: the cell is taken.
		WorldObjectBase brick = ResourceManager.Instance.create<WorldObjectBase>(brush, editor.WorldObjectContainer);
		brick.transform.position = cell.Position;
		brick.place(cell);
		editor.clear_actives();
		Assert.Same(cell, editor.ActiveCell);
		Assert.False(editor.IsPlacementValid);

		// Its saved data: kind, cell, prefab and vitality.
		WorldObjectSaveData saved = new WorldObjectSaveData(brick);
		Assert.Equal(WorldObjectType.Brick, saved.WorldObjectType);
		Assert.Equal(3, saved.Column);
		Assert.Equal(5, saved.Row);
		Assert.Equal(brush.ID, saved.ResourceID.ID);
		Assert.Equal(Vitality.One, saved.Vitality);
		Assert.False(saved.Flipped);

		// The level is loaded into play and the data finds its object; swapped for a tougher brick,
		// its data, read into the object made in its place (from the pool), keeps its cell and prefab.
		WorldObjectManager.Instance.load_world_objects(level);
		Assert.Same(brick, WorldObjectManager.Instance.get_world_object(saved));
		WorldObjectManager.Instance.swap(brick, WorldObjectType.Brick, Vitality.Two, true);
		WorldObjectBase tougher = WorldObjectManager.Instance.get_world_object(saved);
		Assert.NotNull(tougher);
		Assert.Equal(Vitality.Two, tougher.VitalityVariant);
		Assert.Equal(brush.ID, tougher.ResourceID);
		Assert.Same(cell, tougher.RootCell);

		// The brush keeps to what exists: no invalid type, the next footprint that has a prefab, and
		// no enemy path without an enemy.
		editor.WorldObjectType = WorldObjectType.Invalid;
		Assert.Equal(WorldObjectType.Brick, editor.WorldObjectType);
		editor.change_footprint(false);
		Assert.Equal(Footprint._1x2, editor.Footprint);
		editor.change_footprint(false);
		Assert.Equal(Footprint._1x2, editor.Footprint);
		editor.LevelEditorMode = LevelEditorMode.Enemy;
		Assert.False(editor.is_placement_valid(LevelCells.get_cell(new IntVector2(8, 8))));
	}

	// Visual helpers ---------------------------------------------------------------------------------

	/// <summary>The engine's call once the camera has drawn its frame.</summary>
	static void post_render(PostEffectBlur blur) {
		typeof(PostEffectBlur).GetMethod("OnPostRender", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(blur, null);
	}

	[Fact]
	public void a_popup_blurs_the_world_behind_it_through_the_blur_material() {
		start_game();
		Assert.True(active<PostEffectBlur>() == null);

		// The popup's faded background brings its blur camera, which renders into a texture of the
		// screen's size halved (downsample 1); the world's camera draws to the screen again.
		click("ScreenLogin.on_settings_click");
		PostEffectBlur blur = active<PostEffectBlur>();
		Camera camera = blur.GetComponent<Camera>();
		RenderTexture texture = camera.targetTexture;
		Assert.NotNull(texture);
		Assert.Equal(Screen.width >> 1, texture.width);
		Assert.Equal(Screen.height >> 1, texture.height);
		Assert.True(texture.IsCreated());
		Assert.Null(Main.Camera.targetTexture);

		post_render(blur);

		Material material = (Material)typeof(PostEffectBlur).GetField("m_blur_material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(blur);
		Assert.Equal("FastBlur", material.shader.name);
		Assert.Null(camera.targetTexture); // the result goes to the screen
		Assert.True(blur.enabled);

		// Without its shader the effect turns itself off and hands its texture back.
		typeof(PostEffectBlur).GetField("m_blur_shader", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(blur, null);
		string log = log_of(() => post_render(blur));
		Assert.Contains("Missing shader", log);
		Assert.False(blur.enabled);
		Assert.Same(texture, RenderTexture.GetTemporary(texture.width, texture.height, 24));
	}

	[Fact]
	public void particle_fix_holds_an_explosions_emission_for_a_frame_then_plays_and_system_info_reads_the_os_version() {
		start_game();
		ParticleSystem[] systems = VisualEffectsManager.Instance.spawn_visual_effect(VisualEffectMurderType.Explosion_01, Vector3.zero).GetComponentsInChildren<ParticleSystem>();
		Assert.NotEmpty(systems);
		Assert.All(systems, x => Assert.False(x.emission.enabled));

		Engine.step(FRAME);

		Assert.All(systems, x => Assert.True(x.emission.enabled && x.isPlaying));

		// The version is the last word of the OS string: "Unix 6.8.0.0" gives 6.8.0.0.
		string os = SystemInfo.operatingSystem;
		string version = os.Substring(os.LastIndexOf(' ') + 1);
		string[] sets = version.Split('.');
		Assert.Equal(version, SystemInfoHelper.get_os_version_number());
		Assert.Equal(sets.Length, SystemInfoHelper.get_number_of_os_version_sets());
		Assert.Equal(int.Parse(sets[1]), SystemInfoHelper.get_os_version_subset(1));
		Assert.Equal(-1, SystemInfoHelper.get_os_version_subset(sets.Length));
		Assert.True(SystemInfoHelper.is_os_version_greater_or_equal_to_this_version(sets[0] + "." + sets[1]));
		Assert.True(SystemInfoHelper.is_os_version_greater_or_equal_to_this_version(sets[0]));
		Assert.True(SystemInfoHelper.is_os_version_greater_or_equal_to_this_version(version + ".0"));
		Assert.False(SystemInfoHelper.is_os_version_greater_or_equal_to_this_version((int.Parse(sets[0]) + 1).ToString()));
		Assert.False(SystemInfoHelper.is_os_version_greater_or_equal_to_this_version(string.Empty));
	}

	[Fact]
	public void the_minotaur_charges_carrying_its_mesh_on_a_charge_that_plays_its_travel_clip() {
		// The minotaur's level, played from its ready popup.
		start_game();
		LevelManager.Instance.prep_level(LevelManager.Instance.LevelDefinitions.Find(x => x.UniqueID == "Meadow04"));
		PopupManager.Instance.get<PopupLevelReady>().show();
		click("PopupLevelReady.on_play_click");
		ProjectileMeshAnimated charge = null;
		ProjectileManager.on_projectile_spawned_event += x => { if (x.ProjectileType == ProjectileType.MinotaurCharge) { charge = (ProjectileMeshAnimated)x; } };
		ready_to_launch();
		Assert.True(run_until(() => charge != null, 30f));

		// The boss's mesh rides on the charge, whose own mesh loops its travel clip as it flies.
		WorldObjectBase boss = WorldObjectManager.Instance.get_world_objects(WorldObjectType.BossMinotaur)[0];
		Transform boss_mesh = charge.transform.Find("MeshAttach/Mesh");
		Assert.NotNull(boss_mesh);
		Animation animation = charge.transform.Find("Mesh").GetComponent<Animation>();
		Assert.True(animation.IsPlaying("MinotaurCharge"));
		run(1.2f);
		Assert.True(boss_mesh.parent.IsChildOf(charge.transform) && animation.IsPlaying("MinotaurCharge"));

		// When the charge ends, the mesh goes back to the boss.
		Assert.True(run_until(() => boss_mesh.parent == boss.VisualTransform, 10f));
	}
}
