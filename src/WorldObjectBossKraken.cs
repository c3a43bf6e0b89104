/*
 * Boss enemy that listens to every projectile reaching its target, from spawn until its data is
 * reset. For each KrakenInkCloud projectile it spawns an ink cloud effect at the projectile's
 * center, lasting the projectile's effect duration.
 */
using UnityEngine;

public class WorldObjectBossKraken : WorldObjectEnemy
{
  public enum AIStateTypeMapping
  {
    Invalid = -1,
    Idle = 0,
    UsePreviousState = 1,
    LaunchProjectile = 3,
    RecoverLaunchProjectile = 7,
    Hit = 5,
    Taunt = 6,
    Intro = 100,
    PrepLaunchProjectile = 102,
    SpitInkCloud = 101

  };
  public override WorldObjectType WorldObjectType
  {
    get
    {
      return WorldObjectType.BossKraken;
    }
  }

  protected override void on_spawned()
  {
    base.on_spawned();
    ProjectileBase.on_projectile_target_reached_event += on_projectile_target_reached_listener;
  }

  protected override void reset_data()
  {
    // Undoes the subscription from on_spawned; the event is static, so it would otherwise keep
    // calling this object.
    ProjectileBase.on_projectile_target_reached_event -= on_projectile_target_reached_listener;
    base.reset_data();
  }

  private void on_projectile_target_reached_listener(ProjectileBase projectile)
  {
    if (projectile == null)
    {
      return;
    }

    if (projectile.ProjectileType != ProjectileType.KrakenInkCloud)
    {
      return;
    }

    MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(VisualEffectMiscellaneousType.InkCloud, projectile.Center, projectile.EffectDescription.Duration);
  }
}
