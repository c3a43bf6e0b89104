using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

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
		typeof(Main).GetProperty("IsLoginDateSet").SetValue(null, false);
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

	/// <summary>The player's tap on the object, named by its path.</summary>
	protected static void tap(Component on) {
		string path = on.name;
		for (Transform t = on.transform.parent; t != null; t = t.parent) { path = t.name + "/" + path; }
		tap(path);
	}

	protected static void tap(string path) {
		string log = log_of(() => Program.execute("tap " + path));
		Console.Write(log);
		Assert.DoesNotContain("nothing to tap: ", log);
	}

	protected static T active<T>() where T : MonoBehaviour { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>What the game writes to the log while the action runs.</summary>
	protected static string log_of(Action action) {
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	/// <summary>From the start to the world map, the story read.</summary>
	protected void start_at_map() {
		start_game();
		click("ScreenLogin.on_play_click");
		Assert.True(run_until(() => active<ScreenMap>() != null && active<PopupStoryProgression>() != null, 10f));
		while (active<PopupStoryProgression>() != null) { click("PopupStoryProgression.on_next_click"); }
	}

	/// <summary>Taps away the level's goal and the lessons that come up until a ball waits on the paddle with nothing in front of it.</summary>
	protected static void ready_to_launch() {
		int frames_ready = 0;
		Assert.True(run_until(() => {
			if (active<PopupLevelObjective>() != null) { click("PopupLevelObjective.dismiss"); }
			TutorialBase tutorial = active<TutorialBase>();
			if (tutorial != null) { click(tutorial.GetType().Name + ".dismiss"); }
			bool ready = BallManager.Instance.BallState == BallState.PendingLaunch && BallManager.Instance.LaunchBall != null && tutorial == null && !Main.IsWorldPaused && !PopupManager.Instance.is_any_active();
			frames_ready = ready ? frames_ready + 1 : 0;
			return frames_ready > 5;
		}, 10f));
	}

	/// <summary>The player's pointer pressed (or lifted) on a point of the world, as the game's camera shows it.</summary>
	protected static void touch(Vector2 world, bool down) {
		Vector3 screen = Main.Camera.WorldToScreenPoint(world);
		Program.execute(down ? FormattableString.Invariant($"press {screen.x} {screen.y}") : "release");
	}

	/// <summary>Aims the waiting ball straight up (a touch held above the paddle) and lets go.</summary>
	protected static void launch_straight_up() {
		ready_to_launch();
		Vector2 above = (Vector2)Paddle.Instance.LaunchTransformCenter.position + new Vector2(0f, 5f);
		touch(above, true);
		run(4 * FRAME);
		touch(above, false);
		Assert.True(run_until(() => BallManager.Instance.BallState == BallState.InPlay, 1f));
	}
}
