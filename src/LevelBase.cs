using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of a level prefab: its starting balls, score definition and objectives. The level is
/// won when every objective under it has completed.
/// </summary>
public class LevelBase : MonoBehaviour
{
	/// <summary>
	/// Raised once per level, with the objective that completed last.
	/// </summary>
	public static event Action<ObjectiveBase> on_all_objectives_complete_event;

	[SerializeField]
	private int m_starting_balls;
	[SerializeField]
	private int m_max_assist_points;

	private ScoreDefinition m_score_definition;
	private List<ObjectiveBase> m_objectives = new List<ObjectiveBase>();
	private List<ObjectiveBase> m_completed_objectives = new List<ObjectiveBase>();

	public int StartingBalls { get { return m_starting_balls; } }

	/// <summary>
	/// Ceiling of the assist points the dynamic difficulty may spend here, worked out by
	/// DynamicDifficultyManager.calculate_max_assist_points.
	/// </summary>
	public int MaxAssistPoints { get { return m_max_assist_points; } set { m_max_assist_points = value; } }

	public ScoreDefinition ScoreDefinition
	{
		get
		{
			if (m_score_definition == null)
			{
				m_score_definition = GetComponent<ScoreDefinition>();
			}

			return m_score_definition;
		}
	}

	public List<ObjectiveBase> Objectives { get { return m_objectives; } }

	/// <summary>
	/// Average progress of the objectives; 1 once all are complete, and 0 before setup.
	/// </summary>
	public float ObjectivesProgress
	{
		get
		{
			if (m_objectives.Count == 0)
			{
				return 0f;
			}

			float progress = 0f;

			foreach (ObjectiveBase objective in m_objectives)
			{
				progress += m_completed_objectives.Contains(objective) ? 1f : objective.Progress;
			}

			return progress / m_objectives.Count;
		}
	}

	/// <summary>
	/// Runs after the world objects are loaded, so objectives count what is there.
	/// </summary>
	public void setup()
	{
		m_objectives.Clear();
		m_completed_objectives.Clear();
		m_objectives.AddRange(GetComponentsInChildren<ObjectiveBase>(true));

		ObjectiveBase.on_objective_completed_event -= on_objective_completed_listener;
		ObjectiveBase.on_objective_completed_event += on_objective_completed_listener;

		foreach (ObjectiveBase objective in m_objectives)
		{
			objective.setup();
		}
	}

	private void on_objective_completed_listener(ObjectiveBase objective)
	{
		if (!m_objectives.Contains(objective) || m_completed_objectives.Contains(objective))
		{
			return;
		}

		m_completed_objectives.Add(objective);

		if (m_completed_objectives.Count < m_objectives.Count)
		{
			return;
		}

		ObjectiveBase.on_objective_completed_event -= on_objective_completed_listener;

		if (on_all_objectives_complete_event != null)
		{
			on_all_objectives_complete_event(objective);
		}
	}

	private void OnDestroy()
	{
		ObjectiveBase.on_objective_completed_event -= on_objective_completed_listener;
	}
}
