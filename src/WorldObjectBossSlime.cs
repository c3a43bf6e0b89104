/*
 * Boss slime that enters state E once damage brings its HP down to a share of its Vitality. When E
 * finishes it kills itself and spawns two doppelgangers, one searched for to the left of its cell
 * and one to the right. apply_damage starts the split, on_ai_state_finished saves the HP and deals
 * the killing friendly-fire hit, and on_murder places the doppelgangers and links them as
 * siblings. Each spot search first only looks, then clears blockers if needed. One doppelganger
 * entry, found when save data is applied, is reused for both spawns.
 */
using UnityEngine;

public class WorldObjectBossSlime : WorldObjectBossSlimeBase
{
  [SerializeField]
  private float m_hp_split_up_threshold = 0.5f;

  /// <summary>
  /// Upper bound on cells stepped through in one spot search.
  /// </summary>
  private const int MAX_FIND_SPOT_ITERATIONS = 238;
  private WorldObjectSaveDataSpawnable m_doppelganger_spawnable_data;
  /// <summary>
  /// HP captured just before the self-kill and handed to each doppelganger in setup.
  /// </summary>
  private int m_hp_before_spliting;

  public override WorldObjectType WorldObjectType
  {
    get
    {
      return WorldObjectType.BossSlime;
    }
  }

  public override void apply_damage(DamageEventData damage_event_data)
  {
    base.apply_damage(damage_event_data);

    if (CurrentHP <= 0)
    {
      return;
    }

    //so that we only split after all the minions are spawned.
    if (m_ai_state_machine.CurrentAIStateType == AIStateType.E)
    {
      return;
    }

    //do split.
    if (CurrentHP > (int)Vitality * m_hp_split_up_threshold || !m_can_split)
    {
      return;
    }
    
    if (m_ai_state_machine != null)
    {
      // The E check above keeps later hits from restarting the split while it runs.
      m_ai_state_machine.set_ai_state(AIStateType.E, false);
    }
  }

  public override void on_ai_state_finished(AIStateBase ai_state)
  {
    base.on_ai_state_finished(ai_state);

    if (ai_state.AIStateType == AIStateType.E)
    {
      // The HP is saved first because the damage below equals the current HP and brings it to
      // zero.
      m_hp_before_spliting = CurrentHP;

      //kill self!
      DamageEventData damage_event_data = new DamageEventData();
      damage_event_data.Culprit = this;
      damage_event_data.Amount = CurrentHP;
      damage_event_data.DamageType = DamageType.FriendlyFire;

      apply_damage(damage_event_data);
    }
  }

  protected override void reset_data()
  {
    Collider.enabled = true;
    m_doppelganger_spawnable_data = null;
    m_hp_before_spliting = 0;
    base.reset_data();
  }

  protected override bool apply_sub_class_data(WorldObjectSaveData data)
  {
    base.apply_sub_class_data(data);

    if (m_spawnable_data == null)
    {
      return true;
    }

    // Only the first doppelganger entry is kept; if m_spawnable_data is null the field stays null.
    m_doppelganger_spawnable_data = m_spawnable_data.Find(
      delegate(WorldObjectSaveDataSpawnable x)
      {
        return x.WorldObjectType == WorldObjectType.BossSlimeDoppelganger;
      });

    return true;
  }

  protected override void on_murder(DamageEventData damage_event_data)
  {
    base.on_murder(damage_event_data);

    if (!m_can_split)
    {
      return;
    }

    // The collider goes off and the AI stops before any doppelganger is placed.
    Collider.enabled = false;

    if (m_ai_state_machine != null)
    {
      m_ai_state_machine.stop();
    }

    // split into two and die.
    //  - detect how to split up
    //    - to the left if true
    //    - to the right oif false
    Cell boss_cell = LevelCells.get_cell(Position);
    // The left count is the boss column, and the right count is 14 minus the boss width and
    // column; column 2 with 3 columns gives 2 left and 9 right.
    int num_left_cells = boss_cell.Column;
    int num_right_cells = 14 - NumColumns - boss_cell.Column;

    WorldObjectBossSlimeDoppelganger right_doppelganger = null;
    WorldObjectBossSlimeDoppelganger left_doppelganger = null;

    // The side with the smaller count is searched first, so in that example the left doppelganger
    // is placed first.
    if (num_left_cells > num_right_cells)
    {
      right_doppelganger = find_spot_and_spawn_doppelganger(new IntVector2(1, 0));
      left_doppelganger = find_spot_and_spawn_doppelganger(new IntVector2(-1, 0));
    }
    else
    {
      left_doppelganger = find_spot_and_spawn_doppelganger(new IntVector2(-1, 0));
      right_doppelganger = find_spot_and_spawn_doppelganger(new IntVector2(1, 0));
    }

    // Siblings are linked only when both spawns succeed.
    if (right_doppelganger != null && left_doppelganger != null)
    {
      right_doppelganger.Sibling = left_doppelganger;
      left_doppelganger.Sibling = right_doppelganger;
    }
  }

  protected override bool should_spawn_minions()
  {
    if (!m_can_split)
    {
      return true;
    }
    
    // Minions stop once HP is down to the split share of the vitality, as the split check has it.
    return CurrentHP > (int)Vitality * m_hp_split_up_threshold;//do I have enough lives?
  }

  private Cell find_doppelganger_spot(IntVector2 search_start, 
                                      Footprint footprint, 
                                      IntVector2 direction,
                                      bool should_make_space)
  {
    // Steps from search_start by direction and returns the last Available cell of the first
    // available run. With direction (1,0), a blocked column 5, columns 6 and 7 available and
    // column 8 Occupied, it returns column 7. A null cell, meaning off the grid, or the iteration
    // cap ends the walk with whatever was found, possibly null.
    IntVector2 current_location = new IntVector2(search_start.X, search_start.Y);

    Cell found_cell = null;

    int iteration_count = 0;

    while (iteration_count < MAX_FIND_SPOT_ITERATIONS)
    {
      iteration_count++;
      Cell cell = LevelCells.get_cell(current_location);

      if (cell == null)
      {
        break;
      }

      CellAvailability cell_availability = LevelCells.is_space_available(cell, footprint);

      if (cell_availability == CellAvailability.Available)
      {
        found_cell = cell;
        current_location.X += direction.X;
        current_location.Y += direction.Y;
      }
      else
      {
        // An Occupied cell stops the walk only after something was found; other unavailable
        // results never stop it.
        if (cell_availability == CellAvailability.Occupied &&
            found_cell != null)
        {
          break;
        }

        // With should_make_space, each blocked cell has its footprint area cleared and is checked
        // again; the first cell that becomes Available is returned at once.
        if (should_make_space)
        {
          //must try to murder any world object under it.
          CellBounds cell_bounds = new CellBounds();
          cell_bounds.MinColumn = cell.Column;
          cell_bounds.MaxColumn = cell.Column + WorldObjectVisualDefinition.NUM_COLUMNS[footprint];
          cell_bounds.MinRow = cell.Row;
          cell_bounds.MaxRow = cell.Row + WorldObjectVisualDefinition.NUM_ROWS[footprint];

          LevelCells.operate_on_cells(cell_bounds,
                                      attemp_to_make_space);
          cell_availability = LevelCells.is_space_available(cell, footprint);

          if (cell_availability == CellAvailability.Available)
          {
            return cell;
          }
        }

        current_location.X += direction.X;
        current_location.Y += direction.Y;
      }
    }

    return found_cell;
  }

  private void attemp_to_make_space(Cell cell)
  {
    attempt_to_murder_world_object(cell.WorldObject);
    attempt_to_murder_world_object(cell.PendingWorldObject);
  }
  
  private void attempt_to_murder_world_object(WorldObjectBase world_object)
  {
    if (world_object == null)
    {
      return;
    }

    // Other doppelgangers and invulnerable objects are left untouched.
    if (world_object.WorldObjectType == WorldObjectType.BossSlimeDoppelganger ||
        world_object.Vitality == Vitality.Invulnerable)
    {
      return;
    }

    DamageEventData damage_event_data = new DamageEventData();
    damage_event_data.Culprit = this;
    damage_event_data.DamageType = DamageType.Impact;
    // Damage equal to current HP brings the object to zero.
    damage_event_data.Amount = world_object.CurrentHP;

    world_object.apply_damage(damage_event_data);
  }

  private WorldObjectBossSlimeDoppelganger find_spot_and_spawn_doppelganger(IntVector2 spawn_direction)
  {
    Cell boss_cell = LevelCells.get_cell(Position);

    IntVector2 search_start = new IntVector2(boss_cell.Column, boss_cell.Row);
    
    // The first pass only looks; the second pass runs only if the first finds nothing, and it may
    // kill objects to clear a spot.
    Cell spot_to_spawn_doppelganger = find_doppelganger_spot(search_start, 
                                                             m_doppelganger_spawnable_data.Footprint,
                                                             spawn_direction, false);

    if (spot_to_spawn_doppelganger == null)
    {
      spot_to_spawn_doppelganger = find_doppelganger_spot(search_start, 
                                                          m_doppelganger_spawnable_data.Footprint, 
                                                          spawn_direction, true);
    }

    if (spot_to_spawn_doppelganger == null)
    {
      return null;
    }

    // The spot is written into the shared doppelganger entry, so the second spawn overwrites the
    // first spawn's column and row.
    m_doppelganger_spawnable_data.SpawnColumn = spot_to_spawn_doppelganger.Column;
    m_doppelganger_spawnable_data.SpawnRow = spot_to_spawn_doppelganger.Row;

    WorldObjectBossSlimeDoppelganger doppelganger = WorldObjectManager.Instance.
                                                    spawn_world_object(m_doppelganger_spawnable_data) as 
                                                    WorldObjectBossSlimeDoppelganger;

    if (doppelganger != null)
    {
      doppelganger.setup(VisualTransform.position, m_minion_spawnable_data, m_hp_before_spliting);//dirty has to be after set saved data
      return doppelganger;
    }

    return null;
  }

  private void Update()
  {
    if (PowerUpManager.Instance.HasPendingPreLevelPowerUps)
    {
      // While pre-level power-ups are pending and the state is E, the state machine is stepped
      // here by hand with the frame time.
      if (m_ai_state_machine.CurrentAIStateType == AIStateType.E)
      {
        m_ai_state_machine.force_update(Time.deltaTime);
      }
    }
  }
}
