using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level about to be played (the pending one): its name, objective and best score tier, and
/// the power-ups that can be picked before it starts. Play loads the level; closing it drops
/// the power-ups picked.
/// </summary>
public class PopupLevelReady : PopupBase
{
	[SerializeField] private UILabel m_label_title;
	[SerializeField] private UILabel m_label_description;
	[SerializeField] private WidgetScoreTier m_widget_score_tier;
	[SerializeField] private Transform m_widget_power_up_parent;

	public void on_play_click()
	{
		dismiss();
		MonoBehaviourSingleton<LevelManager>.Instance.load_pending_level();
	}

	public void on_close_click()
	{
		dismiss();
		MonoBehaviourSingleton<PowerUpManager>.Instance.dequeue_all();
	}

	public override bool navigate_backwards()
	{
		if (!base.navigate_backwards())
		{
			return false;
		}

		on_close_click();
		return true;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		LevelDefinition level_definition = MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition;

		if (level_definition == null)
		{
			dismiss();
			return;
		}

		m_label_title.text = level_definition.DisplayName;
		m_label_description.text = StringDefinitions.build_description(level_definition.LevelType, MonoBehaviourSingleton<KingdomManager>.Instance.get_kingdom_type(level_definition.Index));

		if (m_widget_score_tier != null)
		{
			m_widget_score_tier.populate(level_definition.ScoreTier);
		}

		populate_power_ups();
	}

	/// <summary>
	/// Fills the widgets under the parent in order with the power-ups picked before a level or a
	/// launch, in their own order; extra widgets are hidden.
	/// </summary>
	private void populate_power_ups()
	{
		if (m_widget_power_up_parent == null)
		{
			return;
		}

		List<PowerUpBase> power_ups = MonoBehaviourSingleton<PowerUpManager>.Instance.PowerUps.FindAll(x => x.PowerUpActivationType != PowerUpActivationType.Loot);
		power_ups.Sort();

		WidgetPowerUp[] widgets = GameHelper.get_sorted_components_in_direct_children<WidgetPowerUp>(m_widget_power_up_parent, true);

		for (int i = 0; i < widgets.Length; i++)
		{
			bool has_power_up = i < power_ups.Count;
			NGUITools.SetActive(widgets[i], has_power_up);

			if (has_power_up)
			{
				widgets[i].populate(power_ups[i]);
			}
		}
	}
}
