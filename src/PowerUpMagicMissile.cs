/*
 * Fires missiles straight up from the paddle, alternating between its left and right launch
 * points, one per launch delay. Each activation adds a batch to the pending count, so activations
 * stack, and completion is raised at once. Update spends the count and deactivates when it runs
 * out or the level celebration plays. Deactivation also happens when the ball goes to pending
 * launch or inactive.
 */
using UnityEngine;

public class PowerUpMagicMissile : PowerUpBase
{
    public override bool IsActive { get { return m_missiles_remaining > 0; } }
    public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpMagicMissile; } }
    public override int RequiredProgressionIndex { get { return ABVariables.POWER_UP_REQUIRED_PROGRESSION_INDEX_MAGIC_MISSILE.Value; } }

    [SerializeField]
    private int m_num_missiles;
    [SerializeField]
    private float m_launch_delay;
    [SerializeField]
    private float m_missile_speed;

    private int m_missiles_remaining;
    private float m_launch_timer;
    private bool m_launch_from_left_side;

    protected override bool on_activate()
    {
        // Adds rather than sets: 5 pending plus a batch of 5 leaves 10.
        m_missiles_remaining += m_num_missiles;
        return true;
    }

    public override void deactivate()
    {
        base.deactivate();

        // The base event fires before the count is cleared, so listeners still read IsActive as
        // true.
        m_missiles_remaining = 0;
    }

    private void on_ball_state_changed_listener(BallState state)
    {
        if (state == BallState.PendingLaunch || state == BallState.Inactive)
            deactivate();
    }

    private void Update()
    {
        if (Main.IsWorldPaused)
            return;

        if (m_missiles_remaining == 0)
            return;

        if (LevelCelebration.IsPlaying)
        {
            deactivate();
            return;
        }

        // Missiles hold and the timer stops while the ball waits to launch.
        if (MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.PendingLaunch)
            return;

        // The timer starts at 0, so the very first missile fires on its first running frame; later
        // runs start from whatever the timer still holds.
        m_launch_timer -= Time.deltaTime;
        if (m_launch_timer <= 0f)
        {
            var paddle = MonoBehaviourSingleton<Paddle>.Instance;
            Transform launch_transform = m_launch_from_left_side ? paddle.LaunchTransformLeft : paddle.LaunchTransformRight;
            // Flipping after each shot alternates sides: left, right, left, and so on.
            m_launch_from_left_side = !m_launch_from_left_side;

            ProjectileSpawnPayload spawn_payload = new ProjectileSpawnPayload
            {
                Origin = launch_transform.position,
                Rotation =  launch_transform.rotation,
                Direction = Vector2.up,
                Source = SpawnSource.Normal,
                Speed =  m_missile_speed,
                HomingType = ProjectileHomingType.Invalid,
                StatusEffectDuration =  0f,
            };
            MonoBehaviourSingleton<ProjectileManager>.Instance.spawn_projectile(ProjectileType.MagicMissile, spawn_payload);

            --m_missiles_remaining;
            m_launch_timer = m_launch_delay;
        }

        if (m_missiles_remaining == 0)
            deactivate();
    }

    private void OnDestroy()
    {
        BallManager.on_ball_state_changed_event -= on_ball_state_changed_listener;
    }

    private void Awake()
    {
        BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
    }
}
