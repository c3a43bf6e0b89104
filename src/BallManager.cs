/*
 * Manages the balls of a level and the launch from the paddle. The list of spawned balls holds at
 * index 0 the ball that waits on the paddle and is fired by launch_ball; extra balls join it only
 * while one is in play. The state moves between Idle, PendingLaunch and InPlay. While pending,
 * touch input picks a direction, aims the trajectory preview and fires. Event listeners wired in
 * Awake drive the rest: gaining level balls or activating pre-level power-ups starts a launch, and
 * losing the last ball respawns one after a delay if a level ball remains, otherwise goes Idle.
 * Counts of lost balls, launches, paddle bounces and play time build up along the way.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallManager : MonoBehaviourSingleton<BallManager>
{
    /// <summary>
    /// Raised only from set_state, and only when the state really changes.
    /// </summary>
    public static event System.Action<BallState> on_ball_state_changed_event;

    /// <summary>
    /// Raised when a lost ball empties the list, and after a celebration explosion or a level quit
    /// clears all balls.
    /// </summary>
    public static event System.Action on_last_ball_finished_event;

    [SerializeField] Transform m_temp_object_container;
    [SerializeField] BallTrajectory m_ball_trajectory;
    /// <summary>
    /// Distance in y from the paddle launch center that a touch must pass: above +value aims
    /// directly, below -value aims inversely, and in between the last direction is kept. With 1, a
    /// touch 0.5 above the center changes nothing.
    /// </summary>
    [SerializeField] float m_min_launch_touch_y;
    [SerializeField] ResourceID m_ball_resource_id;
    [SerializeField] DynamicDifficultyFloat m_ball_boost_decay_modifier;
    /// <summary>
    /// Built in Awake from the easy and hard timers for the Meadow kingdom, then retuned whenever
    /// the kingdom changes.
    /// </summary>
    DynamicDifficultyFloat m_ball_acceleration_time;
    
    public Ball LaunchBall
    {
        get
        {
            // Index 0 is the ball created by create_launch_ball; null when no ball exists.
            return (m_spawned_balls.Count > 0) ? m_spawned_balls[0] : null;
        }
    }

    public DynamicDifficultyFloat BallAccelerationTime
    {
        get { return m_ball_acceleration_time; }
    }

    public DynamicDifficultyFloat BallBoostDecayModifier
    {
        get { return m_ball_boost_decay_modifier; }
    }

    List<Ball> m_spawned_balls = new List<Ball>(10);
    /// <summary>
    /// Chosen on each new touch, then read while dragging and at launch to decide whether the aim
    /// is mirrored.
    /// </summary>
    LaunchDirection m_launch_direciton;
    /// <summary>
    /// True only while the current drag lies on the chosen side of the threshold, so a release
    /// anywhere else does not fire.
    /// </summary>
    bool m_accept_launch_input;
    bool m_new_touch_begun;
    /// <summary>
    /// Set once a launch ball exists; cleared when the last ball is lost or all are removed, so
    /// update_launch ignores input in between.
    /// </summary>
    bool m_ready_for_launch;

    public BallState BallState
    {
        get;
        private set;
    }

    public int LostBallCount
    {
        get;
        private set;
    }

    public int BallsUsed
    {
        get;
        private set;
    }
    
    public int PaddleBounces
    {
        get;
        private set;
    }
    
    public float PlayTime
    {
        get;
        private set;
    }

    public Ball get_closest_object(Vector3 origin, float y_min = float.MinValue)
    {
        List<Ball> desired_objects;

        // With the default y_min every ball is a candidate; otherwise only balls strictly above
        // y_min are, gathered into a new list, while the unfiltered path passes the live list
        // itself.
        if (y_min > float.MinValue)
        {
            desired_objects = m_spawned_balls.FindAll(delegate(Ball x)
            {
                return x.Position.y > y_min;
            });
        }

        else
        {
            desired_objects = m_spawned_balls;
        }

        return GameHelperBoA.calculate_closest<Ball>(origin, desired_objects, float.MaxValue, false);
    }

    public void remove_ball(Ball ball)
    {
        if (ball == null)
        {
            return;
        }

        // The ball is switched off and reset before the pool takes it back; create_new_ball
        // switches the object on again when it is handed out.
        ball.Collider.enabled = false;
        ball.gameObject.SetActive(false);
        ball.reset();

        // List.Remove does nothing for a ball that is not in the list.
        m_spawned_balls.Remove(ball);
        ResourceManager.Instance.return_to_pool(ball);
    }

    public void spawn_new_ball(Vector2 launch_vector)
    {
        // Extra balls join only during play and are launched at once with the vector as given,
        // without the normalizing or mirroring of launch_ball.
        if (BallState != BallState.InPlay)
        {
            return;
        }

        Ball launch_ball = create_new_ball();
        launch_ball.launch(launch_vector, false);
        m_spawned_balls.Add(launch_ball);
    }

    /// <summary>
    /// Calls to this method are compiled away unless DEBUG or UNITY_EDITOR is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_launch_ball(Vector2 launch_vector)
    {
        launch_ball(launch_vector);
    }

    public List<Ball> debug_get_current_balls()
    {
        // Returns the live list, not a copy.
        return m_spawned_balls;
    }
    
    void launch_ball()
    {
        // Input acceptance and the preview are turned off before firing, so no later drag re-aims
        // the launched ball.
        m_accept_launch_input = false;
        m_ball_trajectory.gameObject.SetActive(false);

        // The aim is the touch point relative to the paddle launch center; the overload below
        // normalizes and mirrors it.
        Vector2 launch_vector = InputHandler.Instance.WorldPoint - (Vector2)Paddle.Instance.LaunchTransformCenter.position;
        
        launch_ball(launch_vector);
    }

    void launch_ball(Vector2 launch_vector)
    {
        // Nothing to fire while no ball exists, for example during the respawn delay.
        if (m_spawned_balls.Count == 0)
        {
            return;
        }

        // In Inverse mode the unit vector is negated. A touch at (1, -2) becomes (0.447, -0.894)
        // and then (-0.447, 0.894), so the ball goes up and away from the touch.
        launch_vector.Normalize();
        
        if (m_launch_direciton == LaunchDirection.Inverse)
        {
            launch_vector = -launch_vector;
        }

        Ball launch_ball = m_spawned_balls[0];
        // The collider is enabled only here, because create_new_ball leaves it off while the ball
        // sits on the paddle.
        launch_ball.Collider.enabled = true;
        launch_ball.launch(launch_vector, false);

        // Each launch spends one level ball; on_ball_lost_listener checks this resource to decide
        // whether to respawn.
        PlayerResourceManager.Instance.remove_amount(PlayerResourceType.LevelBalls, 1, PlayerResourceSource.BallLaunch);
        
        set_state(BallState.InPlay);
    }

    void handle_release()
    {
        // A release outside the valid zone does not fire, and the ball stays pending.
        if (!m_accept_launch_input)
        {
            set_state(BallState.PendingLaunch);
            return;
        }
        
        launch_ball();
        // Clearing the flag keeps a later Hold or Drag from aiming until a new touch begins.
        m_new_touch_begun = false;
    }

    void handle_new_touch()
    {
        m_new_touch_begun = true;

        Vector2 new_location = InputHandler.Instance.WorldPoint - (Vector2)Paddle.Instance.LaunchTransformCenter.position;

        // Only the position where the touch begins picks the direction; a touch inside the dead
        // band keeps the previous one.
        if (new_location.y < -m_min_launch_touch_y)
        {
            m_launch_direciton = LaunchDirection.Inverse;
        }

        else if (new_location.y > m_min_launch_touch_y)
        {
            m_launch_direciton = LaunchDirection.Direct;
        }
    }

    void update_launch()
    {
        if (!m_ready_for_launch)
        {
            return;
        }

        // With no input the preview is hidden and every launch flag is reset.
        if (InputHandler.Instance.InputState == InputState.None)
        {
            m_ball_trajectory.gameObject.SetActive(false);
            set_state(BallState.PendingLaunch);
            m_accept_launch_input = false;
            m_new_touch_begun = false;
            return;
        }
        
        else if (InputHandler.Instance.InputState == InputState.Release || InputHandler.Instance.InputState == InputState.SwipeRelease)
        {
            handle_release();
        }

        else if (InputHandler.Instance.InputState == InputState.NewTouch)
        {
            handle_new_touch();
        }

        else if (InputHandler.Instance.InputState == InputState.Hold || InputHandler.Instance.InputState == InputState.Drag)
        {
            // Holds or drags with no new touch seen since readiness are ignored.
            if (m_new_touch_begun)
            {
                Vector2 new_location = InputHandler.Instance.WorldPoint - (Vector2)Paddle.Instance.LaunchTransformCenter.position;

                if (m_launch_direciton == LaunchDirection.Direct)
                {
                    // Direct accepts y at or above the threshold, and Inverse accepts y below
                    // -threshold, with the preview mirrored. With a threshold of 1, an offset of
                    // (2, -3) in Inverse mode is accepted and previewed as (-2, 3).
                    m_accept_launch_input = (new_location.y >= m_min_launch_touch_y);
                    m_ball_trajectory.gameObject.SetActive(m_accept_launch_input);
                    if (m_accept_launch_input)
                    {
                        m_ball_trajectory.set_direction(new Vector2(new_location.x, new_location.y));
                    }
                }

                else if (m_launch_direciton == LaunchDirection.Inverse)
                {
                    m_accept_launch_input = (new_location.y < -m_min_launch_touch_y);
                    m_ball_trajectory.gameObject.SetActive(m_accept_launch_input);
                    if (m_accept_launch_input)
                    {
                        m_ball_trajectory.set_direction(new Vector2(-new_location.x, -new_location.y));
                    }
                }
            }
        }
    }

    void prepare_for_launch(float wait_to_spawn_ball = 0f)
    {
        // No launch is prepared while the level celebration plays.
        if (LevelCelebration.IsPlaying)
        {
            return;
        }
        
        // The state becomes PendingLaunch at once even with a delay; update_launch stays idle
        // through m_ready_for_launch until the ball exists.
        set_state(BallState.PendingLaunch);

        // Zero creates the ball in this call; otherwise the named coroutine waits, and
        // remove_all_balls can stop it by that name.
        if (wait_to_spawn_ball == 0f)
        {
            create_launch_ball();
        }

        else
        {
            CoroutineManager.Instance.start_coroutine(this, "launch_delay", launch_delay(wait_to_spawn_ball));
        }
    }

    System.Collections.IEnumerator launch_delay(float wait_to_spawn_ball = 0f)
    {
        yield return new WaitForSeconds(wait_to_spawn_ball);

        create_launch_ball();
    }

    void create_launch_ball()
    {
        Ball ball = create_new_ball();
        m_spawned_balls.Add(ball);

        // A fresh launch ball starts with no aim in progress.
        m_ready_for_launch = true;
        m_accept_launch_input = false;
        m_new_touch_begun = false;

        // Bounces and play time restart with each launch ball, so they cover one life, not the
        // whole level.
        PaddleBounces = 0;
        PlayTime = 0f;
    }

    Ball create_new_ball()
    {
        Ball new_ball = ResourceManager.Instance.create<Ball>(m_ball_resource_id, m_temp_object_container, true);
        // The ball starts at the paddle launch center with its collider off, and is refreshed only
        // after it is activated.
        new_ball.transform.position = Paddle.Instance.LaunchTransformCenter.position;
        new_ball.Collider.enabled = false;
        new_ball.gameObject.SetActive(true);
        new_ball.refresh();

        return new_ball;
    }

    void remove_all_balls(bool spawn_visual_effect = false)
    {
        // The loop always takes index 0 because remove_ball removes that ball from the list.
        while (m_spawned_balls.Count > 0)
        {
            Ball ball = m_spawned_balls[0];
            
            if (spawn_visual_effect)
            {
                VisualEffectsManager.Instance.spawn_visual_effect(VisualEffectMurderType.Explosion_01, ball.Position);
            }

            // A ball's bounces are added before it is removed.
            PaddleBounces += ball.PaddleBounces;
            remove_ball(ball);
        }

        // A respawn delay still running would bring a ball back after the clear.
        CoroutineManager.Instance.stop_coroutine(this, "launch_delay");
        m_ready_for_launch = false;
        // After a clear the manager is Idle until prepare_for_launch runs again.
        set_state(BallState.Idle);
    }

    void set_state(BallState state)
    {
        // Setting the same state again neither collects garbage nor raises the event.
        if (BallState == state)
        {
            return;
        }

        BallState = state;

        if (BallState == BallState.PendingLaunch)
        {
            // A full garbage collection runs on each entry into PendingLaunch.
            System.GC.Collect();
        }

        if (on_ball_state_changed_event != null)
        {
            on_ball_state_changed_event(BallState);
        }
    }

    void on_ball_lost_listener(Ball ball)
    {
        PaddleBounces += ball.PaddleBounces;
        remove_ball(ball);

        // Other balls are still in play, so this loss does not end the life.
        if (m_spawned_balls.Count > 0)
        {
            return;
        }

        if (on_last_ball_finished_event != null)
        {
            on_last_ball_finished_event();
        }

        // Counts lives lost, meaning the last ball of each launch, not single balls.
        LostBallCount++;
        m_ready_for_launch = false;

        // Respawns after the delay from ABVariables while a level ball remains; otherwise it goes
        // Idle.
        if (PlayerResourceManager.Instance.has_amount(PlayerResourceType.LevelBalls, 1))
        {
            prepare_for_launch(ABVariables.BALL_RESPAWN_SPEED.Value);
        }

        else
        {
            set_state(BallState.Idle);
        }
    }

    void on_ball_launched_listener(Ball ball)
    {
        // Counts launches reported by Ball events, extra balls included.
        BallsUsed++;
    }

    void on_level_celebration_explosion_start_listener()
    {
        // Each ball gets an explosion effect at its position before it is removed.
        remove_all_balls(true);

        if (on_last_ball_finished_event != null)
        {
            on_last_ball_finished_event();
        }
    }

    void on_level_setup_start_listener()
    {
        LostBallCount = 0;
        BallsUsed = 0;
        m_ball_trajectory.gameObject.SetActive(false);

        // register rolls both values again between easy and hard at every level setup.
        m_ball_acceleration_time.register(this);
        m_ball_boost_decay_modifier.register(this);
    }

    void on_current_kingdom_changed_listener(KingdomDefinition new_kingdom)
    {
        // Timers are looked up by the kingdom type name, then register recomputes the value from
        // the new bounds.
        float easy = ABVariables.get_ball_speed_timer_easy(KingdomManager.Instance.CurrentKingdomType.ToString());
        float hard = ABVariables.get_ball_speed_timer_hard(KingdomManager.Instance.CurrentKingdomType.ToString());
        m_ball_acceleration_time.set_new_values(easy, hard);
        m_ball_acceleration_time.register(this);
    }

    void on_level_quit_listener(LevelQuitSource source)
    {
        remove_all_balls();

        if (on_last_ball_finished_event != null)
        {
            on_last_ball_finished_event();
        }
    }
    
    void on_player_resource_level_balls_changed_listener(int amount, int delta, PlayerResourceSource source)
    {
        // Resource changes outside a level are ignored.
        if (LevelManager.Instance.CurrentLevel == null)
        {
            return;
        }

        // Gaining balls while Idle starts a launch, unless pre-level power-ups are pending; in
        // that case on_pre_level_power_ups_activated_listener starts it later.
        if (amount > 0 && BallState == BallState.Idle && !PowerUpManager.Instance.HasPendingPreLevelPowerUps)
        {
            prepare_for_launch();
        }

        // Zeroing the balls from the debug menu clears every ball in play.
        if (amount == 0 && source == PlayerResourceSource.DebugMenu)
        {
            remove_all_balls();
        }
    }

    void on_pre_level_power_ups_activated_listener()
    {
        if (BallState == BallState.Idle)
        {
            prepare_for_launch();
        }
    }

    void Update()
    {
        // Launch input and the play-time count freeze with no level, behind the faded background,
        // while paused or during the celebration.
        if (LevelManager.Instance.CurrentLevel == null || LevelManager.Instance.IsFadedBackgroundVisible || Main.IsWorldPaused || LevelCelebration.IsPlaying)
        {
            return;
        }

        switch (BallState)
        {
            case BallState.PendingLaunch:
                update_launch();
                break;

            case BallState.InPlay:
                // Play time grows only while a ball is in play.
                PlayTime += Time.deltaTime;
                break;
        }
    }

    void Awake()
    {
        Instance = this;

        float easy = ABVariables.get_ball_speed_timer_easy(KingdomType.Meadow.ToString());
        float hard = ABVariables.get_ball_speed_timer_hard(KingdomType.Meadow.ToString());
        m_ball_acceleration_time = new DynamicDifficultyFloat("Ball Acceleration Time", ABVariables.BALL_SPEED_TIMER_ASSIST_POINTS.Value, easy, hard);

        Ball.on_ball_lost_event += new System.Action<Ball>(on_ball_lost_listener);
        Ball.on_ball_launched_event += new System.Action<Ball>(on_ball_launched_listener);
        LevelCelebrationExplosion.on_level_celebration_explosion_start_event += new System.Action(on_level_celebration_explosion_start_listener);
        LevelManager.on_level_setup_start_event += new System.Action(on_level_setup_start_listener);
        KingdomManager.on_current_kingdom_changed_event += new System.Action<KingdomDefinition>(on_current_kingdom_changed_listener);
        LevelManager.on_level_quit_event += new System.Action<LevelQuitSource>(on_level_quit_listener);
        PlayerResource.on_level_balls_changed_event += new System.Action<int, int, PlayerResourceSource>(on_player_resource_level_balls_changed_listener);
        PowerUpManager.on_pre_level_power_ups_activated_event += new System.Action(on_pre_level_power_ups_activated_listener);
    }
}
