using UnityEngine;

/// <summary>
/// Something that flies about the level (projectiles, loot). Subclasses set m_base_velocity and
/// move by Velocity, which is the base velocity slowed while the object is inside an active slow
/// field: the longer it stays in, the slower it gets (PowerUpSlowField.speed_percent).
/// </summary>
public class MovingObjectBase : MonoBehaviour
{
	protected Transform m_transform;
	protected Vector2 m_base_velocity;

	private float m_slow_field_time;

	public Vector3 Position
	{
		get { return m_transform.position; }
		set { m_transform.position = value; }
	}

	public Vector2 Velocity
	{
		get
		{
			PowerUpSlowField slow_field = PowerUpSlowField.Instance;

			if (m_slow_field_time <= 0f || slow_field == null)
			{
				return m_base_velocity;
			}

			float time_normalized = slow_field.AccelerationTime > 0f ? Mathf.Clamp01(m_slow_field_time / slow_field.AccelerationTime) : 1f;
			return m_base_velocity * slow_field.speed_percent(time_normalized);
		}
	}

	/// <summary>
	/// Counts the time spent inside an active slow field; leaving it starts the count again.
	/// </summary>
	protected virtual void Update()
	{
		PowerUpSlowField slow_field = PowerUpSlowField.Instance;

		if (slow_field != null && slow_field.IsActive && slow_field.contains(m_transform.position))
		{
			if (!Main.IsWorldPaused)
			{
				m_slow_field_time += Time.deltaTime;
			}
		}
		else
		{
			m_slow_field_time = 0f;
		}
	}

	protected virtual void Awake()
	{
		m_transform = transform;
	}
}
