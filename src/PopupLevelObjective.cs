using UnityEngine;

/// <summary>
/// The current level's objective, shown as the level starts and whenever the objective widget is
/// tapped. The world waits while it is open.
/// </summary>
public class PopupLevelObjective : PopupBase
{
	[SerializeField] private UILabel m_label_title;
	[SerializeField] private UILabel m_label_description;
	[SerializeField] private WidgetObjectiveIcon m_widget_objective_icon;

	protected override void on_show_start()
	{
		base.on_show_start();

		LevelBase level = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel;

		if (level == null)
		{
			dismiss();
			return;
		}

		LevelDefinition level_definition = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition;
		m_label_title.text = level_definition.DisplayName;
		m_label_description.text = StringDefinitions.build_description(level.Objectives);

		if (m_widget_objective_icon != null)
		{
			m_widget_objective_icon.populate(level_definition.LevelType);
		}

		Main.pause_world(this);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		Main.unpause_world(this);
	}
}
