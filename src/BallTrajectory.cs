/*
 * Draws the aim preview for a launch. A circle cast from the paddle launch center along the aim
 * gives up to three points: the start, the hit point and the end of a rebound that uses the
 * remaining length. These points feed a line renderer and the child pips, which loop along the
 * path and fade near its end. Pip color is looked up from the set of queued ball power-up effects;
 * that set is built from power-up toggle events and cleared when the ball goes InPlay or Idle.
 * Enabling and disabling the object raises the toggle event.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallTrajectory : MonoBehaviour
{
    /// <summary>
    /// Raised with true when the preview is enabled and false when it is disabled.
    /// </summary>
    public static event System.Action<bool> on_ball_trajectory_toggled_event;

    [System.Serializable]
    class PowerUpDefinition
    {
        [SerializeField] PowerUpBall.EffectType m_power_up_effect_type;
        [SerializeField] Color m_color = default(Color);

        public PowerUpBall.EffectType PowerUpEffectType
        {
            get
            {
                return m_power_up_effect_type;
            }
        }

        public Color Color
        {
            get
            {
                return m_color;
            }
        }
    }
    
    [SerializeField] LineRenderer m_line_renderer;
    [SerializeField] float m_circle_cast_radius;
    [SerializeField] float m_duration;
    [SerializeField] float m_max_distance;
    [SerializeField] float m_fade_distance;
    /// <summary>
    /// Looked up by exact equality with the combined effect flags, so each combination that can be
    /// shown, None included, needs its own entry.
    /// </summary>
    [SerializeField] PowerUpDefinition[] m_power_up_visuals;
    
    /// <summary>
    /// Bit flags of the ball power-ups queued for the next launch.
    /// </summary>
    PowerUpBall.EffectType m_preview_power_up_effects;
    /// <summary>
    /// Gathered from direct children on the first set_direction call.
    /// </summary>
    BallTrajectoryPip[] m_pips;
    
    public void set_direction(Vector2 direction)
    {
        //save the value to re-enable the QueriesHitTriggers at the end of the method.
        bool current_queries_hit_triggers = Physics2D.queriesHitTriggers;
        // With triggers excluded, the cast stops only at solid colliders on the two masked layers.
        Physics2D.queriesHitTriggers = false;

        direction.Normalize();
        
        Vector2 origin = (Vector2)Paddle.Instance.LaunchTransformCenter.position;
        List<Vector3> points = new List<Vector3>(3) { origin };

        // Bits for the world-bounds and world-object layers only.
        LayerMask mask = (1 << LayerDefinitions.WorldBounds | 1 << LayerDefinitions.WorldObject);
        
        RaycastHit2D hit_info = Physics2D.CircleCast(origin, m_circle_cast_radius, direction.normalized, m_max_distance, mask);

        float remaning_fade_distance = 0f;
        
        //If we hit something, use the angle to calculate the remaining distance and bounce
        if (hit_info.collider != null)
        {
            // fraction is the share of the cast length travelled: with a max of 10 and a fraction
            // of 0.3 the hit is 3 away and 7 remains.
            float hit_distance = hit_info.fraction * m_max_distance;
            remaning_fade_distance = m_max_distance - hit_distance;
            // centroid is the circle's center at contact, so the path follows the ball's center
            // rather than the touching surface.
            points.Add(hit_info.centroid);

            Vector2 normal = hit_info.normal;

            if (hit_info.collider.gameObject.layer == LayerDefinitions.WorldObject)
            {
                WorldObjectBase hit_object = hit_info.collider.gameObject.GetComponent<WorldObjectBase>();
                // World objects supply a corrected normal through CollisionHelper instead of the
                // raw cast normal.
                normal = CollisionHelper.fix_world_object_normal(hit_object, hit_info, direction);
            }

            //Emergency check to make sure the normal doesn't cause the trajectory to go backwards. That felt pretty crappy.
            if (Vector2.Dot(normal, direction) < 0f)
            {
                direction = MathHelper.reflect(direction, normal);
            }

            // The rebound uses the leftover length, so both segments total the max distance, 3
            // plus 7 in the example above.
            points.Add(hit_info.centroid + (direction * remaning_fade_distance));
        }

        //If we didn't hit anything, used the max distance for the remaining distance
        else
        {
            // Without a hit there is one straight segment of full length.
            points.Add(origin + (direction * m_max_distance));
        }

        if (m_line_renderer != null)
        {
            m_line_renderer.SetVertexCount(points.Count);

            for (int i = 0; i < points.Count; i++)
            {
                m_line_renderer.SetPosition(i, points[i]);
            }
        }

        // The fade begins max minus the larger of the remainder and the fade length from the
        // start. With a max of 10 and a fade of 2, a hit at 3 starts fading at 3, the bounce
        // point, and no hit starts fading at 8.
        set_waypoints(points, m_max_distance - Mathf.Max(remaning_fade_distance, m_fade_distance));
        
        //Set it back to its original value so other physics queries are not impacted
        Physics2D.queriesHitTriggers = current_queries_hit_triggers;
    }

    void set_waypoints(List<Vector3> points, float distance)
    {
        if (m_pips == null)
        {
            m_pips = GameHelper.get_components_in_direct_children<BallTrajectoryPip>(transform, false);
            for (int i = 0; i < m_pips.Length; i++)
            {
                // Pips are spread evenly over one loop of the path, the last one a step short of
                // the loop's end, which is its start again.
                m_pips[i].init(m_duration * i / m_pips.Length);
            }
        }

        // Color of the entry whose effect equals the current preview flags exactly.
        Color color = System.Array.Find(m_power_up_visuals, delegate(PowerUpDefinition x)
        {
            return x.PowerUpEffectType == m_preview_power_up_effects;
        }).Color;

        // As fractions of the path: 0.3 to 0.5 for the hit example and 0.8 to 1.0 without a hit,
        // compared against each pip's RawT.
        float fade_percent_start = distance / m_max_distance;
        float fade_percent_end = (distance + m_fade_distance) / m_max_distance;

        for (int i = 0; i < m_pips.Length; i++)
        {
            m_pips[i].set_values(points, m_duration, fade_percent_start, fade_percent_end, color);
        }
    }

    void on_ball_state_changed_listener(BallState ball_state)
    {
        // Once the ball is launched or the manager is idle, queued power-ups are no longer
        // previewed.
        if (ball_state == BallState.InPlay ||
            ball_state == BallState.Idle)
        {
            m_preview_power_up_effects = PowerUpBall.EffectType.None;
        }
    }

    void on_power_up_toggled_listener(PowerUpBase power_up, bool active)
    {
        PowerUpBall power_up_ball = power_up as PowerUpBall;

        if (power_up_ball == null)
        {
            return;
        }

        // Queued sets the effect bit and dequeued clears it, whatever the preview had.
        m_preview_power_up_effects = active ? (m_preview_power_up_effects | power_up_ball.Effect) : (m_preview_power_up_effects & ~power_up_ball.Effect);
    }
    
    void OnEnable()
    {
        if (on_ball_trajectory_toggled_event != null)
        {
            on_ball_trajectory_toggled_event(true);
        }
    }

    void OnDisable()
    {
        if (on_ball_trajectory_toggled_event != null)
        {
            on_ball_trajectory_toggled_event(false);
        }
    }

    void OnDestroy()
    {
        // New delegates built from the same method compare equal to the ones added in Awake, so
        // these removals take them off.
        BallManager.on_ball_state_changed_event -= new System.Action<BallState>(on_ball_state_changed_listener);
        PowerUpManager.on_power_up_toggled_event -= new System.Action<PowerUpBase, bool>(on_power_up_toggled_listener);
    }

    void Awake()
    {
        BallManager.on_ball_state_changed_event += new System.Action<BallState>(on_ball_state_changed_listener);
        PowerUpManager.on_power_up_toggled_event += new System.Action<PowerUpBase, bool>(on_power_up_toggled_listener);
    }
}
