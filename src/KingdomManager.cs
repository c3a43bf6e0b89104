using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the kingdoms in map order and tracks the current one: the kingdom of the level being set
/// up, or, outside a level, of the player's progression.
/// </summary>
public class KingdomManager : MonoBehaviourSingleton<KingdomManager>
{
	public static event Action<KingdomDefinition> on_current_kingdom_changed_event;

	/// <summary>
	/// Raised with (current, previous) when progression moves into another kingdom; either is null
	/// when its index lies outside every kingdom.
	/// </summary>
	public static event Action<KingdomDefinition, KingdomDefinition> on_kingdom_progression_event;

	[SerializeField]
	private List<KingdomDefinition> m_kingdom_definitions;

	public List<KingdomDefinition> KingdomDefinitions { get { return m_kingdom_definitions; } }

	public KingdomDefinition CurrentKingdom { get; private set; }

	public KingdomType CurrentKingdomType { get { return CurrentKingdom != null ? CurrentKingdom.KingdomType : KingdomType.Invalid; } }

	/// <summary>
	/// Index of the last level that belongs to a kingdom and exists in the level list.
	/// </summary>
	public int FinalLevelIndex { get; private set; }

	/// <summary>
	/// Needs LevelManager.setup first, so the level list is complete.
	/// </summary>
	public void setup()
	{
		SortingHelper.sort(m_kingdom_definitions, SortType.Weight);

		int next_index = 0;

		foreach (KingdomDefinition kingdom_definition in m_kingdom_definitions)
		{
			next_index = kingdom_definition.setup(next_index);
		}

		FinalLevelIndex = Mathf.Min(next_index, MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions.Count) - 1;

		set_current_kingdom(get_kingdom_definition(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex));
	}

	public KingdomType get_kingdom_type(int level_index)
	{
		KingdomDefinition kingdom_definition = get_kingdom_definition(level_index);
		return kingdom_definition != null ? kingdom_definition.KingdomType : KingdomType.Invalid;
	}

	public bool has_visual_definition(KingdomType kingdom_type, WorldObjectType world_object_type, Footprint footprint, Vitality vitality_variant)
	{
		KingdomDefinition kingdom_definition = m_kingdom_definitions.Find(x => x.KingdomType == kingdom_type);
		return kingdom_definition != null && kingdom_definition.get_visual_definition(world_object_type, footprint, vitality_variant) != null;
	}

	private KingdomDefinition get_kingdom_definition(int level_index)
	{
		return m_kingdom_definitions.Find(x => x.contains_level_index(level_index));
	}

	private void set_current_kingdom(KingdomDefinition kingdom_definition)
	{
		// Listeners hear only real changes, so levels of the same kingdom raise nothing.
		if (kingdom_definition == null || kingdom_definition == CurrentKingdom)
		{
			return;
		}

		CurrentKingdom = kingdom_definition;

		if (on_current_kingdom_changed_event != null)
		{
			on_current_kingdom_changed_event(CurrentKingdom);
		}
	}

	private void on_level_setup_start_listener()
	{
		LevelDefinition level_definition = MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition;

		if (level_definition != null)
		{
			set_current_kingdom(get_kingdom_definition(level_definition.Index));
		}
	}

	private void on_level_progression_listener(int progression_index, int delta)
	{
		KingdomDefinition current = get_kingdom_definition(progression_index);
		KingdomDefinition previous = get_kingdom_definition(progression_index - delta);

		if (current == previous)
		{
			return;
		}

		if (on_kingdom_progression_event != null)
		{
			on_kingdom_progression_event(current, previous);
		}
	}

	private void Awake()
	{
		MonoBehaviourSingleton<KingdomManager>.Instance = this;

		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		LevelManager.on_level_progression_event += on_level_progression_listener;
	}
}
