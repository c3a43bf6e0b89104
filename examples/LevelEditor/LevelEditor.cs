// Stands in for the engine's editor, the level editor's host: it does the editor's part for
// LevelEditorCanvas and no more. It starts the game as the player does, makes the canvas with the
// editor flag on, and reads placements from standard input, one a line:
//   KINGDOM KIND FOOTPRINT VITALITY COLUMN ROW   (for example: Meadow Brick _1x1 One 3 5)
// For each it sets the brush, points at the cell, prints whether the placement is valid and, where
// it is, places the object with the brush. At the end it prints each placed object's save data,
// loads the level into play and prints the object found at each saved entry's cell.
using System;
using System.Collections.Generic;
using System.Globalization;
using Retro;
using UnityEngine;
using Object = UnityEngine.Object;

public static class LevelEditor {
	const float FRAME = 1f / 30f;

	public static void Main() {
		Program.start();
		for (float t = 0; t < 15f && global::Main.Camera == null; t += FRAME) { Engine.step(FRAME); }
		Engine.run(1f, FRAME);

		// The canvas reads the flag once, when it is made.
		Application.isEditor = true;
		LevelEditorCanvas editor = Object.Instantiate(Resources.Load<LevelEditorCanvas>("LevelEditorCanvas"));
		Application.isEditor = false;
		LevelBase level = editor.GetComponentInChildren<LevelBase>();

		var placed = new List<WorldObjectBase>();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length != 6) { continue; }
			WorldObjectBase world_object = place(editor, words);
			if (world_object != null) { placed.Add(world_object); }
		}

		var saved = placed.ConvertAll(x => new WorldObjectSaveData(x));
		foreach (WorldObjectSaveData data in saved) {
			Console.WriteLine("saved: {0} at ({1}, {2}), prefab {3}, vitality {4}", data.WorldObjectType, data.Column, data.Row, data.ResourceID.ID, data.Vitality);
		}

		WorldObjectManager.Instance.load_world_objects(level);
		foreach (WorldObjectSaveData data in saved) {
			WorldObjectBase found = WorldObjectManager.Instance.get_world_object(data);
			Console.WriteLine("loaded: ({0}, {1}): {2}", data.Column, data.Row, found == null ? "nothing" : string.Format("{0} {1}, vitality {2}", found.WorldObjectType, found.Footprint, found.VitalityVariant));
		}
		Application.Quit();
	}

	// One placement: the brush set, the pointer on the cell, the placement checked and made.
	static WorldObjectBase place(LevelEditorCanvas editor, string[] words) {
		editor.KingdomType = (KingdomType)Enum.Parse(typeof(KingdomType), words[0]);
		editor.WorldObjectType = (WorldObjectType)Enum.Parse(typeof(WorldObjectType), words[1]);
		editor.Footprint = (Footprint)Enum.Parse(typeof(Footprint), words[2]);
		editor.VitalityVariant = (Vitality)Enum.Parse(typeof(Vitality), words[3]);
		int column = int.Parse(words[4], CultureInfo.InvariantCulture), row = int.Parse(words[5], CultureInfo.InvariantCulture);

		Vector3 screen = global::Main.Camera.WorldToScreenPoint(new Vector3(column, row, 0f) * LevelCells.CELL_SIZE);
		Program.execute(FormattableString.Invariant($"press {screen.x} {screen.y}"));
		Program.execute("release");
		editor.clear_actives();
		Cell cell = editor.ActiveCell;
		ResourceID brush = editor.Brush;
		bool valid = editor.IsPlacementValid && brush != null;
		Console.WriteLine("{0} {1} {2} {3} at ({4}, {5}): {6}", words[0], words[1], words[2], words[3], column, row, valid ? "valid, placed" : "refused");
		if (!valid) { return null; }

		WorldObjectBase world_object = ResourceManager.Instance.create<WorldObjectBase>(brush, editor.WorldObjectContainer);
		world_object.transform.position = cell.Position;
		world_object.place(cell);

		// The brush's vitality, as the editor's inspector writes it into the placed object.
		WorldObjectSaveData data = new WorldObjectSaveData(world_object);
		data.change_world_object_type(brush, editor.WorldObjectType, editor.VitalityVariant);
		world_object.apply_data(data);
		return world_object;
	}
}
