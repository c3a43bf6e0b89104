/*
 * Holds the serialized settings a launcher uses to fire projectiles: type, count and spread angle,
 * direction, targeting and homing mode, target types and cells, and three difficulty-scaled values
 * for launch delay, speed and status effect duration. apply_data overwrites every setting from
 * save data, and fetch_dynamic_dificulty_floats hands out the three difficulty values together.
 * ProjectileSpawnPayload reads the type, homing mode, speed and status duration from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileLauncherData : MonoBehaviour
{
    [SerializeField]
    private ProjectileType m_projectile_type = ProjectileType.Invalid;

    [SerializeField]
    private int m_num_projectiles = 1;

    [SerializeField]
    private float m_multi_projectile_angle = 0.0f;

    [SerializeField]
    private ProjectileDirection m_direction = ProjectileDirection.Invalid;

    [SerializeField]
    private ProjectileTargetType m_projectile_target_type = ProjectileTargetType.Invalid;

    [SerializeField]
    private ProjectileHomingType m_homing_type = ProjectileHomingType.Invalid;

    [SerializeField]
    private List<WorldObjectType> m_target_world_object_types;

    [SerializeField]
    private List<IntVector2> m_target_cells;

    [SerializeField]
    private DynamicDifficultyFloat m_launch_delay;

    [SerializeField]
    private DynamicDifficultyFloat m_projectile_speed;

    [SerializeField]
    private DynamicDifficultyFloat m_status_effect_duration;

    public ProjectileType ProjectileType { get { return m_projectile_type; } }

    public int NumProjectiles { get { return m_num_projectiles; } }

    public float MultiProjectileAngle { get { return m_multi_projectile_angle; } }

    public ProjectileDirection ProjectileDirection { get { return m_direction; } }

    public ProjectileTargetType ProjectileTargetType { get { return m_projectile_target_type; } }

    public ProjectileHomingType ProjectileHomingType { get { return m_homing_type; } }

    public List<WorldObjectType> TargetWorldObjectTypes { get { return m_target_world_object_types; } }

    public List<IntVector2> TargetCells { get { return m_target_cells; } }

    public DynamicDifficultyFloat LaunchDelay { get { return m_launch_delay; } }

    public DynamicDifficultyFloat ProjectileSpeed { get { return m_projectile_speed; } }

    public DynamicDifficultyFloat StatusEffectDuration { get { return m_status_effect_duration; } }

    public void apply_data(WorldObjectSaveDataProjectile data)
    {
        m_projectile_type      = data.ProjectileType;
        m_num_projectiles      = data.NumProjectiles;

        // A saved count of zero is read as one projectile; any other value, negative included, is
        // kept as it is.
        if (m_num_projectiles == 0)
        {
            m_num_projectiles = 1;
        }

        m_multi_projectile_angle = data.MultiProjectileAngle;
        m_direction            = data.ProjectileDirection;
        m_projectile_target_type = data.ProjectileTargetType;
        m_homing_type          = data.ProjectileHomingType;
        m_target_world_object_types = data.TargetWorldObjectTypes;
        m_target_cells = data.TargetCells;
        m_launch_delay         = new DynamicDifficultyFloat(data.LaunchDelay);
        m_projectile_speed     = new DynamicDifficultyFloat(data.ProjectileSpeed);
        m_status_effect_duration = new DynamicDifficultyFloat(data.StatusEffectDuration);
    }

    public List<DynamicDifficultyFloat> fetch_dynamic_dificulty_floats()
    {
        // A new list is built on each call from the three current field references, in the order
        // delay, speed, duration; apply_data replaces those objects, so a list fetched earlier
        // keeps the old ones.
        return new List<DynamicDifficultyFloat>() { m_launch_delay, m_projectile_speed, m_status_effect_duration };
    }
}
