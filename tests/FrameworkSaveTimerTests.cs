/*
 * Tests that SaveSystem writes each value kind to a named file and restores it on load, that an
 * encrypted file still loads back, that a missing or unreadable file leaves an empty store, and
 * that TimerManager timers come back with a save. The constructor subscribes to the static
 * load-finished event and Dispose removes it, so m_finished holds the success flag of each load
 * made during one test. Loads replace the whole store, which several tests check by asking for
 * keys set after the save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CoreTech;
using Retro;
using UnityEngine;
using Xunit;

public class FrameworkSaveTimerTests : EngineTest, IDisposable {
	const string SAVE = "BoASave";
	/// <summary>
	/// The extra 1234 ticks and the Utc kind let the load assertions show that the date comes back
	/// at full tick precision and keeps its kind.
	/// </summary>
	static readonly DateTime LOGOUT = new DateTime(2015, 6, 1, 12, 30, 45, DateTimeKind.Utc).AddTicks(1234);

	readonly List<bool> m_finished = new List<bool>();

	public FrameworkSaveTimerTests() {
		// EngineTest loaded the new folder's (missing) save: a new game, which this late listener hears of.
		SaveSystem.on_load_game_state_finished_event += on_finished;
		Assert.Equal(new List<bool> { true }, m_finished);
		// Emptying the list here means each test's asserted list counts only the loads that test
		// makes.
		m_finished.Clear();
	}

	void on_finished(bool success) { m_finished.Add(success); }

	/// <summary>
	/// Because the class declares IDisposable itself, xUnit's Dispose call maps to this method,
	/// which then chains to the base.
	/// </summary>
	public new void Dispose() {
		// The event is static, so a handler left attached would keep this instance alive and add
		// to its list during later tests.
		SaveSystem.on_load_game_state_finished_event -= on_finished;
		base.Dispose();
	}

	static void set_every_kind() {
		SaveSystem.set_int("Main::Session", 7);
		SaveSystem.set_float("Main::PlayTimeSeconds", 12.5f);
		SaveSystem.set_bool("Main::Vibration", false);
		SaveSystem.set_string("Main::LastWebRedirectPlacementAlias", "map_button");
		SaveSystem.set_date("Main::LogOffTime", LOGOUT);
		SaveSystem.set_enum("Change::Type", PlayerResourceType.Lives);
	}

	[Fact]
	public void every_kind_of_value_survives_save_and_load() {
		set_every_kind();
		Assert.True(SaveSystem.IsDataModified);
		SaveSystem.save_game_state(SAVE);
		// Setters raise IsDataModified and a save clears it.
		Assert.False(SaveSystem.IsDataModified);

		// Changes after the save are undone by loading it.
		SaveSystem.set_int("Main::Session", 99);
		// The save never held this key, so its absence after the load shows that loading replaces
		// the store instead of merging into it.
		SaveSystem.set_bool("Social::LoginReward", true);
		SaveSystem.load_game_state(SAVE);

		Assert.Equal(new List<bool> { true }, m_finished);
		Assert.Equal(7, SaveSystem.get_int("Main::Session"));
		Assert.Equal(12.5f, SaveSystem.get_float("Main::PlayTimeSeconds"));
		// The default of true means a false result can only come from the stored value.
		Assert.False(SaveSystem.get_bool("Main::Vibration", true));
		Assert.Equal("map_button", SaveSystem.get_string("Main::LastWebRedirectPlacementAlias"));
		Assert.Equal(LOGOUT, SaveSystem.get_date("Main::LogOffTime"));
		Assert.Equal(DateTimeKind.Utc, SaveSystem.get_date("Main::LogOffTime").Kind);
		Assert.Equal(PlayerResourceType.Lives, SaveSystem.get_enum("Change::Type", PlayerResourceType.Invalid));
		Assert.False(SaveSystem.has_key("Social::LoginReward"));
		Assert.True(SaveSystem.get_bool("Main::Notifications", true)); // never saved: the caller's default
	}

	[Fact]
	public void an_encrypted_save_hides_its_text_and_loads_back() {
		SaveStateExporter.EncryptionKey = "a key the caller gives";
		SaveStateExporter.EncryptionEnabled = true;
		try {
			set_every_kind();
			SaveSystem.save_game_state(SAVE);
			byte[] file = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, SAVE + ".sav"));
			// A result of -1 means the plain string appears nowhere in the file's bytes read as
			// ASCII.
			Assert.Equal(-1, System.Text.Encoding.ASCII.GetString(file).IndexOf("map_button", StringComparison.Ordinal));

			SaveSystem.load_game_state(SAVE);
			Assert.Equal(new List<bool> { true }, m_finished);
			Assert.Equal("map_button", SaveSystem.get_string("Main::LastWebRedirectPlacementAlias"));
			Assert.Equal(PlayerResourceType.Lives, SaveSystem.get_enum("Change::Type", PlayerResourceType.Invalid));
		}
		finally {
			// EncryptionEnabled is static, so it is turned off again for the tests that follow.
			SaveStateExporter.EncryptionEnabled = false;
		}
	}

	[Fact]
	public void a_missing_save_is_a_new_game_and_a_corrupt_one_finishes_false() {
		SaveSystem.set_int("Main::Session", 3);
		SaveSystem.load_game_state(SAVE);
		// No file was saved under SAVE in this test, so the load starts an empty store and get_int
		// returns 0.
		Assert.Equal(0, SaveSystem.get_int("Main::Session"));

		File.WriteAllText(Path.Combine(Application.persistentDataPath, SAVE + ".sav"), "not a save file at all");
		SaveSystem.load_game_state(SAVE);
		// The true comes from the missing-file load and the false from the text file.
		Assert.Equal(new List<bool> { true, false }, m_finished);
		// A failed load still leaves the store without the earlier keys.
		Assert.False(SaveSystem.has_key("Main::Session"));
	}

	[Fact]
	public void many_short_keys_and_missing_tables_save_and_load_back() {
		// A hundred entries of under twelve bytes each: ints alone, then strings alone.
		for (int i = 0; i < 100; i++) { SaveSystem.set_int("i" + i, i); }
		SaveSystem.save_game_state(SAVE);
		SaveSystem.load_game_state(SAVE);
		Assert.Equal(99, SaveSystem.get_int("i99"));
		// Removing the "i" keys makes the second save hold strings only.
		SaveSystem.delete_matching_keys("i");
		for (int i = 0; i < 100; i++) { SaveSystem.set_string("s" + i, ""); }
		SaveSystem.save_game_state(SAVE);
		SaveSystem.load_game_state(SAVE);
		// The null default means "" can only be the stored empty string.
		Assert.Equal("", SaveSystem.get_string("s99", null));
		Assert.Equal(new List<bool> { true, true }, m_finished);

		// A missing table is saved as an empty one, and the others load back in place.
		var ints = new Dictionary<string, int> { { "Main::Session", 7 } };
		var strings = new Dictionary<string, string> { { "Main::LastWebRedirectPlacementAlias", "map_button" } };
		Assert.NotNull(SaveStateExporter.save_game_state_to_file(SAVE, null, null, strings));
		Assert.NotNull(SaveStateExporter.save_game_state_to_file(SAVE + "2", ints, null, null));
		// The loader fills these ref tables, including ones the file has no entries for.
		Dictionary<string, int> read_ints = null;
		Dictionary<string, float> read_floats = null;
		Dictionary<string, string> read_strings = null;
		Assert.True(SaveStateExporter.load_game_state_from_file(SAVE, ref read_ints, ref read_floats, ref read_strings));
		Assert.Empty(read_ints);
		Assert.Equal("map_button", read_strings["Main::LastWebRedirectPlacementAlias"]);
		Assert.True(SaveStateExporter.load_game_state_from_file(SAVE + "2", ref read_ints, ref read_floats, ref read_strings));
		Assert.Equal(7, read_ints["Main::Session"]);
		Assert.Empty(read_strings);
	}

	[Fact]
	public void a_date_timer_runs_out_and_survives_a_reload() {
		TimerManager.init();
		TimerManager.add_date_timer("PopupGemSale::DateUntilCanShow", DateTime.UtcNow.AddSeconds(0.5), true);
		TimeSpan remaining = TimerManager.get_time_remaining("PopupGemSale::DateUntilCanShow");
		// The lower bound leaves room for the time that passes after the add.
		Assert.InRange(remaining.TotalSeconds, 0.01, 0.5);

		// A running timer is kept by a second add; clearing it first restarts it.
		TimerManager.add_date_timer("PopupGemSale::DateUntilCanShow", DateTime.UtcNow.AddHours(1), true);
		// A remaining time no longer than before shows that the one-hour add kept the running
		// timer.
		Assert.True(TimerManager.get_time_remaining("PopupGemSale::DateUntilCanShow") <= remaining);
		TimerManager.clear_timer("Social::InviteDate");
		// 1440 minutes is 24 hours, which is the 23.9 to 24 hour range checked after the reload.
		TimerManager.add_network_timer("Social::InviteDate", TimeSpan.FromMinutes(1440));

		SaveSystem.delete_matching_keys("Social::"); // the timers are saved apart from the callers' keys
		SaveSystem.save_game_state(SAVE);

		// Loading another (empty) game state drops the timers; loading this one brings them back.
		string folder = Application.persistentDataPath;
		// No save exists in this other folder, so the load is an empty game state.
		Application.persistentDataPath = folder + "-other";
		SaveSystem.load_game_state(SAVE);
		Assert.Equal(TimeSpan.Zero, TimerManager.get_time_remaining("Social::InviteDate"));
		Application.persistentDataPath = folder;
		SaveSystem.load_game_state(SAVE);
		Assert.InRange(TimerManager.get_time_remaining("Social::InviteDate").TotalHours, 23.9, 24);
		Assert.True(TimerManager.get_time_remaining("PopupGemSale::DateUntilCanShow") > TimeSpan.Zero);

		// 600 ms is longer than the 0.5 s the date timer had, so it has run out.
		Thread.Sleep(600);
		Assert.Equal(TimeSpan.Zero, TimerManager.get_time_remaining("PopupGemSale::DateUntilCanShow"));
		TimerManager.cancel_timer("Social::InviteDate");
		Assert.Equal(TimeSpan.Zero, TimerManager.get_time_remaining("Social::InviteDate"));
	}
}
