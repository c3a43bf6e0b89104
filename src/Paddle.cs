using UnityEngine;

/// <summary>
/// The player's paddle. While a ball is in play (and during the level celebration) it follows the
/// touch sideways between the level edges, slowed or held by the status effects projectiles put on
/// it; moving shakes those effects off sooner. Balls bounce off it at an angle set by where they
/// hit, loot that touches it is collected, and its length is a dynamic difficulty value.
/// </summary>
public class Paddle : MonoBehaviourSingleton<Paddle>
{
	[SerializeField]
	private Transform m_launch_transform_center;
	[SerializeField]
	private Transform m_launch_transform_left;
	[SerializeField]
	private Transform m_launch_transform_right;
	[SerializeField]
	private DynamicDifficultyFloat m_collider_length;
	[SerializeField]
	private float m_max_speed;
	[SerializeField]
	private float m_max_bounce_angle = 60f;
	[SerializeField]
	private float m_effect_reduction_per_unit;
	[SerializeField]
	private StatusEffectController m_status_effects;

	private BoxCollider2D m_collider;

	public Transform LaunchTransformCenter { get { return m_launch_transform_center; } }

	public Transform LaunchTransformLeft { get { return m_launch_transform_left; } }

	public Transform LaunchTransformRight { get { return m_launch_transform_right; } }

	public DynamicDifficultyFloat ColliderLength { get { return m_collider_length; } }

	/// <summary>
	/// Balls bounced off the paddle in the current level.
	/// </summary>
	public int BallBounces { get; private set; }

	/// <summary>
	/// Set by the magnet power-up; it lasts while the ball stays in play.
	/// </summary>
	public bool IsMagnetic { get; set; }

	public void apply_projectile_effect(ProjectileEffectTypeDescription projectile_effect)
	{
		m_status_effects.apply_projectile_effect(projectile_effect);
	}

	public void remove_projectile_effect(ProjectileEffectTypeDescription projectile_effect)
	{
		m_status_effects.remove_projectile_effect(projectile_effect);
	}

	/// <summary>
	/// Direction a ball leaves in after hitting the paddle: straight up at the centre, tilting
	/// toward m_max_bounce_angle at either end; e.g. a hit halfway to the right end leaves at half
	/// the angle to the right.
	/// </summary>
	public Vector2 bounce(Ball ball)
	{
		++BallBounces;

		float half_length = m_collider.size.x * 0.5f;
		float offset = half_length > 0f ? Mathf.Clamp((ball.Position.x - transform.position.x) / half_length, -1f, 1f) : 0f;
		float angle = offset * m_max_bounce_angle * Mathf.Deg2Rad;

		return new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
	}

	private void move_toward(float target_x)
	{
		float half_length = m_collider.size.x * 0.5f;
		float min_x = MonoBehaviourSingleton<LevelManager>.Instance.EdgeLeft.transform.position.x + half_length;
		float max_x = MonoBehaviourSingleton<LevelManager>.Instance.EdgeRight.transform.position.x - half_length;

		Vector3 position = transform.position;
		float new_x = Mathf.MoveTowards(position.x, Mathf.Clamp(target_x, min_x, max_x), m_max_speed * m_status_effects.SlowFactor * Time.deltaTime);
		float delta = new_x - position.x;

		if (delta == 0f)
		{
			return;
		}

		transform.position = new Vector3(new_x, position.y, position.z);
		m_status_effects.reduce_effect_times(Mathf.Abs(delta) * m_effect_reduction_per_unit, delta < 0f ? StatusEffectController.Direction.Left : StatusEffectController.Direction.Right);
	}

	private void acquire_loot(GameObject other)
	{
		LootBase loot = other.GetComponentInParent<LootBase>();

		if (loot != null && loot.gameObject.activeSelf)
		{
			loot.acquire();
		}
	}

	private void apply_collider_length()
	{
		if (!m_collider_length.IsRegistered)
		{
			return;
		}

		m_collider.size = new Vector2(m_collider_length.Value, m_collider.size.y);
	}

	private void on_level_setup_start_listener()
	{
		BallBounces = 0;
		IsMagnetic = false;

		// A fresh length is picked for every level; the assist points spent on it once the level's
		// objects are loaded are applied when its setup completes.
		m_collider_length.register(this);
		apply_collider_length();
	}

	private void on_level_quit_listener(LevelQuitSource source)
	{
		IsMagnetic = false;
		m_status_effects.reset();
	}

	private void on_ball_state_changed_listener(BallState state)
	{
		if (state != BallState.InPlay)
		{
			IsMagnetic = false;
		}
	}

	private void Update()
	{
		m_status_effects.update(Time.deltaTime);

		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null || Main.IsWorldPaused)
		{
			return;
		}

		// While a ball waits the touch aims it, so the paddle stays still.
		if (MonoBehaviourSingleton<BallManager>.Instance.BallState != BallState.InPlay && !LevelCelebration.IsPlaying)
		{
			return;
		}

		InputState input_state = InputHandler.Instance.InputState;

		if (input_state != InputState.NewTouch && input_state != InputState.Hold && input_state != InputState.Drag)
		{
			return;
		}

		if (m_status_effects.is_active(StatusEffectType.Stun) || m_status_effects.is_active(StatusEffectType.Knockback))
		{
			return;
		}

		move_toward(InputHandler.Instance.WorldPoint.x);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		acquire_loot(other.gameObject);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		acquire_loot(collision.gameObject);
	}

	private void Awake()
	{
		MonoBehaviourSingleton<Paddle>.Instance = this;

		m_collider = GetComponent<BoxCollider2D>();
		m_status_effects.set_up();

		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		LevelManager.on_level_setup_complete_event += apply_collider_length;
		LevelManager.on_level_quit_event += on_level_quit_listener;
		BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
	}

	private void OnDestroy()
	{
		LevelManager.on_level_setup_start_event -= on_level_setup_start_listener;
		LevelManager.on_level_setup_complete_event -= apply_collider_length;
		LevelManager.on_level_quit_event -= on_level_quit_listener;
		BallManager.on_ball_state_changed_event -= on_ball_state_changed_listener;
	}
}
