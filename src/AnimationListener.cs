/*
 * Plays the assigned particle system and, unless the sound type is still Invalid, the matching
 * sound effect as well.
 */
using UnityEngine;

public class AnimationListener : MonoBehaviour 
{
	[SerializeField] private UnityEngine.ParticleSystem m_particle_system;
	[SerializeField] private SoundType m_sound_type = SoundType.Invalid;

	public void play_particle_system()
	{
		m_particle_system.Play();
		
		if(m_sound_type != SoundType.Invalid)
		{
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_type);
		}
	}
}
