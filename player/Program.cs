// The start: does the engine player's part and no more. It makes the loading scene's
// LoadingSceneLogic from its prefab, steps the clock frame by frame, makes the main scene's Main
// from its prefab when the loading code activates that scene, and reads commands from standard
// input, one a line: wait SECONDS, click Type.method, press X Y, release, tap PATH, screen, quit.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program {
	const float FRAME = 1f / 30f;

	public static void Main() {
		start();
		string line;
		while (!Engine.is_quitting && (line = Console.ReadLine()) != null) { execute(line); }
		Application.Quit();
	}

	/// <summary>Makes the loading scene and runs its first frame; the main scene follows when the loading code activates it.</summary>
	public static void start() {
		SceneManager.scene_builder = name => Object.Instantiate(Resources.Load<GameObject>("Main")).name = "Main";
		Object.Instantiate(Resources.Load<GameObject>("LoadingSceneLogic")).name = "LoadingSceneLogic";
		Engine.step(FRAME);
	}

	/// <summary>Runs one command line.</summary>
	public static void execute(string line) {
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) { return; }
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0]) {
			case "wait": Engine.run(float.Parse(argument, CultureInfo.InvariantCulture), FRAME); break;
			case "click": click(argument); break;
			case "press": press(argument); break;
			case "release": Input.mouse_buttons[0] = false; Engine.step(FRAME); break;
			case "tap": tap(argument); break;
			case "screen": screen(); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
		}
	}

	// What a tapped button bound to the method does: call it on the active object of that type.
	static void click(string target) {
		int dot = target.LastIndexOf('.');
		string type_name = dot > 0 ? target.Substring(0, dot) : target, method = target.Substring(dot + 1);
		foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
			Type type = behaviour.GetType();
			if (type.Name != type_name || !behaviour.isActiveAndEnabled) { continue; }
			MethodInfo info = type.GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (info == null) { break; }
			info.Invoke(behaviour, null);
			Engine.step(FRAME);
			return;
		}
		Console.WriteLine("nothing to click: " + target);
	}

	// The device's first touch: down at screen pixel X,Y (0,0 bottom left) until release; a press while held moves it.
	static void press(string point) {
		string[] xy = point.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f);
		Input.mouse_buttons[0] = true;
		Engine.step(FRAME);
	}

	// A tap on the first active object whose path (names joined by '/') is PATH or ends with it: the
	// messages the UI toolkit sends to the tapped object.
	static void tap(string path) {
		Transform target = null;
		visit((t, full) => { if (target == null && (full == path || full.EndsWith("/" + path))) { target = t; } });
		if (target == null) {
			Console.WriteLine("nothing to tap: " + path);
			return;
		}
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Engine.step(FRAME);
	}

	// The renderer's part: the active objects, with their labels' texts, and where the world camera
	// shows the world's colliders, in screen pixels.
	static void screen() {
		visit((t, path) => {
			UILabel label = t.GetComponent<UILabel>();
			string text = label != null && !string.IsNullOrEmpty(label.text) ? ": " + label.text : string.Empty;
			if (global::Main.Camera != null && t.GetComponent<Collider2D>() != null && t.GetComponentInParent<UIBase>() == null && t.GetComponentInParent<UIPanel>() == null) {
				Vector3 p = global::Main.Camera.WorldToScreenPoint(t.position);
				text += string.Format(CultureInfo.InvariantCulture, " ({0:0}, {1:0})", p.x, p.y);
			}
			Console.WriteLine(new string(' ', (path.Split('/').Length - 1) * 2) + t.name + text);
		});
	}

	// Each active object, depth first in the order the screen shows them, with its path.
	static void visit(Action<Transform, string> action) {
		foreach (var root in Object.FindObjectsOfType<Transform>()) {
			if (root.parent == null) { visit(root, root.name, action); }
		}
	}

	static void visit(Transform t, string path, Action<Transform, string> action) {
		if (!t.gameObject.activeInHierarchy) { return; }
		action(t, path);
		foreach (Transform child in t) { visit(child, path + "/" + child.name, action); }
	}
}
