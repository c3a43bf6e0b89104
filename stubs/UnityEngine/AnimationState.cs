// Stand-in for the game engine's AnimationState: one clip's play state on the engine clock (Time.time);
// a clip that does not loop stops at its end (or at its start when played backwards).
namespace UnityEngine {
	public class AnimationState {
		readonly AnimationClip m_clip;
		float m_time, m_speed = 1f, m_stamp;
		bool m_playing;

		internal AnimationState(AnimationClip clip) { m_clip = clip; }

		internal AnimationClip clip { get { return m_clip; } }
		public float length { get { return m_clip.length; } }

		public float time {
			get { settle(); return m_playing ? m_time + (Time.time - m_stamp) * m_speed : m_time; }
			set { m_time = value; m_stamp = Time.time; }
		}

		public float speed {
			get { return m_speed; }
			set { rebase(); m_speed = value; }
		}

		internal bool playing { get { settle(); return m_playing; } }

		internal void play() {
			rebase();
			m_playing = true;
		}

		/// <summary>Stopping rewinds the clip to its start, as in the engine.</summary>
		internal void stop() {
			m_playing = false;
			m_time = 0f;
		}

		void rebase() { m_time = time; m_stamp = Time.time; }

		// A clip that does not loop ends once its time runs past either end.
		void settle() {
			if (!m_playing || m_clip.wrapMode == WrapMode.Loop || m_clip.wrapMode == WrapMode.PingPong || m_clip.wrapMode == WrapMode.ClampForever) { return; }
			float t = m_time + (Time.time - m_stamp) * m_speed;
			if ((m_speed > 0f && t >= length) || (m_speed < 0f && t <= 0f)) { stop(); }
		}
	}
}
