using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The AI of an enemy: a pooled object under the enemy whose children are its states. Once started
/// it runs one state at a time (from m_initial_state on), each frame the world is not paused; when a
/// state finishes it goes on to that state's next one.
/// </summary>
public class AIStateMachine : MonoBehaviour, IPoolResource
{
	[SerializeField]
	private AIStateType m_initial_state = AIStateType.Idle;

	private AIStateBase[] m_states = new AIStateBase[0];
	private AIStateBase m_current_state;
	private AIStateType m_previous_state_type = AIStateType.Invalid;
	private bool m_is_running;

	public int ResourceID { get; set; }

	public WorldObjectEnemy Owner { get; private set; }

	public AIStateType CurrentAIStateType { get { return m_current_state != null ? m_current_state.AIStateType : AIStateType.Invalid; } }

	public void init(WorldObjectEnemy owner)
	{
		Owner = owner;

		foreach (AIStateBase state in m_states)
		{
			state.init(this);
		}
	}

	public void start()
	{
		m_is_running = true;
		m_previous_state_type = AIStateType.Invalid;
		set_ai_state(m_initial_state, false);
	}

	/// <summary>
	/// Leaves the current state; nothing runs until start.
	/// </summary>
	public void stop()
	{
		m_is_running = false;

		if (m_current_state != null)
		{
			AIStateBase state = m_current_state;
			m_current_state = null;
			state.exit();
		}
	}

	public bool has_state(AIStateType state_type)
	{
		return get_state(state_type) != null;
	}

	public List<T> get_states<T>() where T : AIStateBase
	{
		List<T> states = new List<T>();

		foreach (AIStateBase state in m_states)
		{
			T typed_state = state as T;

			if (typed_state != null)
			{
				states.Add(typed_state);
			}
		}

		return states;
	}

	/// <summary>
	/// Leaves the current state for the given one (a state the machine lacks is ignored). With
	/// remember_previous the state left is the one a UsePreviousState next state returns to.
	/// </summary>
	public void set_ai_state(AIStateType state_type, bool remember_previous = true)
	{
		AIStateBase next_state = get_state(state_type);

		if (next_state == null)
		{
			return;
		}

		if (m_current_state != null)
		{
			if (remember_previous)
			{
				m_previous_state_type = m_current_state.AIStateType;
			}

			m_current_state.exit();
		}

		m_current_state = next_state;
		m_current_state.enter();
	}

	public List<DynamicDifficultyFloat> fetch_dynamic_dificulty_floats()
	{
		List<DynamicDifficultyFloat> dynamic_floats = new List<DynamicDifficultyFloat>();

		foreach (AIStateBase state in m_states)
		{
			dynamic_floats.AddRange(state.fetch_dynamic_dificulty_floats());
		}

		return dynamic_floats;
	}

	/// <summary>
	/// Runs the current state for delta_time even while the world is paused.
	/// </summary>
	public void force_update(float delta_time)
	{
		if (m_current_state != null)
		{
			m_current_state.update_state(delta_time);
		}
	}

	/// <summary>
	/// A state of this machine has finished: the owner hears it, then (unless it changed the state
	/// meanwhile) the state's next one runs, or the initial one when there is none.
	/// </summary>
	public void on_ai_state_finished(AIStateBase state)
	{
		Owner.on_ai_state_finished(state);

		if (m_current_state != state || !m_is_running)
		{
			return;
		}

		bool use_previous = state.NextAIStateType == AIStateType.UsePreviousState;
		AIStateType next_state_type = use_previous ? m_previous_state_type : state.NextAIStateType;

		if (!has_state(next_state_type))
		{
			next_state_type = m_initial_state;
		}

		set_ai_state(next_state_type, !use_previous);
	}

	private AIStateBase get_state(AIStateType state_type)
	{
		return System.Array.Find(m_states, x => x.AIStateType == state_type);
	}

	private void Update()
	{
		if (!m_is_running || Main.IsWorldPaused)
		{
			return;
		}

		force_update(Time.deltaTime);
	}

	private void Awake()
	{
		m_states = GetComponentsInChildren<AIStateBase>(true);
	}
}
