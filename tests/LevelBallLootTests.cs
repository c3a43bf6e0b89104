using System;
using System.Collections.Generic;
using System.Reflection;
using Retro;
using UnityEngine;
using Xunit;

/// <summary>Balls, a level's score tier and loot, through the game's own classes.</summary>
public class LevelBallLootTests : EngineTest {
	const int BALL_RESOURCE_ID = 900050;

	static Transform point(Transform parent, string name, Vector3 position) {
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.position = position;
		return go.transform;
	}

	static T child<T>(Transform parent, string name, Vector3 position) where T : Component {
		return point(parent, name, position).gameObject.AddComponent<T>();
	}

	/// <summary>
	/// A field 8 wide: walls left, right and top, the fail zone below y = -5 and a paddle at y = -4;
	/// level is the current level.
	/// </summary>
	static LevelManager make_field(LevelBase level, LevelDefinition definition) {
		LevelManager level_manager = new GameObject("LevelManager").AddComponent<LevelManager>();
		Transform root = level_manager.transform;
		EdgeCollider2D left = child<EdgeCollider2D>(root, "EdgeLeft", new Vector3(-4f, 0f, 0f));
		EdgeCollider2D right = child<EdgeCollider2D>(root, "EdgeRight", new Vector3(4f, 0f, 0f));
		foreach (EdgeCollider2D edge in new[] { left, right }) {
			edge.points = new[] { new Vector2(0f, -10f), new Vector2(0f, 10f) };
			edge.gameObject.layer = LayerDefinitions.WorldBounds;
		}
		BoxCollider2D top = child<BoxCollider2D>(root, "Top", new Vector3(0f, 6f, 0f));
		top.size = new Vector2(8f, 1f);
		top.gameObject.layer = LayerDefinitions.WorldBounds;
		BoxCollider2D fail_zone = child<BoxCollider2D>(root, "FailZone", new Vector3(0f, -5f, 0f));
		fail_zone.isTrigger = true;
		set(level_manager, "m_edge_left", left);
		set(level_manager, "m_edge_right", right);
		set(level_manager, "m_fail_zone", fail_zone);
		set(level_manager, "m_faded_background_upper", point(root, "FadeUpper", Vector3.zero).gameObject);
		set(level_manager, "m_faded_background_lower", point(root, "FadeLower", Vector3.zero).gameObject);
		level_manager.toggle_faded_background_upper(false);
		level_manager.toggle_faded_background_lower(false);
		set(level_manager, "CurrentLevel", level);
		set(level_manager, "CurrentLevelDefinition", definition);

		GameObject paddle_object = new GameObject("Paddle");
		paddle_object.layer = LayerDefinitions.Paddle;
		paddle_object.transform.position = new Vector3(0f, -4f, 0f);
		paddle_object.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.5f);
		paddle_object.AddComponent<Rigidbody2D>().isKinematic = true;
		Paddle paddle = paddle_object.AddComponent<Paddle>();
		set(paddle, "m_launch_transform_center", point(paddle_object.transform, "LaunchCenter", new Vector3(0f, -3.4f, 0f)));
		return level_manager;
	}

	/// <summary>The ball manager, its balls made from BALL_RESOURCE_ID.</summary>
	static BallManager make_ball_manager() {
		var go = new GameObject("BallManager");
		go.SetActive(false);
		BallManager ball_manager = go.AddComponent<BallManager>();
		set(ball_manager, "m_ball_trajectory", child<BallTrajectory>(go.transform, "Trajectory", Vector3.zero));
		set(ball_manager, "m_ball_resource_id", new ResourceID(BALL_RESOURCE_ID));
		set(ball_manager, "m_ball_boost_decay_modifier", new DynamicDifficultyFloat("Ball Boost Decay", 0, 1f, 1f));
		go.SetActive(true);
		return ball_manager;
	}

	static Ball make_ball() {
		var go = new GameObject("Ball");
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<CircleCollider2D>().radius = 0.25f;
		Ball ball = go.AddComponent<Ball>();
		set(ball, "m_speed_min", 10f);
		set(ball, "m_speed_max", 10f);
		return ball;
	}

	static WorldObjectBase make_brick(LevelBase level, Vector3 position) {
		var go = new GameObject("Brick");
		go.layer = LayerDefinitions.WorldObject;
		go.transform.SetParent(level.transform, false);
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
		return go.AddComponent<WorldObjectBase>();
	}

	static void step_until(Func<bool> done, float seconds) {
		for (float t = 0f; t < seconds && !done(); t += 0.02f) { Engine.step(0.02f); }
	}

	[Fact]
	public void ball_states_follow_the_launch_the_loss_the_respawn_and_the_quit() {
		var level = new GameObject("Level").AddComponent<LevelBase>();
		make_field(level, new LevelDefinition());
		var player_resources = make_player_resources(PlayerResourceType.LevelBalls, PlayerResourceType.LevelScore, PlayerResourceType.Lives);

		// The manager's balls come out of the pool, where two wait under the ball's resource id.
		for (int i = 0; i < 2; ++i) {
			Ball pooled = make_ball();
			pooled.ResourceID = BALL_RESOURCE_ID;
			pooled.gameObject.SetActive(false);
			MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(pooled);
		}

		BallManager ball_manager = make_ball_manager();
		// The power-up manager gathers its power-ups (none here) as the HUD has it do at start.
		_ = MonoBehaviourSingleton<PowerUpManager>.Instance.PowerUps;

		var states = new List<BallState>();
		var lost = new List<Ball>();
		Action<BallState> on_state = x => states.Add(x);
		Action<Ball> on_lost = x => lost.Add(x);
		BallManager.on_ball_state_changed_event += on_state;
		Ball.on_ball_lost_event += on_lost;
		try {
			// Two balls for the level: the first is readied on the paddle at once.
			player_resources.set_amount(PlayerResourceType.LevelBalls, 2, PlayerResourceSource.LevelSetup);
			Assert.Equal(new[] { BallState.PendingLaunch }, states);
			Ball first = ball_manager.LaunchBall;
			Assert.NotNull(first);
			Assert.False(first.Collider.enabled);

			// Launched up and right it bounces off the right wall and the top and falls past the paddle.
			ball_manager.debug_launch_ball(new Vector2(0.6f, 1f));
			Assert.Equal(BallState.InPlay, ball_manager.BallState);
			Assert.Equal(1, player_resources.get_amount(PlayerResourceType.LevelBalls));
			Assert.Equal(1, ball_manager.BallsUsed);
			step_until(() => lost.Count > 0, 10f);
			Assert.Equal(new[] { first }, lost);
			Assert.Equal(1, ball_manager.LostBallCount);

			// One ball is left, so another waits on the paddle after the respawn delay.
			Assert.Equal(new[] { BallState.PendingLaunch, BallState.InPlay, BallState.PendingLaunch }, states);
			step_until(() => ball_manager.LaunchBall != null, 5f);
			Assert.NotNull(ball_manager.LaunchBall);

			// Leaving the level puts the waiting ball away and leaves the manager idle.
			Ball second = ball_manager.LaunchBall;
			MonoBehaviourSingleton<LevelManager>.Instance.quit_level(LevelQuitSource.Button);
			Assert.Equal(BallState.Idle, ball_manager.BallState);
			Assert.Equal(BallState.Idle, states[states.Count - 1]);
			Assert.Null(ball_manager.LaunchBall);
			Assert.False(second.gameObject.activeSelf);
			Assert.True(MonoBehaviourSingleton<ResourceManager>.Instance.resource_exists_in_pool(second));

			// Quitting while the respawn delay runs: no ball comes back on the paddle after it.
			set(MonoBehaviourSingleton<LevelManager>.Instance, "CurrentLevel", new GameObject("Level").AddComponent<LevelBase>());
			player_resources.set_amount(PlayerResourceType.LevelBalls, 2, PlayerResourceSource.LevelSetup);
			ball_manager.debug_launch_ball(new Vector2(0.6f, 1f));
			step_until(() => ball_manager.BallState == BallState.PendingLaunch, 10f);
			MonoBehaviourSingleton<LevelManager>.Instance.quit_level(LevelQuitSource.Button);
			step_until(() => ball_manager.LaunchBall != null, 2f);
			Assert.Null(ball_manager.LaunchBall);
		}
		finally {
			BallManager.on_ball_state_changed_event -= on_state;
			Ball.on_ball_lost_event -= on_lost;
		}
	}

	[Fact]
	public void a_ball_that_clears_the_level_scores_points_bonuses_and_its_tier() {
		var level = new GameObject("Level").AddComponent<LevelBase>();
		set(level, "m_starting_balls", 3);
		ScoreDefinition score_definition = level.gameObject.AddComponent<ScoreDefinition>();
		set(score_definition, "m_score_total", 1000);
		set(score_definition, "m_score_tier_one", 100);
		set(score_definition, "m_score_tier_two", 400);
		set(score_definition, "m_score_tier_three", 900);
		WorldObjectBase brick = make_brick(level, new Vector3(0f, 3f, 0f));
		child<ObjectiveDestroyAll>(level.transform, "Objective", Vector3.zero);

		var definition = new LevelDefinition();
		set(definition, "m_unique_id", "TestLevel");
		make_field(level, definition);
		var player_resources = make_player_resources(PlayerResourceType.LevelBalls, PlayerResourceType.LevelScore, PlayerResourceType.Lives);
		player_resources.set_amount(PlayerResourceType.LevelBalls, 2, PlayerResourceSource.LevelSetup);
		// The ball here is launched by hand, so the manager comes after the balls are counted.
		make_ball_manager();

		ScoreManager score_manager = MonoBehaviourSingleton<ScoreManager>.Instance;
		set(score_manager, "m_default_points", 150);
		set(score_manager, "m_bonus_per_ball", 100);
		set(score_manager, "m_bonus_perfect", 50);

		MonoBehaviourSingleton<WorldObjectManager>.Instance.load_world_objects(level);
		level.setup();

		var completed = new List<ObjectiveBase>();
		Action<ObjectiveBase> on_complete = x => completed.Add(x);
		LevelBase.on_all_objectives_complete_event += on_complete;
		try {
			Ball ball = make_ball();
			ball.refresh();
			ball.transform.position = new Vector3(0f, 0f, 0f);
			ball.launch(Vector2.up, false);

			step_until(() => completed.Count > 0, 5f);
			Assert.False(brick.gameObject.activeSelf);
			Assert.Single(completed);
			Assert.Equal(1f, level.ObjectivesProgress);
			// The ball came back down from the brick.
			Assert.True(ball.GetComponent<Rigidbody2D>().velocity.y < 0f);

			// 150 for the brick, 50 for a perfect clear (2 of 3 balls left) and 100 per ball left.
			Assert.Equal(400, player_resources.get_amount(PlayerResourceType.LevelScore));

			definition.score_level();
			Assert.Equal(400, definition.Score);
			Assert.Equal(ScoreTier.Two, definition.ScoreTier);

			// A worse run later keeps the best score and tier.
			player_resources.set_amount(PlayerResourceType.LevelScore, 120, PlayerResourceSource.LevelSetup);
			definition.score_level();
			Assert.Equal(400, definition.Score);
			Assert.Equal(ScoreTier.Two, definition.ScoreTier);
		}
		finally {
			LevelBase.on_all_objectives_complete_event -= on_complete;
		}
	}

	[Fact]
	public void loot_touching_the_paddle_pays_its_resources_and_points_once() {
		var level = new GameObject("Level").AddComponent<LevelBase>();
		make_field(level, new LevelDefinition());
		make_ball_manager();
		var player_resources = make_player_resources(PlayerResourceType.CurrencyPremium, PlayerResourceType.LevelScore, PlayerResourceType.Lives);
		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";

		// Each gem of loot is worth 50 points.
		ScoreManager score_manager = MonoBehaviourSingleton<ScoreManager>.Instance;
		Type points_type = typeof(ScoreManager).GetNestedType("PointsPerPlayerResource", BindingFlags.NonPublic);
		object points = Activator.CreateInstance(points_type, true);
		set(points, "m_player_resource_type", PlayerResourceType.CurrencyPremium);
		set(points, "m_points", 50);
		Array points_list = Array.CreateInstance(points_type, 1);
		points_list.SetValue(points, 0);
		set(score_manager, "m_points_per_player_resource", points_list);

		// The loot falls from above onto the paddle.
		var loot_object = new GameObject("Loot");
		loot_object.transform.position = new Vector3(0f, -1f, 0f);
		loot_object.AddComponent<Rigidbody2D>().isKinematic = true;
		loot_object.AddComponent<CircleCollider2D>().isTrigger = true;
		TrailRenderer trail = loot_object.AddComponent<TrailRenderer>();
		LootBase loot = loot_object.AddComponent<LootBase>();
		var entry = new LootTable.Entry(new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 2), 1);
		loot.on_spawned(entry, null, SpawnSource.Normal);
		// The loot manager holds it as loot it dropped, so it pools it once picked up.
		set(MonoBehaviourSingleton<LootManager>.Instance, "m_spawned_loot", new List<LootBase> { loot });

		int gems = player_resources.get_amount(PlayerResourceType.CurrencyPremium);
		var acquired = new List<LootEventData>();
		Action<LootEventData> on_acquired = x => acquired.Add(x);
		LootBase.on_loot_acquired_event += on_acquired;
		try {
			Engine.step(0.02f);
			Assert.Empty(acquired);

			loot_object.transform.position = new Vector3(0.5f, -4f, 0f);
			step_until(() => acquired.Count > 0, 1f);
			Engine.step(0.1f);

			Assert.Single(acquired);
			Assert.Same(loot, acquired[0].Loot);
			Assert.Equal(PlayerResourceType.CurrencyPremium, acquired[0].PlayerResources[0].PlayerResourceType);
			Assert.Equal(gems + 2, player_resources.get_amount(PlayerResourceType.CurrencyPremium));
			Assert.Equal(100, player_resources.get_amount(PlayerResourceType.LevelScore));

			// Its trail was cleared when it was picked up; spawned again from the pool, it has it back.
			Assert.True(MonoBehaviourSingleton<ResourceManager>.Instance.resource_exists_in_pool(loot));
			Assert.Equal(0f, trail.time);
			loot.gameObject.SetActive(true);
			loot.on_spawned(entry, null, SpawnSource.Normal);
			Assert.Equal(5f, trail.time);
		}
		finally {
			LootBase.on_loot_acquired_event -= on_acquired;
		}
	}
}
