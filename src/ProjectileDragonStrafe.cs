/*
 * A projectile whose out-of-bounds area reaches one unit further past every edge than the default.
 * It spawns a strafe-lightning effect at the contact point, or at its position when none is given,
 * on every apply_damage call, including calls dropped by invincibility.
 */
using UnityEngine;

public class ProjectileDragonStrafe : ProjectileBase
{
    private const float OUT_OF_BOUNDS_OFFSET = 1.0f;

    protected override void compute_out_of_bound_limits(float offset)
    {
        base.compute_out_of_bound_limits(offset - OUT_OF_BOUNDS_OFFSET);
    }

    public override void apply_damage(DamageEventData damage_event_data)
    {
        base.apply_damage(damage_event_data);

        MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(VisualEffectMiscellaneousType.StrafeLightning, damage_event_data.ContactPoint.HasValue ? (Vector3)damage_event_data.ContactPoint.Value : Position);
    }
}
