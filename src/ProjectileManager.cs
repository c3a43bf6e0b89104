/*
 * Creates pooled projectiles by type, tracks every live one, and sends them back to the pool on
 * explicit destroy, on murder or out-of-bounds events, and when the level quits. spawn_projectiles
 * turns launcher data into a target or a direction, then fans NumProjectiles copies around that
 * direction, each made by spawn_projectile. spawn_projectile readies an instance, calls on_spawned
 * with the payload and raises the spawn event. Positions that homing or aimed shots need are given
 * a Transform by placing recycled target objects, held in active and unused lists. return_to_pool
 * frees a projectile's target only when no other live projectile still points at it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class ProjectileManager: MonoBehaviourSingleton<ProjectileManager>
{
  /// <summary>
  /// Raised once for each projectile that spawn_projectile readies, after its on_spawned has run.
  /// </summary>
  public static event Action<ProjectileBase> on_projectile_spawned_event;

  [Serializable]
  private class ProjectileResourceID
  {
    public ProjectileType ProjectileType
    {
      get { return m_projectile_type; }
    }

    public ResourceID ResourceID
    {
      get { return m_resource_id; }
    }

    [SerializeField]
    private ResourceID m_resource_id;

    [SerializeField]
    private ProjectileType m_projectile_type = ProjectileType.Invalid;
  }

  [SerializeField]
  private Transform m_temp_object_container;

  [SerializeField]
  private List<ProjectileResourceID> m_resource_ids;

  [SerializeField]
  private ResourceID m_target_prefab_id;

  [SerializeField]
  private float m_random_target_x_min;

  [SerializeField]
  private float m_random_target_x_max;

  /// <summary>
  /// Every projectile made by ready_projectile and not yet returned; get_closest_object, destroy
  /// and return_to_pool all depend on it.
  /// </summary>
  private List<ProjectileBase> m_spawned_projectiles = new List<ProjectileBase>(100);

  #region Targets
  /// <summary>
  /// Target objects handed out and not yet returned; return_projectile_target moves them to the
  /// unused list, deactivated and reset.
  /// </summary>
  private List<GameObject> m_active_targets = new List<GameObject>(10);
  private List<GameObject> m_unused_targets = new List<GameObject>(10);

  #endregion

  /// <summary>
  /// With the default y_min no filtering happens; otherwise only projectiles strictly above y_min
  /// are considered, e.g. y_min 0 skips one at y 0.
  /// </summary>
  public ProjectileBase get_closest_object(Vector3 origin, float y_min = float.MinValue)
  {
    List<ProjectileBase> objects_in_play =  (y_min > float.MinValue ? 
      m_spawned_projectiles.FindAll(
        delegate(ProjectileBase x) { return x.Position.y > y_min; })
      : m_spawned_projectiles );
    return GameHelperBoA.calculate_closest(origin, objects_in_play);
  }

  /// <summary>
  /// Reuses an unused target object before creating one from m_target_prefab_id, and returns null
  /// only when creation fails.
  /// </summary>
  public Transform get_projectile_target_object(Vector3 target_position)
  {
    if (m_unused_targets.Count > 0)
    {
      GameObject target_object = GameHelper.pop(m_unused_targets);
      m_active_targets.Add(target_object);

      // Reactivated here because return_projectile_target deactivates targets it takes back.
      target_object.gameObject.SetActive(true);
      target_object.transform.position = target_position;

      return target_object.transform;
    }

    GameObject new_target_object = ResourceManager.Instance.create(m_target_prefab_id, m_temp_object_container);

    {
      if (new_target_object == null)
      {
        Debug.LogError("ProjectileManager is unable to create a new target.");
        return null;
      }

      new_target_object.transform.position = target_position;
      m_active_targets.Add(new_target_object);

      return new_target_object.transform;
    }
  }

  /* Public Spawn Method */

  public List<ProjectileBase> spawn_projectiles(ProjectileLauncherData launcher_data, Vector3 origin_position, SpawnSource source = SpawnSource.Normal)
  {
    //check to see if ProjectileLauncherData is set
    if (launcher_data == null)
    {
      return null;
    }

    // A Target or Direction is resolved per direction mode before any projectile is made; whatever
    // the mode leaves untouched stays as the payload constructor set it.
    ProjectileSpawnPayload spawn_payload = new ProjectileSpawnPayload(launcher_data, origin_position, source);
    Transform target = null;
    switch(launcher_data.ProjectileDirection)
    {
      // A homing launch with no target spawns nothing and returns null, not an empty list.
      case ProjectileDirection.Homing:

        target = get_projectile_target(origin_position, launcher_data);
        if (target == null)
        {
          return null;
        }

        spawn_payload.Target = target;
        break;

      case ProjectileDirection.Direct:

        if (launcher_data.ProjectileTargetType == ProjectileTargetType.Random)
        {
          //no randomization for this kind of projectile: just use Direction
          break;
        }

        // For Player or WorldObjectType the returned transform is not a target object, so
        // return_projectile_target finds it absent from the active list and leaves it alone.
        target = get_projectile_target(origin_position, launcher_data);
        if (target != null)
        {
          // Only the direction is kept, so a target object that a Cell or PlayerPositionAtLaunch
          // lookup moved into the active list goes back to the unused list.
          spawn_payload.Direction = target.position - origin_position;
          return_projectile_target(target);
        }

        break;

      // A Cell target type keeps the payload's direction; any other aims at a random point on the
      // paddle's height, with the cast dropping z.
      case ProjectileDirection.Random:

        if (launcher_data.ProjectileTargetType == ProjectileTargetType.Cell)
        {
        }
        else
        {
          Vector3 random_target = get_random_position_along_paddle();
          spawn_payload.Direction = (Vector2)(random_target - origin_position);
        }
        break;
    }

    //maintain the "base" direction in case that multi-projectile angle needs to be tweaked
    Vector2 base_direction = spawn_payload.Direction;

    List<ProjectileBase> spawned_projectiles = new List<ProjectileBase>();
    // With integer division the spread is symmetric: for 3 projectiles at 10 degrees, i = 0,1,2
    // gives -10, 0, 10; for 4, the even-count half-step turns -20,-10,0,10 into -15,-5,5,15.
    for (int i = 0; i < launcher_data.NumProjectiles; ++i)
    {
      // Projectiles with a target all share it and get no angular spread.
      if (spawn_payload.Target != null)
      {
        //continue...the target is currently set
      }
      else
      {
        float direction_deviation = ((i - launcher_data.NumProjectiles / 2)) * launcher_data.MultiProjectileAngle;
        if(launcher_data.NumProjectiles % 2 == 0)
        {
          direction_deviation += (launcher_data.MultiProjectileAngle / 2.0f);
        }

        // Each rotation starts from base_direction, so angles do not add up across iterations.
        spawn_payload.Direction = Quaternion.Euler(0.0f, 0.0f, direction_deviation) * base_direction;
      }

      // A failed spawn adds a null entry, so the list length always equals NumProjectiles.
      spawned_projectiles.Add(
        spawn_projectile(launcher_data.ProjectileType, spawn_payload)
      );
    }

    return spawned_projectiles;
  }

  /// <summary>
  /// Returns null when ready_projectile fails, in which case no event is raised.
  /// </summary>
  public ProjectileBase spawn_projectile(ProjectileType projectile_type, ProjectileSpawnPayload payload)
  {
    ProjectileBase projectile = ready_projectile(projectile_type);

    if (projectile == null)
    {
      return null;
    }

    projectile.gameObject.SetActive(true);
    projectile.on_spawned(payload);

    if (on_projectile_spawned_event != null)
    {
      on_projectile_spawned_event(projectile);
    }

    return projectile;
  }

  /// <summary>
  /// Projectiles not in the live list are ignored, so destroying the same one twice returns it to
  /// the pool only once.
  /// </summary>
  public void destroy(ProjectileBase projectile)
  {
    if (projectile == null)
    {
      return;
    }

    if (m_spawned_projectiles.Contains(projectile) == false)
    {
      return;
    }

    return_to_pool(projectile);
  }

  /// <summary>
  /// Null is returned with no current level, with no configured entry for the type, or when the
  /// resource cannot be created.
  /// </summary>
  private ProjectileBase ready_projectile(ProjectileType projectile_type)
  {
    if(LevelManager.Instance.CurrentLevel == null)
    {
      return null;
    }

    ProjectileResourceID projectile_resource_id = m_resource_ids.Find(
      delegate(ProjectileResourceID x) { return x.ProjectileType == projectile_type; });

    if (projectile_resource_id == null)
    {
      return null;
    }

    ProjectileBase projectile = ResourceManager.Instance.create<ProjectileBase>(projectile_resource_id.ResourceID, m_temp_object_container);
    if (projectile == null)
    {
      return null;
    }

    // Tracked before the defaults are applied, so the projectile is counted as live as soon as it
    // exists.
    m_spawned_projectiles.Add(projectile);

    //defaults
    projectile.transform.eulerAngles = Vector3.zero;
    projectile.transform.localScale = Vector3.one;
    projectile.ResourceID = projectile_resource_id.ResourceID.ID;

    return projectile;
  }

  /// <summary>
  /// Player returns the paddle's own transform, so the projectile follows it as it moves;
  /// PlayerPositionAtLaunch copies its position into a target object instead. Cell places a target
  /// object on one random cell from TargetCells. WorldObjectType picks the nearest object of each
  /// listed type and then the nearest overall. Other types, or an empty type list, give null.
  /// </summary>
  private Transform get_projectile_target(Vector3 position, ProjectileLauncherData launcher_data)
  {
    if (launcher_data.ProjectileTargetType == ProjectileTargetType.Player)
    {
      return MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter;
    }
    else if (launcher_data.ProjectileTargetType == ProjectileTargetType.Random)
    {
      //get a random position
      Vector3 random_position = get_random_position_along_paddle();
      return get_projectile_target_object(random_position);
    }
    else if (launcher_data.ProjectileTargetType == ProjectileTargetType.PlayerPositionAtLaunch)
    {
      //get the current transform's position (NOT the single reference of it)
      Vector3 player_target_position = MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter.position;
      return get_projectile_target_object(player_target_position);
    }
    else if (launcher_data.ProjectileTargetType == ProjectileTargetType.Cell)
    {
      //logic to pick 1 of the N
      IntVector2 random_cell = GameHelper.get_random_entry(launcher_data.TargetCells);
      Cell cell = LevelCells.get_cell(random_cell);

      return get_projectile_target_object(cell.Position);
    }
    else if(launcher_data.ProjectileTargetType == ProjectileTargetType.WorldObjectType &&
            launcher_data.TargetWorldObjectTypes.Count > 0)
    {
      List<WorldObjectBase> target_results = new List<WorldObjectBase>(launcher_data.TargetWorldObjectTypes.Count);

      //go through each WorldObjectType
      foreach(WorldObjectType wo_type in launcher_data.TargetWorldObjectTypes)
      {
        if(wo_type == WorldObjectType.Invalid)
        {
          continue;
        }

        WorldObjectBase target = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_closest_object(position, wo_type);
        if (target == null)
        {
          continue;
        }

        target_results.Add(target);
      }

      if(target_results.Count == 0)
      {
        return null;
      }

      //check for the closest target
      WorldObjectBase closest_target = null;
      float cached_distance = float.MaxValue;

      foreach(WorldObjectBase target in target_results)
      {
        // Squared distance ranks the same as distance without a square root; since only strictly
        // greater values are skipped, on a tie the later entry wins.
        float distance = (target.VisualTransform.position - position).sqrMagnitude;
        if(distance > cached_distance)
        {
          continue;
        }

        closest_target = target;
        cached_distance = distance;
      }

      return (closest_target != null ? closest_target.VisualTransform : null);
    }
    return null;
  }

  private Vector3 get_random_position_along_paddle()
  {
    // x is drawn between the configured bounds, y is the paddle launch centre's height and z is 0.
    float random_x = UnityEngine.Random.Range(m_random_target_x_min, m_random_target_x_max);
    return new Vector3(random_x, MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter.position.y, 0.0f);
  }

  private void pool_all_projectiles()
  {
    // Destroyed entries are removed first because return_to_pool returns early on null without
    // removing it, which would leave this loop stuck on index 0.
    m_spawned_projectiles.RemoveAll(delegate (ProjectileBase x) { return x == null; });
    while (m_spawned_projectiles.Count > 0)
    {
      return_to_pool(m_spawned_projectiles[0]);
    }
  }

  /// <summary>
  /// The shared-target check runs while the projectile is still in the list, hence the x !=
  /// projectile test; then the projectile is reset, deactivated, untracked and handed back to
  /// ResourceManager.
  /// </summary>
  private void return_to_pool(ProjectileBase projectile)
  {
    if(projectile == null)
    {
      return;
    }

    //clear the projectile's target if it is not used by other projectiles
    if (!m_spawned_projectiles.Exists(delegate(ProjectileBase x) { return x != projectile && x.Target == projectile.Target; }))
    {
      return_projectile_target(projectile.Target);
    }

    //clear the projectile & deactivate it afterwards
    projectile.reset();
    projectile.gameObject.SetActive(false);

    //release the object into the pool afterwards        
    m_spawned_projectiles.Remove(projectile);
    ResourceManager.Instance.return_to_pool(projectile);
  }

  /// <summary>
  /// Only transforms in the active target list are recycled; paddle or world-object transforms pass
  /// through untouched. Each is reset to origin, identity rotation and unit scale, then moved to
  /// the unused list.
  /// </summary>
  private void return_projectile_target(Transform target)
  {
    if (target == null)
    {
      return;
    }

    //check to see if the projectile target is a target
    for (int i = m_active_targets.Count - 1; i >= 0; --i)
    {
      if (m_active_targets[i].transform != target)
      {
        continue;
      }

      target.position = Vector3.zero;
      target.rotation = Quaternion.identity;
      target.localScale = Vector3.one;
      target.gameObject.SetActive(false);

      m_unused_targets.Add(m_active_targets[i]);
      m_active_targets.RemoveAt(i);
      break;
    }
  }

  /* Listeners */

  private void on_projectile_murder_listener(ProjectileBase projectile)
  {
    return_to_pool(projectile);
  }

  private void on_projectile_out_of_bounds_listener(ProjectileBase projectile)
  {
    return_to_pool(projectile);
  }

  private void on_level_quit_listener(LevelQuitSource source)
  {
    // Every live projectile is pooled whatever the quit source.
    pool_all_projectiles();
  }

  private void Awake()
  {
    // Registers this instance as the singleton, then subscribes to the level-quit, murder and
    // out-of-bounds events that drive pooling.
    MonoBehaviourSingleton<ProjectileManager>.Instance = this;

    LevelManager.on_level_quit_event += on_level_quit_listener;
    ProjectileBase.on_projectile_murder_event += on_projectile_murder_listener;
    ProjectileBase.on_projectile_out_of_bounds_event += on_projectile_out_of_bounds_listener;
  }
}
