using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object that puts more objects into the level, picked at random from its entries, on a free
/// spot around it: each time it is hit (OnHit), or every m_spawn_interval seconds of play while a
/// ball is in play (Timed).
/// </summary>
public class WorldObjectSpawner : WorldObjectBase, IWorldObjectSpawner
{
	public enum SpawnType
	{
		Invalid = -1,

		OnHit = 0,
		Timed
	}

	[SerializeField]
	private SpawnType m_mode = SpawnType.Invalid;
	[SerializeField]
	private List<WorldObjectSaveDataSpawnable> m_spawnable_data = new List<WorldObjectSaveDataSpawnable>();
	[SerializeField]
	private float m_spawn_interval = 5f;
	/// <summary>
	/// How many cells around the spawner a spawn may land.
	/// </summary>
	[SerializeField]
	private int m_radius_spawn_search = 1;

	private readonly List<Cell> m_available_cells = new List<Cell>(10);
	private WorldObjectSaveDataSpawnable m_pending_data;

	public override WorldObjectType WorldObjectType { get { return WorldObjectType.Spawner; } }

	public SpawnType Mode { get { return m_mode; } }

	public List<WorldObjectSaveDataSpawnable> SpawnableData { get { return m_spawnable_data; } }

	public override void apply_damage(DamageEventData damage_event_data)
	{
		base.apply_damage(damage_event_data);

		// A hit that destroys the spawner spawns nothing.
		if (m_mode == SpawnType.OnHit && !IsMurdered)
		{
			spawn_random_entry();
		}
	}

	protected override bool apply_sub_class_data(WorldObjectSaveData data)
	{
		m_mode = data.SpawnerMode;

		if (data.SpawnableData != null)
		{
			m_spawnable_data = data.SpawnableData;
		}

		return m_mode != SpawnType.Invalid && m_spawnable_data.Count > 0;
	}

	protected override void on_spawned()
	{
		base.on_spawned();

		if (m_mode == SpawnType.Timed)
		{
			GameHelperBoA.wait_while_paused(this, spawn_on_timer, m_spawn_interval);
		}
	}

	/// <summary>
	/// Reschedules itself for as long as the spawner lives; only a ball in play lets it spawn.
	/// </summary>
	private void spawn_on_timer()
	{
		if (IsMurdered)
		{
			return;
		}

		if (MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.InPlay)
		{
			spawn_random_entry();
		}

		GameHelperBoA.wait_while_paused(this, spawn_on_timer, m_spawn_interval);
	}

	/// <summary>
	/// Spawns one entry on a random free spot around the spawner; nothing when there is none.
	/// </summary>
	private void spawn_random_entry()
	{
		if (m_spawnable_data.Count == 0 || RootCell == null)
		{
			return;
		}

		m_pending_data = m_spawnable_data[Random.Range(0, m_spawnable_data.Count)];
		m_available_cells.Clear();
		LevelCells.operate_on_cells(RootCell, m_radius_spawn_search, add_available_cell);

		if (m_available_cells.Count == 0)
		{
			return;
		}

		Cell cell = m_available_cells[Random.Range(0, m_available_cells.Count)];
		m_pending_data.SpawnColumn = cell.Column;
		m_pending_data.SpawnRow = cell.Row;
		MonoBehaviourSingleton<WorldObjectManager>.Instance.spawn_world_object(m_pending_data);
	}

	private void add_available_cell(Cell cell)
	{
		if (cell != null && LevelCells.is_space_available(cell, m_pending_data.Footprint) == CellAvailability.Available)
		{
			m_available_cells.Add(cell);
		}
	}
}
