using UnityEngine;

/// <summary>
/// Measures frames per second in real time over intervals of m_interval seconds: the last
/// interval's rate, the average since it started and the lowest interval (float.MaxValue until
/// the first interval ends).
/// </summary>
public class FPSCounter : MonoBehaviour
{
	[SerializeField] private float m_interval = 0.5f;

	private int m_interval_frames;
	private float m_interval_time;
	private int m_total_frames;
	private float m_total_time;

	public float FPS { get; private set; }

	public float AverageFPS { get; private set; }

	public float LowestFPS { get; private set; }

	private void Update()
	{
		++m_interval_frames;
		m_interval_time += Time.unscaledDeltaTime;

		if (m_interval_time < m_interval)
		{
			return;
		}

		FPS = m_interval_frames / m_interval_time;
		LowestFPS = Mathf.Min(LowestFPS, FPS);

		m_total_frames += m_interval_frames;
		m_total_time += m_interval_time;
		AverageFPS = m_total_frames / m_total_time;

		m_interval_frames = 0;
		m_interval_time = 0f;
	}

	private void Awake()
	{
		LowestFPS = float.MaxValue;
	}
}
