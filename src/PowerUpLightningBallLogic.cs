/*
 * Fires lightning bolts from a ball at nearby world objects and projectiles. Awake finds the Ball
 * among the parents and sizes a reusable collider buffer. Each Update, while the world runs, the
 * ball is in play and its collider is enabled, every bolt slot charges on its own and, once
 * charged, tries one bolt within its range. A bolt hits the nearest candidate that accepts it,
 * deals fixed impact damage and spawns a beam from this transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpLightningBallLogic : MonoBehaviour
{
    [Serializable]
    public class BoltSlot
    {
        /// <summary>
        /// Counts up in Update until it reaches ChargeDuration; a duration of 0 leaves the slot
        /// charged from the start.
        /// </summary>
        public float ChargeTime { get; set; }
        public float ChargeDuration { get { return m_charge_duration; } }
        public bool IsCharged { get { return ChargeTime >= ChargeDuration; } }
        public float Range { get { return m_range; } }

        [SerializeField]
        private float m_charge_duration;
        [SerializeField]
        private float m_range;
    }

    private class DistanceComparer : IComparer<Collider2D>
    {
        private Ball m_ball;

        public DistanceComparer(Ball ball) { m_ball = ball; }

        /// <summary>
        /// Squared distance from the ball's position at sort time ranks the same as true distance
        /// without a square root.
        /// </summary>
        public int Compare(Collider2D x, Collider2D y) { return square_distance(x).CompareTo(square_distance(y)); }

        private float square_distance(Collider2D collider)
        {
            return (collider.bounds.center - m_ball.Position).sqrMagnitude;
        }
    }

    [SerializeField]
    private VisualEffectBeamType m_beam_type = VisualEffectBeamType.Invalid;
    [SerializeField]
    private int m_bolt_damage;
    [SerializeField]
    private BoltSlot[] m_bolt_slots;
    [SerializeField]
    private List<WorldObjectType> m_world_object_blacklist;

    private Ball m_ball;
    private Transform m_transform;
    private Collider2D[] m_bolt_candidates;
    private DistanceComparer m_distance_comparer;

    private bool fire_bolt(float range)
    {
        int k_layer_mask = 1 << LayerDefinitions.Projectile | 1 << LayerDefinitions.WorldObject;
        // The search radius is three quarters of the slot's range, e.g. range 4 searches 3 units;
        // at most the buffer's length of colliders is returned.
        int num_candidates = Physics2D.OverlapCircleNonAlloc(m_ball.Position, range * 0.75f, m_bolt_candidates, k_layer_mask);
        if (num_candidates == 0)
            return false;

        // Only the filled part is sorted, nearest first, so the closest eligible target is hit and
        // at most one per call.
        Array.Sort(m_bolt_candidates, 0, num_candidates, m_distance_comparer);

        for (int i = 0; i < num_candidates; ++i)
        {
            var go = m_bolt_candidates[i].gameObject;

            if (go.layer == LayerDefinitions.WorldObject)
            {
                // ignore trigger colliders - they're usually overlaps that would result in double-hit
                if (m_bolt_candidates[i].isTrigger)
                    continue;

                var world_object = go.GetComponent<WorldObjectBase>();
                if (fire_bolt(world_object))
                    return true;
            }
            else if (go.layer == LayerDefinitions.Projectile)
            {
                // GetComponentInParent also finds a ProjectileBase on the collider's own object or
                // on any parent.
                var projectile = go.GetComponentInParent<ProjectileBase>();
                if (fire_bolt(projectile))
                    return true;
            }
        }

        return false;
    }

    private bool fire_bolt(WorldObjectBase world_object)
    {
        // Returning false for blacklisted types, or objects that refuse this damage, lets the
        // search move on to the next candidate.
        if (m_world_object_blacklist.Contains(world_object.WorldObjectType))
            return false;

        DamageEventData damage_data = new DamageEventData
        {
            Culprit = this,
            DamageType = DamageType.Impact,
            Amount = m_bolt_damage,
            Direction = world_object.Center - m_ball.Position,
            Normal = (m_ball.Position - world_object.Center).normalized,
            ContactPoint = world_object.Center,
        };

        if (!world_object.can_be_damaged(damage_data))
            return false;

        world_object.apply_damage(damage_data);
        spawn_bolt(world_object.Center);

        return true;
    }

    private bool fire_bolt(ProjectileBase projectile)
    {
        // Only projectiles destroyed by damage count as targets; any others are passed over.
        if (!projectile.DestroyOnApplyDamage)
            return false;

        DamageEventData damage_data = new DamageEventData
        {
            Culprit = this,
            DamageType = DamageType.Impact,
            Amount = m_bolt_damage,
            Direction = projectile.Position - m_ball.Position,
            Normal = Vector2.zero,
            ContactPoint = projectile.Position,
        };

        projectile.apply_damage(damage_data);
        spawn_bolt(projectile.Center);

        return true;
    }

    private void spawn_bolt(Vector3 target)
    {
        MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_beam_type, m_transform, target);
    }

    private void Update()
    {
        if (Main.IsWorldPaused)
            return;

        if (MonoBehaviourSingleton<BallManager>.Instance.BallState != BallState.InPlay)
            return;

        if (m_ball == null || !m_ball.Collider.enabled)
            return;

        foreach (var bolt_slot in m_bolt_slots)
        {
            if (!bolt_slot.IsCharged)
            {
                bolt_slot.ChargeTime += Time.deltaTime;
            }
            else if (fire_bolt(bolt_slot.Range))
            {
                // Charge is kept when no target was found, so a charged slot retries every frame
                // and fires as soon as something comes in range.
                bolt_slot.ChargeTime = 0f;
            }
        }
    }

    private void Awake()
    {
        m_ball = GetComponentInParent<Ball>();
        // Without a Ball nothing else is set up; Update then stops at its null check.
        if (m_ball == null)
            return;

        m_transform = transform;

        float max_range = 0f;
        // The largest slot range sizes the one buffer shared by every slot.
        foreach (var bolt_slot in m_bolt_slots)
        {
            if (bolt_slot.Range > max_range)
                max_range = bolt_slot.Range;
        }

        const int k_collider_limit = 238;
        // Buffer length is the max range squared, rounded up and capped at 238: max range 5 gives
        // 25 entries, 20 gives 238.
        var num_candidates = Mathf.Min(k_collider_limit, Mathf.CeilToInt(max_range * max_range));
        m_bolt_candidates = new Collider2D[num_candidates];

        m_distance_comparer = new DistanceComparer(m_ball);
    }
}
