/*
 * Stationary crack projectile that plays its animation once when spawned, can shake the camera,
 * and destroys itself through ProjectileManager when the animation time runs out. FixedUpdate is
 * left empty, so the base velocity handling never moves it.
 */
using UnityEngine;

public class ProjectileMinotaurCrack : ProjectileBase
{
  [SerializeField]
  private Animation m_animation;

  [SerializeField]
  private AnimationControllerSimple m_animation_controller;
  
  [SerializeField]
  private float m_fade_duration; //how long to fade

  //screen shake on spawn
  [SerializeField]
  private float m_shake_intensity;

  [SerializeField]
  private float m_shake_duration;

  /* Public Interface */

  public override void on_spawned(ProjectileSpawnPayload payload)
  {
    base.on_spawned(payload);
    start_projectile();
    
    if (m_shake_intensity > 0.0f && m_shake_duration > 0.0f)
    {
      MonoBehaviourSingleton<CameraShaker>.Instance.shake(m_shake_intensity, m_shake_duration);
    }
  }

  /* Private Helpers */

  private void start_projectile()
  {

    // Any missing animation piece or a zero-length clip sends the projectile straight back to the
    // manager.
    if (m_animation == null)
    {
      this.destroy_projectile();
      return;
    }

    if (m_animation_controller == null)
    {
      this.destroy_projectile();
      return;
    }

    float speed = this.Velocity.magnitude;
    float animation_length = m_animation_controller.AnimationClipLength;

    if (animation_length == 0.0f)
    {
      destroy_projectile();
      return;
    }

    // Example: a 2 s clip with a 0.5 s fade leaves 1.5; at speed 3 the active time is 0.5.
    float animation_to_play = animation_length - m_fade_duration;
    if (animation_to_play <= 0.0f)
    {
      //fade duration is too long; use the full animation length
      animation_to_play = animation_length;
    }
    float active_depth_distance = animation_to_play / speed;

    // The same value drives both the animation and the delayed destroy, so the clip finishes when
    // the crack is removed.
    m_animation_controller.play_animation(m_animation, active_depth_distance);
    GameHelperBoA.wait_while_paused(this, destroy_projectile, active_depth_distance);
  }

  private void destroy_projectile()
  {
    MonoBehaviourSingleton<ProjectileManager>.Instance.destroy(this);
  }

  /* Overridable Helpers */

  //Overridden to remove velocity handling
  protected override void FixedUpdate()
  {
  }
}
