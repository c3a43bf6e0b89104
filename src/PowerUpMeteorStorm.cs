/*
 * Meteor-storm power-up: on activation it drops a set number of meteors, one at a time with random
 * delays, onto cells picked by weight from a grid list rebuilt at each level setup. A cell's
 * weight comes from its occupant: empty or invulnerable cells get a fixed weight, bosses below an
 * HP fraction get none, and other objects use a per-type weight. Picked cells leave the list, and
 * completion is reported only after every active meteor has landed. Level quit and objective
 * completion stop further picks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PowerUpMeteorStorm : PowerUpBase {
	[SerializeField] private Transform m_temp_object_container;
	[SerializeField] private ResourceID[] m_meteor_resource_ids;
	[SerializeField] private int m_meteor_count;
	[SerializeField] private float m_min_spawn_delay;
	[SerializeField] private float m_max_spawn_delay;
	[SerializeField] private int m_indestructable_weight;
	[SerializeField] private WorldObjectTypeWeight[] m_weights;
	[SerializeField] private float m_boss_hp_threshold;
	[SerializeField] private float m_min_meteor_speed;
	[SerializeField] private float m_max_meteor_speed;

	private int m_meteors_to_spawn = 0;
	/// <summary>
	/// Capacity matches the 14 by 17 grid scanned in build_cell_list, 238 cells.
	/// </summary>
	private List<WeightedCell> m_weighted_cells = new List<WeightedCell>(238);

	public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpMeteorStorm; } }
	public override int RequiredProgressionIndex { get { return ABVariables.POWER_UP_REQUIRED_PROGRESSION_INDEX_METEOR_STORM.Value; } }
	/// <summary>
	/// Cells weighted above the empty-or-invulnerable weight.
	/// </summary>
	public int NumAvailableCells { get { return m_weighted_cells.FindAll(x => x.Weight > m_indestructable_weight).Count; } }

	/// <summary>
	/// With no meteors it returns true; otherwise it returns false and on_activate_complete is
	/// called when the storm coroutine ends.
	/// </summary>
	protected override bool on_activate() {
		if (m_meteor_count <= 0) {
			return true;
		}
		
		StartCoroutine(spawn_meteors_coroutine());
		
		return false;
	}
	
	private void build_cell_list() {
		m_weighted_cells.Clear();
		
		for (int row = 0; row < 14; ++row) {
			for (int column = 0; column < 17; ++column) {
				WeightedCell weighted_cell = new WeightedCell(this, LevelCells.get_cell(row, column));
				
				// Zero-weight cells are left out so they cannot be picked.
				if (weighted_cell == null || weighted_cell.Cell == null || weighted_cell.Weight == 0) {
					continue;
				}
				
				m_weighted_cells.Add(weighted_cell);
			}
		}
	}
	
	private void spawn_meteor(WeightedCell target_cell) {
		if (target_cell == null) {
			return;
		}
		
		ResourceID powerup_meteor_resource_id = m_meteor_resource_ids.get_random_entry();
		PowerUpMeteor power_up_meteor = MonoBehaviourSingleton<ResourceManager>.Instance.create<PowerUpMeteor>(powerup_meteor_resource_id, m_temp_object_container);
		
		if (power_up_meteor == null) {
			return;
		}
		
		// A zero delay means the meteor did not spawn, so the cell is not marked.
		float time_delay = power_up_meteor.spawn(target_cell.Cell, UnityEngine.Random.Range(m_min_meteor_speed, m_max_meteor_speed));
		
		if (time_delay <= 0) {
			return;
		}
		
		// The cell is marked unavailable for the fall time, then marked available again.
		target_cell.Available = false;
		
		GameHelperBoA.wait_while_paused(this, () => {
			target_cell.Available = true;
		}, time_delay, true);
	}

	private IEnumerator spawn_meteors_coroutine() {
		MonoBehaviourSingleton<LevelManager>.Instance.toggle_faded_background_upper(true);
		
		m_meteors_to_spawn = m_meteor_count;
		int max_iterations = m_meteor_count * 2;

		while (m_meteors_to_spawn > 0) {
			--max_iterations;
			
			if (max_iterations == 0) {
				break; // Breaks early if not enough cells are available
			}

			// No delay before the first meteor; each later one waits a random time within the
			// delay range.
			if (m_meteors_to_spawn < m_meteor_count) {
				yield return new WaitForSeconds(UnityEngine.Random.Range(m_min_spawn_delay, m_max_spawn_delay));
			}
			
			while (Main.IsWorldPaused) {
				yield return new WaitForEndOfFrame();
			}

			// Removing the picked cell stops a second meteor targeting it; a null pick goes to
			// spawn_meteor, which ignores it, but still uses up one meteor.
			WeightedCell weighted_cell = WeightedObjectHelper.get_random_weighted_entry(m_weighted_cells);
			
			m_weighted_cells.Remove(weighted_cell);
			
			--m_meteors_to_spawn;
			
			spawn_meteor(weighted_cell);
		}
		
		// Waits on the shared static count, so any meteor still falling holds back completion.
		while (PowerUpMeteor.NumActiveMeteors > 0) {
			yield return new WaitForEndOfFrame();
		}

		MonoBehaviourSingleton<LevelManager>.Instance.toggle_faded_background_upper(false);

		on_activate_complete();
	}

	private void on_level_setup_complete_listener() {
		build_cell_list();
	}

	private void on_level_quit_event(LevelQuitSource source) {
		StopAllCoroutines();
		
		m_meteors_to_spawn = 0;
		
		m_weighted_cells.Clear();
	}
	
	/// <summary>
	/// Ends the spawn loop at its next check; meteors already falling still land.
	/// </summary>
	private void on_all_objectives_complete_listener(ObjectiveBase objective) {
		m_meteors_to_spawn = 0;
		
		m_weighted_cells.Clear();
	}

	private void OnDestroy() {
		LevelBase.on_all_objectives_complete_event -= on_all_objectives_complete_listener;
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_quit_event -= on_level_quit_event;
	}

	private void Awake() {
		LevelBase.on_all_objectives_complete_event	+= on_all_objectives_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		LevelManager.on_level_quit_event += on_level_quit_event;
	}
	
	
	[Serializable]
	private class WorldObjectTypeWeight {
		[SerializeField] private int m_weight;
		[SerializeField] private WorldObjectType m_world_object_type = WorldObjectType.Invalid;
		
		public WorldObjectType WorldObjectType { get { return m_world_object_type; } }
		public int Weight { get { return m_weight; } }
	}
	
	/// <summary>
	/// Weight is computed on each read from the cell's current occupant, so it changes as objects
	/// are damaged or removed.
	/// </summary>
	private class WeightedCell : IWeightedObject {
		private PowerUpMeteorStorm m_power_up = null;
		
		public WeightedCell(PowerUpMeteorStorm power_up, Cell cell) {
			m_power_up = power_up;
			Available = true;
			Cell = cell;
		}
		
		public bool Available { get; set; }
		public Cell Cell { get; set; }
		public int Weight {
			get { 
				if (Cell.WorldObject == null || Cell.WorldObject.Vitality == Vitality.Invulnerable) {
					return m_power_up.m_indestructable_weight;
				}
				
				WorldObjectBase world_object = Cell.WorldObject;
				
				// Divides current HP by the Vitality value cast to int; e.g. 30 / 100 = 0.3, which
				// under a threshold of 0.5 gives the cell weight 0.
				if (world_object.IsBoss && (float)world_object.CurrentHP / (int)world_object.Vitality < m_power_up.m_boss_hp_threshold) {
					return 0;
				}
				
				WorldObjectTypeWeight world_object_weight = System.Array.Find(m_power_up.m_weights, x => x.WorldObjectType == world_object.WorldObjectType);
				
				// Object types with no configured weight get 0 and are excluded.
				if (world_object_weight == null) {
					return 0;
				}

				return world_object_weight.Weight;
			}
		}
	}
}
