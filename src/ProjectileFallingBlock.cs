/*
 * A projectile that falls with its collider off and plays a landing animation when its target is
 * reached. Only after that animation does it enable the collider, so the landing can hit things.
 * It then spawns an impact effect, disables the collider again after at most 0.1 s, and asks the
 * projectile manager to destroy it when the effect's life span ends. With no effect, a missing
 * animation or a non-positive length, it is destroyed directly, and all delays go through
 * wait_while_paused.
 */
using UnityEngine;

public class ProjectileFallingBlock : ProjectileBase
{
    [SerializeField]
    private Animation m_animation;

    [SerializeField]
    private AnimationControllerSimple m_animation_landing;

    [SerializeField]
    private float m_out_of_bounds_offset;

    [SerializeField]
    private float m_landing_duration;

    [SerializeField]
    private VisualEffectMiscellaneousType m_visual_effect_impact = VisualEffectMiscellaneousType.Invalid;

    public override void on_spawned(ProjectileSpawnPayload payload)
    {
        base.on_spawned(payload);

        Collider.enabled = false;
    }

    protected override void on_target_reached()
    {
        base.on_target_reached();

        play_animation(m_animation_landing, falling_block_land_finished, m_landing_duration);
    }

    protected override void compute_out_of_bound_limits(float offset)
    {
         // offset the falling objects, so they don't visually get "destroyed" until after they clear the bottom of the screen
        base.compute_out_of_bound_limits(offset - m_out_of_bounds_offset);
    }

    private void falling_block_land_finished()
    {
      Collider.enabled = true;
      VisualEffectBase visual_effect = MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_visual_effect_impact, m_transform.position);
      if(visual_effect == null)
      {
        GameHelperBoA.wait_while_paused(this, destroy_projectile, 0.1f);
      }
      else
      {
        // For example, a 0.6 s effect keeps the collider on for 0.1 s and removes the block at 0.6
        // s, while a 0.05 s effect keeps it on for only 0.05 s.
        float offset = Mathf.Min(0.1f, visual_effect.LifeSpan);
        GameHelperBoA.wait_while_paused(this, ()=>{ Collider.enabled = false;}, offset);
        GameHelperBoA.wait_while_paused(this, destroy_projectile, visual_effect.LifeSpan);
      }
    }

    private void play_animation(AnimationControllerSimple animation_to_play, System.Action action, float duration)
    {
        if (m_animation == null)
        {
            destroy_projectile();
            return;
        }

        if (animation_to_play == null)
        {
            destroy_projectile();
            return;
        }

        // A positive configured duration takes priority over the clip length; zero or less falls
        // back to the clip, and a still non-positive result destroys the block.
        float animation_length = duration > 0.0f ? duration : animation_to_play.AnimationClipLength;

        if (animation_length <= 0.0f)
        {
            destroy_projectile();
            return;
        }

        animation_to_play.play_animation(m_animation, duration);
        GameHelperBoA.wait_while_paused(this, action, animation_length);
    }

    private void destroy_projectile()
    {
        MonoBehaviourSingleton<ProjectileManager>.Instance.destroy(this);
    }
}
