using UnityEngine;

/// <summary>
/// Plays one clip on a given Animation, stretched to a wanted length. A length of zero or below
/// plays the clip at its own speed.
/// </summary>
public class AnimationControllerSimple : MonoBehaviour
{
	[SerializeField]
	private AnimationClip m_clip;
	[SerializeField]
	private float m_speed = 1f;

	private float m_duration;

	public float AnimationClipLength { get { return m_clip != null ? m_clip.length : 0f; } }

	/// <summary>
	/// Seconds one play takes at the configured speed; set by init.
	/// </summary>
	public float Duration { get { return m_duration; } }

	public void init()
	{
		m_duration = m_speed > 0f ? AnimationClipLength / m_speed : 0f;
	}

	/// <summary>
	/// Starts the clip at start_time; with a positive duration the clip's speed is set so one play
	/// lasts exactly that long, e.g. a 2 s clip over 0.5 s plays at speed 4.
	/// </summary>
	public void play_animation(Animation animation, float duration, float start_time = 0f)
	{
		if (animation == null || m_clip == null)
		{
			return;
		}

		AnimationState state = animation[m_clip.name];

		if (state == null)
		{
			return;
		}

		state.speed = (duration > 0f && m_clip.length > 0f) ? m_clip.length / duration : m_speed;
		state.time = start_time;
		animation.Play(m_clip.name);
	}
}
