// The start: does the engine player's part and no more. It makes the loading scene's
// LoadingSceneLogic from its prefab, steps the clock frame by frame, makes the main scene's Main
// from its prefab when the loading code activates that scene, and reads commands from standard
// input, one a line: wait SECONDS, click Type.method, screen, quit.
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
			case "wait": wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
			case "click": click(argument); break;
			case "screen": screen(); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
		}
	}

	static void wait(float seconds) {
		for (float t = 0; t < seconds; t += FRAME) { Engine.step(FRAME); }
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

	// The renderer's part: the active objects, with their labels' texts.
	static void screen() {
		foreach (var root in Object.FindObjectsOfType<Transform>()) {
			if (root.parent == null) { print(root, 0); }
		}
	}

	static void print(Transform t, int depth) {
		if (!t.gameObject.activeInHierarchy) { return; }
		UILabel label = t.GetComponent<UILabel>();
		string text = label != null && !string.IsNullOrEmpty(label.text) ? ": " + label.text : string.Empty;
		Console.WriteLine(new string(' ', depth * 2) + t.name + text);
		foreach (Transform child in t) { print(child, depth + 1); }
	}
}
