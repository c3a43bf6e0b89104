using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ball in play. It speeds up from its minimum to its maximum speed over AccelerationTime, plus
/// a boost from hits that decays again, bounces off everything solid it touches, damages world
/// objects and projectiles it hits, and is lost once it falls below the fail zone. Ball power-ups
/// applied to it add their damage and show their effect until the ball is reset.
/// </summary>
public class Ball : MonoBehaviour, IPoolResource
{
	public static event Action<Ball> on_ball_lost_event;
	public static event Action<Ball> on_ball_launched_event;

	[Serializable]
	private class EffectVisual
	{
		[SerializeField]
		private PowerUpBall.EffectType m_effect_type = PowerUpBall.EffectType.None;
		[SerializeField]
		private GameObject m_visual;

		public PowerUpBall.EffectType EffectType { get { return m_effect_type; } }
		public GameObject Visual { get { return m_visual; } }
	}

	[SerializeField]
	private float m_speed_min;
	[SerializeField]
	private float m_speed_max;
	[SerializeField]
	private int m_damage = 1;
	[SerializeField]
	private float m_boost_decay;
	[SerializeField]
	private float m_magnet_steering;
	[SerializeField]
	private EffectVisual[] m_effect_visuals;

	private Rigidbody2D m_rigidbody;
	private Collider2D m_collider;
	private Vector2 m_direction = Vector2.up;
	private bool m_in_play;
	private float m_time_in_play;
	private float m_boost;
	private List<PowerUpBall> m_power_ups = new List<PowerUpBall>(2);

	public int ResourceID { get; set; }

	public Collider2D Collider { get { return m_collider; } }

	public Vector3 Position { get { return transform.position; } }

	/// <summary>
	/// Seconds from launch to full speed, taken from BallManager when the ball is refreshed.
	/// </summary>
	public float AccelerationTime { get; private set; }

	public float CurrentSpeed { get; private set; }

	public int PaddleBounces { get; private set; }

	/// <summary>
	/// The ball's own damage plus that of every ball power-up on it.
	/// </summary>
	public int Damage
	{
		get
		{
			int damage = m_damage;

			foreach (PowerUpBall power_up in m_power_ups)
			{
				damage += power_up.Damage;
			}

			return damage;
		}
	}

	/// <summary>
	/// Readies a ball fresh from the pool to wait on the paddle.
	/// </summary>
	public void refresh()
	{
		AccelerationTime = MonoBehaviourSingleton<BallManager>.Instance.BallAccelerationTime.Value;
		m_in_play = false;
		m_time_in_play = 0f;
		m_boost = 0f;
		m_direction = Vector2.up;
		CurrentSpeed = m_speed_min;
		PaddleBounces = 0;
		m_rigidbody.velocity = Vector2.zero;
		refresh_effect_visuals();
	}

	/// <summary>
	/// Stops the ball and ends the power-ups on it, before it goes back to the pool.
	/// </summary>
	public void reset()
	{
		m_in_play = false;
		m_rigidbody.velocity = Vector2.zero;
		PaddleBounces = 0;

		List<PowerUpBall> power_ups = new List<PowerUpBall>(m_power_ups);
		m_power_ups.Clear();
		refresh_effect_visuals();

		foreach (PowerUpBall power_up in power_ups)
		{
			power_up.deactivate();
		}
	}

	/// <summary>
	/// Sends the ball along direction, colliding from now on. Unless keep_speed is set it starts
	/// again from its minimum speed without boost.
	/// </summary>
	public void launch(Vector2 direction, bool keep_speed)
	{
		m_collider.enabled = true;
		m_direction = direction.normalized;

		if (!keep_speed)
		{
			m_time_in_play = 0f;
			m_boost = 0f;
		}

		m_in_play = true;
		update_velocity();

		if (on_ball_launched_event != null)
		{
			on_ball_launched_event(this);
		}
	}

	/// <summary>
	/// Bends the ball's path by an impulse; the speed stays as it is.
	/// </summary>
	public void add_impulse(Vector2 impulse)
	{
		Vector2 velocity = m_direction * CurrentSpeed + impulse;

		if (velocity.sqrMagnitude > 0f)
		{
			m_direction = velocity.normalized;
		}

		update_velocity();
	}

	public void apply_power_up(PowerUpBall power_up)
	{
		if (!m_power_ups.Contains(power_up))
		{
			m_power_ups.Add(power_up);
		}

		refresh_effect_visuals();
	}

	public bool is_power_up_active(PowerUpBall power_up)
	{
		return m_power_ups.Contains(power_up);
	}

	private void refresh_effect_visuals()
	{
		PowerUpBall.EffectType effects = PowerUpBall.EffectType.None;

		foreach (PowerUpBall power_up in m_power_ups)
		{
			effects |= power_up.Effect;
		}

		// Exactly one visual shows: the one made for the combination on the ball, e.g. FireLightning
		// for both.
		foreach (EffectVisual effect_visual in m_effect_visuals)
		{
			if (effect_visual.Visual != null)
			{
				effect_visual.Visual.SetActive(effect_visual.EffectType == effects);
			}
		}
	}

	private void update_velocity()
	{
		float acceleration = AccelerationTime > 0f ? m_time_in_play / AccelerationTime : 1f;
		CurrentSpeed = Mathf.Lerp(m_speed_min, m_speed_max, acceleration) + m_boost;
		m_rigidbody.velocity = m_in_play ? m_direction * CurrentSpeed : Vector2.zero;
	}

	private void lose()
	{
		m_in_play = false;
		m_rigidbody.velocity = Vector2.zero;

		if (on_ball_lost_event != null)
		{
			on_ball_lost_event(this);
		}
	}

	private void FixedUpdate()
	{
		if (!m_in_play)
		{
			return;
		}

		// A paused world holds the ball where it is; the clock of its speed-up stops too.
		if (Main.IsWorldPaused)
		{
			m_rigidbody.velocity = Vector2.zero;
			return;
		}

		float delta_time = Time.fixedDeltaTime;
		m_time_in_play += delta_time;
		m_boost = Mathf.MoveTowards(m_boost, 0f, m_boost_decay * MonoBehaviourSingleton<BallManager>.Instance.BallBoostDecayModifier.Value * delta_time);

		// A magnetic paddle pulls a falling ball toward itself, turning its path a little each
		// step.
		Paddle paddle = MonoBehaviourSingleton<Paddle>.Instance;

		if (paddle.IsMagnetic && m_direction.y < 0f)
		{
			Vector2 to_paddle = ((Vector2)paddle.LaunchTransformCenter.position - (Vector2)Position).normalized;
			m_direction = Vector2.MoveTowards(m_direction, to_paddle, m_magnet_steering * delta_time).normalized;
		}

		update_velocity();

		if (Position.y < MonoBehaviourSingleton<LevelManager>.Instance.FailZone.transform.position.y)
		{
			lose();
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (!m_in_play)
		{
			return;
		}

		GameObject other = collision.gameObject;
		ContactPoint2D[] contacts = collision.contacts;
		Vector2 normal = contacts.Length > 0 ? contacts[0].normal : -m_direction;
		Vector2 contact_point = contacts.Length > 0 ? contacts[0].point : (Vector2)Position;

		// The paddle sends the ball off at an angle set by where it was hit.
		if (other.layer == LayerDefinitions.Paddle)
		{
			m_direction = MonoBehaviourSingleton<Paddle>.Instance.bounce(this);
			++PaddleBounces;
			update_velocity();
			return;
		}

		DamageEventData damage_event_data = new DamageEventData
		{
			Culprit = this,
			DamageType = DamageType.Impact,
			Amount = Damage,
			Direction = m_direction,
			Normal = normal,
			ContactPoint = contact_point,
		};

		// Projectiles take the hit and the ball flies on through.
		if (other.layer == LayerDefinitions.Projectile)
		{
			ProjectileBase projectile = other.GetComponentInParent<ProjectileBase>();

			if (projectile != null)
			{
				projectile.apply_damage(damage_event_data);
			}

			return;
		}

		Vector2 direction = m_direction;

		// Only a ball moving into the surface turns, so a second contact with the same wall cannot
		// send it back inside.
		if (Vector2.Dot(direction, normal) < 0f)
		{
			direction = MathHelper.reflect(direction, normal);
		}

		if (other.layer == LayerDefinitions.WorldObject)
		{
			WorldObjectBase world_object = other.GetComponentInParent<WorldObjectBase>();

			if (world_object != null)
			{
				if (world_object.can_be_damaged(damage_event_data))
				{
					world_object.apply_damage(damage_event_data);
				}

				m_boost += world_object.reflect_and_boost(ref direction, this);
			}
		}

		m_direction = direction.normalized;
		update_velocity();
	}

	private void Awake()
	{
		m_rigidbody = GetComponent<Rigidbody2D>();
		m_collider = GetComponent<Collider2D>();
	}
}
