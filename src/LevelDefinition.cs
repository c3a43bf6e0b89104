using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry of the level list: which prefab to load, its type, its place in the order, and the
/// best score and tier the player reached there. Scores are kept in the save under the UniqueID, so
/// they follow the level when the order changes.
/// </summary>
[Serializable]
public class LevelDefinition : ISortable
{
	[SerializeField]
	private string m_unique_id = string.Empty;
	[SerializeField]
	private string m_object_name = string.Empty;
	[SerializeField]
	private ResourceID m_resource_id;
	[SerializeField]
	private LevelType m_level_type = LevelType.Invalid;
	[SerializeField]
	private int m_sort_weight;
	[SerializeField]
	private int m_par;

	public string UniqueID { get { return m_unique_id; } }

	public string ObjectName { get { return m_object_name; } }

	/// <summary>
	/// Unlock levels have no number and show their object name; the others read "Level n".
	/// </summary>
	public string DisplayName { get { return DisplayIndex > 0 ? "Level " + DisplayIndex : ObjectName; } }

	public ResourceID ResourceID { get { return m_resource_id; } }

	public LevelType LevelType { get { return m_level_type; } }

	public int SortWeight { get { return m_sort_weight; } set { m_sort_weight = value; } }

	/// <summary>
	/// Balls a player is expected to need for this level.
	/// </summary>
	public int Par { get { return m_par; } }

	/// <summary>
	/// Position in LevelManager's sorted list, set by setup.
	/// </summary>
	public int Index { get; private set; }

	/// <summary>
	/// Number shown to the player; -1 for unlock levels.
	/// </summary>
	public int DisplayIndex { get; private set; }

	public int Score
	{
		get { return SaveSystem.get_int(SaveKeyScore, 0); }
		set { SaveSystem.set_int(SaveKeyScore, value); }
	}

	/// <summary>
	/// Zero until the level is first scored.
	/// </summary>
	public ScoreTier ScoreTier
	{
		get { return SaveSystem.get_enum(SaveKeyScoreTier, ScoreTier.Zero); }
		set { SaveSystem.set_enum(SaveKeyScoreTier, value); }
	}

	private string SaveKeyScore { get { return string.Format("LevelDefinition[{0}]::Score", m_unique_id); } }
	private string SaveKeyScoreTier { get { return string.Format("LevelDefinition[{0}]::ScoreTier", m_unique_id); } }

	public void setup(int index, int display_index)
	{
		Index = index;
		DisplayIndex = display_index;
	}

	/// <summary>
	/// Keeps the best of the level score just earned and the stored one, and likewise the best tier,
	/// read from the current level's score definition.
	/// </summary>
	public void score_level()
	{
		int score = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelScore);

		if (score > Score)
		{
			Score = score;
		}

		LevelBase level = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel;

		if (level == null)
		{
			return;
		}

		ScoreTier score_tier = level.ScoreDefinition.get_score_tier(score);

		if (score_tier > ScoreTier)
		{
			ScoreTier = score_tier;
		}
	}

	/// <summary>
	/// An unlock level scores the friends it took and earns no stars.
	/// </summary>
	public void score_unlock_level(int num_friends)
	{
		Score = num_friends;
		ScoreTier = ScoreTier.Zero;
	}

	/// <summary>
	/// Takes the player's own leaderboard score for this level when it beats the stored one, e.g. on
	/// a new device. The tier is worked out too while this level is loaded.
	/// </summary>
	public void update_score_from_leaderboard()
	{
		if (!MonoBehaviourSingleton<SocialManager>.Instance.IsLeaderboardLoaded || !GCFacebookManager.Instance.IsLoggedIn)
		{
			return;
		}

		List<LevelUserScorePair> leaderboard = LeaderboardsManager.get_level_leaderboard(m_unique_id);

		if (leaderboard == null)
		{
			return;
		}

		string user_id = GCFacebookManager.Instance.CurrentUser.Id;

		for (int i = 0; i < leaderboard.Count; ++i)
		{
			if (leaderboard[i].ID != user_id)
			{
				continue;
			}

			int score = (int)leaderboard[i].Score;

			if (score <= Score)
			{
				return;
			}

			Score = score;

			LevelBase level = get_loaded_level();

			if (level != null)
			{
				ScoreTier score_tier = level.ScoreDefinition.get_score_tier(score);

				if (score_tier > ScoreTier)
				{
					ScoreTier = score_tier;
				}
			}

			return;
		}
	}

	public override string ToString()
	{
		return string.Format("[LevelDefinition: UniqueID={0}, ObjectName={1}, LevelType={2}, Index={3}, DisplayIndex={4}, ResourceID={5}]", m_unique_id, m_object_name, m_level_type, Index, DisplayIndex, m_resource_id != null ? m_resource_id.ID : 0);
	}

	private LevelBase get_loaded_level()
	{
		LevelManager level_manager = MonoBehaviourSingleton<LevelManager>.Instance;

		if (level_manager.PendingLevelDefinition == this)
		{
			return level_manager.PendingLevel;
		}

		if (level_manager.CurrentLevelDefinition == this)
		{
			return level_manager.CurrentLevel;
		}

		return null;
	}
}
