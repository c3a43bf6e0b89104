/*
 * Spider projectile that, on nearing its target vertically, plays a leap animation and then
 * retargets a point behind the paddle. After the leap time it switches to PinPoint homing with a
 * new speed and plays its travel-to-death animation. The two leap flags carry this sequence across
 * repeated calls and are cleared on reset for the next spawn.
 */
using UnityEngine;
using DG.Tweening;

public class ProjectileSpiderling: ProjectileMeshAnimated
{
  [SerializeField]
  private float m_vertical_distance_to_search_player;

  [SerializeField]
  private AnimationControllerSimple m_animation_start_leap_at_player;

  [SerializeField]
  private AnimationControllerSimple m_animation_travel_to_death;

  [SerializeField]
  private float m_offset_behind_paddle;

  [SerializeField]
  private float m_leap_duration;

  [SerializeField]
  private float m_speed_post_leap;

  /* Public Interface */

  public override void reset()
  {
    base.reset();

    // Cleared so a pooled spiderling leaps again when it is next spawned.
    m_leap_animation_ended = false;
    m_leap_animation_started = false;
  }

  /// <summary>
  /// Returns false when the paddle, mesh, animations or distance condition rule out a leap, and
  /// true from the moment the leap starts.
  /// </summary>
  protected override bool on_handle_vertical_distance_homing_approximately(float vertical_distance_to_target)
  {
    Transform launch_transform = MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter;
    if(launch_transform == null)
    {
      return false;
    }

    if(m_mesh == null)
    {
      return false;
    }

    if(m_mesh.Animation == null)
    {
      return false;
    }

    if (m_animation_travel_to_death == null)
    {
      return false;
    }

    if(m_animation_start_leap_at_player == null)
    {
      return false;
    }

    //check the distance
    if(vertical_distance_to_target > m_vertical_distance_to_search_player)
    {
      return false;
    }

    if (!m_leap_animation_started)
    {
      // Started once per spawn; later calls only wait for the flag.
      m_animation_start_leap_at_player.play_animation(m_mesh.Animation, m_leap_duration);
      m_leap_animation_started = true;
    }

    // Each call in range schedules the end flag after m_leap_duration.
    GameHelperBoA.wait_while_paused(this, delegate() { m_leap_animation_ended = true; }, m_leap_duration);

    if(!m_leap_animation_ended)
    {
      return true;
    }

    // The offset is added to the paddle height, e.g. paddle at y -4 with offset -1 gives -5.
    Vector3 position_behind_paddle = launch_transform.position;
    position_behind_paddle.y += m_offset_behind_paddle;

    // Taken from the manager's target objects, so it goes back to the unused list when this
    // projectile is pooled and no other shares it.
    Transform target_transform = MonoBehaviourSingleton<ProjectileManager>.Instance.get_projectile_target_object(position_behind_paddle);

    //finished with the jump-scare
    HomingType = ProjectileHomingType.PinPoint;
    Target = target_transform;
    // Keeps the travel direction and replaces only the speed.
    m_base_velocity = m_base_velocity.normalized * m_speed_post_leap;

    m_animation_travel_to_death.play_animation(m_mesh.Animation, -1.0f);

    return true;
  }

  /* Private Helpers */

  private bool m_leap_animation_ended;
  private bool m_leap_animation_started;
}
