using System;
using UnityEngine;

/// <summary>
/// Turns the engine's application callbacks into the game's session events. Sending the app to the
/// background raises OnApplicationPauseEvent, bringing it back raises OnApplicationResumeEvent, and
/// quitting raises OnApplicationQuitEvent.
///
/// A return counts as a new session when the app was away for NEW_SESSION_SECONDS (30 minutes, the
/// usual analytics session timeout) or longer, measured on the engine's real-time clock. The pause
/// event always carries false: when the app leaves it is still the same session, and only the
/// return can tell.
///
/// The object lives across scenes and is made by the first subscription to any of the events, so
/// whoever listens makes sure it exists.
/// </summary>
public class SessionManager : MonoBehaviour {
	public const float NEW_SESSION_SECONDS = 30f * 60f;

	private static SessionManager s_instance;
	private static Action<bool> s_on_pause;
	private static Action<bool> s_on_resume;
	private static Action s_on_quit;

	private bool m_is_paused;
	private float m_time_paused;

	public static event Action<bool> OnApplicationPauseEvent {
		add { ensure_instance(); s_on_pause += value; }
		remove { s_on_pause -= value; }
	}

	public static event Action<bool> OnApplicationResumeEvent {
		add { ensure_instance(); s_on_resume += value; }
		remove { s_on_resume -= value; }
	}

	public static event Action OnApplicationQuitEvent {
		add { ensure_instance(); s_on_quit += value; }
		remove { s_on_quit -= value; }
	}

	private static void ensure_instance() {
		if (s_instance != null) { return; }

		GameObject game_object = new GameObject("SessionManager");
		DontDestroyOnLoad(game_object);
		s_instance = game_object.AddComponent<SessionManager>();
	}

	private void OnApplicationPause(bool paused) {
		// The engine may repeat a state; only a change counts.
		if (paused == m_is_paused) { return; }
		m_is_paused = paused;

		if (paused) {
			m_time_paused = Time.realtimeSinceStartup;
			if (s_on_pause != null) { s_on_pause(false); }
			return;
		}

		bool is_new_session_on_return = Time.realtimeSinceStartup - m_time_paused >= NEW_SESSION_SECONDS;
		if (s_on_resume != null) { s_on_resume(is_new_session_on_return); }
	}

	private void OnApplicationQuit() {
		if (s_on_quit != null) { s_on_quit(); }
	}
}
