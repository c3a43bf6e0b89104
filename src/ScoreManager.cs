/*
 * Estimates the points a level can yield and derives its score tiers, and at runtime awards
 * LevelScore through PlayerResourceManager in response to objective, loot and kill events. Both
 * paths share the configured points-per-vitality and points-per-resource tables. In those tables
 * the first match found by Array.Find wins. Awake must run before any event fires, because it
 * registers the singleton and subscribes the listeners.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class ScoreManager : MonoBehaviourSingleton<ScoreManager>
{
	[SerializeField]
	int m_default_points;

	[SerializeField]
	int m_points_incremental_units;

	[SerializeField]
	int m_bonus_per_ball;
	public int BonusPerBall { get { return m_bonus_per_ball; } }

	[SerializeField]
	PointsPerVitality[] m_points_per_vitality;
	
	[SerializeField]
	PointsPerPlayerResource[] m_points_per_player_resource;

	[Range(0f, 1f)]
	[SerializeField]
	float m_tier_two_percent;

	[Range(0f, 1f)]
	[SerializeField]
	float m_tier_three_percent;
	
	[SerializeField]
	int m_bonus_perfect;
	public int BonusPerfect { get { return m_bonus_perfect; } }

	/// <summary>
	/// Sums a best-case estimate: ball and perfect bonuses, each object's base points plus expected
	/// loot, and the expected celebration loot. Its results are written only when called in the
	/// editor outside play mode, because the ScoreDefinition setters ignore other writes.
	/// </summary>
	public void calculate_score(LevelBase level, LevelType level_type, List<WorldObjectBase> world_objects)
	{
		if(level == null)
			return;

		// Assumes every starting ball but one is left at the end, which is the condition
		// on_all_objectives_complete_listener uses to grant the perfect bonus.
		float points = (level.StartingBalls-1) * m_bonus_per_ball;
		points += m_bonus_perfect;

		foreach(var world_object in world_objects)
		{
			points += get_average_points(world_object);
		}

		var loot_table_variant = LootTableVariant.Celebration_Ball_A;
		// Advances the LootTableVariant enum once per spare ball, so the ball variants must be
		// consecutive from Celebration_Ball_A. A variant with no loot table makes Find return
		// null, which adds 0 points.
		for(var i = 0; i < level.StartingBalls-1; ++i)
		{
			float value = get_average_points(MonoBehaviourSingleton<LootManager>.Instance.LootTables.Find(x => x.LootTableVariant == loot_table_variant));
			value *= MonoBehaviourSingleton<LevelManager>.Instance.LevelCelebration.get_average_num_loot_rolls(loot_table_variant);
			points += value;
			++loot_table_variant;
		}

		int num_explosions = MonoBehaviourSingleton<LevelManager>.Instance.LevelCelebration.get_num_explosions(level_type);
		loot_table_variant = LootTableVariant.Celebration_Explosion_A;
		for(var i = 0; i < num_explosions; ++i)
		{
			float value = get_average_points(MonoBehaviourSingleton<LootManager>.Instance.LootTables.Find(x => x.LootTableVariant == loot_table_variant));
			value *= MonoBehaviourSingleton<LevelManager>.Instance.LevelCelebration.get_average_num_loot_rolls(loot_table_variant);
			points += value;
			++loot_table_variant;
		}

		// The floored sum becomes the total. Tier one counts only base kill points, with no loot
		// or bonuses. Tiers two and three are fractions of the sum, each kept at least as high as
		// the tier below before rounding to m_points_incremental_units.
		level.ScoreDefinition.ScoreTotal = Mathf.FloorToInt(points);
		level.ScoreDefinition.ScoreTierOne = calculate_min_score(level, world_objects);
		level.ScoreDefinition.ScoreTierTwo = MathHelper.round_to_multiple(Mathf.Max(level.ScoreDefinition.ScoreTierOne, points * m_tier_two_percent), m_points_incremental_units);
		level.ScoreDefinition.ScoreTierThree = MathHelper.round_to_multiple(Mathf.Max(level.ScoreDefinition.ScoreTierTwo, points * m_tier_three_percent), m_points_incremental_units);
	}

	/// <summary>
	/// Calls vanish from non-editor builds. Entries are sorted by type, then vitality, then points,
	/// so among duplicate keys Array.Find returns the one with the fewest points.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public void editor_sort_points()
	{
		Array.Sort(m_points_per_vitality, compare_points_per_vitality);
		Array.Sort(m_points_per_player_resource, compare_points_per_player_resource);
	}

	public int get_points(PlayerResourceChangeData player_resource_change_data)
	{
		var points_per_player_resource = Array.Find(m_points_per_player_resource, x => {return x.PlayerResourceType == player_resource_change_data.PlayerResourceType;});
		if(points_per_player_resource == null)
			return 0;

		return player_resource_change_data.ChangeAmount * points_per_player_resource.Points;
	}

	int get_base_points(WorldObjectBase world_object)
	{
		if(world_object == null)
			return 0;
			
		// Matches on resolved vitality. An object with no matching entry gets m_default_points
		// instead of 0.
		var points_per_vitality = Array.Find(m_points_per_vitality, x => {return x.WorldObjectType == world_object.WorldObjectType && x.Vitality == world_object.Vitality;});
		if(points_per_vitality == null)
			return m_default_points;

		return points_per_vitality.Points;
	}

	int get_average_points(WorldObjectBase world_object)
	{
		int points = get_base_points(world_object);
		if(world_object.LootTableEntryData != null)
		{
			var loot_table = MonoBehaviourSingleton<LootManager>.Instance.LootTables.Find(x => x.LootTableVariant == world_object.LootTableEntryData.LootTableVariant);
			points += get_average_points(loot_table);
		}
		
		return points;
	}

	int get_average_points(LootTable loot_table)
	{
		int points = 0;
		if(loot_table == null)
			return points;

		// Zero total weight returns 0 before any division. Each resource adds ceil(points × amount
		// × weight / total). For example, 10 points, 1 unit and weight 1 of 3 gives ceil(3.33) =
		// 4, so rounding up can push the sum above the exact expectation.
		int total_weight = WeightedObjectHelper.get_total_weight(loot_table.Entries);
		if(total_weight == 0)
			return points;

		foreach(LootTable.Entry entry in loot_table.Entries)
		{
			foreach(PlayerResourceChangeData player_resource in entry.PlayerResources)
			{
				var points_per_player_resource = Array.Find(m_points_per_player_resource, x => {return x.PlayerResourceType == player_resource.PlayerResourceType;});
				if(points_per_player_resource == null)
					continue;
					
				points += Mathf.CeilToInt((points_per_player_resource.Points * player_resource.ChangeAmount * entry.Weight) / (float)total_weight);
			}
		}

		return points;
	}

	int calculate_min_score(LevelBase level, List<WorldObjectBase> world_objects)
	{
		int points = 0;
		foreach(var world_object in world_objects)
		{
			points += get_base_points(world_object);
		}

		return points;
	}

	/// <summary>
	/// Only subscribes and never unsubscribes.
	/// </summary>
	void Awake()
	{
		MonoBehaviourSingleton<ScoreManager>.Instance = this;
		LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
		WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
	}

	void on_all_objectives_complete_listener(ObjectiveBase final_objective)
	{
		int num_balls_remaining = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelBalls);
		// Grants the perfect bonus when at least StartingBalls − 1 balls remain, then adds the
		// per-ball bonus for all remaining balls.
		if(num_balls_remaining >= MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.StartingBalls-1)
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.LevelScore, BonusPerfect, PlayerResourceSource.Objective);
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.LevelScore, BonusPerBall * num_balls_remaining, PlayerResourceSource.Objective);
	}

	void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		int points = 0;
		foreach(PlayerResourceChangeData player_resource in loot_event_data.PlayerResources)
		{
			// Skips LevelScore itself so that score contained in loot is not converted into points
			// a second time.
			if(player_resource.PlayerResourceType == PlayerResourceType.LevelScore)
				continue;

			var points_per_player_resource = Array.Find(m_points_per_player_resource, x => {return x.PlayerResourceType == player_resource.PlayerResourceType;});
			if (points_per_player_resource == null)
				continue;
				
			points += points_per_player_resource.Points * player_resource.ChangeAmount;
		}

		if(points == 0)
			return;

		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.LevelScore, points, PlayerResourceSource.Loot);
	}

	void on_world_object_murder_complete_listener(DamageEventData damage_event_data)
	{
		if(damage_event_data.DamageType == DamageType.FriendlyFire)
			return;

		// A victim that is not a WorldObjectBase becomes null here, so get_base_points returns 0
		// and add_amount is still called with 0.
		int points = get_base_points(damage_event_data.Victim as WorldObjectBase);
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.LevelScore, points, PlayerResourceSource.WorldObject);
	}

	static int compare_points_per_vitality(PointsPerVitality a, PointsPerVitality b)
	{
		// The class does not override Equals, so this only catches the same instance.
		if(a.Equals(b))
			return 0;

		int helper = a.WorldObjectType.CompareTo(b.WorldObjectType);
		if(helper != 0)
			return helper;

		helper = a.Vitality.CompareTo(b.Vitality);
		if(helper != 0)
			return helper;

		return a.Points.CompareTo(b.Points);
	}

	
	static int compare_points_per_player_resource(PointsPerPlayerResource a, PointsPerPlayerResource b)
	{
		if(a.Equals(b))
			return 0;

		int helper = a.PlayerResourceType.CompareTo(b.PlayerResourceType);
		if(helper != 0)
			return helper;

		return a.Points.CompareTo(b.Points);
	}

	[Serializable]
	class PointsPerVitality
	{
		[SerializeField]
		WorldObjectType m_world_object_type = WorldObjectType.Invalid;
		[SerializeField]
		Vitality m_vitality = Vitality.One;

		[SerializeField]
		int m_points;

		public WorldObjectType WorldObjectType { get { return m_world_object_type; } }
		public Vitality Vitality
		{
			get
			{
				// VariantA and VariantB are resolved through ABVariables with a "Type.Variant"
				// key. VitalityVariant keeps the raw value.
				if(m_vitality == Vitality.VariantA || m_vitality == Vitality.VariantB)
				{
					var object_vitality = ABVariables.get_object_vitality(m_world_object_type.ToString() + "." + m_vitality.ToString());
					return (Vitality)object_vitality;
				}

				return m_vitality;
			}
		}
		public Vitality VitalityVariant { get { return m_vitality; } }
		public int Points { get { return m_points; } }
	}

	[Serializable]
	class PointsPerPlayerResource
	{
		[SerializeField]
		PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;

		[SerializeField]
		int m_points;

		public PlayerResourceType PlayerResourceType { get { return m_player_resource_type; } }
		public int Points { get { return m_points; } }
	}
}
