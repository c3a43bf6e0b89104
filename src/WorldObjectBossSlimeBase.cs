/*
 * Base for slime bosses that spawn minions near where they are hit, can pull nearby enemies in,
 * and react to projectiles aimed at them. Save data supplies the spawnable list, and its Enemy
 * entry becomes the minion template. On spawn, init_data sets up the minion spawner and allows
 * absorbing or splitting only if the state machine has state D or E. Each hit that leaves the boss
 * alive and not traveling starts a coroutine that places minions on free cells around a chosen
 * search point. FixedUpdate runs the absorb timer and the spawner's traveling list, and reset_data
 * clears this state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldObjectBossSlimeBase : WorldObjectEnemy, IWorldObjectSpawner
{
  [SerializeField]
  protected List<WorldObjectSaveDataSpawnable> m_spawnable_data = null;
  [SerializeField]
  private int m_radius_spawn_search = 1;
  [SerializeField]
  private int m_minion_spawn_num = 1;
  [SerializeField]
  private float m_minion_spawn_delay = 1.0f;
  /// <summary>
  /// Candidate cells for the minion search start; find_minion_search_spawn_point picks one per hit.
  /// </summary>
  [SerializeField]
  private List<IntVector2> m_points_spawn_search = null;
  /// <summary>
  /// Cap on enemies taken in one absorb; 0 means none are taken.
  /// </summary>
  [SerializeField]
  private int m_max_minions_to_absorb = 0;
  [SerializeField]
  private DynamicDifficultyFloat m_absorb_radius = null;
  [SerializeField]
  private DynamicDifficultyFloat m_absorb_chance = null;
  [SerializeField]
  private DynamicDifficultyFloat m_absorb_cooldown = null;
  [SerializeField]
  private VisualEffectMiscellaneousType m_visual_effect_heal = VisualEffectMiscellaneousType.Invalid;
  [SerializeField]
  private WorldObjectTravelerSpawner m_minion_spawner = null;

  protected bool m_has_spawned = false;
  protected bool m_can_split = false;
  protected bool m_can_absorb = false;
  protected WorldObjectSaveDataSpawnable m_minion_spawnable_data = null;
  private Vector3 m_latest_contact_point = new Vector3();
  /// <summary>
  /// Scratch list refilled for each minion placement.
  /// </summary>
  private List<Cell> m_available_cells = new List<Cell>(10);
  /// <summary>
  /// Seconds left until the next absorb roll.
  /// </summary>
  private float m_absorb_cooldown_current;

  public List<WorldObjectSaveDataSpawnable> SpawnableData
  {
    get
    {
      return m_spawnable_data;
    }
  }

  public float AbsorbRadius
  {
    get
    {
      return m_absorb_radius.Value;
    }
  }

  public void setup_minion_spawnable_data()
  {
    if (m_spawnable_data != null)
    {
      m_minion_spawnable_data = m_spawnable_data.Find(
        delegate(WorldObjectSaveDataSpawnable x)
        {
          return x.WorldObjectType == WorldObjectType.Enemy;
        });
    }
  }

  public override void apply_damage(DamageEventData damage_event_data)
  {
    base.apply_damage(damage_event_data);

    if (IsTraveling)
    {
      return;
    }

    // A negative amount counts as healing: only the heal effect is shown and no minions spawn.
    if(damage_event_data.Amount < 0)
    {
      MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_visual_effect_heal, Center, 0.0f);
      return;
    }

    if (CurrentHP <= 0)
    {
      return;
    }

    if (should_spawn_minions())
    {
      // Each qualifying hit starts its own coroutine, so several spawn runs can overlap.
      StartCoroutine(spawn_minions_coroutine(damage_event_data));
    }
  }

  protected override void fetch_dynamic_dificulty_floats()
  {
    base.fetch_dynamic_dificulty_floats();
    DynamicDifficultyFloats.Add(m_absorb_radius);
    DynamicDifficultyFloats.Add(m_absorb_chance);
    DynamicDifficultyFloats.Add(m_absorb_cooldown);
  }

  protected override bool apply_sub_class_data(WorldObjectSaveData data)
  {
    base.apply_sub_class_data(data);
    m_spawnable_data = data.SpawnableData;
    setup_minion_spawnable_data();
    return true;
  }

  protected override void on_spawned()
  {
    base.on_spawned();
    init_data();
    m_has_spawned = true;
  }

  protected override void on_murder(DamageEventData damage_event_data)
  {
    base.on_murder(damage_event_data);
    m_minion_spawner.murder_all_traveling_minions(this);
  }

  protected virtual void init_data()
  {
    m_minion_spawner.init();
    // The timer starts at a full cooldown, so the first roll comes one cooldown after spawn.
    m_absorb_cooldown_current = m_absorb_cooldown.Value;

    if (m_ai_state_machine != null)
    {
      if (m_ai_state_machine.has_state(AIStateType.D))
      {
        m_can_absorb = true;
      }

      if (m_ai_state_machine.has_state(AIStateType.E))
      {
        m_can_split = true;
      }
    }

    // Paired with the unsubscribe in reset_data.
    ProjectileBase.on_projectile_target_reached_event += on_projectile_target_reached_listener;
  }

  protected override void reset_data()
  {
    m_has_spawned = false;
    m_can_split = false;
    m_can_absorb = false;
    m_minion_spawnable_data = null;
    m_latest_contact_point = Vector3.zero;
    m_minion_spawner.reset();

    if (m_available_cells != null)
    {
      m_available_cells.Clear();
    }

    m_absorb_cooldown_current = 0.0f;
    ProjectileBase.on_projectile_target_reached_event -= on_projectile_target_reached_listener;
    base.reset_data();
  }
  
  protected virtual bool should_spawn_minions()
  {
    return true;
  }

  private void absorb_minions()
  {
    //find valid minions in radius.
    List<WorldObjectBase> slimes = WorldObjectManager.Instance.get_world_objects(WorldObjectType.Enemy);

    List<WorldObjectEnemy> found_enemies_to_absorb = new List<WorldObjectEnemy>(10);
    int num_found_enemeies_to_absorb = 0;

    foreach (WorldObjectBase world_object in slimes)
    {
      WorldObjectEnemy slime = world_object as WorldObjectEnemy;

      if (slime == null)
      {
        continue;
      }

      if (slime.IsTraveling)
      {
        continue;
      }

      // Scaling the offset by 4/3 makes this the same as a real distance under three quarters of
      // AbsorbRadius; a radius of 3 accepts distances below 2.25.
      Vector3 difference_with_slime = (slime.Center - Center) * (4.0f / 3.0f);

      if (difference_with_slime.sqrMagnitude < AbsorbRadius * AbsorbRadius)
      {
        num_found_enemeies_to_absorb++;

        //can only account for one batch worth to absorb.
        if (num_found_enemeies_to_absorb > m_max_minions_to_absorb)
        {
          break;
        }
        found_enemies_to_absorb.Add(slime);
      }
    }

    foreach (WorldObjectEnemy world_object in found_enemies_to_absorb)
    {
      world_object.set_ai_state(AIStateType.LaunchProjectile);
    }

    // The boss enters state D only when at least one enemy was found.
    if (m_ai_state_machine != null && found_enemies_to_absorb.Count > 0)
    {
      m_ai_state_machine.set_ai_state(AIStateType.D, false);
    }
  }

  private void add_available_cell(Cell cell)
  {
    if (cell == null)
    {
      return;
    }

    if (m_minion_spawnable_data == null)
    {
      return;
    }

    if (LevelCells.is_space_available(cell, m_minion_spawnable_data.Footprint) == CellAvailability.Available)
    {
      m_available_cells.Add(cell);
    }
  }

  private bool find_minion_search_spawn_point(Vector3 eject_direction, 
                                              out IntVector2 found_search_point)
  {
    // The out value stays (0,0) whenever false is returned.
    found_search_point = new IntVector2(0, 0);

    if (m_points_spawn_search == null)
    {
      return false;
    }

    if (m_points_spawn_search.Count == 0)
    {
      return false;
    }

    if (CellCount == 0)
    {
      return false;
    }

    // The boss's first cell must be a root cell, and its position is the origin for the direction
    // tests.
    Cell start = Cells[0, 0];

    if (!start.IsRoot)
    {
      return false;
    }

    // eject_direction is a Vector3; its conversion to Vector2 in the dot product drops z.
    eject_direction.Normalize();
    Vector2 center = start.Position;
    float min_dot = 0;
    float min_distance = float.MaxValue;
    IntVector2 overall_min_distance_search_point = new IntVector2(0, 0);
    bool is_min_distance_search_point_acceptable = false;

    foreach (IntVector2 search_point in m_points_spawn_search)
    {
      Cell cell_candidate = LevelCells.get_cell(search_point);

      if (cell_candidate == null)
      {
        continue;
      }

      Vector2 cell_position = cell_candidate.Position;
      Vector2 difference = cell_position - center;
      float margin = difference.sqrMagnitude;
      difference.Normalize();

      // The nearest candidate is tracked whatever its direction and serves as the fallback.
      if (margin < min_distance)
      {
        overall_min_distance_search_point = search_point;
        min_distance = margin;
      }

      float dot = Vector2.Dot(eject_direction, difference);

      // Candidates behind the eject direction are skipped, and the largest dot wins; a later equal
      // dot replaces an earlier one. For an eject direction of (-1,0), a point due left scores 1
      // and beats a point straight up at 0.
      if (dot < 0)
      {
        continue;
      }

      if (dot < min_dot)
      {
        continue;
      }

      min_dot = dot;
      found_search_point = search_point;
      is_min_distance_search_point_acceptable = true;
    }

    // If no candidate faced the eject side, the nearest one is used; if no search point has a
    // cell, this stays (0,0) and true is still returned.
    if (!is_min_distance_search_point_acceptable)
    {
      found_search_point = overall_min_distance_search_point;
    }

    return true;
  }

  private void update_absorb_minions(float delta_time)
  {
    if (!m_has_spawned)
    {
      return;
    }

    if (!m_can_absorb)
    {
      return;
    }

    if (MonoBehaviourSingleton<BallManager>.Instance.BallState != BallState.InPlay)
    {
      return;
    }

    m_absorb_cooldown_current -= delta_time;

    // With cooldown 2 and chance 0.3, a roll comes about every 2 seconds and about 30 percent of
    // rolls absorb, and only while HP is below the integer Vitality. The timer restarts whether or
    // not the roll succeeds.
    if (m_absorb_cooldown_current < 0.0f)
    {
      float rand = Random.value;

      if (rand <= m_absorb_chance.Value &&
          CurrentHP < (int)Vitality)
      {
        absorb_minions();
      }

      m_absorb_cooldown_current = m_absorb_cooldown.Value;
    }
  }

  private IEnumerator spawn_minions_coroutine(DamageEventData damage_event_data)
  {
    // Waits out a pause one physics step at a time before reading the hit data.
    while (Main.IsWorldPaused)
    {
      yield return new WaitForFixedUpdate();
    }

    if (damage_event_data.Direction == null ||
        damage_event_data.ContactPoint == null)
    {
      yield break;
    }

    IntVector2 spawn_point_search_start;

    // The search is run with the negated hit direction.
    if (!find_minion_search_spawn_point(-damage_event_data.Direction.Value, out spawn_point_search_start))
    {
      yield break;
    }

    for (int index = 0; index < m_minion_spawn_num; ++index)
    {
      Cell start_search_cell = LevelCells.get_cell(spawn_point_search_start);

      if (start_search_cell == null)
      {
        break;
      }

      // Free cells are gathered again for each minion around the same start cell.
      m_available_cells.Clear();
      LevelCells.operate_on_cells(start_search_cell, m_radius_spawn_search, add_available_cell);

      if (m_available_cells.Count == 0)
      {
        // continue skips the delay, so a failed placement goes straight to the next minion.
        continue;
      }

      // Random.Range with int arguments excludes the upper bound, so the index is always inside
      // the list.
      int random_available_cell_index = Random.Range(0, m_available_cells.Count);

      Cell available_cell = m_available_cells[random_available_cell_index];

      if (available_cell == null)
      {
        continue;
      }

      if (m_minion_spawnable_data == null)
      {
        continue;
      }

      m_latest_contact_point = damage_event_data.ContactPoint.Value;

      // The cell is written into the shared minion entry just before each spawn.
      m_minion_spawnable_data.SpawnColumn = available_cell.Column;
      m_minion_spawnable_data.SpawnRow = available_cell.Row;
      m_minion_spawner.spawn_minion(m_minion_spawnable_data, m_latest_contact_point);
      yield return new WaitForSeconds(m_minion_spawn_delay);
    }
  }

  private void on_projectile_target_reached_listener(ProjectileBase projectile)
  {
    if (projectile == null)
    {
      return;
    }

    if (projectile.Target == null)
    {
      return;
    }

    // Only projectiles targeting this boss's VisualTransform are handled; such a projectile is
    // then told it hit this boss.
    if (projectile.Target != VisualTransform)
    {
      return;
    }

    projectile.on_hit_world_object(this);
  }

  protected virtual void FixedUpdate()
  {
    if (Main.IsWorldPaused)
    {
      return;
    }

    // In FixedUpdate, Time.deltaTime returns the fixed physics step.
    update_absorb_minions(Time.deltaTime);
    m_minion_spawner.update_traveling_list(Time.deltaTime);
  }

  public enum AIStateTypeMapping
  {
    Invalid = -1,
    Idle = 0,
    UsePreviousState = 1,
    Moving = 2,
    LaunchProjectile = 3,
    RecoverLaunchProjectile = 7,
    Hit = 5,
    Taunt = 6,
    Intro = 100,
    AbsorbProc = 103,
    Split = 104
  };
}
