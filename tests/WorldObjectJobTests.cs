using System;
using System.Collections.Generic;
using Retro;
using UnityEngine;
using Xunit;

/// <summary>
/// The world objects, power-ups and dynamic difficulty, from the program's own start:
/// a level is picked and played the way the level-ready popup plays it.
/// </summary>
public class WorldObjectJobTests : GameStartTest {
	/// <summary>
	/// Starts the program and plays a shipped level (the first in the level list made from that layout,
	/// ahead of the player, so progression and dynamic difficulty leave it alone) as the map does: the
	/// level is prepped, the level-ready popup shows, the picks are made and play is tapped; returns once
	/// the first ball waits on the paddle.
	/// </summary>
	void play_level(int layout, Action on_level_ready = null) {
		ready_level(layout);
		if (on_level_ready != null) { on_level_ready(); }
		click("PopupLevelReady.on_play_click");
		Assert.True(play_until(() => BallManager.Instance.BallState == BallState.PendingLaunch && BallManager.Instance.LaunchBall != null, 10f));
		play_until(() => false, 1f);
		Assert.False(Main.IsWorldPaused);
	}

	/// <summary>Starts the program, preps the level made from that layout and shows its level-ready popup.</summary>
	void ready_level(int layout) {
		start_game();
		LevelManager.Instance.prep_level(LevelManager.Instance.LevelDefinitions.Find(x => x.ResourceID.ID == layout));
		PopupManager.Instance.get<PopupLevelReady>().show();
		run(1f);
	}

	// The shipped layouts the tests play (ResourceRecords).
	const int MUSHROOM_MIX = 2110, MUSHROOM_BOSS = 2111, DESERT_TURRET = 2112, MEADOW_WALL = 2108, MEADOW_TARGETS = 2103;

	/// <summary>Runs until the condition holds, the player tapping away what the level shows meanwhile.</summary>
	static bool play_until(Func<bool> condition, float seconds) {
		return run_until(() => { dismiss_notes(); return condition(); }, seconds);
	}

	/// <summary>What the player taps away in a level: its objective and the lessons of its objects and power-ups.</summary>
	static void dismiss_notes() {
		MonoBehaviour note = (MonoBehaviour)active<PopupLevelObjective>() ?? active<TutorialBase>();
		if (note != null && note.isActiveAndEnabled) { click(note.GetType().Name + ".dismiss"); }
	}

	static WorldObjectBase object_named(string name) {
		return LevelManager.Instance.CurrentLevel.transform.Find(name).GetComponent<WorldObjectBase>();
	}

	/// <summary>The hit a ball gives an object on the side the normal points out of (down: from below).</summary>
	static void hit(WorldObjectBase target, Vector2 normal) {
		target.apply_damage(new DamageEventData {
			Culprit = BallManager.Instance.LaunchBall, DamageType = DamageType.Impact, Amount = 1,
			Direction = -normal, Normal = normal, ContactPoint = (Vector2)target.Center + normal * 0.4f });
	}

	static readonly Vector2 FROM_BELOW = Vector2.down;

	// World objects ----------------------------------------------------------------------------------

	[Fact]
	public void objects_answer_hits_barrels_chain_switches_unlock_chests_drop_loot_foggers_fog_spawners_spawn() {
		play_level(MUSHROOM_MIX);
		var murders = new List<DamageEventData>();
		Action<DamageEventData> on_murder = x => murders.Add(x);
		WorldObjectBase.on_world_object_murder_complete_event += on_murder;

		// A barrel goes off: the brick in its column takes two, the next barrel goes off in turn and
		// the brick on its diagonal takes one.
		hit(object_named("ExplosiveA"), FROM_BELOW);
		play_until(() => false, 0.5f);
		Assert.True(object_named("ExplosiveA").IsMurdered);
		Assert.True(object_named("ExplosiveB").IsMurdered);
		Assert.True(object_named("BrickAbove").IsMurdered);
		Assert.Equal(1, object_named("BrickDiagonal").CurrentHP);

		// Locks take no hits; the switch's destruction unlocks both.
		hit(object_named("LockA"), FROM_BELOW);
		Assert.False(object_named("LockA").IsMurdered);
		hit(object_named("Switch"), FROM_BELOW);
		Assert.True(object_named("LockA").IsMurdered && object_named("LockB").IsMurdered);
		Assert.Equal(2, murders.FindAll(x => x.DamageType == DamageType.Unlock).Count);

		// The chest opens on its second hit and drops its loot.
		int loot = LootManager.Instance.NumSpawned;
		hit(object_named("Chest"), FROM_BELOW);
		Assert.Equal(loot, LootManager.Instance.NumSpawned);
		hit(object_named("Chest"), FROM_BELOW);
		Assert.Equal(loot + 1, LootManager.Instance.NumSpawned);

		// The fog pod leaves its cloud for its duration.
		WorldObjectBase fogger = object_named("Fogger");
		hit(fogger, FROM_BELOW);
		Func<bool> fog = () => Array.Exists(UnityEngine.Object.FindObjectsOfType<VisualEffectBase>(), x => x.LifeSpan == 5f && x.Position == fogger.Position);
		Assert.True(fog());
		play_until(() => false, 5.5f);
		Assert.False(fog());

		// The one-sided brick breaks only from its lower side.
		hit(object_named("OneSided"), Vector2.up);
		Assert.False(object_named("OneSided").IsMurdered);
		hit(object_named("OneSided"), FROM_BELOW);
		Assert.True(object_named("OneSided").IsMurdered);

		// A hit on the spawner puts a minion beside it, with the AI of its kind running.
		WorldObjectBase spawner = object_named("Spawner");
		hit(spawner, FROM_BELOW);
		List<WorldObjectBase> minions = WorldObjectManager.Instance.get_world_objects(x => x.WorldObjectType == WorldObjectType.Enemy && x.Vitality == Vitality.One);
		Assert.Single(minions);
		Assert.True(Mathf.Abs(minions[0].RootCell.Column - spawner.RootCell.Column) <= 1 && Mathf.Abs(minions[0].RootCell.Row - spawner.RootCell.Row) <= 1);
		Assert.Equal(AIStateType.Idle, minions[0].GetComponentInChildren<AIStateMachine>().CurrentAIStateType);
		Assert.Null(minions[0].LootTableEntryData); // its entry names no loot

		// A hit enemy shows its health a while: one of its two pips.
		WorldObjectBase minion = object_named("Minion");
		Transform health = minion.transform.Find("Health");
		Assert.False(health.gameObject.activeSelf);
		hit(minion, FROM_BELOW);
		Assert.True(health.gameObject.activeSelf);
		Assert.Equal(new[] { true, false }, Array.ConvertAll(new[] { "Pip0", "Pip1" }, x => health.Find("Two/" + x).gameObject.activeSelf));
		Assert.True(play_until(() => !health.gameObject.activeSelf, 3f));

		// A health widget set to fade in and out in no time shows and hides all the same.
		WidgetEnemyHealth widget = health.GetComponent<WidgetEnemyHealth>();
		foreach (string fade in new[] { "m_fade_in_duration", "m_fade_out_duration" }) {
			set(widget, fade, 0f);
		}
		widget.refresh(Vitality.Two, 1);
		Assert.True(health.gameObject.activeSelf);
		Assert.True(play_until(() => !health.gameObject.activeSelf, 2f));
		WorldObjectBase.on_world_object_murder_complete_event -= on_murder;
	}

	/// <summary>The status look on the paddle made from the visual prefab of that id, or null.</summary>
	static StatusEffectVisual paddle_status(int visual_id) {
		return Array.Find(Paddle.Instance.GetComponentsInChildren<StatusEffectVisual>(), x => x.ResourceID == visual_id);
	}

	[Fact]
	public void a_turret_shoots_only_while_a_ball_is_in_play_and_its_shot_stuns_the_paddle() {
		play_level(DESERT_TURRET);
		var shots = new List<ProjectileBase>();
		Action<ProjectileBase> on_spawned = x => shots.Add(x);
		ProjectileManager.on_projectile_spawned_event += on_spawned;

		play_until(() => false, 4f);
		Assert.Empty(shots);

		// Sent straight up the shaft, the ball bounces between the top and the paddle's middle.
		BallManager.Instance.debug_launch_ball(Vector2.up);
		Assert.True(play_until(() => shots.Count > 0, 4f));
		Assert.Equal(ProjectileType.Turret_00, shots[0].ProjectileType);
		Assert.True(play_until(() => paddle_status(2600) != null, 5f));
		Assert.False(shots[0].gameObject.activeSelf);
		Assert.Equal(BallState.InPlay, BallManager.Instance.BallState);

		// The stun wears off after the launcher's second.
		Assert.True(play_until(() => paddle_status(2600) == null, 2f));
		ProjectileManager.on_projectile_spawned_event -= on_spawned;

		// Aimed at where the paddle is: a direct shot keeps only the direction, and two homing shots
		// share one target point until the last of them is gone.
		ProjectileLauncherData launcher = object_named("Turret").GetComponent<ProjectileLauncherData>();
		set(launcher, "m_direction", ProjectileDirection.Direct);
		set(launcher, "m_projectile_target_type", ProjectileTargetType.PlayerPositionAtLaunch);
		ProjectileManager.Instance.spawn_projectiles(launcher, launcher.transform.position);
		Assert.Null(GameObject.Find("ProjectileTarget(Clone)"));
		set(launcher, "m_direction", ProjectileDirection.Homing);
		set(launcher, "m_num_projectiles", 2);
		List<ProjectileBase> homing = ProjectileManager.Instance.spawn_projectiles(launcher, launcher.transform.position);
		ProjectileManager.Instance.destroy(homing[0]);
		Assert.True(homing[1].Target.gameObject.activeSelf);
		ProjectileManager.Instance.destroy(homing[1]);
		Assert.Null(GameObject.Find("ProjectileTarget(Clone)"));
	}

	/// <summary>The pips the HUD's boss bar shows.</summary>
	static int boss_pips() {
		int shown = 0;
		foreach (Transform pip in active<WidgetObjectiveBoss>().transform.Find("Pips")) { if (pip.gameObject.activeSelf) { ++shown; } }
		return shown;
	}

	[Fact]
	public void the_slime_boss_spits_slime_throws_out_minions_and_splits_into_halves_that_die_together() {
		play_level(MUSHROOM_BOSS);
		WorldObjectBase boss = object_named("Boss");
		int boss_column = boss.RootCell.Column;

		// Its spit slows the paddle, which shows the slime on it.
		Assert.True(play_until(() => paddle_status(2601) != null, 10f));

		// A hit from below throws a minion out below it, which lands and joins in.
		hit(boss, FROM_BELOW);
		Assert.Equal(9, boss.CurrentHP);
		Assert.Equal(9, boss_pips());
		Assert.True(play_until(() => WorldObjectManager.Instance.get_world_objects(x => x.WorldObjectType == WorldObjectType.Enemy && !x.IsTraveling).Count == 1, 2f));
		Assert.True(WorldObjectManager.Instance.get_world_objects(WorldObjectType.Enemy)[0].RootCell.Row < boss.RootCell.Row);

		// At half health it splits: it dies and two halves fly out with its hit points, one each side.
		for (int i = 0; i < 4; ++i) { hit(boss, FROM_BELOW); }
		Assert.True(play_until(() => boss.IsMurdered, 3f));
		List<WorldObjectBase> halves = WorldObjectManager.Instance.get_world_objects(WorldObjectType.BossSlimeDoppelganger);
		Assert.Equal(2, halves.Count);
		Assert.True(halves.TrueForAll(x => x.CurrentHP == 5));
		Assert.True(play_until(() => halves.TrueForAll(x => !x.IsTraveling), 2f));
		Assert.True(halves[0].RootCell.Column < boss_column != halves[1].RootCell.Column < boss_column);

		// A hit on either counts for both, and they die together.
		hit(halves[0], FROM_BELOW);
		Assert.Equal(4, halves[1].CurrentHP);
		for (int i = 0; i < 4; ++i) { hit(halves[i % 2], FROM_BELOW); }
		Assert.True(halves.TrueForAll(x => x.IsMurdered));
		Assert.Empty(WorldObjectManager.Instance.get_bosses());
	}

	// Power-ups --------------------------------------------------------------------------------------

	static readonly PlayerResourceType[] POWER_UPS = {
		PlayerResourceType.PowerUpExplosiveBarrel, PlayerResourceType.PowerUpFireball, PlayerResourceType.PowerUpMultiBall,
		PlayerResourceType.PowerUpLightningBall, PlayerResourceType.PowerUpMagnetPaddle, PlayerResourceType.PowerUpMeteorStorm,
		PlayerResourceType.PowerUpMagicMissile, PlayerResourceType.PowerUpLevelBalls, PlayerResourceType.PowerUpSlowField };

	[Fact]
	public void power_ups_picked_on_the_level_ready_popup_fire_before_the_level_or_at_the_launch() {
		play_level(MEADOW_WALL, () => {
			// The meteors, the barrels' cells and the bounces after them are drawn the same on every run.
			UnityEngine.Random.InitState(1);
			foreach (PlayerResourceType type in POWER_UPS) { PlayerResourceManager.Instance.add_amount(type, 1, PlayerResourceSource.DebugMenu); }
			// With no ball on the paddle yet, a ball power-up used is not spent.
			PowerUpManager.Instance.get_power_up(PlayerResourceType.PowerUpFireball).activate();
			Assert.Equal(1, PlayerResourceManager.Instance.get_amount(PlayerResourceType.PowerUpFireball));
			// The player taps every power-up's slot.
			foreach (WidgetPowerUp widget in active<PopupLevelReady>().GetComponentsInChildren<WidgetPowerUp>()) { tap(widget); }
			Assert.Equal(POWER_UPS.Length, Array.FindAll(POWER_UPS, x => PowerUpManager.Instance.is_queued(PowerUpManager.Instance.get_power_up(x))).Length);
		});
		var spent = new List<PlayerResourceType>(Array.FindAll(POWER_UPS, x => PlayerResourceManager.Instance.get_amount(x) == 0));
		List<WorldObjectBase> bricks = WorldObjectManager.Instance.get_world_objects(x => true);

		// Before the first ball: the meteor storm broke bricks, explosive barrels took the place of
		// others, and three level balls were added to the level's two.
		Assert.Equal(new[] { PlayerResourceType.PowerUpExplosiveBarrel, PlayerResourceType.PowerUpMeteorStorm, PlayerResourceType.PowerUpLevelBalls }, spent.ToArray());
		Assert.True(bricks.Count < 48);
		Assert.InRange(WorldObjectManager.Instance.get_world_objects(WorldObjectType.Explosive).Count, 2, 3);
		Assert.Equal(5, PlayerResourceManager.Instance.get_amount(PlayerResourceType.LevelBalls));

		var missiles = new List<ProjectileBase>();
		Action<ProjectileBase> on_spawned = x => { if (x.ResourceID == 2552) { missiles.Add(x); } };
		ProjectileManager.on_projectile_spawned_event += on_spawned;
		var missile_hits = new List<DamageEventData>();
		Action<DamageEventData> on_damage = x => { if (x.DamageType == DamageType.Projectile) { missile_hits.Add(x); } };
		WorldObjectBase.on_world_object_damage_event += on_damage;
		Ball ball = BallManager.Instance.LaunchBall;
		// The aim's preview takes the tint of the fireball and the lightning ball queued; the ball goes where it points.
		Vector2 aim = (Vector2)Paddle.Instance.LaunchTransformCenter.position + new Vector2(1f, 5f);
		touch(aim, true);
		run(4 * FRAME);
		Assert.All(active<BallTrajectory>().GetComponentsInChildren<SpriteRenderer>(), x => Assert.Equal(new Color(1f, 0.8f, 0.6f), new Color(x.color.r, x.color.g, x.color.b)));
		touch(aim, false);
		play_until(() => false, 0.5f);

		// At the launch: the ball burns and crackles (fireball and lightning: three damage), two more
		// balls fly out, the paddle turns magnetic and the slow field opens.
		Assert.Empty(Array.FindAll(POWER_UPS, x => PlayerResourceManager.Instance.get_amount(x) > 0));
		Assert.Equal(3, ball.Damage);
		Assert.True(ball.transform.Find("FireLightning").gameObject.activeSelf);
		Assert.Equal(3, BallManager.Instance.debug_get_current_balls().Count);
		Assert.True(Paddle.Instance.IsMagnetic);
		Assert.True(PowerUpSlowField.Instance.IsActive);

		// The extra balls bounce inside the field's walls, as the launched one does.
		List<Ball> extra_balls = BallManager.Instance.debug_get_current_balls().FindAll(x => x != ball);
		play_until(() => false, 3f);
		float left = LevelManager.Instance.EdgeLeft.transform.position.x, right = LevelManager.Instance.EdgeRight.transform.position.x;
		Assert.True(extra_balls.TrueForAll(x => !x.gameObject.activeSelf || (x.Position.x > left && x.Position.x < right && x.Position.y < LevelManager.Instance.EdgeTop.transform.position.y)));

		// Magic missiles leave the paddle one after another and break what they hit; lightning
		// strikes from the ball.
		Assert.True(play_until(() => missiles.Count == 6, 5f));
		Assert.True(play_until(() => missile_hits.Count > 0, 3f));
		Assert.True(play_until(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<VisualEffectBase>(), x => x.ResourceID == 2581), 3f));
		ProjectileManager.on_projectile_spawned_event -= on_spawned;
		WorldObjectBase.on_world_object_damage_event -= on_damage;
	}

	[Fact]
	public void a_slow_field_without_an_opening_animation_opens_without_an_error() {
		// A slow field like the shipped one, made without its opening animation.
		play_level(MEADOW_WALL);
		PowerUpSlowField shipped = PowerUpSlowField.Instance;
		UnityEngine.Object.DestroyImmediate(shipped.transform.Find("Opening").gameObject);
		PowerUpSlowField field = UnityEngine.Object.Instantiate(shipped);
		launch_straight_up();
		PlayerResourceManager.Instance.add_amount(PlayerResourceType.PowerUpSlowField, 1, PlayerResourceSource.DebugMenu);
		Assert.DoesNotContain("Exception", log_of(() => { field.activate(); play_until(() => false, 1f); }));
		Assert.True(field.IsActive);
	}

	[Fact]
	public void destroyed_power_ups_leave_the_level_events() {
		start_game();
		UnityEngine.Object.Destroy(PowerUpManager.Instance.get_power_up(PlayerResourceType.PowerUpExplosiveBarrel).gameObject);
		UnityEngine.Object.Destroy(PowerUpManager.Instance.get_power_up(PlayerResourceType.PowerUpMeteorStorm).gameObject);
		run(FRAME);
		Assert.Empty(listeners_of_destroyed(typeof(PowerUpExplosiveBarrel), typeof(PowerUpMeteorStorm)));
	}

	static WidgetPowerUp power_up_slot(PlayerResourceType type) {
		return Array.Find(active<PopupLevelReady>().GetComponentsInChildren<WidgetPowerUp>(), x => x.PowerUp.PlayerResourceType == type);
	}


	[Fact]
	public void a_power_up_with_none_left_is_locked_before_its_level_and_bought_in_its_shop_after() {
		ready_level(MEADOW_WALL);
		PowerUpBase level_balls = PowerUpManager.Instance.get_power_up(PlayerResourceType.PowerUpLevelBalls);

		// Before its level it cannot be picked: the slot tells where it unlocks.
		tap(power_up_slot(PlayerResourceType.PowerUpLevelBalls));
		Assert.False(PowerUpManager.Instance.is_queued(level_balls));
		Assert.NotNull(active<PopupGenericMessage>());
		click("PopupGenericMessage.dismiss");

		// Once the player is that far, its + opens its shop.
		SaveSystem.set_int(LevelManager.CURRENT_PROGRESSION_INDEX_SAVE_KEY, level_balls.RequiredProgressionIndex);
		click("PopupLevelReady.on_close_click");
		PopupManager.Instance.get<PopupLevelReady>().show();
		run(1f);
		tap(power_up_slot(PlayerResourceType.PowerUpLevelBalls).transform.Find("ButtonAdd"));
		PopupPowerUpPreLevel shop = active<PopupPowerUpPreLevel>();
		Assert.NotNull(shop);
		Assert.Equal(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.PowerUpLevelBalls], shop.transform.Find("Title").GetComponent<UILabel>().text);
		Assert.NotNull(shop.transform.Find("WidgetAttach").GetComponentInChildren<UISprite>());

		// Too few gems: the gem shop opens instead.
		Component product = shop.transform.Find("Products/Product1");
		tap(product);
		Assert.NotNull(active<PopupCurrencyPremium>());
		Assert.Equal(0, PlayerResourceManager.Instance.get_amount(PlayerResourceType.PowerUpLevelBalls));
		click("PopupCurrencyPremium.dismiss");

		// With enough, the gems buy it: the shop closes, and back on the level-ready popup it is picked.
		PlayerResourceManager.Instance.add_amount(PlayerResourceType.CurrencyPremium, 50, PlayerResourceSource.DebugMenu);
		int gems = PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium);
		tap(product);
		Assert.True(PlayerResourceManager.Instance.get_amount(PlayerResourceType.PowerUpLevelBalls) > 0);
		Assert.True(PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium) < gems);
		Assert.True(PowerUpManager.Instance.is_queued(level_balls));
		Assert.True(run_until(() => active<PopupPowerUpPreLevel>() == null && active<PopupLevelReady>() != null, 2f));
		Assert.True(power_up_slot(PlayerResourceType.PowerUpLevelBalls).transform.Find("CheckMark").gameObject.activeSelf);
	}

	// Dynamic difficulty -----------------------------------------------------------------------------

	/// <summary>Taps the level's pip on the map, plays it from its ready popup and sends its first ball straight up.</summary>
	static void play_from_map(int index) {
		active<ScreenMap>().debug_click_pip(index);
		click("PopupLevelReady.on_play_click");
		launch_straight_up();
	}

	[Fact]
	public void dynamic_difficulty_gives_more_help_after_a_loss_and_after_a_hard_won_level() {
		start_at_map();
		DynamicDifficultyManager difficulty = DynamicDifficultyManager.Instance;
		Assert.Equal(1f, difficulty.PlayerRating);

		// A first try of the first level: a top-rated player gets the least help.
		play_from_map(0);
		int first_help = difficulty.CurrentLevelAssistPoints;
		Assert.True(first_help > 0);

		// Every ball falls past the paddle (moved away from where it comes down): a fail.
		for (int ball = 0; ball < 3; ++ball) {
			if (ball > 0) { launch_straight_up(); }
			int lost = BallManager.Instance.LostBallCount;
			touch(new Vector2(Paddle.Instance.transform.position.x < 4f ? 9.5f : -0.5f, 0f), true);
			Assert.True(run_until(() => BallManager.Instance.LostBallCount > lost, 20f));
			touch(Vector2.zero, false);
		}
		Assert.Equal(1, difficulty.CurrentLevelNumFails);
		Assert.True(play_until(() => active<PopupOutOfBalls>() != null || active<PopupLevelLose>() != null, 5f));
		if (active<PopupOutOfBalls>() != null) { click("PopupOutOfBalls.on_decline_click"); }
		Assert.True(run_until(() => active<PopupLevelFailed>() != null, 5f));

		// The retry adds to the help kept from the try before.
		click("PopupLevelFailed.on_retry_click");
		run_until(() => active<PopupLevelReady>() != null, 3f);
		click("PopupLevelReady.on_play_click");
		launch_straight_up();
		Assert.True(difficulty.CurrentLevelAssistPoints > first_help);

		// Won on the fourth ball of a one-ball level (the ball breaks every brick): the level's grade
		// and the player's rating drop to nothing, and the next level starts with more help than the
		// first one did.
		foreach (WorldObjectBase brick in WorldObjectManager.Instance.get_world_objects(x => x.Vitality != Vitality.Invulnerable)) {
			while (!brick.IsMurdered) { hit(brick, FROM_BELOW); }
		}
		Assert.True(play_until(() => active<PopupLevelComplete>() != null, 30f));
		Assert.Equal(0f, SaveSystem.get_float(string.Format(DynamicDifficultyManager.LEVEL_GRADE_SAVE_KEY, 0)));
		Assert.Equal(0f, difficulty.PlayerRating);
		click("PopupLevelComplete.on_next_click");
		play_from_map(1);
		Assert.True(difficulty.CurrentLevelAssistPoints > first_help);
	}

	[Fact]
	public void dynamic_difficulty_upgrades_an_object_valued_below_the_best_of_its_kind() {
		play_level(MEADOW_TARGETS, () => {
			// The player is at this level (its fifteen dynamic bricks of vitality One), and a brick of
			// vitality Two is valued above every other object.
			SaveSystem.set_int(LevelManager.CURRENT_PROGRESSION_INDEX_SAVE_KEY, LevelManager.Instance.PendingLevelDefinition.Index);
			List<DynamicDifficultyManager.WorldObjectAssistPoints> points = DynamicDifficultyManager.Instance.WorldObjectsAssistPoints;
			set(points.Find(x => x.WorldObjectType == WorldObjectType.Explosive), "m_assist_points", 1);
			set(points.Find(x => x.Vitality == Vitality.Two), "m_assist_points", 4);
			points.Reverse();
			UnityEngine.Random.InitState(1);
		});

		// The assist points raised some of them to it, beside the level's own three.
		Assert.True(WorldObjectManager.Instance.get_world_objects(x => x.Vitality == Vitality.Two).Count > 3);
	}
}
