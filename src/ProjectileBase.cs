/*
 * Shared behavior of pooled projectiles, plus the serialized description of what a hit does.
 * Contacts from the projectile's own colliders and from child sub-parts are queued, then resolved
 * at the start of Update. There, the paddle, world objects and other projectiles receive the
 * effect, and an impact can set a death flag that Update turns into a murder event on that same
 * pass. FixedUpdate moves the projectile, either straight or through one of two homing modes
 * toward Target, and raises a proximity event once per flight. Update also raises an out-of-bounds
 * event against level limits cached in Awake, and subclasses hook in through the virtual on_
 * methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Only a Damage source has an effect in the code here; its value is truncated to an int to give
/// the damage amount, and Duration is overwritten with the payload's status duration on each spawn.
/// </summary>
[System.Serializable]
public class ProjectileEffectTypeDescription
{
    [SerializeField]
    private float m_effect_value;

    [SerializeField]
    private StatusEffectSource m_effect_source = StatusEffectSource.Invalid;

    public float Duration    { get; set; }

    public StatusEffectSource StatusEffectSource { get { return m_effect_source; } }

    public float              EffectValue        { get { return m_effect_value; } }
}

public class ProjectileBase : MovingObjectBase, IPoolResource
{
    [SerializeField]
    private ProjectileEffectTypeDescription m_effect_description = null;

    [SerializeField]
    private TrailRenderer m_trail_renderer = null;

    [SerializeField]
    private bool m_should_ball_reflect = false;

    [SerializeField]
    private SoundType m_sound_spawn = SoundType.Invalid;

    [SerializeField]
    private SoundType m_sound_impact = SoundType.Invalid;

    [SerializeField]
    private VisualEffectMurderType m_effect_type_murder = VisualEffectMurderType.Invalid;

    [SerializeField]
    private bool m_destroy_on_no_balls_in_play = false;

    [SerializeField]
    private bool m_destroy_on_impact = true;

    [SerializeField]
    private bool m_destroy_on_apply_damage = true;

    [SerializeField]
    private float m_homing_approximately_interval;

    [SerializeField]
    private float m_vertical_distance_stop_homing;               

    [SerializeField]
    private bool m_rotate_toward_target;

    /// <summary>
    /// After taking damage, later apply_damage calls are dropped until this many seconds of
    /// unpaused-or-not Update time have passed.
    /// </summary>
    [SerializeField]
    private float m_invincibility_duration;

    protected CircleCollider2D m_collider_circle;

    // Global level boundaries for destroying out-of-bounds projectiles
    private float m_radius;
    /// <summary>
    /// All four limits are inset by the offset passed in, which is the collider radius by default;
    /// the bottom limit comes from the fail zone rather than an edge.
    /// </summary>
    private float m_max_x;
    private float m_min_x;
    private float m_max_y;
    private float m_min_y;

    /// <summary>
    /// Compared against the squared length of the cell-unit vector to the target, so it is in
    /// squared cells: a value of 2 triggers within about 1.41 cells.
    /// </summary>
    private float m_proximity_distance_in_cells;
    private bool m_proximity_distance_reached;
    private float m_current_homing_interval;
    /// <summary>
    /// Once set, pin-point homing makes no further moves, since with a Target all movement comes
    /// from homing_target_update.
    /// </summary>
    private bool m_homing_tartget_reached;
    /// <summary>
    /// Set by damage, impact or target reach and acted on by Update, which murders the projectile
    /// and skips the rest of that frame.
    /// </summary>
    private bool m_should_die;
    private float m_invincibility_time;
    private float m_trail_time;

    /// <summary>
    /// Filled by physics callbacks and emptied by handle_pending_collision each Update, so all
    /// contacts of a frame resolve together.
    /// </summary>
    protected List<GameObject> m_collision_game_objects_pending = new List<GameObject>(5);
    
    public  static event Action<ProjectileBase> on_projectile_murder_event;

    public static event Action<ProjectileBase> on_projectile_out_of_bounds_event;

    public static event Action<ProjectileBase> on_projectile_proximity_event;
    
    public static event Action<ProjectileBase> on_projectile_target_reached_event;

    public static event Action<DamageEventData> on_projectile_apply_damage_event;

    public ProjectileHomingType HomingType { get; protected set; }

    public SpawnSource          SpawnSource { get; private set; }

    public ProjectileType       ProjectileType { get; private set; }

    public Transform            Target { get; set; }

    public int                  ResourceID { get; set; }

    public VisualEffectMurderType VisualEffectMurderType { get { return m_effect_type_murder; } }

    /// <summary>
    /// Falls back to Position when no circle collider was found.
    /// </summary>
    public Vector3              Center { get { return m_collider_circle != null ? m_collider_circle.bounds.center : Position; } }
 
    public float Radius { get { return m_radius; } }

    public Vector2              ScreenPosition { get { return GameHelperBoA.screen_position(m_transform, Vector3.zero); } }

    public float                ProximityDistanceInCells { get { return m_proximity_distance_in_cells; } set { m_proximity_distance_in_cells = value; } }

    public bool DestroyOnImpact { get { return m_destroy_on_impact; } }

    public bool ShouldBallReflect { get { return m_should_ball_reflect; } }

    public bool DestroyOnApplyDamage { get { return m_destroy_on_apply_damage; } }

    public ProjectileEffectTypeDescription EffectDescription { get { return m_effect_description; } }

    public float                           VerticalDistanceStopHoming { get { return m_vertical_distance_stop_homing; } }

    protected CircleCollider2D             Collider { get { return m_collider_circle; } private set { m_collider_circle = value; } }

    /// <summary>
    /// Clears per-flight state so a pooled instance can be reused; on_spawned then fills in the new
    /// flight's values.
    /// </summary>
    public virtual void reset()
    {
        m_proximity_distance_in_cells = 0.0f;
        m_proximity_distance_reached  = false;
        m_current_homing_interval     = 0.0f;
        m_homing_tartget_reached      = false;
        m_should_die                  = false;
        m_invincibility_time          = 0.0f;
        HomingType                    = ProjectileHomingType.Invalid;
        SpawnSource                   = SpawnSource.Normal;
        Target                        = null;
        m_base_velocity               = Vector3.zero;
        m_collision_game_objects_pending.Clear();
    }

    public virtual void on_spawned(ProjectileSpawnPayload payload)
    {
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_spawn);

        ProjectileType                  = payload.ProjectileType;
        SpawnSource                     = payload.Source;
        Position                        = payload.Origin;
        // With rotation toward the target, the sprite's down axis is turned to face the launch
        // direction; otherwise the payload rotation is used as given.
        m_transform.rotation = m_rotate_toward_target ? Quaternion.FromToRotation(Vector3.down, payload.Direction.normalized) : payload.Rotation;
        Target                          = payload.Target;
        HomingType                      = payload.HomingType;
        // Direction is normalized so Speed alone sets the magnitude, e.g. direction (0, -2) with
        // speed 3 gives velocity (0, -3).
        m_base_velocity                 = payload.Direction.normalized * payload.Speed;
        m_proximity_distance_reached    = false;
        m_current_homing_interval       = 0.0f;
        m_homing_tartget_reached        = false;

        if (m_trail_renderer != null)
        {
            // Restores the prefab trail length that murder set to zero.
            m_trail_renderer.time = m_trail_time;
        }

        if(m_effect_description != null)
        {
            m_effect_description.Duration = payload.StatusEffectDuration;
        }
    }

    public void on_hit_world_object(WorldObjectBase world_object)
    {
        if (world_object == null)
        {
            return;
        }

        // Only Damage effects hurt world objects. The normal points from the object's center
        // toward the projectile's center.
        if(m_effect_description.StatusEffectSource != StatusEffectSource.Damage)
        {
            return;
        }

        DamageEventData damage = new DamageEventData
        {
            Culprit    = this,
            DamageType = DamageType.Projectile,
            Amount     = (int)m_effect_description.EffectValue,
            Normal     = ((Vector2)(Center - world_object.Center)).normalized,
        };

        world_object.apply_damage(damage);
    }

    public virtual void apply_damage(DamageEventData damage_event_data)
    {
        // Hits during invincibility are dropped entirely, including the event and the death flag.
        if(m_invincibility_time > 0.0f)
        {
            return;
        }

        m_invincibility_time = m_invincibility_duration;
        // The victim is filled in here so the event payload names this projectile.
        damage_event_data.Victim = this;

        if(DestroyOnApplyDamage)
        {
            m_should_die = true;
        }

        if(on_projectile_apply_damage_event != null)
        {
            on_projectile_apply_damage_event(damage_event_data);
        }
        
    }

    public void apply_projectile_effect(ProjectileEffectTypeDescription projectile_effect)
    {
        if(projectile_effect.StatusEffectSource != StatusEffectSource.Damage)
        {
            return;
        }

        DamageEventData damage = new DamageEventData
        {
            Culprit    = this,
            DamageType = DamageType.Projectile,
            Amount     = (int)projectile_effect.EffectValue
        };

        apply_damage(damage);
    }

    protected virtual void on_target_reached()
    {

    }

    protected virtual void on_murder()
    {

    }

    protected virtual void on_proximity_distance_reached()
    {

    }

    protected virtual bool on_handle_vertical_distance_homing_approximately(float vertical_distance_to_target)
    {
        return false;
    }

    protected void handle_pending_collision()
    {
        if (m_collision_game_objects_pending.Count == 0)
        {
            return;
        }

        // The impact sound plays once per batch, even if every queued object turns out to be
        // inactive.
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_impact);
        bool should_murder = false;

        foreach (GameObject game_object in m_collision_game_objects_pending)
        {
            if (game_object.activeInHierarchy == false)
            {
                continue;
            }
            else if (game_object.layer == LayerDefinitions.Paddle && game_object.GetComponent<Collider2D>().isTrigger == false)
            {
                MonoBehaviourSingleton<Paddle>.Instance.apply_projectile_effect(m_effect_description);
                should_murder = true;
            }
            else if (game_object.layer == LayerDefinitions.WorldObject)
            {
                // Searched from the hit object upward, so a collider on a child still finds its
                // owner; a null result is ignored by on_hit_world_object.
                WorldObjectBase world_object_base = game_object.GetComponentInParent<WorldObjectBase>();

                on_hit_world_object(world_object_base);
                should_murder = true;
            }
            else if (game_object.layer == LayerDefinitions.Projectile)
            {
                ProjectileBase projectile_base = game_object.GetComponentInParent<ProjectileBase>();

                projectile_base.apply_projectile_effect(m_effect_description);
                should_murder = true;
            }
        }

        // Hits set the death flag only when DestroyOnImpact is set; otherwise the projectile
        // applies its effect and keeps flying.
        if (should_murder && DestroyOnImpact)
        {
            m_should_die = true;
        }
        
        m_collision_game_objects_pending.Clear();
    }

    protected virtual void compute_out_of_bound_limits(float offset)
    {
        // With the right edge at x = 5 and a radius of 0.2, max_x is 4.8, so the event fires once
        // the circle touches the edge. Subclasses pass smaller or negative offsets to enlarge the
        // area.
        m_max_x = LevelManager.Instance.EdgeRight.transform.position.x - offset;
        m_min_x = LevelManager.Instance.EdgeLeft.transform.position.x + offset;
        m_max_y = LevelManager.Instance.EdgeTop.transform.position.y - offset;
        m_min_y = LevelManager.Instance.FailZone.transform.position.y + offset;
    }

    private void handle_target_reached()
    {
        on_target_reached();

        if (on_projectile_target_reached_event != null)
        {
            on_projectile_target_reached_event(this);
        }

        if(DestroyOnImpact)
        {
            m_should_die = true;
        }
    }

    private void murder()
    {
        on_murder();

        m_base_velocity = Vector2.zero;

        // The trail time is zeroed so no trail lingers; on_spawned restores it.
        if (m_trail_renderer != null)
        {
            m_trail_renderer.time = 0.0f;
        }

        if (on_projectile_murder_event != null)
        {
            on_projectile_murder_event(this);
        }
    }

    private void homing_target_update(Vector3 to_target_vector_in_cell_units, float delta_time)
    {
        switch (HomingType)
        {
            case ProjectileHomingType.PinPoint:
                {
                    if(m_homing_tartget_reached)
                    {
                        return;
                    }

                    // Pin-point homing steps straight at the target at three quarters of the
                    // current speed, the same factor used by every movement branch. It fires
                    // target reached only once the positions coincide.
                    float move_distance = Velocity.magnitude * delta_time;

                    m_transform.position = Vector3.MoveTowards(m_transform.position, Target.position, move_distance * 0.75f);
          
                    Vector3 to_target = Target.position - m_transform.position;

                    if (to_target.sqrMagnitude <= float.Epsilon)
                    {
                        m_homing_tartget_reached = true;
                        handle_target_reached();
                    }

                    break;
                }
            case ProjectileHomingType.Approximately:
                {
                    // A non-negative y means the target is level with or above the projectile, so
                    // it keeps its current heading without steering.
                    if (to_target_vector_in_cell_units.y >= 0.0f)
                    {
                        m_transform.position += (Vector3)Velocity * 0.75f * delta_time;
                    }
                    else
                    {
                        float vertical_distance_to_target = Mathf.Abs(to_target_vector_in_cell_units.y);

                        // A subclass can take over here; returning true skips both the steering
                        // and this step's movement.
                        if(on_handle_vertical_distance_homing_approximately(vertical_distance_to_target))
                        {
                            break;
                        }

                        // Steering happens only while the target is more than the stop distance
                        // below; closer than that, the heading stays frozen. The interval starts
                        // at zero, so the first re-aim comes on the first step, and with a 0.5 s
                        // interval the heading is re-aimed every 0.5 s while the speed is kept.
                        if (vertical_distance_to_target > m_vertical_distance_stop_homing)
                        {
                            m_current_homing_interval -= delta_time;

                            if (m_current_homing_interval <= 0.0f)
                            {
                                m_current_homing_interval = m_homing_approximately_interval;
                                m_base_velocity = to_target_vector_in_cell_units.normalized * m_base_velocity.magnitude;
                            }
                        }

                        m_transform.position += (Vector3)Velocity * 0.75f * delta_time;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Any objective completion murders an active projectile at once, without going through the
    /// death flag.
    /// </summary>
    private void on_all_objectives_complete_listener(ObjectiveBase objective)
    {
        if (gameObject.activeSelf == true)
        {
             murder();
        }
    }

    private void on_ball_state_changed_listener(BallState state)
    {
        // Only projectiles configured for it die when the ball goes back to pending launch or
        // initialized.
        if (m_destroy_on_no_balls_in_play == true && gameObject.activeSelf == true)
        {
            if (state == BallState.PendingLaunch || state == BallState.Initialized)
            {
                murder();
            }
        }
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        m_collision_game_objects_pending.Add(collision.gameObject);
    }

    protected virtual void OnTriggerEnter2D(Collider2D other_collider)
    {
        // Triggers on world objects are ignored, so only their solid colliders count as hits;
        // triggers on other layers are still queued.
        if(other_collider.isTrigger && other_collider.gameObject.layer == LayerDefinitions.WorldObject)
        {
            return;
        }

        m_collision_game_objects_pending.Add(other_collider.gameObject);
    }

    /// <summary>
    /// Sub-part callbacks go into the same queue as the projectile's own collider events.
    /// </summary>
    protected virtual void on_collision_enter_listener(Collision2D other_collider)
    {
        OnCollisionEnter2D(other_collider);
    }

    protected virtual void on_trigger_enter_listener(Collider2D other_collider)
    {
       OnTriggerEnter2D(other_collider);
    }

    protected override void Update()
    {
        // Pending hits are resolved before the death check, so a hit this frame kills the
        // projectile in the same frame; on death the invincibility, rotation and bounds steps are
        // skipped.
        base.Update();

        handle_pending_collision();

        if (m_should_die == true)
        {
            murder();
            return;
        }

        if (m_invincibility_time > 0.0f)
        {
            m_invincibility_time -= Time.deltaTime;
        }

        // rotate the projectile head toward the target
        if (m_rotate_toward_target && Target != null)
        {
          Vector3 diff = Target.position - m_transform.position;
          m_transform.rotation = Quaternion.FromToRotation(Vector3.down, diff.normalized);
        }

        // The event fires on every frame the projectile stays outside; nothing here stops it from
        // repeating.
        if (m_transform.position.x < m_min_x ||
            m_transform.position.x > m_max_x ||
            m_transform.position.y < m_min_y ||
            m_transform.position.y > m_max_y)
        {
            if (on_projectile_out_of_bounds_event != null)
            {
                on_projectile_out_of_bounds_event(this);
            }
        }
    }

    protected virtual void FixedUpdate()
    {
        if (Main.IsWorldPaused)
        {
            return;
        }

        // With no target the projectile flies straight; with a target, all movement comes from
        // homing_target_update.
        if (Target != null)
        {
            // Convert the vector to the target to "cell units" in world space. This ensures the
            // same speed and accuracy (precision of homing) on all display resolutions.
            Vector3 to_target_vector_in_cell_units = (Target.position - m_transform.position) * 1.3333334f;

            // For example, a target 3 world units straight below gives (0, -4, 0) in cell units,
            // and both the stop distance and the proximity check are measured in those units.
            homing_target_update(to_target_vector_in_cell_units, Time.deltaTime);

            if (m_proximity_distance_reached)
            {
                return;
            }

            // Fires once per flight; on_spawned and reset clear the flag.
            if (to_target_vector_in_cell_units.sqrMagnitude <= ProximityDistanceInCells)
            {
                m_proximity_distance_reached = true;

                on_proximity_distance_reached();
                if (on_projectile_proximity_event != null)
                {
                    on_projectile_proximity_event(this);
                }
            }
        }
        else
        {
            m_transform.position += (Vector3)Velocity * 0.75f * Time.deltaTime;
        }
    }

    private void OnDestroy()
    {
        LevelBase.on_all_objectives_complete_event -= on_all_objectives_complete_listener;
        BallManager.on_ball_state_changed_event    -= on_ball_state_changed_listener;
    }

    protected override void Awake()
    {
        base.Awake();

        // Expects a CircleCollider2D on the object or a child; its radius sets both Radius and the
        // default inset of the bounds.
        m_collider_circle = GetComponentInChildren<CircleCollider2D>();
        m_radius = m_collider_circle.radius;
        compute_out_of_bound_limits(m_radius);
        // The prefab trail length is saved so murder can zero it and on_spawned can restore it.
        m_trail_time = m_trail_renderer != null ? m_trail_renderer.time : 0.0f;
        ProjectileSubPart[] sub_parts = gameObject.GetComponentsInChildren<ProjectileSubPart>();

        foreach (ProjectileSubPart sub_part in sub_parts)
        {
            if (sub_part == null)
            {
                continue;
            }

            // Sub-parts forward their contacts, so child colliders feed the same pending queue.
            sub_part.on_collision_enter += on_collision_enter_listener;
            sub_part.on_trigger_enter += on_trigger_enter_listener;
        }

        // Both subscriptions are removed only in OnDestroy, not on disable, so pooled inactive
        // projectiles stay subscribed, and the listeners check activeSelf before acting.
        LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
        BallManager.on_ball_state_changed_event    += on_ball_state_changed_listener;
    }
}
