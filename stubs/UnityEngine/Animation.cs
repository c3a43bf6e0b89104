// Stand-in for the game engine's legacy Animation component: plays its clips on the engine clock and
// keeps their state; it moves nothing and sends no animation events.
using System.Collections.Generic;

namespace UnityEngine {
	public class Animation : Behaviour {
		public AnimationClip clip;
		[SerializeField] AnimationClip[] m_clips;
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

		/// <summary>The state of the clip of that name (the default clip or one of the component's clips), or null.</summary>
		public AnimationState this[string name] {
			get {
				if (m_states.TryGetValue(name, out var state)) { return state; }
				AnimationClip found = clip != null && clip.name == name ? clip : null;
				if (found == null && m_clips != null) { foreach (var c in m_clips) { if (c != null && c.name == name) { found = c; break; } } }
				if (found == null) { return null; }
				state = new AnimationState(found);
				m_states[name] = state;
				return state;
			}
		}

		public bool IsPlaying(string name) {
			AnimationState state = this[name];
			return state != null && state.playing;
		}

		/// <summary>Plays the default clip from its state's current time.</summary>
		public bool Play() { return clip != null && Play(clip.name); }

		/// <summary>Plays the named clip from its state's current time and stops the others.</summary>
		public bool Play(string name) {
			AnimationState state = this[name];
			if (state == null) { return false; }
			foreach (var other in m_states.Values) { if (other != state) { other.stop(); } }
			state.play();
			return true;
		}

		/// <summary>Fades to the named clip; with nothing drawn the fade is a switch.</summary>
		public void CrossFade(string name) { Play(name); }

		/// <summary>Stops every clip and rewinds it.</summary>
		public void Stop() { foreach (var state in m_states.Values) { state.stop(); } }
	}
}
