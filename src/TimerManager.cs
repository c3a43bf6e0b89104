using System;
using System.Collections.Generic;

namespace CoreTech {
	/// <summary>
	/// Named countdowns to a date (cooldowns, daily limits), kept in UTC against the device clock and saved
	/// through SaveSystem, so they run on while the game is closed. init reads them back from the save.
	/// </summary>
	public static class TimerManager {
		private const string TIMER_SAVE_KEY_PREFIX = "TimerManager::Timer::";
		private const string TIMER_IDS_SAVE_KEY = "TimerManager::Ids";
		private const char TIMER_IDS_SEPARATOR = ',';

		// The target date of each timer, in UTC.
		private static readonly Dictionary<string, DateTime> s_timers = new Dictionary<string, DateTime>();

		/// <summary>Reads the saved timers, and reads them again whenever a game state is loaded.</summary>
		public static void init() {
			SaveSystem.on_load_game_state_finished_event -= on_load_game_state_finished_listener;
			SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
			load();
		}

		/// <summary>
		/// Starts a timer running out at the date (UTC, or device local time when is_utc is false). A timer
		/// of that id that is still running is kept: clear it first to restart it.
		/// </summary>
		public static void add_date_timer(string id, DateTime date, bool is_utc) {
			if (get_time_remaining(id) > TimeSpan.Zero) { return; }
			set_timer(id, is_utc ? date : DateTime.SpecifyKind(date, DateTimeKind.Local).ToUniversalTime());
		}

		/// <summary>Starts a timer running for the span from now on the network clock (the device's UTC clock here).</summary>
		public static void add_network_timer(string id, TimeSpan duration) {
			add_date_timer(id, DateTime.UtcNow.Add(duration), true);
		}

		/// <summary>The time left until the timer runs out; zero when it has run out or there is none.</summary>
		public static TimeSpan get_time_remaining(string id) {
			if (!s_timers.TryGetValue(id, out DateTime target)) { return TimeSpan.Zero; }
			TimeSpan remaining = target - DateTime.UtcNow;
			return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
		}

		/// <summary>The UTC date the timer runs out at; the default date when there is no such timer.</summary>
		public static DateTime get_target_date(string id) {
			return s_timers.TryGetValue(id, out DateTime target) ? target : default(DateTime);
		}

		/// <summary>Removes the timer, saved copy included.</summary>
		public static void clear_timer(string id) {
			if (!s_timers.Remove(id)) { return; }
			SaveSystem.delete_key(TIMER_SAVE_KEY_PREFIX + id);
			save_ids();
		}

		/// <summary>Ends a running timer now: it stays, run out as of this moment.</summary>
		public static void cancel_timer(string id) {
			if (get_time_remaining(id) <= TimeSpan.Zero) { return; }
			set_timer(id, DateTime.UtcNow);
		}

		private static void set_timer(string id, DateTime target_utc) {
			s_timers[id] = target_utc;
			SaveSystem.set_date(TIMER_SAVE_KEY_PREFIX + id, target_utc);
			save_ids();
		}

		private static void save_ids() {
			SaveSystem.set_string(TIMER_IDS_SAVE_KEY, string.Join(TIMER_IDS_SEPARATOR.ToString(), s_timers.Keys));
		}

		private static void load() {
			s_timers.Clear();
			string ids = SaveSystem.get_string(TIMER_IDS_SAVE_KEY, string.Empty);
			foreach (string id in ids.Split(new[] { TIMER_IDS_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries)) {
				string save_key = TIMER_SAVE_KEY_PREFIX + id;
				if (SaveSystem.has_key(save_key)) { s_timers[id] = SaveSystem.get_date(save_key).ToUniversalTime(); }
			}
		}

		private static void on_load_game_state_finished_listener(bool success) {
			load();
		}
	}
}
