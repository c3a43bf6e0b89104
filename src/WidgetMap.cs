/*
 * One pooled kingdom map. Given a kingdom definition, it collects that kingdom's levels, sorts
 * them by weight and hands them in order to its pips and to the friend widget at the same index. A
 * separate friend widget is bound to the level that follows the kingdom's last level. refresh
 * updates level requirements, pips and friend widgets without repopulating them. get_pip maps an
 * absolute level index to a pip through the kingdom's minimum index. show_celebration shows a node
 * for a set duration and raises start and complete events.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetMap : MonoBehaviour, IPoolResource
{
#region System Members

	public static event System.Action<WidgetMap> on_map_celebration_start_event;
	
	public static event System.Action<WidgetMap> on_map_celebration_complete_event;
	
	public int ResourceID
	{
		get
		{
			// A resource ID of 0 means unset. It is then taken from the populated kingdom's map
			// resource or, before populate, from the kingdom definition whose type matches
			// m_kingdom_type.
			if (m_resource_id == 0)
				return m_kindom_definition != null ? m_kindom_definition.ResourceMap.ID : KingdomManager.Instance.KingdomDefinitions.Find(x => x.KingdomType == m_kingdom_type).ResourceMap.ID;
			
			return m_resource_id;
		}
		set { m_resource_id = value; }
	}

	[SerializeField] private KingdomType m_kingdom_type = KingdomType.Invalid;
	public KingdomType KingdomType { get { return m_kingdom_type; } }

	[SerializeField] private BezierPath m_hero_path;
	public BezierPath BezierPath { get { return m_hero_path; } }
	
	[SerializeField] private Transform m_celebration_center;
	public Transform CelebrationCenter { get { return m_celebration_center.transform; } }

	[SerializeField] private GameObject m_celebration_node;
	[SerializeField] private float m_celebration_duration;

	[SerializeField] private WidgetFacebookFriend[] m_widgets_facebook_friend;
	[SerializeField] private WidgetFacebookFriend m_widget_facebook_friend_final_level;
	
	[SerializeField] private WidgetLevelRequirement[] m_widgets_level_requirement;
	[SerializeField] private WidgetMapPip[] m_widgets_map_pip;
	
	private KingdomDefinition m_kindom_definition;
	
	private int m_resource_id;
#endregion

#region Public Methods
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void editor_cache()
	{
		m_widgets_facebook_friend = GameHelper.get_sorted_component_list<WidgetFacebookFriend>(this, true);
		m_widgets_level_requirement = GameHelper.get_sorted_component_list<WidgetLevelRequirement>(this, true);
		m_widgets_map_pip = GameHelper.get_sorted_component_list<WidgetMapPip>(this, true);
	}

	public void populate(KingdomDefinition kindom_definition)
	{
		if (kindom_definition == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		
		// Activation comes before the same-definition check, so repopulating with the current
		// kingdom still shows the map again.
		NGUITools.SetActive(this, true);
		
		if (m_kindom_definition == kindom_definition)
			return;
		
		m_kindom_definition = kindom_definition;
		
		List<LevelDefinition> levels = LevelManager.Instance.LevelDefinitions.FindAll(delegate(LevelDefinition x) { return m_kindom_definition.contains_level_index(x.Index); });
		SortingHelper.sort(levels, SortType.Weight);
		
		// The pip and friend arrays share an index, so the friend array needs at least as many
		// entries as there are pips. Pips beyond the level count get null and hide.
		for (int i = 0; i < m_widgets_map_pip.Length; ++i)
		{
			m_widgets_map_pip[i].populate(i < levels.Count ? levels[i] : null);
			m_widgets_facebook_friend[i].display_highest_leaderboard(i < levels.Count ? levels[i] : null);
		}
		
		if (m_widget_facebook_friend_final_level != null)
		{
			// The level whose index is one past the last sorted level; when none exists, null is
			// passed and the widget ends up unbound.
			LevelDefinition next_level = LevelManager.Instance.LevelDefinitions.Find(x => x.Index == levels[levels.Count - 1].Index + 1);
			m_widget_facebook_friend_final_level.display_highest_leaderboard(next_level);
		}
	}

	public void refresh()
	{
		System.Array.ForEach(m_widgets_level_requirement, x => x.refresh());
		
		for (int i = 0; i < m_widgets_map_pip.Length; ++i)
		{
			m_widgets_map_pip[i].refresh();
			m_widgets_facebook_friend[i].refresh_leaderboard();
		}
		
		if (m_widget_facebook_friend_final_level != null)
			m_widget_facebook_friend_final_level.refresh_leaderboard();
	}

	public WidgetMapPip get_pip(int absolute_index)
	{
		// After clamping, the index is offset by the kingdom's minimum; e.g. a minimum of 20 and
		// an absolute index of 23 give pip 3.
		absolute_index = Mathf.Clamp(absolute_index, 0, KingdomManager.Instance.FinalLevelIndex);
		
		if (!m_kindom_definition.contains_level_index(absolute_index))
			return null;
		
		int array_index = absolute_index - m_kindom_definition.LevelIndexMin;
		
		if (!GameHelper.is_index_valid(m_widgets_map_pip, array_index))
			return null;
		
		return m_widgets_map_pip[array_index];
	}

	public float show_celebration()
	{
		if (on_map_celebration_start_event != null)
			on_map_celebration_start_event(this);
		
		NGUITools.SetActive(m_celebration_node, true);
		GameHelper.wait_to_call(this, on_celebration_complete, m_celebration_duration);
		// The duration is returned, so callers can wait for the celebration to finish.
		return m_celebration_duration;
	}
	
	private void on_celebration_complete()
	{
		NGUITools.SetActive(m_celebration_node, false);
		
		if (on_map_celebration_complete_event != null)
			on_map_celebration_complete_event(this);
	}
#endregion
}
