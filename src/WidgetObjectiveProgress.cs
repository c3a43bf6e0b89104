/*
 * Shows the current level's objective icon and the progress text of its first objective. It
 * refreshes on enable, on level setup and on any objective progress or completion event, and a
 * click opens the level objective popup.
 */
using UnityEngine;

public class WidgetObjectiveProgress : MonoBehaviour
{
  [SerializeField] private UILabel m_label_progress;
  private WidgetObjectiveIcon m_widget_objective_icon;

  public void on_click()
  {
    MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelObjective>().show();
  }

  private void refresh()
  {
    m_widget_objective_icon.populate(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.LevelType);
    // Requires CurrentLevel to hold at least one objective.
    m_label_progress.text = StringDefinitions.build_progress(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.Objectives[0]);
  }

  private void on_level_setup_complete_listener()
  {
    refresh();
  }

  private void on_objective_progress_change_listener(ObjectiveBase objective)
  {
    // Whichever objective fired, the label shows the first one's progress.
    refresh();
  }

  private void on_objective_completed_listener(ObjectiveBase objective)
  {
    refresh();
  }

  private void OnEnable()
  {
    refresh();
  }

  private void Awake()
  {
    // Unity runs Awake before the first OnEnable, so the icon is resolved before refresh first
    // uses it.
    m_widget_objective_icon = GetComponentInChildren<WidgetObjectiveIcon>();

    LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
    ObjectiveBase.on_objective_completed_event += on_objective_completed_listener;
    ObjectiveBase.on_objective_progress_change_event += on_objective_progress_change_listener;
  }

  private void OnDestroy()
  {
    LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
    ObjectiveBase.on_objective_completed_event -= on_objective_completed_listener;
    ObjectiveBase.on_objective_progress_change_event -= on_objective_progress_change_listener;
  }
}
