// Stand-in for NGUI's UITweener: the base of the tweens. While enabled it runs on the engine clock
// (unscaled when ignoreTimeScale) after its delay, moving its factor from 0 to 1 over duration
// (1 to 0 when played in reverse); a Once tween stops and disables itself at the end, a Loop tween
// starts over.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop }

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	float m_factor;
	float m_direction = 1f;
	bool m_started;
	float m_start_time;

	/// <summary>Applies the tween's value at the given factor, 0 being the start and 1 the end.</summary>
	protected abstract void on_sample(float factor);

	float now { get { return ignoreTimeScale ? Time.unscaledTime : Time.time; } }

	void Update() {
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!m_started) {
			m_started = true;
			m_start_time = now + delay;
		}
		if (now < m_start_time) { return; }
		m_factor += (duration > 0f ? 1f / duration : 1000f) * m_direction * delta;
		if (style == Style.Loop) {
			if (m_factor > 1f || m_factor < 0f) { m_factor -= Mathf.Floor(m_factor); }
			on_sample(m_factor);
			return;
		}
		if (m_factor > 1f || m_factor < 0f) {
			m_factor = Mathf.Clamp01(m_factor);
			on_sample(m_factor);
			enabled = false;
			return;
		}
		on_sample(m_factor);
	}

	public void PlayForward() { play(1f); }
	public void PlayReverse() { play(-1f); }

	void play(float direction) {
		m_direction = direction;
		enabled = true;
	}

	/// <summary>Puts the tween back at its start (its end when reversed); the delay counts again.</summary>
	public void ResetToBeginning() {
		m_started = false;
		m_factor = m_direction < 0f ? 1f : 0f;
		on_sample(m_factor);
	}
}
