/*
 * Boulder that spawns with its collider off, plays a spawn animation, then orbits an EllipsePath
 * given by set_orbit. While the ball is in play its orbit time counts down; then it plans a
 * release at a fixed point of the ellipse and, when that point is reached, flies toward the paddle
 * using base projectile movement. The State field decides what FixedUpdate does, and the path is
 * evaluated every step outside Release, so set_orbit has to supply it before the first physics
 * step.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class ProjectileVolcanoBoulder : ProjectileBase
{
  /// <summary>
  /// None after reset, Spawn until start_orbit, Orbit while circling, ReleasePrep while the planned
  /// release is pending, Release once flying.
  /// </summary>
  private enum State
  {
    None,
    Spawn,
    Orbit,
    ReleasePrep,
    Release
  }

  [SerializeField]
  private Animation m_animation;

  [SerializeField]
  private AnimationControllerSimple m_animation_spawn;

  [SerializeField]
  private AnimationControllerSimple m_animation_orbiting;

  [SerializeField]
  private GameObject m_moving_effect;

  [SerializeField]
  private GameObject m_release_effect;

  [SerializeField]
  private float m_release_duration;

  [SerializeField]
  private float m_spawn_duration;

  [SerializeField]
  private float m_out_of_bounds_offset;

  private EllipsePath m_orbit_path;
  private float m_orbit_percent;
  private float m_orbit_period;
  private float m_orbit_time;
  private State m_state = State.None;

  private Collider2D m_collider;
  private Rigidbody2D m_rigidbody;

  /* Public Interface */

  public override void on_spawned(ProjectileSpawnPayload payload)
  {
    base.on_spawned(payload);

    m_state = State.Spawn;
    // Collisions stay off during the spawn animation and come back in start_orbit.
    m_collider.enabled = false;

    if (m_moving_effect != null)
    {
      m_moving_effect.SetActive(false);
    }

    if (m_release_effect != null)
    {
      m_release_effect.SetActive(false);
    }

    if (m_animation_spawn != null)
    {
      m_animation_spawn.init();

      // A non-positive m_spawn_duration falls back to the clip's own duration.
      float spawn_length = m_spawn_duration > 0 ? m_spawn_duration : m_animation_spawn.Duration;
      m_animation_spawn.play_animation(m_animation, spawn_length);

      GameHelperBoA.wait_while_paused(this, start_orbit, spawn_length);
    }
    else
    {
      // With no spawn animation, the orbit starts at once.
      start_orbit();
    }

    if (m_animation_orbiting != null)
    {
      m_animation_orbiting.init();
    }
  }

  public override void reset()
  {
    base.reset();

    m_orbit_path = null;
    m_state = State.None;
  }

  /* Internal Hooks */

  protected override void compute_out_of_bound_limits(float offset)
  {
    base.compute_out_of_bound_limits(offset - m_out_of_bounds_offset);
  }

  /* Orbit Logic */

  public void set_orbit(EllipsePath path, float initial_t, float orbit_period, float orbit_time, bool clockwise)
  {
    m_orbit_path = path;
    m_orbit_percent = initial_t;
    m_orbit_period = orbit_period;
    m_orbit_time = orbit_time;

    // A negative period makes FixedUpdate move m_orbit_percent downward; a period of 4 changes it
    // by 0.25 each second.
    if (clockwise)
    {
      m_orbit_period = -m_orbit_period;
    }
  }

  private void start_orbit()
  {
    m_state = State.Orbit;
    m_collider.enabled = true;

    if (m_moving_effect != null)
    {
      m_moving_effect.SetActive(true);
    }

    if (m_animation_orbiting != null)
    {
      // The looping orbit clip starts at a random point in its length.
      float random_start = Random.Range(0.0f, m_animation_orbiting.Duration);
      m_animation_orbiting.play_animation(m_animation, -1.0f, random_start);
    }
  }

  private void prepare_for_release()
  {
    m_state = State.ReleasePrep;

    float release_effect_delay = 0.0f;
    float release_start_delay = 0.0f;

    //plan
    float expected_release_direction = Mathf.Sign(m_orbit_period);

    // Positive periods release at the ellipse midpoint 0.5, negative ones at 0.
    float release_point = expected_release_direction > 0 ? 0.5f : 0.0f;
    float orbit_sign = Mathf.Sign(m_orbit_period);

    //subtract length
    float duration_modifier = m_release_duration / m_orbit_period;

    //have to wait for beginning OR end
    release_point = release_point - duration_modifier;

    //if the release point has already been passed, wait for the next orbit
    if ((orbit_sign > 0 && m_orbit_percent > release_point) || (orbit_sign < 0 && m_orbit_percent < release_point))
    {
      // Shifting by a whole orbit in the direction of travel moves the point ahead of the current
      // position.
      release_point += orbit_sign;
    }

    // Example: period 4, release duration 1, percent 0.4 gives point 0.5 - 0.25 = 0.25, already
    // passed, so 1.25; the effect shows after 3.4 s and release follows 1 s later at percent 0.5.
    release_effect_delay = (release_point - m_orbit_percent) * m_orbit_period;
    release_start_delay = release_effect_delay + m_release_duration;

    if (m_release_effect != null)
    {
      GameHelperBoA.wait_while_paused(this, delegate () { m_release_effect.SetActive(true); }, release_effect_delay);
    }

    GameHelperBoA.wait_while_paused(this, delegate () { release(); }, release_start_delay);
  }

  private void release()
  {
    m_state = State.Release;

    // Aims from the current position at the paddle centre, keeping the existing speed.
    Vector3 release_direction = MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter.position - m_transform.position;
    m_base_velocity = release_direction.normalized * m_base_velocity.magnitude;
  }

  protected override void FixedUpdate()
  {
    // Pausing zeroes the rigidbody velocity and freezes both the orbit and the countdown.
    if (Main.IsWorldPaused)
    {
      m_rigidbody.velocity = Vector2.zero;
      return;
    }

    if (m_state == State.Release)
    {
      base.FixedUpdate();
      return;
    }
    else if (m_state == State.Orbit && MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.InPlay)
    {
      // Counts down only in Orbit with the ball in play; prepare_for_release changes the state, so
      // it runs once.
      m_orbit_time -= Time.deltaTime;
      if (m_orbit_time <= 0.0f)
      {
        prepare_for_release();
      }
    }

    if (m_state != State.Spawn)
    {
      // Advances in every state except Spawn, including ReleasePrep, and wraps the value back into
      // 0 to 1.
      m_orbit_percent += Time.deltaTime / m_orbit_period;
      if (m_orbit_percent < 0.0f)
      {
        m_orbit_percent += 1.0f;
      }
      if (m_orbit_percent >= 1.0f)
      {
        m_orbit_percent -= 1.0f;
      }
    }

    // Spawn keeps the boulder at its initial_t position on the path.
    m_rigidbody.MovePosition(m_orbit_path.evaluate(m_orbit_percent));
  }

  #region MonoBehaviour

  protected override void Awake()
  {
    base.Awake();

    // on_spawned and FixedUpdate use these directly, so the object needs both components.
    m_collider = GetComponent<Collider2D>();
    m_rigidbody = GetComponent<Rigidbody2D>();
  }

  #endregion
}
