/*
 * Represents an enemy on the level whose behaviour is handed to an AIStateMachine, and passes
 * damage, ball reflection and lifecycle events on to that machine. assign_ai_definition creates
 * the machine from an AI definition and the current AI variant. on_spawned then initialises it
 * with this enemy and starts it, unless the enemy is traveling. The travel, murder and disable
 * hooks stop or restart it. Damage refreshes the health widget and may switch the machine into its
 * Hit state, while the end of a Die animation's active phase deals the remaining HP to the enemy
 * itself.
 */
using System.Diagnostics;
using System.Collections.Generic;

public class WorldObjectEnemy : WorldObjectBase
{
    //------------------------------------------------------------
    //--------------------  serialized objects  ------------------
    //------------------------------------------------------------

    [UnityEngine.SerializeField] private WidgetEnemyHealth m_widget_health = null;

    //------------------------------------------------------------
    //--------------------  non-serialized fields ----------------
    //------------------------------------------------------------
    [UnityEngine.SerializeField] private List<IntVector2> m_waypoints = null; //share with the movement state
    /// <summary>
    /// Stays null until assign_ai_definition creates one, so most methods below return early while
    /// it is null.
    /// </summary>
    protected AIStateMachine m_ai_state_machine = null;

    //------------------------------------------------------------
    //--------------------  private fields  ----------------------
    //------------------------------------------------------------
    private AIVariant m_ai_variant = AIVariant.Invalid;

    //------------------------------------------------------------
    //-----------------------  properties  -----------------------
    //------------------------------------------------------------
    public override WorldObjectType WorldObjectType { get { return WorldObjectType.Enemy; } }
    /// <summary>
    /// Returns the stored list itself, not a copy, so changes made through it affect the enemy's
    /// own waypoints.
    /// </summary>
    public List<IntVector2> Waypoints { get { return m_waypoints; } }
    public AIVariant AIVariant
    {
        get { return m_ai_variant; }
        set
        {
            // The variant can only be changed in the editor outside play mode; at runtime
            // assignments are silently ignored and only apply_sub_class_data sets it.
            if(UnityEngine.Application.isEditor && !UnityEngine.Application.isPlaying)
            {
                m_ai_variant = value;
            }
        }
    }

    //------------------------------------------------------------
    //-------------------  public virtual methods  ---------------
    //------------------------------------------------------------

    public override void apply_damage(DamageEventData damage_event_data)
    {
        // Base damage handling runs first, so the widget refresh and the CurrentHP check below
        // read the HP as it stands afterwards.
        base.apply_damage(damage_event_data);
        if(m_widget_health != null) { m_widget_health.refresh(Vitality, CurrentHP); }

        AIStateType next_state_type = get_current_hit_state();
        // No hit reaction for an enemy at 0 HP, one with no machine, or one whose current state
        // does not accept a hit; an enemy in LaunchProjectile, for example, keeps that state.
        if(CurrentHP == 0 || m_ai_state_machine == null || next_state_type == AIStateType.Invalid)
        {
            return;
        }
        m_ai_state_machine.set_ai_state(next_state_type);
    }

    /// <summary>
    /// Hit is chosen only when the machine has a Hit state and is currently Idle, Moving or
    /// MovePrep; any other state, or no machine, gives Invalid, which apply_damage treats as no
    /// change.
    /// </summary>
    public virtual AIStateType get_current_hit_state()
    {
        if(m_ai_state_machine == null) { return AIStateType.Invalid; }

        if(m_ai_state_machine.has_state(AIStateType.Hit) &&
           (m_ai_state_machine.CurrentAIStateType == AIStateType.Idle ||
            m_ai_state_machine.CurrentAIStateType == AIStateType.Moving ||
            m_ai_state_machine.CurrentAIStateType == AIStateType.MovePrep))
        {
            return AIStateType.Hit;
        }
        return AIStateType.Invalid;
    }

    public override float reflect_and_boost(ref UnityEngine.Vector2 direction, Ball ball)
    {
        // Only an enemy with HP left and a machine that has a Hit state can reflect the ball;
        // otherwise 0 is returned.
        if(CurrentHP == 0 || m_ai_state_machine == null || m_ai_state_machine.has_state(AIStateType.Hit) == false) { return 0; }

        List<AIStateHitReflection> states = m_ai_state_machine.get_states<AIStateHitReflection>();
        if(states.Count == 0) { return 0; }

        // When several AIStateHitReflection states exist, only the first one returned is used.
        return states[0].reflect_and_boost(ref direction, ball);
    }

    /// <summary>
    /// Empty hook for subclasses; the base enemy does nothing for cooldown, loop, active-start,
    /// finished or direction events.
    /// </summary>
    public virtual void on_ai_state_cooldown(AIStateBase ai_state) { }

    public virtual void on_ai_state_loop(AIStateBase ai_state) { }

    public virtual void on_animation_active_started(AIStateBase ai_state) { }

    /// <summary>
    /// When a Die state completes its active animation, the enemy deals damage equal to its own
    /// CurrentHP to itself, as FriendlyFire with itself as culprit; other state types are ignored.
    /// </summary>
    public virtual void on_animation_active_complete(AIStateBase ai_state)
    {
        switch(ai_state.AIStateType)
        {
            case AIStateType.Die:
                DamageEventData damage_data = new DamageEventData()
                {
                    Culprit = this,
                    Amount = CurrentHP,
                    DamageType = DamageType.FriendlyFire
                };
                // Goes through apply_damage, so the widget refresh and the HP check there run just
                // as for any other damage.
                apply_damage(damage_data);
                break;

            default:
                break;
        }
    }

    public virtual void on_ai_state_finished(AIStateBase ai_state) { }

    public virtual void on_direction_change(IntVector2 direction) { }

    /// <summary>
    /// Every member has an explicit number, so reordering the names does not change the value each
    /// one maps to.
    /// </summary>
    public enum AIStateTypeMapping
    {
        Invalid = -1,
        Idle = 0,
        UsePreviousState = 1,
        Moving = 2,
        LaunchProjectile = 3,
        Die = 4,
        Hit = 5,
        Taunt = 6,
        RecoverLaunchProjectile = 7,
        MovePrep = 8,
        Transform = 9,
        AltIdle = 10
    }

    /// <summary>
    /// True when the machine holds at least one AIStateMovement with a matching MovementType; false
    /// when there is no machine or no movement state.
    /// </summary>
    public bool has_movement(MovementType movement_type)
    {
        if(m_ai_state_machine == null) { return false; }
        List<AIStateMovement> movement_states = m_ai_state_machine.get_states<AIStateMovement>();
        if(movement_states.Count == 0) { return false; }

        return movement_states.Find
        (
            delegate (AIStateMovement x)
            {
                return x.MovementType == movement_type;
            }
        ) != null;
    }

    /// <summary>
    /// Calls are compiled out unless UNITY_EDITOR is defined, and the method also returns at once
    /// in play mode.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void editor_remove_ai()
    {
        if(UnityEngine.Application.isPlaying) { return; }
        GameHelper.destroy_object(m_ai_state_machine);
    }

    /// <summary>
    /// A null definition, or one whose WorldObjectType, Footprint or Vitality differ from this
    /// enemy's, is ignored and the current machine stays in place.
    /// </summary>
    public void assign_ai_definition(WorldObjectAIDefinition ai_definition)
    {
        if(ai_definition == null) { return; }
        if(ai_definition.WorldObjectType != WorldObjectType ||
           ai_definition.Footprint != Footprint ||
           ai_definition.Vitality != Vitality)
        {
            return;
        }

        // The existing machine is reparented to the recycling bin and returned to the pool before
        // its replacement is created.
        if(m_ai_state_machine != null)
        {
            m_ai_state_machine.gameObject.transform.parent = Main.Instance.RecyclingBin;
            ResourceManager.Instance.return_to_pool(m_ai_state_machine);
        }

        // The resource chosen depends on AIVariant, so the variant must already be set, from save
        // data or in the editor, before this call.
        ResourceID id = ai_definition.get_ai_state_machine_resource_id(this.AIVariant);
        // Created under m_transform; if creation returns null, the enemy is left with no machine.
        m_ai_state_machine = ResourceManager.Instance.create<AIStateMachine>(id, m_transform);
        if(m_ai_state_machine == null) { return; }
    }

    /// <summary>
    /// Requests for a state the machine does not have are dropped here rather than passed on.
    /// </summary>
    public void set_ai_state(AIStateType state_type)
    {
        if(m_ai_state_machine == null) { return; }
        if(!m_ai_state_machine.has_state(state_type)) { return; }
        m_ai_state_machine.set_ai_state(state_type);
    }

    /// <summary>
    /// Launch point priority: VisualTransform when use_visual_position is true, else the animated
    /// mesh's ProjectileLaunchTransform when both exist, else Position.
    /// </summary>
    public virtual void launch_projectile(ProjectileLauncherData launcher_data, bool use_visual_position = false)
    {
        if(launcher_data == null) { return; }

        UnityEngine.Vector3 launch_position = Position;

        if(use_visual_position)
        {
            launch_position = VisualTransform.position;
        }
        else if(m_mesh_animated != null && m_mesh_animated.ProjectileLaunchTransform != null)
        {
            launch_position = m_mesh_animated.ProjectileLaunchTransform.position;
        }

        ProjectileManager.Instance.spawn_projectiles(launcher_data, launch_position);
    }

    //------------------------------------------------------------
    //-------------------  protected virtual methods  ------------
    //------------------------------------------------------------

    protected override void on_spawned()
    {
        base.on_spawned();
        // The health widget starts hidden on every spawn.
        if(m_widget_health != null) { m_widget_health.gameObject.SetActive(false); }
        if(m_ai_state_machine == null) { return; }
        // init must run before start; a traveling enemy is started later by on_stop_traveling
        // instead.
        m_ai_state_machine.init(this);
        if(!IsTraveling)
        {
            m_ai_state_machine.start();
        }
    }

    /// <summary>
    /// Wraps the spawnable data in WorldObjectSaveData so both overloads share one path.
    /// </summary>
    protected override bool apply_sub_class_data(WorldObjectSaveDataSpawnable spawnable_data) { return apply_sub_class_data(new WorldObjectSaveData(spawnable_data)); }

    protected override bool apply_sub_class_data(WorldObjectSaveData data)
    {
        WorldObjectSaveDataEnemy enemy_data = data.EnemyData;
        // The list reference from the save data is stored as is, not copied.
        m_waypoints = enemy_data.Waypoints;
        // Writes the field directly, bypassing the property's editor-only guard.
        m_ai_variant = enemy_data.AIVariant;
        return true;
    }

    protected override void on_stop_traveling()
    {
        base.on_stop_traveling();
        // The machine runs only while the enemy is not traveling: it is stopped when travel starts
        // and restarted when it ends.
        if(m_ai_state_machine != null) { m_ai_state_machine.start(); }
    }

    protected override void on_start_traveling()
    {
        base.on_start_traveling();
        if(m_ai_state_machine != null) { m_ai_state_machine.stop(); }
    }

    //refreshes DynamicDifficultyFloats list
    protected override void fetch_dynamic_dificulty_floats()
    {
        base.fetch_dynamic_dificulty_floats();
        // The machine's floats are appended after those the base collects.
        if(m_ai_state_machine != null) { DynamicDifficultyFloats.AddRange(m_ai_state_machine.fetch_dynamic_dificulty_floats()); }
    }

    protected override void on_murder(DamageEventData damage_event_data)
    {
        base.on_murder(damage_event_data);
        // A murdered enemy's AI stops so no further states run.
        if(m_ai_state_machine != null) { m_ai_state_machine.stop(); }
    }

    protected virtual void reset_data()
    {
        // Turns the collider back on and stops the machine when the object is disabled.
        Collider.enabled = true;
        if(m_ai_state_machine != null) { m_ai_state_machine.stop(); }
    }

    //------------------------------------------------------------
    //-------------------  private methods  ----------------------
    //------------------------------------------------------------
#pragma warning disable 0414, 0162, 0219, 0168

    // Intent: Verify the mob has what it needs to have
    [Conditional("DEBUG")]
    private void debug_verify_waypoints()
    {
        // Only enemies with a Patrol movement have their waypoints checked against the level
        // bounds.
        if(!has_movement(MovementType.Patrol)) { return; }
        foreach(IntVector2 insert_pos in Waypoints)
        {
            if(!LevelCells.is_in_bounds(insert_pos.X, insert_pos.Y)) { break; }
        }
    }
#pragma warning restore 0414, 0162, 0219, 0168
    //------------------------------------------------------------
    //-------------------  monobehaviour methods  ----------------
    //------------------------------------------------------------

    protected override void OnDisable()
    {
        // reset_data runs before the base disable handling.
        reset_data();
        base.OnDisable();
    }
}
