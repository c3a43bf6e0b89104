using System;
using System.Reflection;
using UnityEngine;

/// <summary>A test that begins where the player begins: Program.start, then the clock steps.</summary>
public abstract class GameStartTest : EngineTest {
	protected const float FRAME = 1f / 30f;

	/// <summary>
	/// Each test is a run of the program of its own: the static state that a new process would not
	/// have is put back (the loading scene not yet shown, no quit, saving off, no kingdom waiting for
	/// its map celebration), and the static listeners the start adds again are dropped.
	/// </summary>
	protected GameStartTest() { new_process(); }

	protected static void new_process() {
		typeof(LoadingSceneLogic).GetProperty("LoadingSceneShown").SetValue(null, false);
		typeof(WidgetMapScrollable).GetField("s_pending_celebration", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		Main.IsQuitting = false;
		Main.IsSavingEnabled = false;
		drop_listeners(true);
	}

	/// <summary>Starts the program, steps until the main scene's Main is there (or the seconds run out), then one second more.</summary>
	protected void start_game(float seconds = 15f) {
		Program.start();
		run_until(() => UnityEngine.Object.FindObjectOfType<Main>() != null, seconds);
		run(1f);
	}

	protected static bool run_until(Func<bool> condition, float seconds) {
		for (float t = 0; t < seconds && !condition(); t += FRAME) { Engine.step(FRAME); }
		return condition();
	}

	protected static void run(float seconds) { Engine.run(seconds, FRAME); }

	/// <summary>The player's click: the public method on the active object of the type.</summary>
	protected static void click(string type_and_method) { Program.execute("click " + type_and_method); }

	protected static T active<T>() where T : MonoBehaviour { return UnityEngine.Object.FindObjectOfType<T>(); }
}
