// Not a service API: the service stand-ins' own helper. It answers a service request on the next
// frame, as a plugin's callback object does, from a hidden object kept across scene loads, and
// hands the application's pause to the notifications stand-in (the device schedules then).
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class ServiceRunner : MonoBehaviour {
	static ServiceRunner s_instance;
	readonly List<(int frame, Action action)> m_pending = new List<(int, Action)>();

	/// <summary>Runs the action in the Update of the frame after this one.</summary>
	internal static void next_frame(Action action) {
		ensure();
		s_instance.m_pending.Add((Time.frameCount, action));
	}

	/// <summary>Makes the hidden object when there is none (first use, or after a fresh engine).</summary>
	internal static void ensure() {
		if (s_instance != null) { return; }
		var go = new GameObject("ServiceCallbacks");
		DontDestroyOnLoad(go);
		s_instance = go.AddComponent<ServiceRunner>();
	}

	void Update() {
		if (m_pending.Count == 0) { return; }
		var due = m_pending.FindAll(p => p.frame < Time.frameCount);
		m_pending.RemoveAll(p => p.frame < Time.frameCount);
		foreach (var p in due) {
			try { p.action(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	void OnApplicationPause(bool paused) { NotificationsManager.on_application_pause(paused); }
}
