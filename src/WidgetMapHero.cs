/*
 * Drives a map hero's animation. It walks while following the path, plays random idles when it
 * stops, and plays a celebration clip whose length is returned to the caller.
 */
using UnityEngine;

public class WidgetMapHero : MonoBehaviour
{
	/// <summary>
	/// True while the Animation component is playing the clip named by the celebration clip.
	/// </summary>
	public bool IsCelebrating { get { return m_animation.IsPlaying(m_clip_celebration.name); } }

	public void on_path_start()
	{
		m_random_idle.stop();
		m_animation.CrossFade(m_clip_walking.name);
	}

	public void on_path_finished_listener()
	{
		m_random_idle.play_random_animation();
	}
	
	// Returns the amount of time before the animation can be fired again.
	public float celebrate()
	{
		// The hero is activated first, so the celebration can play even when the hero was hidden.
		gameObject.SetActive(true);
		m_random_idle.stop();
		m_animation.CrossFade(m_clip_celebration.name);
		return m_clip_celebration.length;
	}
	
	[SerializeField] private Animation m_animation;
	[SerializeField] private AnimationClip m_clip_celebration;
	[SerializeField] private AnimationClip m_clip_walking;
	[SerializeField] private AnimationRandom m_random_idle;
}
