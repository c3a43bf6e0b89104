/*
 * Boss enemy that takes damage only from hits whose normal points nearly straight down, and shows
 * an impact effect for hits it blocks. can_be_damaged holds the angle test, and apply_damage
 * checks it before handing the hit to the base class. Strafe projectiles start at the level's top
 * edge instead of at the boss, and get_current_hit_state picks a hit state from the current idle
 * or moving state.
 */
using UnityEngine;

public class WorldObjectBossDragon : WorldObjectEnemy
{
  /// <summary>
  /// Direction a hit normal must lie close to for damage to count; see can_be_damaged.
  /// </summary>
  private Vector2 UNSHIELDED_DIRECTION = -Vector2.up;
  [SerializeField]
  private float m_damage_angle_threshold = 45.0f;

  public enum AIStateTypeMapping
  {
    Invalid = -1,
    Idle = 0,
    UsePreviousState = 1,
    FloatMoving = 2,
    LaunchProjectile = 3,
    RecoverLaunchProjectile = 7,
    FloatPrep = 8,
    FloatIdle = 10,
    FloatHit = 11,
    FloatRecover = 200,
    Hit = 5,
    Taunt = 6,
    Intro = 100,
    RoarPrep = 101,
    Roar = 102,
    RoarRecover = 103,
    StrafePrep = 104,
    Strafe = 105,
    Land = 106,
    LandRecover = 107
  };

  public override WorldObjectType WorldObjectType
  {
    get
    {
      return WorldObjectType.BossDragon;
    }
  }

  public override void launch_projectile(ProjectileLauncherData launcher_data,
                                         bool use_visual_position = false)
  {
    if (launcher_data.ProjectileType == ProjectileType.DragonStrafe)
    {
      launch_strafe_projectile(launcher_data);
      return;
    }

    base.launch_projectile(launcher_data, use_visual_position);
  }

  private void launch_strafe_projectile(ProjectileLauncherData launcher_data)
  {
    // Spawns at x 0 and the y of the level's top edge, whatever the boss's own position.
    Vector3 position = new Vector3(0, LevelManager.Instance.EdgeTop.transform.position.y);
    ProjectileManager.Instance.spawn_projectiles(launcher_data,
                                                 position, 
                                                 SpawnSource.Normal);
  }

  public override void apply_damage(DamageEventData damage_event_data)
  {
    //can't be damaged from the shielded side.
    if (!can_be_damaged(damage_event_data))
    {
      // A blocked hit still shows an effect, at the contact point if one is given and otherwise at
      // the boss position.
      Vector3 contact_position = damage_event_data.ContactPoint != null
                                ? (Vector3)damage_event_data.ContactPoint
                                : Position;
      VisualEffectsManager.Instance.spawn_visual_effect(VisualEffectImpactType.Anisotropic, contact_position);

      return;
    }

    base.apply_damage(damage_event_data);
  }

  public override AIStateType get_current_hit_state()
  {
    if (m_ai_state_machine == null)
    {
      return AIStateType.Invalid;
    }

    // Idle maps to Hit, and AltIdle or Moving to AltHit; any other state, or a missing state
    // machine, gives Invalid.
    if (m_ai_state_machine.CurrentAIStateType == AIStateType.Idle)
    {
      return AIStateType.Hit;
    }

    if (m_ai_state_machine.CurrentAIStateType == AIStateType.AltIdle ||
        m_ai_state_machine.CurrentAIStateType == AIStateType.Moving)
    {
      return AIStateType.AltHit;
    }

    return AIStateType.Invalid;
  }

  public override bool can_be_damaged(DamageEventData damage_event_data)
  {
    if (!base.can_be_damaged(damage_event_data))
    {
      return false;
    }

    if (damage_event_data.Normal == null)
    {
      return true;
    }

    // A unit normal passes when its angle to straight down is under the threshold. With 45 degrees
    // the bar is cos 45 ≈ 0.707, so a normal of (0,-1) scores 1 and deals damage, while (1,0)
    // scores 0 and is blocked. A hit with no normal is never blocked by this test.
    float cos_angle_threshold = Mathf.Cos(m_damage_angle_threshold * Mathf.Deg2Rad);
    return Vector2.Dot(damage_event_data.Normal.Value, 
                       UNSHIELDED_DIRECTION) > cos_angle_threshold;
  }
}
