using UnityEngine;
using System.Linq;
using DG.Tweening;

/// <summary>
/// Charging body that kills every non-boss, vulnerable world object it overlaps each physics step.
/// </summary>
public class ProjectileMinotaurCharge : ProjectileMeshAnimated
{
  private Collider2D[] m_world_objects_to_destroy;

  private Rigidbody2D m_rigid_body_2d;
  private bool m_is_kinematic_original;

  /* Public Interface */

  public override void reset()
  {
    base.reset();

    //have to mark this here and re-mark the original JUST IN CASE the paddle hits the body before it goes out of play
    if(m_rigid_body_2d != null)
    {
      m_rigid_body_2d.isKinematic = this.m_is_kinematic_original;
    }
  }

  /* Class helpers */

  protected override void OnCollisionEnter2D(Collision2D collision)
  {
    base.OnCollisionEnter2D(collision);

    if (collision.gameObject.layer == LayerDefinitions.Paddle)
    {
      if(m_rigid_body_2d != null)
      {
        // Going kinematic after a paddle hit keeps the paddle from pushing the body; reset
        // restores the original flag.
        m_rigid_body_2d.isKinematic = true;
      }
    }
  }

  protected override void FixedUpdate()
  {
    base.FixedUpdate();

    int layer_mask = 1 << LayerDefinitions.WorldObject;
    int num_targets = Physics2D.OverlapCircleNonAlloc(Position, Radius, m_world_objects_to_destroy, layer_mask);
    for (int i = 0; i < num_targets; ++i)
    {
      GameObject target_game_object = m_world_objects_to_destroy[i].gameObject;

      if (target_game_object == null)
      {
        continue;
      }

      // Assumes every collider on the WorldObject layer carries a WorldObjectBase.
      WorldObjectBase wo = target_game_object.GetComponent<WorldObjectBase>();
      //check for bosses
      if (wo.IsBoss || wo.Vitality == Vitality.Invulnerable)
      {
        continue;
      }

      DamageEventData damage_event_data = new DamageEventData() { Culprit = this, DamageType = DamageType.Impact };
      // Damage equals current HP, so one hit always empties the target's health.
      damage_event_data.Amount = wo.CurrentHP;

      wo.apply_damage(damage_event_data);
    }
  }

  protected override void Awake()
  {
    base.Awake();

    //compute the estimated target results --
    int num_target_columns = (int)Mathf.CeilToInt((Radius * 2.0f) * (4.0f / 3.0f)); //extra objects as filler
    num_target_columns *= num_target_columns; //squaring for 2 dimensions

    num_target_columns = Mathf.Min(238, num_target_columns);

    this.m_world_objects_to_destroy = new Collider2D[num_target_columns];

    //part of optimization: stuffing the rigidbody into a member variable for usage later
    if (this.Collider != null && this.Collider.GetComponent<Rigidbody2D>() != null)
    {
      this.m_rigid_body_2d = this.Collider.GetComponent<Rigidbody2D>();
      this.m_is_kinematic_original = this.m_rigid_body_2d.isKinematic;
    }
  }
}
