using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The end-of-level show once every objective is complete: a number of explosions set by the level
/// type, each with its own loot variant, then, after the ball flyoffs, loot for every ball left
/// (one Celebration_Ball variant per ball). It ends when no loot is left on the field.
/// </summary>
public class LevelCelebration : MonoBehaviour
{
	public static event Action on_level_celebration_complete_event;

	[Serializable]
	private class ExplosionCount
	{
		[SerializeField]
		private LevelType m_level_type = LevelType.Invalid;
		[SerializeField]
		private int m_num_explosions;

		public LevelType LevelType { get { return m_level_type; } }
		public int NumExplosions { get { return m_num_explosions; } }
	}

	[Serializable]
	private class LootRolls
	{
		[SerializeField]
		private LootTableVariant m_loot_table_variant = LootTableVariant.Invalid;
		[SerializeField]
		private int m_min;
		[SerializeField]
		private int m_max;

		public LootTableVariant LootTableVariant { get { return m_loot_table_variant; } }
		public int Min { get { return m_min; } }
		public int Max { get { return m_max; } }
	}

	[SerializeField]
	private List<ExplosionCount> m_explosion_counts;
	[SerializeField]
	private List<LootRolls> m_loot_rolls;
	[SerializeField]
	private LevelCelebrationExplosion[] m_explosions;
	[SerializeField]
	private Transform m_ball_loot_origin;
	[SerializeField]
	private float m_start_delay;
	[SerializeField]
	private float m_explosion_interval;
	[SerializeField]
	private float m_ball_loot_interval;

	public static bool IsPlaying { get; private set; }

	/// <summary>
	/// Explosions still to come; 0 while the last one starts.
	/// </summary>
	public static int ExplosionsRemaining { get; private set; }

	public int get_num_explosions(LevelType level_type)
	{
		ExplosionCount explosion_count = m_explosion_counts.Find(x => x.LevelType == level_type);
		return explosion_count != null ? explosion_count.NumExplosions : 0;
	}

	/// <summary>
	/// Mean of the even roll between the variant's min and max; 0 for a variant without rolls.
	/// </summary>
	public float get_average_num_loot_rolls(LootTableVariant loot_table_variant)
	{
		LootRolls loot_rolls = m_loot_rolls.Find(x => x.LootTableVariant == loot_table_variant);
		return loot_rolls != null ? (loot_rolls.Min + loot_rolls.Max) * 0.5f : 0f;
	}

	private int roll_num_loot(LootTableVariant loot_table_variant)
	{
		LootRolls loot_rolls = m_loot_rolls.Find(x => x.LootTableVariant == loot_table_variant);
		return loot_rolls != null ? UnityEngine.Random.Range(loot_rolls.Min, loot_rolls.Max + 1) : 0;
	}

	private IEnumerator explosions_coroutine(int num_explosions)
	{
		yield return new WaitForSeconds(m_start_delay);

		LootTableVariant loot_table_variant = LootTableVariant.Celebration_Explosion_A;

		for (int i = 0; i < num_explosions; ++i)
		{
			if (i > 0)
			{
				yield return new WaitForSeconds(m_explosion_interval);
			}

			ExplosionsRemaining = num_explosions - i - 1;
			m_explosions[i % m_explosions.Length].explode(loot_table_variant, roll_num_loot(loot_table_variant));
			++loot_table_variant;
		}

		// Without explosions there is no flyoff to wait for, so the show goes on to the ball loot.
		if (num_explosions == 0)
		{
			StartCoroutine(ball_loot_coroutine());
		}
	}

	private IEnumerator ball_loot_coroutine()
	{
		int num_balls = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelBalls);
		Vector3 origin = m_ball_loot_origin != null ? m_ball_loot_origin.position : transform.position;
		LootTableVariant loot_table_variant = LootTableVariant.Celebration_Ball_A;

		for (int i = 0; i < num_balls; ++i)
		{
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.EventCelebrationBall00);

			int num_loot = roll_num_loot(loot_table_variant);

			for (int j = 0; j < num_loot; ++j)
			{
				MonoBehaviourSingleton<LootManager>.Instance.spawn_random(loot_table_variant, origin, SpawnSource.Normal);
			}

			++loot_table_variant;
			yield return new WaitForSeconds(m_ball_loot_interval);
		}

		// The show lasts until every piece of loot is caught or has fallen away.
		while (MonoBehaviourSingleton<LootManager>.Instance.NumSpawned > 0)
		{
			yield return null;
		}

		IsPlaying = false;

		if (on_level_celebration_complete_event != null)
		{
			on_level_celebration_complete_event();
		}
	}

	private void on_all_objectives_complete_listener(ObjectiveBase final_objective)
	{
		LevelDefinition level_definition = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition;
		int num_explosions = level_definition != null ? get_num_explosions(level_definition.LevelType) : 0;

		StopAllCoroutines();
		IsPlaying = true;
		ExplosionsRemaining = num_explosions;
		StartCoroutine(explosions_coroutine(num_explosions));
	}

	private void on_celebration_flyoffs_complete_listener()
	{
		if (!IsPlaying)
		{
			return;
		}

		StartCoroutine(ball_loot_coroutine());
	}

	private void on_level_quit_listener(LevelQuitSource source)
	{
		StopAllCoroutines();
		IsPlaying = false;
		ExplosionsRemaining = 0;
	}

	private void Awake()
	{
		LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
		ToastLevelBalls.on_celebration_flyoffs_complete_event += on_celebration_flyoffs_complete_listener;
		LevelManager.on_level_quit_event += on_level_quit_listener;
	}

	private void OnDestroy()
	{
		LevelBase.on_all_objectives_complete_event -= on_all_objectives_complete_listener;
		ToastLevelBalls.on_celebration_flyoffs_complete_event -= on_celebration_flyoffs_complete_listener;
		LevelManager.on_level_quit_event -= on_level_quit_listener;
		IsPlaying = false;
		ExplosionsRemaining = 0;
	}
}
