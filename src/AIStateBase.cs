using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One state of an enemy's AI. A state waits out its cooldown, then plays its active part (which
/// launches the projectile of a ProjectileLauncherData beside it, if any) for m_active_duration,
/// and repeats that m_num_loops times (0: until another state is set) before it finishes. The owner
/// hears each step: cooldown, active started, active complete, loop and finished.
/// </summary>
public class AIStateBase : MonoBehaviour
{
	private enum Phase
	{
		Done,
		Cooldown,
		Active
	}

	[SerializeField]
	private AIStateType m_ai_state_type = AIStateType.Invalid;
	[SerializeField]
	private AIStateType m_next_ai_state_type = AIStateType.Idle;
	[SerializeField]
	private DynamicDifficultyFloat m_cooldown = new DynamicDifficultyFloat(string.Empty, 0, 0f, 0f);
	[SerializeField]
	private float m_active_duration = 1f;
	[SerializeField]
	private int m_num_loops = 1;
	/// <summary>
	/// Launch from the visual's position rather than the mesh's launch point.
	/// </summary>
	[SerializeField]
	private bool m_launch_from_visual;

	private Phase m_phase = Phase.Done;
	private float m_timer;
	private int m_loops_done;
	private ProjectileLauncherData m_projectile_launcher_data;

	protected AIStateMachine m_state_machine;

	public AIStateType AIStateType { get { return m_ai_state_type; } }

	public AIStateType NextAIStateType { get { return m_next_ai_state_type; } }

	protected WorldObjectEnemy Owner { get { return m_state_machine.Owner; } }

	/// <summary>
	/// How far the active part has got, from 0 to 1.
	/// </summary>
	protected float ActiveProgress
	{
		get { return m_phase != Phase.Active || m_active_duration <= 0f ? 1f : Mathf.Clamp01(1f - m_timer / m_active_duration); }
	}

	public void init(AIStateMachine state_machine)
	{
		m_state_machine = state_machine;
	}

	public virtual void enter()
	{
		m_loops_done = 0;
		begin_cooldown();
	}

	public virtual void exit()
	{
		m_phase = Phase.Done;
	}

	/// <summary>
	/// Moves the state on by delta_time, one step at most per call.
	/// </summary>
	public virtual void update_state(float delta_time)
	{
		if (m_phase == Phase.Done)
		{
			return;
		}

		m_timer -= delta_time;

		if (m_timer > 0f)
		{
			return;
		}

		if (m_phase == Phase.Cooldown)
		{
			begin_active();
		}
		else
		{
			complete_active();
		}
	}

	public virtual List<DynamicDifficultyFloat> fetch_dynamic_dificulty_floats()
	{
		List<DynamicDifficultyFloat> dynamic_floats = new List<DynamicDifficultyFloat>() { m_cooldown };

		if (m_projectile_launcher_data != null)
		{
			dynamic_floats.AddRange(m_projectile_launcher_data.fetch_dynamic_dificulty_floats());
		}

		return dynamic_floats;
	}

	/// <summary>
	/// The active part begins: a launcher beside the state fires.
	/// </summary>
	protected virtual void on_active_started()
	{
		if (m_projectile_launcher_data != null)
		{
			Owner.launch_projectile(m_projectile_launcher_data, m_launch_from_visual);
		}
	}

	private void begin_cooldown()
	{
		m_phase = Phase.Cooldown;
		m_timer = m_cooldown.Value;
		Owner.on_ai_state_cooldown(this);
	}

	private void begin_active()
	{
		m_phase = Phase.Active;
		m_timer = m_active_duration;
		Owner.on_animation_active_started(this);

		if (m_phase == Phase.Active)
		{
			on_active_started();
		}
	}

	private void complete_active()
	{
		Owner.on_animation_active_complete(this);

		// The owner may have left the state (or died) on hearing it.
		if (m_phase != Phase.Active)
		{
			return;
		}

		++m_loops_done;

		if (m_num_loops <= 0 || m_loops_done < m_num_loops)
		{
			Owner.on_ai_state_loop(this);

			if (m_phase == Phase.Active)
			{
				begin_cooldown();
			}

			return;
		}

		m_phase = Phase.Done;
		m_state_machine.on_ai_state_finished(this);
	}

	private void Awake()
	{
		m_projectile_launcher_data = GetComponent<ProjectileLauncherData>();
	}
}
