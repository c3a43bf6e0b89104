// Stand-in for the local-notifications plugin's manager. The device part is done for real: the
// enabled choice is kept in the player prefs, as the plugin keeps it between runs; when the
// application goes to the background with notifications enabled, every active schedulable
// Notification whose fire time is still ahead is scheduled (logged, as nothing is drawn); when it
// comes back, or notifications are turned off, the schedule is cleared. This device delivers none
// while the game runs, so process_notification is never called.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotificationsManager {
	static NotificationsManager s_instance;
	const string ENABLED_KEY = "NotificationsManager::Enabled";
	readonly List<(string name, DateTime fire_time, string title)> m_scheduled = new List<(string, DateTime, string)>();

	public static NotificationsManager Instance {
		get {
			if (s_instance == null) { s_instance = new NotificationsManager(); }
			return s_instance;
		}
	}

	public bool NotificationsEnabled {
		get { return PlayerPrefs.GetInt(ENABLED_KEY, 1) == 1; }
		set {
			if (value != NotificationsEnabled) {
				PlayerPrefs.SetInt(ENABLED_KEY, value ? 1 : 0);
				PlayerPrefs.Save();
			}
			if (!value) { m_scheduled.Clear(); }
			ServiceRunner.ensure(); // the device tells the plugin when the application pauses
		}
	}

	internal static void on_application_pause(bool paused) {
		if (s_instance == null) { return; }
		s_instance.m_scheduled.Clear();
		if (!paused || !s_instance.NotificationsEnabled) { return; }
		foreach (var n in UnityEngine.Object.FindObjectsOfType<Notification>()) {
			if (!n.Schedulable || n.FireTime <= DateTime.Now) { continue; }
			s_instance.m_scheduled.Add((n.Name, n.FireTime, n.AlertTitleText));
			Debug.Log("Notification scheduled: " + n.Name + " \"" + n.AlertTitleText + "\" at " + n.FireTime);
		}
	}
}
