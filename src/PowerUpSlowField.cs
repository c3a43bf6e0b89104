/*
 * A timed power-up that marks out a box-shaped field where speed can be scaled down, and drives a
 * visual effect and an optional open/close animation for it. Activation adds time through the base
 * timer and restarts a coroutine. The coroutine waits until the world is unpaused and the ball is
 * not pending launch, then plays the animation forward and shows the effect. Once the remaining
 * time falls to the clip's length, it plays the animation backward so the close ends as time runs
 * out. A ball state change to pending launch, or to initialized outside a level celebration,
 * deactivates it early.
 */
using UnityEngine;
using System;
using System.Collections;

public class PowerUpSlowField : PowerUpTimed
{
    private BoxCollider2D m_collider;
    private Animation m_animation;
    private AnimationState m_animation_state;

    [SerializeField]
    private float m_duration;

    [SerializeField]
    private float m_max_slowdown_percent;

    [SerializeField]
    private AnimationCurve m_acceleration_curve;

    [SerializeField]
    private float m_acceleration_time;

    [SerializeField]
    private GameObject m_visual_effect;

    /// <summary>
    /// Set in Awake to whichever instance woke last; nothing here clears it.
    /// </summary>
    public static PowerUpSlowField Instance { get; private set; }

    public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpSlowField; } }

    public override int RequiredProgressionIndex { get { return ABVariables.POWER_UP_REQUIRED_PROGRESSION_INDEX_SLOW_FIELD.Value; } }

    public override float ActivationDuration { get { return m_duration; } }

    public float AccelerationTime { get { return m_acceleration_time; } }
   
    public bool contains(Vector2 point)
    {
      return m_collider.bounds.Contains(point);
    }

    public float speed_percent(float slow_field_time_normalized)
    {
      // Maps normalized time in the field to a speed multiplier: with a max slowdown of 0.6 and a
      // curve value of 0.5, the result is 1 - 0.6 * 0.5 = 0.7.
      return 1.0f - m_max_slowdown_percent * m_acceleration_curve.Evaluate(slow_field_time_normalized);
    }

    public override void deactivate()
    {
      base.deactivate();
      m_visual_effect.SetActive(false);

      if(m_animation != null)
      {
        m_animation.Stop();
      }
    }

    protected override bool on_activate()
    {
        base.on_activate();
        // Stopping earlier coroutines keeps a repeated activation from running two animation
        // sequences at once.
        StopAllCoroutines();
        StartCoroutine(activation_coroutine());
      return true;
    }

    private void play_activation_animation(bool forward)
    {
      if(m_animation == null)
      {
        return;
      }

      // if anim is forwarding
      if(forward == true)
      {
        // Only a negative time is reset; otherwise a forward play resumes from wherever the clip
        // currently stands.
        if(m_animation_state.time < 0)
        {
          m_animation_state.time = 0;  
        }
      }
      else
      {
        m_animation_state.time = m_animation_state.length;
      }

      m_animation_state.speed = forward ? 1.0f : -1.0f;
      m_animation.Play();
    }

    private IEnumerator activation_coroutine()
    {
      while(Main.IsWorldPaused || MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.PendingLaunch)
      {
        yield return new WaitForFixedUpdate();
      }
                  
      play_activation_animation(true);
      m_visual_effect.SetActive(true);

      // Waits until the remaining time equals the clip length. For example, a 10 s duration with a
      // 1 s clip starts the reverse play at 1 s remaining, so it ends as the timer reaches zero.
      // With no animation it waits for the full time, and the reverse call then returns at once.
      while(TimeRemaining - (m_animation_state != null ? m_animation_state.length : 0f) > 0.0f || Main.IsWorldPaused)
      {
        yield return new WaitForFixedUpdate();
      }
      
      play_activation_animation(false);
    }

    private void on_ball_state_changed_event(BallState ball_state)
    {
        // Ignored while inactive, so a ball state change after expiry does not deactivate again.
        if (IsActive == false)
        {
          return;
        }

        if (ball_state == BallState.PendingLaunch)
        {
            deactivate();
        }
        else if (ball_state == BallState.Initialized && LevelCelebration.IsPlaying == false)
        { 
            deactivate();
        }
    }

    private void OnDestroy()
    {
        BallManager.on_ball_state_changed_event -= on_ball_state_changed_event;
    }

    private void Awake()
    { 
        Instance            = this;
        m_collider          = GetComponent<BoxCollider2D>();
        // Subscribed with or without an animation; OnDestroy unsubscribes.
        BallManager.on_ball_state_changed_event += on_ball_state_changed_event;
        Animation[] anims   = GetComponentsInChildren<Animation>(true);

        if(anims.Length == 0)
        {
          return;
        }
        
        m_animation         = anims[0];
        // The state of the first clip found is the one play_activation_animation rewinds and
        // reverses.
        m_animation_state   = m_animation[m_animation.clip.name];
    }
}
