/*
 * Pooled loot pickup that moves every physics step and leaves play in one of two ways. It can be
 * acquired, which grants its resources, plays effects and raises on_loot_acquired_event. Or it can
 * be murdered, which raises on_loot_murder_event. Listeners of these static events, such as
 * LootManager, put the instance back in the pool, so on_spawned resets all per-spawn state.
 * Ad-video loot homes toward the paddle while the ball is in play. Other loot first follows its
 * spawn path, then falls while the ball is in play or the celebration runs, and homes otherwise.
 * Dropping below the fail zone, or the ball returning to PendingLaunch, murders it.
 */
using UnityEngine;
using System;

public class LootBase : MovingObjectBase, IPoolResource
{
    /// <summary>
    /// Static events shared by every loot instance.
    /// </summary>
    public static event Action<LootEventData> on_loot_acquired_event;
    public static event Action<LootBase> on_loot_murder_event;

    [Range(0.1f, 10f)]
    [SerializeField] private float m_speed_min;
    [Range(0.1f, 10f)]
    [SerializeField] private float m_speed_max;

    [SerializeField] protected SoundType m_sound_acquisition = SoundType.Invalid;
    [SerializeField] protected SoundType m_sound_murder = SoundType.Invalid;
    [SerializeField] protected SoundType m_sound_spawn = SoundType.Invalid;
    [SerializeField] protected VisualEffectMiscellaneousType m_visual_effect_acquire = VisualEffectMiscellaneousType.Invalid;
    [SerializeField] protected VisualEffectMurderType m_visual_effect_murder = VisualEffectMurderType.Invalid;
    [SerializeField] private UITweener[] m_tweens;

    private PathBaseSimple m_path;
    private TrailRenderer m_trail_renderer;
    /// <summary>
    /// Trail length captured in Awake so on_spawned can restore it after acquire zeroes it.
    /// </summary>
    private float m_trail_time;

    public SpawnSource SpawnSource { get; private set; }
    public LootTable.Entry LootEntry { get; private set; }
    public int ResourceID { get; set; }
    public Vector2 ScreenPosition { get { return GameHelperBoA.screen_position(m_transform, Vector3.zero); } }

    /// <summary>
    /// Grants LootEntry.PlayerResources through PlayerResourceManager. The trail is cut to zero
    /// length so it does not stretch when the pooled object is moved. The event is raised last,
    /// because listeners deactivate and pool this instance.
    /// </summary>
    public void acquire()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_acquisition);
        MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_visual_effect_acquire, Position);
        MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(LootEntry.PlayerResources, PlayerResourceSource.Loot);
        LootEventData loot_event_data = new LootEventData
        {
            Loot = this,
            PlayerResources = LootEntry.PlayerResources,
            ScreenPosition = ScreenPosition,
            WorldPosition = Position
        };

        if (m_trail_renderer != null)
        {
            m_trail_renderer.time = 0f;
        }

        if (on_loot_acquired_event != null)
            on_loot_acquired_event(loot_event_data);
    }

    /// <summary>
    /// Runs on every reuse from the pool, e.g. with min 1 and max 3 the base velocity might become
    /// (0, 2.1).
    /// </summary>
    public virtual void on_spawned(LootTable.Entry loot_entry, PathBaseSimple path, SpawnSource spawn_source)
    {
        LootEntry = loot_entry;
        SpawnSource = spawn_source;
        m_base_velocity = new Vector3(0f, UnityEngine.Random.Range(m_speed_min, m_speed_max));
        m_path = path;

        if (m_trail_renderer != null)
            m_trail_renderer.time = m_trail_time;

        foreach (UITweener tween in m_tweens)
        {
            if (tween == null)
                continue;

            // Ad-video loot loops its tweens; all other loot plays them once.
            tween.style = spawn_source == SpawnSource.AdVideo ? UITweener.Style.Loop : UITweener.Style.Once;
            tween.ResetToBeginning();
            tween.PlayForward();
        }
     
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_spawn);
    }

    /// <summary>
    /// play_fx is false when the loot falls through the fail zone, so it disappears silently.
    /// </summary>
    private void murder(bool play_fx)
    {
        if (play_fx)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_murder);
            MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_visual_effect_murder, Position);
        }

        if (on_loot_murder_event != null)
            on_loot_murder_event(this);
    }

    private void on_ball_state_changed_listener(BallState state)
    {
        // The activeSelf check matters because pooled, inactive instances stay subscribed: they
        // subscribe in Awake and unsubscribe only in OnDestroy.
        if (gameObject.activeSelf && state == BallState.PendingLaunch)
            murder(play_fx: true);
    }

    private void FixedUpdate()
    {
        if (Main.IsWorldPaused)
            return;

        // Exactly one branch runs: ad-video homing, path following, falling, or homing as the
        // fallback.
        bool homing = false;
        if (SpawnSource == SpawnSource.AdVideo)
        {
            if (MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.InPlay)
                homing = true;
        }
        else if (m_path != null && !m_path.IsComplete)
        {
            m_transform.position = m_path.update(Time.deltaTime);
        }
        else if (MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.InPlay || LevelCelebration.IsPlaying)
            m_transform.position -= (Vector3)Velocity * Time.deltaTime;
        else
            homing = true;

        if (homing)
        {
            // Step size is speed × delta time × HomingFactor, e.g. 2 × 0.02 × 5 moves 0.2 units
            // per step; MoveTowards never overshoots the paddle.
            float curr_dist = Velocity.magnitude * Time.deltaTime * MonoBehaviourSingleton<LootManager>.Instance.HomingFactor;
            m_transform.position = Vector3.MoveTowards(m_transform.position, MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter.position, curr_dist);
        }

        if (m_transform.position.y < MonoBehaviourSingleton<LevelManager>.Instance.FailZone.transform.position.y)
        {
            // The silent murder is routed through GameHelperBoA.wait_while_paused rather than
            // called directly.
            GameHelperBoA.wait_while_paused(this, () =>
                {
                    murder(play_fx: false);
                });
        }
    }

    private void OnDestroy()
    {
        BallManager.on_ball_state_changed_event -= on_ball_state_changed_listener;
    }

    protected override void Awake()
    {
        base.Awake();

        m_trail_renderer = GetComponentInChildren<TrailRenderer>();

        if (m_trail_renderer != null)
            m_trail_time = m_trail_renderer.time;
    
        BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
    }
}
