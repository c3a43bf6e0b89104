using System.IO;
using UnityEngine;

/// <summary>
/// The debug menu's "Delete Data & Quit": made on an object of its own, it stops the game from saving
/// again, deletes every saved value, the save files and the player prefs, then quits, so the next start
/// is a new game.
/// </summary>
public class DebugDataWipe : MonoBehaviour {
	private void Start() {
		// Main's save on quitting would write the game state back.
		Main.IsQuitting = true;

		SaveSystem.delete_matching_keys(string.Empty);
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();

		if (Directory.Exists(Application.persistentDataPath)) {
			foreach (string file in Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories)) {
				File.Delete(file);
			}
		}

		Application.Quit();
	}
}
