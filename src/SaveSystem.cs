using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// The game state: values saved by key, written to and read from a save file through SaveStateExporter
/// (its three tables: ints, floats and strings). Bools and enums are kept as ints, dates as strings.
/// The game's save is loaded on the first use of any value; save_game_state writes it out.
/// </summary>
public static class SaveSystem {
	/// <summary>The save the game writes (Main saves under this name) and reads back on first use.</summary>
	private const string GAME_SAVE_FILE_NAME = "BoASave";
	/// <summary>The extension SaveStateExporter gives save files.</summary>
	private const string SAVE_FILE_EXTENSION = ".sav";

	public static event Action on_load_game_state_started_event;

	/// <summary>
	/// Raised when a load of the game state ends: true when the state is ready to play on (the save was
	/// read, or there is none yet and a new game starts), false when a save is there but cannot be read.
	/// A listener added after the game state has loaded is told at once how that load went, so one that
	/// waits for the load (Main, which only then enables saving) cannot miss it.
	/// </summary>
	public static event Action<bool> on_load_game_state_finished_event {
		add {
			s_finished_listeners += value;
			if (s_load_finished) { value(s_load_succeeded); }
		}
		remove { s_finished_listeners -= value; }
	}

	private static Action<bool> s_finished_listeners;
	private static Dictionary<string, int> s_ints = new Dictionary<string, int>();
	private static Dictionary<string, float> s_floats = new Dictionary<string, float>();
	private static Dictionary<string, string> s_strings = new Dictionary<string, string>();
	private static bool s_loaded;
	private static bool s_load_finished;
	private static bool s_load_succeeded;

	/// <summary>True when a value was set or deleted since the game state was last loaded or saved.</summary>
	public static bool IsDataModified { get; private set; }

	#region Save and load
	/// <summary>Writes the game state to the named save file; on success the state counts as unmodified.</summary>
	public static void save_game_state(string save_file_name) {
		ensure_loaded();
		byte[] written = SaveStateExporter.save_game_state_to_file(save_file_name, s_ints, s_floats, s_strings);
		if (written != null) { IsDataModified = false; }
	}

	/// <summary>
	/// Replaces the game state with the named save file's. Without a save file the state is empty, a new
	/// game; a save that cannot be read (damaged, another version, encrypted with another key) also leaves
	/// an empty state but finishes with false.
	/// </summary>
	public static void load_game_state(string save_file_name) {
		s_loaded = true;
		if (on_load_game_state_started_event != null) { on_load_game_state_started_event(); }

		Dictionary<string, int> ints = null;
		Dictionary<string, float> floats = null;
		Dictionary<string, string> strings = null;
		bool exists = File.Exists(Path.Combine(SaveStateExporter.get_save_file_directory(), save_file_name + SAVE_FILE_EXTENSION));
		bool read = exists && SaveStateExporter.load_game_state_from_file(save_file_name, ref ints, ref floats, ref strings);

		s_ints = read ? ints : new Dictionary<string, int>();
		s_floats = read ? floats : new Dictionary<string, float>();
		s_strings = read ? strings : new Dictionary<string, string>();
		IsDataModified = false;

		s_load_finished = true;
		s_load_succeeded = read || !exists;
		if (s_finished_listeners != null) { s_finished_listeners(s_load_succeeded); }
	}

	private static void ensure_loaded() {
		if (!s_loaded) { load_game_state(GAME_SAVE_FILE_NAME); }
	}
	#endregion

	#region Keys
	/// <summary>True when a value of any kind is saved under the key (every key of this game is a plain one: SaveKeyType.Other).</summary>
	public static bool has_key(string key, SaveKeyType key_type = SaveKeyType.Other) {
		ensure_loaded();
		return s_ints.ContainsKey(key) || s_floats.ContainsKey(key) || s_strings.ContainsKey(key);
	}

	/// <summary>Removes the values of every kind saved under the key.</summary>
	public static void delete_key(string key) {
		ensure_loaded();
		bool removed = s_ints.Remove(key);
		removed |= s_floats.Remove(key);
		removed |= s_strings.Remove(key);
		if (removed) { IsDataModified = true; }
	}

	/// <summary>Removes every value whose key starts with the prefix.</summary>
	public static void delete_matching_keys(string prefix) {
		ensure_loaded();
		var keys = new List<string>();
		keys.AddRange(s_ints.Keys);
		keys.AddRange(s_floats.Keys);
		keys.AddRange(s_strings.Keys);
		foreach (string key in keys) {
			if (key.StartsWith(prefix, StringComparison.Ordinal)) { delete_key(key); }
		}
	}
	#endregion

	#region Values
	public static int get_int(string key, int default_value = 0) {
		ensure_loaded();
		return s_ints.TryGetValue(key, out int value) ? value : default_value;
	}

	public static void set_int(string key, int value) {
		ensure_loaded();
		s_ints[key] = value;
		IsDataModified = true;
	}

	public static float get_float(string key, float default_value = 0f) {
		ensure_loaded();
		return s_floats.TryGetValue(key, out float value) ? value : default_value;
	}

	public static void set_float(string key, float value) {
		ensure_loaded();
		s_floats[key] = value;
		IsDataModified = true;
	}

	public static bool get_bool(string key, bool default_value = false) {
		return get_int(key, default_value ? 1 : 0) != 0;
	}

	public static void set_bool(string key, bool value) {
		set_int(key, value ? 1 : 0);
	}

	public static string get_string(string key, string default_value = "") {
		ensure_loaded();
		return s_strings.TryGetValue(key, out string value) ? value : default_value;
	}

	public static void set_string(string key, string value) {
		ensure_loaded();
		s_strings[key] = value ?? string.Empty;
		IsDataModified = true;
	}

	/// <summary>A date saved with its kind (UTC, local or unspecified) to the tick.</summary>
	public static DateTime get_date(string key, DateTime default_value = default(DateTime)) {
		string text = get_string(key, null);
		if (text == null) { return default_value; }
		return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime value) ? value : default_value;
	}

	public static void set_date(string key, DateTime value) {
		set_string(key, value.ToString("o", CultureInfo.InvariantCulture));
	}

	public static T get_enum<T>(string key, T default_value) where T : struct, Enum {
		ensure_loaded();
		return s_ints.TryGetValue(key, out int value) ? (T)Enum.ToObject(typeof(T), value) : default_value;
	}

	public static void set_enum<T>(string key, T value) where T : struct, Enum {
		set_int(key, Convert.ToInt32(value, CultureInfo.InvariantCulture));
	}
	#endregion
}
