using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs coroutines on behalf of other scripts on its own object (kept across scene loads), so they go
/// on while the owner is inactive. A coroutine is known by its owner and a name: starting one again
/// under the same name replaces the one running, stopping it by that name ends it, and it ends when its
/// owner is destroyed.
/// </summary>
public class CoroutineManager : MonoBehaviourSingleton<CoroutineManager> {
	private readonly Dictionary<(MonoBehaviour owner, string name), IEnumerator> m_running = new Dictionary<(MonoBehaviour, string), IEnumerator>();

	public void start_coroutine(MonoBehaviour owner, string name, IEnumerator routine) {
		stop_coroutine(owner, name);

		var id = (owner, name);
		IEnumerator wrapper = null;
		wrapper = run(owner, routine, () => {
			if (m_running.TryGetValue(id, out IEnumerator current) && current == wrapper) { m_running.Remove(id); }
		});
		m_running[id] = wrapper;
		StartCoroutine(wrapper);
	}

	public void stop_coroutine(MonoBehaviour owner, string name) {
		var id = (owner, name);
		if (m_running.TryGetValue(id, out IEnumerator running)) { StopCoroutine(running); m_running.Remove(id); }
	}

	private static IEnumerator run(MonoBehaviour owner, IEnumerator routine, Action on_finished) {
		while (owner != null && routine.MoveNext()) {
			yield return routine.Current;
		}
		on_finished();
	}
}
