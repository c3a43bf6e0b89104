using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One kingdom of the map: its map widget, how many levels it holds and the world object visuals
/// drawn in it. KingdomManager.setup lays the kingdoms end to end in sort order, which gives each
/// its range of level indices.
/// </summary>
[Serializable]
public class KingdomDefinition : ISortable
{
	[SerializeField]
	private KingdomType m_kingdom_type = KingdomType.Invalid;
	[SerializeField]
	private ResourceID m_resource_map;
	[SerializeField]
	private int m_num_levels;
	[SerializeField]
	private int m_sort_weight;
	[SerializeField]
	private List<WorldObjectVisualDefinition> m_visual_definitions;

	public KingdomType KingdomType { get { return m_kingdom_type; } }

	public ResourceID ResourceMap { get { return m_resource_map; } }

	public int SortWeight { get { return m_sort_weight; } }

	/// <summary>
	/// First level index of the kingdom; with no levels LevelIndexMax is one below it.
	/// </summary>
	public int LevelIndexMin { get; private set; }

	public int LevelIndexMax { get; private set; }

	/// <summary>
	/// Places the kingdom's levels from first_level_index on and returns the index after its last.
	/// </summary>
	public int setup(int first_level_index)
	{
		LevelIndexMin = first_level_index;
		LevelIndexMax = first_level_index + m_num_levels - 1;
		return first_level_index + m_num_levels;
	}

	public bool contains_level_index(int index)
	{
		return index >= LevelIndexMin && index <= LevelIndexMax;
	}

	/// <summary>
	/// The visual for an object type, footprint and vitality as set in the editor (a variant stays
	/// a variant); null when the kingdom has none.
	/// </summary>
	public WorldObjectVisualDefinition get_visual_definition(WorldObjectType world_object_type, Footprint footprint, Vitality vitality_variant)
	{
		return m_visual_definitions.Find(x => x != null && x.WorldObjectType == world_object_type && x.Footprint == footprint && x.VitalityVariant == vitality_variant);
	}
}
