using UnityEngine;
using System.Linq;
using DG.Tweening;

/// <summary>
/// Field that slows the paddle; leaving it applies a short effect of m_dissipation_time to ease the
/// paddle back.
/// </summary>
public class ProjectileSlowField : ProjectileBase
{
  [SerializeField]
  private float m_out_of_bounds_offset;

  [SerializeField]
  private float m_dissipation_time = 0.5f;

  /* Overridable Methods */
  protected override void compute_out_of_bound_limits(float offset)
  {
    base.compute_out_of_bound_limits(offset - m_out_of_bounds_offset);
  }

  //COLLIDING AWAY FROM OBJECTS RESTORES THE PADDLE BACK TO NORMAL
  protected virtual void OnCollisionExit2D(Collision2D collision)
  {
    //assuming that all collision exits from the boundary of the field should raise the restore
    MonoBehaviourSingleton<Paddle>.Instance.remove_projectile_effect(this.EffectDescription);
  }

  protected virtual void OnTriggerExit2D(Collider2D other_collider)
  {
    // Trigger colliders of world objects are ignored so they never raise the dissipation effect.
    if (other_collider.isTrigger && other_collider.gameObject.layer == LayerDefinitions.WorldObject)
    {
      return;
    }

    if (other_collider.gameObject.layer != LayerDefinitions.Paddle)
    {
      return;
    }

    //apply a "reverse" effect for smoothing the paddle back into its original state without effect
    ProjectileEffectTypeDescription description = this.EffectDescription;
    description.Duration = m_dissipation_time;

    MonoBehaviourSingleton<Paddle>.Instance.apply_projectile_effect(description);
  }
}
