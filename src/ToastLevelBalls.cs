/*
 * Level ball counter toast, showing the starting-ball sockets and the balls the player still has.
 * It appears when a ball awaits launch, when the trajectory is turned off, when the world pauses,
 * or when a power-up adds a ball. It hides when play resumes. It has no timed wait, so it stays up
 * until a listener or the celebration dismisses it. After the final celebration explosion, it
 * flies each remaining ball to its end point, then dismisses itself and raises
 * on_celebration_flyoffs_complete_event. Listeners are attached in Awake, so they fire even while
 * the object is inactive, and are detached in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class ToastLevelBalls : ToastBase
{
    [SerializeField] private GameObject m_display_power_up_extra_ball;
    [SerializeField] private UISprite m_background;
    [SerializeField] private UIGrid m_grid_balls;
    [SerializeField] private UIGrid m_grid_sockets;
    [SerializeField] private float m_flyoff_delay;
    /// <summary>
    /// Indexed by ball slot: flyoffs_coroutine sends ball i towards entry i.
    /// </summary>
    [SerializeField] private Transform[] m_flyoff_ends;
    /// <summary>
    /// Indexed by starting ball count minus one; e.g. 3 starting balls use entry 2.
    /// </summary>
    [SerializeField] private int[] m_background_widths;
    private UISprite[] m_sprites_ball;
    private UISprite[] m_sprites_socket;

    /// <summary>
    /// Set when a power-up adds a ball. It is consumed in on_show_tweens_finished or cleared on
    /// dismiss.
    /// </summary>
    private bool m_show_power_up_extra_ball;
    /// <summary>
    /// Set on the last celebration explosion. The flyoffs start once the show tweens finish.
    /// </summary>
    private bool m_ready_to_celebrate;

    public static event System.Action on_celebration_flyoffs_complete_event;

    // core -----------------------------------------------

    public void show()
    {
        // Cancels a pending show or running flyoffs before starting over.
        StopAllCoroutines();
        gameObject.SetActive(true);
        StartCoroutine(show_coroutine());
    }

    // override -------------------------------------------

    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();

        // power up extra ball
        if (m_show_power_up_extra_ball)
        {
            // set position of flying label
            Transform _ball = m_sprites_ball[MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.StartingBalls - 1].transform;
            // The label starts at the sprite of the last starting-ball slot, index StartingBalls -
            // 1.
            m_display_power_up_extra_ball.transform.position = _ball.position;

            // enable it
            NGUITools.SetActive(m_display_power_up_extra_ball, true);

            // show it
            MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffTextUp>(new Choreography.Options
            {
                ChoreographyOrigin = _ball,
                Text = StringDefinitions.build_string(PlayerResourceType.LevelBalls, 1, 1)
            });

            // reset
            m_show_power_up_extra_ball = false;
        }

        // celebration explosion flyoffs
        if (m_ready_to_celebrate)
        {
            // Cleared before starting, so a later show does not run the flyoffs again.
            m_ready_to_celebrate = false;
            StartCoroutine(flyoffs_coroutine());
        }
    }

    protected override void on_dismiss_tweens_finished()
    {
        base.on_dismiss_tweens_finished();

        // power up extra ball
        NGUITools.SetActive(m_display_power_up_extra_ball, false);
        m_show_power_up_extra_ball = false;

        // celebration explosion flyoffs
        m_ready_to_celebrate = false;
    }

    // coroutines -----------------------------------------

    private IEnumerator show_coroutine()
    {
        // Always waits at least one fixed update, then keeps waiting while a popup is open or more
        // than one pre-level power-up is pending.
        do
        {
            yield return new WaitForFixedUpdate();
        }
        while (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<PowerUpManager>.Instance.NumPendingPreLevelPowerUps > 1);

        // Without a level, the toast is left active but its tweens are not played.
        if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
        {
            yield break;
        }

        // balls
        int _starting_balls = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.StartingBalls;
        int _current_balls = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelBalls);

        // Sockets mark the level's starting balls and sprites mark the balls still held; e.g. 3
        // starting and 2 current shows three sockets and two balls. The loop runs over
        // m_sprites_ball, so the socket array needs at least as many entries.
        for (int i = 0; i < m_sprites_ball.Length; ++i)
        {
            NGUITools.SetActive(m_sprites_socket[i], i < _starting_balls);
            NGUITools.SetActive(m_sprites_ball[i], i < _current_balls);
        }

        // background
        m_background.width = m_background_widths[_starting_balls - 1];

        play_tweens();
    }

    private IEnumerator flyoffs_coroutine()
    {
        // Balls fly from the highest index down; e.g. 3 balls go from slots 2, 1, 0.
        int _current_balls = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelBalls);

        for (int i = _current_balls - 1; i >= 0; --i)
        {
            // choreography
            Choreography.Options _options = new Choreography.Options
            {
                BezierOptions = new BezierPath.Options
                {
                    Start = m_sprites_ball[i].transform,
                    End = m_flyoff_ends[i]
                }
            };
            // Each sprite is hidden one fixed update after its flyoff spawns, then m_flyoff_delay
            // passes before the next ball.
            MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffScreenLevelBall>(_options);

            // wait 1 frame
            yield return new WaitForFixedUpdate();

            // hide sprite
            NGUITools.SetActive(m_sprites_ball[i], false);

            // wait a little more
            yield return new WaitForSeconds(m_flyoff_delay);
        }

        // wait till the last one gets there
        float _delay = MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffScreenLevelBall>(1);
        // Waits the duration FlyoffManager reports for this flyoff type, counted from the last
        // spawn, before dismissing.
        yield return new WaitForSeconds(_delay);

        // dismiss
        dismiss();

        // callback
        if (on_celebration_flyoffs_complete_event != null)
        {
            on_celebration_flyoffs_complete_event();
        }
    }

    // listeners ------------------------------------------

    private void on_ball_state_changed_listener(BallState state)
    {
        if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
        {
            return;
        }

        // Shown while a ball waits to launch; any other state hides it.
        if (state == BallState.PendingLaunch)
        {
            show();
        }
        else
        {
            dismiss();
        }
    }

    private void on_ball_trajectory_toggled_listener(bool enabled)
    {
        if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
        {
            return;
        }

        // Hidden while the trajectory is enabled and shown when it is turned off.
        if (enabled)
        {
            dismiss();
        }
        else
        {
            show();
        }
    } 

    private void on_level_celebration_explosion_start_listener()
    {
        // Only the final explosion, with none remaining, arms the flyoffs and shows the toast.
        if (LevelCelebration.ExplosionsRemaining == 0)
        {
            m_ready_to_celebrate = true;
            show();
        }
    }

    private void on_level_quitting_listener(LevelQuitSource source)
    {
        dismiss();
    }

    private void on_player_resource_level_balls_changed_listener(int amount, int delta, PlayerResourceSource source)
    {
        // Only balls added by power-up activation trigger the extra-ball label.
        if (source != PlayerResourceSource.PowerUpActivation)
        {
            return;
        }

        m_show_power_up_extra_ball = true;
        show();
    }

    private void on_world_pause_listener()
    {
        if (!LevelCelebration.IsPlaying)
        {
            // Raised to the upper UI layer during a pause, unless the level celebration is
            // playing. on_world_unpause_listener returns it to the lower layer.
            NGUITools.SetLayer(gameObject, LayerDefinitions.UIUpper);
            show();
        }
    }

    private void on_world_unpause_listener()
    {
        // It is lowered and hidden only when play resumes with a ball in play.
        if (MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.InPlay)
        {
            NGUITools.SetLayer(gameObject, LayerDefinitions.UILower);
            dismiss();
        }
    }

    // standard overrides ---------------------------------

    protected override void Awake()
    {
        base.Awake();
        // Sorted so the ball and socket indexes follow the grid order used by the loops above.
        m_sprites_ball = GameHelper.get_sorted_components_in_direct_children<UISprite>(m_grid_balls, false);
        m_sprites_socket = GameHelper.get_sorted_components_in_direct_children<UISprite>(m_grid_sockets, false);

        BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
        BallTrajectory.on_ball_trajectory_toggled_event += on_ball_trajectory_toggled_listener;
        LevelCelebrationExplosion.on_level_celebration_explosion_start_event += on_level_celebration_explosion_start_listener;
        LevelManager.on_level_quiting_event += on_level_quitting_listener;
        Main.on_world_pause_event += on_world_pause_listener;
        Main.on_world_unpause_event += on_world_unpause_listener;
        PlayerResource.on_level_balls_changed_event += on_player_resource_level_balls_changed_listener;
    }

    private void OnDestroy()
    {
        BallManager.on_ball_state_changed_event -= on_ball_state_changed_listener;
        BallTrajectory.on_ball_trajectory_toggled_event -= on_ball_trajectory_toggled_listener;
        LevelCelebrationExplosion.on_level_celebration_explosion_start_event -= on_level_celebration_explosion_start_listener;
        LevelManager.on_level_quiting_event -= on_level_quitting_listener;
        Main.on_world_pause_event -= on_world_pause_listener;
        Main.on_world_unpause_event -= on_world_unpause_listener;
        PlayerResource.on_level_balls_changed_event -= on_player_resource_level_balls_changed_listener;
    }
}
