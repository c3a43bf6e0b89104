using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps playing clips picked at random from its list, with a random pause after each, until
/// stopped.
/// </summary>
public class AnimationRandom : MonoBehaviour
{
	[SerializeField]
	private Animation m_animation;
	[SerializeField]
	private AnimationClip[] m_clips;
	[SerializeField]
	private float m_delay_min;
	[SerializeField]
	private float m_delay_max;

	public void play_random_animation()
	{
		stop();

		if (m_animation == null || m_clips.Length == 0)
		{
			return;
		}

		StartCoroutine(play_coroutine());
	}

	public void stop()
	{
		StopAllCoroutines();
	}

	private IEnumerator play_coroutine()
	{
		while (true)
		{
			AnimationClip clip = m_clips[Random.Range(0, m_clips.Length)];
			m_animation.CrossFade(clip.name);

			yield return new WaitForSeconds(clip.length + Random.Range(m_delay_min, m_delay_max));
		}
	}
}
