using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Music and sound effects. Nothing is heard in this build: the manager keeps what would be playing
/// (the music, its volume while it fades in or out or is ducked, the last sound effect) and the
/// player's mute settings, which are saved with the game.
/// </summary>
public class SoundManager : MonoBehaviourSingleton<SoundManager> {
	private const string MUTE_MUSIC_SAVE_KEY = "SoundManager::MuteMusic";
	private const string MUTE_SFX_SAVE_KEY = "SoundManager::MuteSFX";

	[SerializeField] private float m_music_fade_duration = 1f;
	[SerializeField] private float m_music_ducked_volume = 0.3f;

	private SoundType m_music = SoundType.Invalid;
	private bool m_music_loop;
	private float m_music_fade_volume;
	private float m_music_duck_volume = 1f;
	private Coroutine m_music_routine;
	private Coroutine m_duck_routine;
	private SoundType m_last_sound = SoundType.Invalid;
	private float m_last_sound_time;

	public bool MuteMusic { get; set; }
	public bool MuteSFX { get; set; }

	/// <summary>Starts silent: no music, nothing ducked.</summary>
	public void setup() {
		StopAllCoroutines();
		m_music = SoundType.Invalid;
		m_music_fade_volume = 0f;
		m_music_duck_volume = 1f;
		m_last_sound = SoundType.Invalid;
	}

	public void load() {
		MuteMusic = SaveSystem.get_bool(MUTE_MUSIC_SAVE_KEY, false);
		MuteSFX = SaveSystem.get_bool(MUTE_SFX_SAVE_KEY, false);
	}

	public void save() {
		SaveSystem.set_bool(MUTE_MUSIC_SAVE_KEY, MuteMusic);
		SaveSystem.set_bool(MUTE_SFX_SAVE_KEY, MuteSFX);
	}

	/// <summary>Plays the sound effect after the delay, unless sound effects are muted then.</summary>
	public void play_sound(SoundType sound_type, float delay = 0f) {
		if (sound_type == SoundType.Invalid) { return; }

		if (delay > 0f) {
			GameHelper.wait_to_call(this, () => play_sound(sound_type), delay);
			return;
		}

		if (MuteSFX) { return; }
		m_last_sound = sound_type;
		m_last_sound_time = Time.time;
	}

	/// <summary>After the delay the music starts (from silence when fading in) in place of any other.</summary>
	public void play_music(SoundType music_type, bool fade_in, float delay = 0f, bool loop = true) {
		if (m_music_routine != null) { StopCoroutine(m_music_routine); }
		m_music_routine = StartCoroutine(play_music_coroutine(music_type, fade_in, delay, loop));
	}

	/// <summary>
	/// After the delay the music stops, fading out first when asked. Returns the seconds until it is
	/// silent, which callers wait before starting other music.
	/// </summary>
	public float stop_music(bool fade_out, float delay = 0f) {
		float fade = fade_out && m_music != SoundType.Invalid ? m_music_fade_duration : 0f;

		if (m_music_routine != null) { StopCoroutine(m_music_routine); }
		m_music_routine = StartCoroutine(stop_music_coroutine(delay, fade));

		return delay + fade;
	}

	/// <summary>Lowers the music (behind a pause menu) over the duration.</summary>
	public void duck_music(float duration) {
		if (m_duck_routine != null) { StopCoroutine(m_duck_routine); }
		m_duck_routine = StartCoroutine(duck_coroutine(m_music_ducked_volume, duration));
	}

	/// <summary>Brings ducked music back to its full volume over the duration.</summary>
	public void lift_music(float duration) {
		if (m_duck_routine != null) { StopCoroutine(m_duck_routine); }
		m_duck_routine = StartCoroutine(duck_coroutine(1f, duration));
	}

	private IEnumerator play_music_coroutine(SoundType music_type, bool fade_in, float delay, bool loop) {
		if (delay > 0f) { yield return new WaitForSeconds(delay); }

		m_music = music_type;
		m_music_loop = loop;

		if (!fade_in) {
			m_music_fade_volume = 1f;
			yield break;
		}

		m_music_fade_volume = 0f;
		yield return fade_coroutine(1f, m_music_fade_duration);
	}

	private IEnumerator stop_music_coroutine(float delay, float fade) {
		if (delay > 0f) { yield return new WaitForSeconds(delay); }
		yield return fade_coroutine(0f, fade);

		m_music = SoundType.Invalid;
		m_music_loop = false;
	}

	private IEnumerator fade_coroutine(float to, float duration) {
		return lerp_coroutine(m_music_fade_volume, to, duration, x => m_music_fade_volume = x);
	}

	private IEnumerator duck_coroutine(float to, float duration) {
		return lerp_coroutine(m_music_duck_volume, to, duration, x => m_music_duck_volume = x);
	}

	private static IEnumerator lerp_coroutine(float from, float to, float duration, Action<float> set) {
		for (float t = 0f; t < duration; t += Time.deltaTime) {
			set(Mathf.Lerp(from, to, t / duration));
			yield return null;
		}
		set(to);
	}
}
