// Stand-in for the game engine's ParticleSystem: keeps whether it plays and emits; no particles.
namespace UnityEngine {
	public class ParticleSystem : Component {
		bool m_playing;
		bool m_emitting = true;

		public bool isPlaying { get { return m_playing; } }

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public void Play() { Play(true); }
		public void Play(bool with_children) { set_playing(with_children, true); }
		public void Stop() { Stop(true); }
		public void Stop(bool with_children) { set_playing(with_children, false); }
		/// <summary>Removes the live particles: there are none to remove here.</summary>
		public void Clear() { }

		void set_playing(bool with_children, bool playing) {
			if (!with_children) { m_playing = playing; return; }
			foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) { ps.m_playing = playing; }
		}

		/// <summary>A view of the system's emission settings: writing to it changes the system.</summary>
		public struct EmissionModule {
			readonly ParticleSystem m_system;
			internal EmissionModule(ParticleSystem system) { m_system = system; }
			public bool enabled { get { return m_system.m_emitting; } set { m_system.m_emitting = value; } }
		}
	}
}
