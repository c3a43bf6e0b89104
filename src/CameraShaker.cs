using UnityEngine;

/// <summary>
/// Shakes its transform (the camera rig) around its rest position; the shake fades linearly over
/// its duration. A stronger shake replaces a weaker one still running.
/// </summary>
public class CameraShaker : MonoBehaviourSingleton<CameraShaker>
{
	private Vector3 m_rest_position;
	private float m_intensity;
	private float m_duration;
	private float m_remaining;

	public void shake(float intensity, float duration)
	{
		if (duration <= 0f || intensity <= 0f)
		{
			return;
		}

		float current = m_remaining > 0f ? m_intensity * (m_remaining / m_duration) : 0f;

		if (intensity < current)
		{
			return;
		}

		if (m_remaining <= 0f)
		{
			m_rest_position = transform.localPosition;
		}

		m_intensity = intensity;
		m_duration = duration;
		m_remaining = duration;
	}

	private void LateUpdate()
	{
		if (m_remaining <= 0f)
		{
			return;
		}

		m_remaining -= Time.deltaTime;

		if (m_remaining <= 0f)
		{
			transform.localPosition = m_rest_position;
			return;
		}

		Vector2 offset = Random.insideUnitCircle * m_intensity * (m_remaining / m_duration);
		transform.localPosition = m_rest_position + (Vector3)offset;
	}

	private void Awake()
	{
		MonoBehaviourSingleton<CameraShaker>.Instance = this;
	}
}
