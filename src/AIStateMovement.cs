using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the enemy one cell per loop of the state, gliding there during the active part. A Patrol
/// walks from the enemy's start cell through its waypoints and back again; a step into cells that
/// are not free is skipped until they are. The owner hears each change of direction.
/// </summary>
public class AIStateMovement : AIStateBase
{
	[SerializeField]
	private MovementType m_movement_type = MovementType.Patrol;

	private readonly List<IntVector2> m_path = new List<IntVector2>();
	private int m_path_index;
	private int m_path_step = 1;
	private IntVector2 m_direction = new IntVector2(0, 0);
	private Vector3 m_step_start;
	private Vector3 m_step_end;
	private bool m_is_stepping;

	public MovementType MovementType { get { return m_movement_type; } }

	public override void exit()
	{
		if (m_is_stepping)
		{
			Owner.transform.position = m_step_end;
			m_is_stepping = false;
		}

		base.exit();
	}

	public override void update_state(float delta_time)
	{
		base.update_state(delta_time);

		if (m_is_stepping)
		{
			Owner.transform.position = Vector3.Lerp(m_step_start, m_step_end, ActiveProgress);
		}
	}

	protected override void on_active_started()
	{
		base.on_active_started();

		Cell root_cell = Owner.RootCell;

		if (root_cell == null || !next_step(root_cell))
		{
			return;
		}

		Cell next_cell = LevelCells.get_cell(new IntVector2(root_cell.Column + m_direction.X, root_cell.Row + m_direction.Y));

		if (next_cell == null || !LevelCells.is_space_available(LevelCells.get_root_cell(new IntVector2(root_cell.Column, root_cell.Row), new IntVector2(next_cell.Column, next_cell.Row)), Owner, Mathf.Abs(m_direction.X), Mathf.Abs(m_direction.Y)))
		{
			return;
		}

		m_step_start = Owner.Position;
		m_step_end = next_cell.Position;
		m_is_stepping = true;
		Owner.place(next_cell);
	}

	/// <summary>
	/// Works out the direction of the next one-cell step along the patrol; false when there is
	/// nowhere to go.
	/// </summary>
	private bool next_step(Cell root_cell)
	{
		if (m_is_stepping)
		{
			m_is_stepping = false;
		}

		if (m_path.Count == 0)
		{
			m_path.Add(new IntVector2(root_cell.Column, root_cell.Row));

			if (Owner.Waypoints != null)
			{
				m_path.AddRange(Owner.Waypoints);
			}

			m_path_index = 0;
			m_path_step = 1;
		}

		if (m_path.Count < 2)
		{
			return false;
		}

		IntVector2 target = m_path[m_path_index];

		// At the waypoint: on to the next one, turning round at either end.
		if (target.X == root_cell.Column && target.Y == root_cell.Row)
		{
			if (m_path_index + m_path_step < 0 || m_path_index + m_path_step >= m_path.Count)
			{
				m_path_step = -m_path_step;
			}

			m_path_index += m_path_step;
			target = m_path[m_path_index];
		}

		IntVector2 direction = new IntVector2(System.Math.Sign(target.X - root_cell.Column), System.Math.Sign(target.Y - root_cell.Row));

		if (direction.X == 0 && direction.Y == 0)
		{
			return false;
		}

		// Patrol legs are straight; a diagonal goes along the columns first.
		if (direction.X != 0 && direction.Y != 0)
		{
			direction.Y = 0;
		}

		if (direction.X != m_direction.X || direction.Y != m_direction.Y)
		{
			m_direction = direction;
			Owner.on_direction_change(m_direction);
		}

		return true;
	}

	private void OnDisable()
	{
		m_path.Clear();
		m_direction = new IntVector2(0, 0);
		m_is_stepping = false;
	}
}
