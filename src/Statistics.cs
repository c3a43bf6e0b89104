using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's lifetime statistics, counted from the game's own events once setup() has run and
/// kept in the save. Per-level values are kept under the level's UniqueID; the "current level"
/// counts start again at each level setup and are not saved.
///
/// What counts:
/// - an attempt is a level whose setup completed (retries included); a completion is a level left
///   with LevelQuitSource.LevelComplete; play time runs from setup complete to quit;
/// - acquired and spent are the positive and negative changes of a resource, except a cloud save
///   being taken over (that restores, it does not earn or spend);
/// - a daily gift is one resource gain from the daily gift;
/// - loot percentages are loot picked up out of loot spawned, the celebration one only for loot
///   spawned while the level celebration plays;
/// - power-up time runs from a power-up's activation complete to its deactivation;
/// - ball averages are over lost balls (lifetime from first launch, paddle bounces at loss);
/// - damage per ball type is the damage world objects took from plain balls per ball launched,
///   from fireballs and lightning balls per activation of that power-up, and from explosives per
///   explosive destroyed.
/// </summary>
public static class Statistics {
	private const string SAVE_KEY_PREFIX = "Statistics::";
	private const string TOTAL_ATTEMPTS_SAVE_KEY = SAVE_KEY_PREFIX + "TotalAttempts";
	private const string TOTAL_PLAY_TIME_SAVE_KEY = SAVE_KEY_PREFIX + "TotalPlayTime";
	private const string DAILY_GIFTS_SAVE_KEY = SAVE_KEY_PREFIX + "DailyGifts";
	private const string INCENT_POWER_UPS_SAVE_KEY = SAVE_KEY_PREFIX + "IncentPowerUps";
	private const string LOOT_SPAWNED_SAVE_KEY = SAVE_KEY_PREFIX + "LootSpawned";
	private const string LOOT_ACQUIRED_SAVE_KEY = SAVE_KEY_PREFIX + "LootAcquired";
	private const string CELEBRATION_LOOT_SPAWNED_SAVE_KEY = SAVE_KEY_PREFIX + "CelebrationLootSpawned";
	private const string CELEBRATION_LOOT_ACQUIRED_SAVE_KEY = SAVE_KEY_PREFIX + "CelebrationLootAcquired";
	private const string POWER_UP_TIME_SAVE_KEY = SAVE_KEY_PREFIX + "PowerUpTime";
	private const string BALLS_LOST_SAVE_KEY = SAVE_KEY_PREFIX + "BallsLost";
	private const string LOST_BALL_LIFETIME_SAVE_KEY = SAVE_KEY_PREFIX + "LostBallLifetime";
	private const string LOST_BALL_PADDLE_BOUNCES_SAVE_KEY = SAVE_KEY_PREFIX + "LostBallPaddleBounces";
	private const string BALLS_LAUNCHED_SAVE_KEY = SAVE_KEY_PREFIX + "BallsLaunched";
	private const string FIREBALLS_SAVE_KEY = SAVE_KEY_PREFIX + "Fireballs";
	private const string LIGHTNING_BALLS_SAVE_KEY = SAVE_KEY_PREFIX + "LightningBalls";
	private const string EXPLOSIVES_SAVE_KEY = SAVE_KEY_PREFIX + "Explosives";
	private const string DAMAGE_NORMAL_BALL_SAVE_KEY = SAVE_KEY_PREFIX + "DamageNormalBall";
	private const string DAMAGE_FIREBALL_SAVE_KEY = SAVE_KEY_PREFIX + "DamageFireball";
	private const string DAMAGE_LIGHTNING_BALL_SAVE_KEY = SAVE_KEY_PREFIX + "DamageLightningBall";
	private const string DAMAGE_EXPLOSIVE_SAVE_KEY = SAVE_KEY_PREFIX + "DamageExplosive";

	private static readonly Dictionary<PlayerResourceType, int> s_activated_current_level = new Dictionary<PlayerResourceType, int>();
	private static readonly Dictionary<PlayerResourceType, int> s_loot_acquired_current_level = new Dictionary<PlayerResourceType, int>();
	private static readonly Dictionary<Ball, float> s_ball_launch_times = new Dictionary<Ball, float>();
	private static readonly Dictionary<PowerUpBase, float> s_power_up_start_times = new Dictionary<PowerUpBase, float>();
	private static readonly HashSet<LootBase> s_celebration_loot = new HashSet<LootBase>();
	private static LevelDefinition s_level_definition;
	private static float s_level_start_time;

	#region Totals

	public static int TotalAttempts { get { return get_int(TOTAL_ATTEMPTS_SAVE_KEY); } }
	public static float TotalPlayTime { get { return get_float(TOTAL_PLAY_TIME_SAVE_KEY); } }
	public static int NumDailyGiftCollected { get { return get_int(DAILY_GIFTS_SAVE_KEY); } }
	public static int NumIncentPowerUpActivated { get { return get_int(INCENT_POWER_UPS_SAVE_KEY); } }
	public static int NumLootAquired { get { return get_int(LOOT_ACQUIRED_SAVE_KEY); } }
	public static float PercentLootAquired { get { return ratio(NumLootAquired, get_int(LOOT_SPAWNED_SAVE_KEY)); } }
	public static float PercentLevelCelebrationLootAquired { get { return ratio(get_int(CELEBRATION_LOOT_ACQUIRED_SAVE_KEY), get_int(CELEBRATION_LOOT_SPAWNED_SAVE_KEY)); } }
	public static float TotalPowerUpTime { get { return get_float(POWER_UP_TIME_SAVE_KEY); } }
	public static int NumBallsLost { get { return get_int(BALLS_LOST_SAVE_KEY); } }
	public static float AverageLostBallLifetime { get { return ratio(get_float(LOST_BALL_LIFETIME_SAVE_KEY), NumBallsLost); } }
	public static float AveragePaddleBouncesPerBall { get { return ratio(get_int(LOST_BALL_PADDLE_BOUNCES_SAVE_KEY), NumBallsLost); } }
	public static float AverageDamagePerNormalBall { get { return ratio(get_int(DAMAGE_NORMAL_BALL_SAVE_KEY), get_int(BALLS_LAUNCHED_SAVE_KEY)); } }
	public static float AverageDamagePerFireBall { get { return ratio(get_int(DAMAGE_FIREBALL_SAVE_KEY), get_int(FIREBALLS_SAVE_KEY)); } }
	public static float AverageDamagePerLightningBall { get { return ratio(get_int(DAMAGE_LIGHTNING_BALL_SAVE_KEY), get_int(LIGHTNING_BALLS_SAVE_KEY)); } }
	public static float AverageDamagePerExplosiveBarrel { get { return ratio(get_int(DAMAGE_EXPLOSIVE_SAVE_KEY), get_int(EXPLOSIVES_SAVE_KEY)); } }

	public static int get_num_acquired(PlayerResourceType type) { return get_int(SAVE_KEY_PREFIX + "Acquired[" + type + "]"); }
	public static int get_num_spent(PlayerResourceType type) { return get_int(SAVE_KEY_PREFIX + "Spent[" + type + "]"); }

	#endregion

	#region Levels

	public static int get_times_attempted(LevelDefinition level) { return get_int(level_key(level, "Attempted")); }
	public static int get_times_completed(LevelDefinition level) { return get_int(level_key(level, "Completed")); }
	public static float get_play_time(LevelDefinition level) { return get_float(level_key(level, "PlayTime")); }
	public static int get_num_balls_lost(LevelDefinition level) { return get_int(level_key(level, "BallsLost")); }

	/// <summary>
	/// The assist points the dynamic difficulty had given the level when it was last set up.
	/// </summary>
	public static int get_assist_points(LevelDefinition level) { return get_int(level_key(level, "AssistPoints")); }

	public static int get_num_activated_current_level(PlayerResourceType type) { return get_count(s_activated_current_level, type); }
	public static int get_num_loot_acquired_current_level(PlayerResourceType type) { return get_count(s_loot_acquired_current_level, type); }

	#endregion

	/// <summary>
	/// Starts counting. Calling it again does not count anything twice.
	/// </summary>
	public static void setup() {
		LevelManager.on_level_setup_start_event -= on_level_setup_start_listener;
		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		LevelManager.on_level_quiting_event -= on_level_quiting_listener;
		LevelManager.on_level_quiting_event += on_level_quiting_listener;
		PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;
		PowerUpManager.on_incent_activated_event -= on_incent_activated_listener;
		PowerUpManager.on_incent_activated_event += on_incent_activated_listener;
		PowerUpBase.on_power_up_activation_start_event -= on_power_up_activation_start_listener;
		PowerUpBase.on_power_up_activation_start_event += on_power_up_activation_start_listener;
		PowerUpBase.on_power_up_activation_complete_event -= on_power_up_activation_complete_listener;
		PowerUpBase.on_power_up_activation_complete_event += on_power_up_activation_complete_listener;
		PowerUpBase.on_power_up_deactivated_event -= on_power_up_deactivated_listener;
		PowerUpBase.on_power_up_deactivated_event += on_power_up_deactivated_listener;
		LootManager.on_loot_spawned_event -= on_loot_spawned_listener;
		LootManager.on_loot_spawned_event += on_loot_spawned_listener;
		LootBase.on_loot_acquired_event -= on_loot_acquired_listener;
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
		LootBase.on_loot_murder_event -= on_loot_murder_listener;
		LootBase.on_loot_murder_event += on_loot_murder_listener;
		Ball.on_ball_launched_event -= on_ball_launched_listener;
		Ball.on_ball_launched_event += on_ball_launched_listener;
		Ball.on_ball_lost_event -= on_ball_lost_listener;
		Ball.on_ball_lost_event += on_ball_lost_listener;
		WorldObjectBase.on_world_object_damage_event -= on_world_object_damage_listener;
		WorldObjectBase.on_world_object_damage_event += on_world_object_damage_listener;
		WorldObjectBase.on_world_object_murder_complete_event -= on_world_object_murder_complete_listener;
		WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
	}

	#region Listeners

	private static void on_level_setup_start_listener() {
		s_activated_current_level.Clear();
		s_loot_acquired_current_level.Clear();
		s_ball_launch_times.Clear();
		s_celebration_loot.Clear();
	}

	private static void on_level_setup_complete_listener() {
		s_level_definition = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition;
		s_level_start_time = Time.time;
		add_int(TOTAL_ATTEMPTS_SAVE_KEY, 1);

		if (s_level_definition == null) { return; }
		add_int(level_key(s_level_definition, "Attempted"), 1);
		SaveSystem.set_int(level_key(s_level_definition, "AssistPoints"), MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.CurrentLevelAssistPoints);
	}

	private static void on_level_quiting_listener(LevelQuitSource source) {
		if (s_level_definition == null) { return; }

		float play_time = Time.time - s_level_start_time;
		add_float(TOTAL_PLAY_TIME_SAVE_KEY, play_time);
		add_float(level_key(s_level_definition, "PlayTime"), play_time);
		if (source == LevelQuitSource.LevelComplete) { add_int(level_key(s_level_definition, "Completed"), 1); }
		s_level_definition = null;
	}

	private static void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source) {
		if (source == PlayerResourceSource.CloudSaveResolution || delta == 0) { return; }

		if (delta > 0) {
			add_int(SAVE_KEY_PREFIX + "Acquired[" + type + "]", delta);
			if (source == PlayerResourceSource.DailyGift) { add_int(DAILY_GIFTS_SAVE_KEY, 1); }
		} else {
			add_int(SAVE_KEY_PREFIX + "Spent[" + type + "]", -delta);
		}
	}

	private static void on_incent_activated_listener(PowerUpBase power_up) {
		add_int(INCENT_POWER_UPS_SAVE_KEY, 1);
	}

	private static void on_power_up_activation_start_listener(PowerUpBase power_up) {
		s_activated_current_level[power_up.PlayerResourceType] = get_num_activated_current_level(power_up.PlayerResourceType) + 1;
		if (power_up is PowerUpFireball) { add_int(FIREBALLS_SAVE_KEY, 1); }
		else if (power_up is PowerUpLightningBall) { add_int(LIGHTNING_BALLS_SAVE_KEY, 1); }
	}

	private static void on_power_up_activation_complete_listener(PowerUpBase power_up) {
		s_power_up_start_times[power_up] = Time.time;
	}

	private static void on_power_up_deactivated_listener(PowerUpBase power_up) {
		float start_time;
		if (!s_power_up_start_times.TryGetValue(power_up, out start_time)) { return; }

		s_power_up_start_times.Remove(power_up);
		add_float(POWER_UP_TIME_SAVE_KEY, Time.time - start_time);
	}

	private static void on_loot_spawned_listener(LootBase loot) {
		add_int(LOOT_SPAWNED_SAVE_KEY, 1);
		if (LevelCelebration.IsPlaying) {
			s_celebration_loot.Add(loot);
			add_int(CELEBRATION_LOOT_SPAWNED_SAVE_KEY, 1);
		}
	}

	private static void on_loot_acquired_listener(LootEventData loot_event_data) {
		add_int(LOOT_ACQUIRED_SAVE_KEY, 1);
		if (s_celebration_loot.Remove(loot_event_data.Loot)) { add_int(CELEBRATION_LOOT_ACQUIRED_SAVE_KEY, 1); }

		if (loot_event_data.PlayerResources == null) { return; }
		foreach (PlayerResourceChangeData change in loot_event_data.PlayerResources) {
			s_loot_acquired_current_level[change.PlayerResourceType] = get_num_loot_acquired_current_level(change.PlayerResourceType) + change.ChangeAmount;
		}
	}

	private static void on_loot_murder_listener(LootBase loot) {
		// Loot that goes away unpicked is no longer waiting to be picked up.
		s_celebration_loot.Remove(loot);
	}

	private static void on_ball_launched_listener(Ball ball) {
		// A relaunch of a ball already in play (e.g. from the magnet paddle) is the same ball.
		if (s_ball_launch_times.ContainsKey(ball)) { return; }

		s_ball_launch_times[ball] = Time.time;
		add_int(BALLS_LAUNCHED_SAVE_KEY, 1);
	}

	private static void on_ball_lost_listener(Ball ball) {
		add_int(BALLS_LOST_SAVE_KEY, 1);
		add_int(LOST_BALL_PADDLE_BOUNCES_SAVE_KEY, ball.PaddleBounces);

		float launch_time;
		if (s_ball_launch_times.TryGetValue(ball, out launch_time)) {
			s_ball_launch_times.Remove(ball);
			add_float(LOST_BALL_LIFETIME_SAVE_KEY, Time.time - launch_time);
		}

		if (s_level_definition != null) { add_int(level_key(s_level_definition, "BallsLost"), 1); }
	}

	private static void on_world_object_damage_listener(DamageEventData damage_event_data) {
		string save_key = get_damage_save_key(damage_event_data.Culprit);
		if (save_key != null) { add_int(save_key, damage_event_data.Amount); }
	}

	private static void on_world_object_murder_complete_listener(DamageEventData damage_event_data) {
		if (damage_event_data.Victim is WorldObjectExplosive) { add_int(EXPLOSIVES_SAVE_KEY, 1); }
	}

	#endregion

	#region Helpers

	/// <summary>
	/// Which damage total a hit belongs to: a ball counts as a fireball while the fireball
	/// power-up is on it, else as a lightning ball while that one is, else as a plain ball.
	/// </summary>
	private static string get_damage_save_key(object culprit) {
		if (culprit is Ball ball) {
			if (is_ball_power_up_active(ball, PlayerResourceType.PowerUpFireball)) { return DAMAGE_FIREBALL_SAVE_KEY; }
			if (is_ball_power_up_active(ball, PlayerResourceType.PowerUpLightningBall)) { return DAMAGE_LIGHTNING_BALL_SAVE_KEY; }
			return DAMAGE_NORMAL_BALL_SAVE_KEY;
		}
		if (culprit is PowerUpLightningBallLogic) { return DAMAGE_LIGHTNING_BALL_SAVE_KEY; }
		if (culprit is WorldObjectExplosive) { return DAMAGE_EXPLOSIVE_SAVE_KEY; }
		return null;
	}

	private static bool is_ball_power_up_active(Ball ball, PlayerResourceType type) {
		PowerUpBall power_up = MonoBehaviourSingleton<PowerUpManager>.Instance.get_power_up(type) as PowerUpBall;
		return power_up != null && ball.is_power_up_active(power_up);
	}

	private static string level_key(LevelDefinition level, string name) {
		return SAVE_KEY_PREFIX + "Level[" + level.UniqueID + "]::" + name;
	}

	private static int get_count(Dictionary<PlayerResourceType, int> counts, PlayerResourceType type) {
		int count;
		return counts.TryGetValue(type, out count) ? count : 0;
	}

	private static float ratio(float total, float count) {
		return count > 0f ? total / count : 0f;
	}

	private static int get_int(string key) { return SaveSystem.get_int(key, 0); }
	private static float get_float(string key) { return SaveSystem.get_float(key, 0f); }
	private static void add_int(string key, int delta) { SaveSystem.set_int(key, get_int(key) + delta); }
	private static void add_float(string key, float delta) { SaveSystem.set_float(key, get_float(key) + delta); }

	#endregion
}
