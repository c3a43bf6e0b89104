/*
 * Boss enemy whose charge attack rides on a separate MinotaurCharge projectile. When state E
 * finishes, the boss collider turns off. When the charge projectile spawns, the boss mesh is
 * attached to it, Center follows it, and damage dealt to it is passed to the boss. When the
 * projectile is murdered or leaves bounds, charge_return switches to state J and moves the mesh
 * back under VisualTransform, and the collider comes back once J's animation turns active.
 */
using UnityEngine;

public class WorldObjectBossMinotaur : WorldObjectEnemy
{
  /// <summary>
  /// Set only while a charge projectile carries the boss mesh; null otherwise.
  /// </summary>
  private ProjectileMeshAnimated m_projectile_charge;
  public enum AIStateTypeMapping
  {
    Invalid = -1,
    Idle = 0,
    UsePreviousState = 1,
    Moving = 2,
    LaunchProjectile = 3,
    RecoverLaunchProjectile = 7,
    Hit = 5,
    Taunt = 6,
    Intro = 100,
    TelegraphCharge = 104,
    ChargingPlayer = 105,
    ChargeReturnLand = 109
  };
  public override WorldObjectType WorldObjectType
  {
    get
    {
      return WorldObjectType.BossMinotaur;
    }
  }

  public override Vector3 Center
  {
    get
    {
      if (m_projectile_charge != null)
      {
        return m_projectile_charge.Position;
      }

      return Collider.bounds.center;
    }
  }

  public void charge_player()
  {
    Collider.enabled = false;
  }

  public override void on_animation_active_started(AIStateBase ai_state)
  {
    base.on_animation_active_started(ai_state);

    if (ai_state.AIStateType == AIStateType.J)
    {
      Collider.enabled = true;
    }
  }

  public override void on_ai_state_finished(AIStateBase ai_state)
  {
    base.on_ai_state_finished(ai_state);

    if (ai_state.AIStateType == AIStateType.E)
    {
      charge_player();
    }
  }

  protected override void on_spawned()
  {
    base.on_spawned();
    add_projectile_listeners();
  }

  protected override void fetch_dynamic_dificulty_floats()
  {
    base.fetch_dynamic_dificulty_floats();
  }

  protected override void reset_data()
  {
    Collider.enabled = true;

    // A charge still in flight is destroyed before the reference is cleared and the listeners are
    // removed.
    if (m_projectile_charge != null)
    {
      ProjectileManager.Instance.destroy(m_projectile_charge);
    }

    m_projectile_charge = null;
    remove_projectile_listeners();
    base.reset_data();
  }

  private void add_projectile_listeners()
  {
    // Removing first means a repeated call cannot subscribe a handler twice and run it twice per
    // event.
    remove_projectile_listeners();
    ProjectileBase.on_projectile_apply_damage_event += on_projectile_apply_damage_event_listener;
    ProjectileBase.on_projectile_murder_event += on_projectile_will_die_listener;
    ProjectileBase.on_projectile_out_of_bounds_event += on_projectile_will_die_listener;
    ProjectileManager.on_projectile_spawned_event += on_projectile_spawned_listener;
  }

  private void remove_projectile_listeners()
  {
    ProjectileBase.on_projectile_apply_damage_event -= on_projectile_apply_damage_event_listener;
    ProjectileBase.on_projectile_murder_event -= on_projectile_will_die_listener;
    ProjectileBase.on_projectile_out_of_bounds_event -= on_projectile_will_die_listener;
    ProjectileManager.on_projectile_spawned_event -= on_projectile_spawned_listener;
  }

  private void on_projectile_apply_damage_event_listener(DamageEventData damage_event_data)
  {
    // Only hits on the charge projectile are forwarded, passing the same damage data to the boss.
    if (damage_event_data.Victim == m_projectile_charge)
    {
      apply_damage(damage_event_data);
    }
  }

  private void charge_return()
  {
    m_ai_state_machine.set_ai_state(AIStateType.J, false);
    // With worldPositionStays false, the mesh keeps its local transform and takes the same local
    // offset under VisualTransform that it had on the projectile.
    m_mesh_animated.Transform.SetParent(VisualTransform, false);
    m_projectile_charge = null;
  }

  private void on_projectile_will_die_listener(ProjectileBase projectile)
  {
    if (m_projectile_charge != projectile)
    {
      return;
    }

    charge_return();
  }

  private void on_projectile_spawned_listener(ProjectileBase projectile)
  {
    if (projectile.ProjectileType != ProjectileType.MinotaurCharge)
    {
      return;
    }

    // A MinotaurCharge that is not a ProjectileMeshAnimated leaves the reference null and the mesh
    // where it is.
    m_projectile_charge = projectile as ProjectileMeshAnimated;

    if (m_projectile_charge == null)
    {
      return;
    }

    m_projectile_charge.attach_mesh(m_mesh_animated);
  }
}
