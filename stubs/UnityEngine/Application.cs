// Stand-in for the game engine's Application, Input, SystemInfo and PlayerPrefs: a device with no
// keyboard or touch pressed, data kept in a folder of the run, online unless the run sets DEVICE_OFFLINE=1.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum SystemLanguage { English = 10 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		static string s_data_path;
		public static bool isEditor { get; set; }
		public static bool isPlaying { get; set; } = true;
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0";
		public static bool runInBackground { get; set; }
		/// <summary>
		/// Always English in this stub, whatever the machine's language, unlike the engine, which
		/// reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get; set; } = Environment.GetEnvironmentVariable("DEVICE_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isQuitRequested { get; private set; }

		/// <summary>The folder of the run: UNITY_DATA_PATH when set, else "data" beside the working folder.</summary>
		public static string persistentDataPath {
			get {
				if (s_data_path == null) {
					s_data_path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
				}
				Directory.CreateDirectory(s_data_path);
				return s_data_path;
			}
			set { s_data_path = value; }
		}

		/// <summary>
		/// Only logs the link in this stub, where the engine opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { isQuitRequested = true; Engine.quit(); }
	}

	public static class Input {
		public static bool multiTouchEnabled { get; set; }
		public static bool anyKeyDown { get; set; }
		/// <summary>The single pointer: a test or the player presses it and moves it (screen pixels).</summary>
		public static bool[] mouse_buttons = new bool[3];
		public static Vector3 mousePosition { get; set; }
		public static bool GetMouseButton(int button) { return mouse_buttons[button]; }
		/// <summary>
		/// Every axis reads 0 in this stub, unlike the engine, which reports the input's current
		/// value.
		/// </summary>
		public static float GetAxis(string name) { return 0f; }
	}

	public static class SystemInfo {
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// Gives the machine's name in this stub, not the engine's own device identifier.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	public static class PlayerPrefs {
		static Dictionary<string, string> s_values;
		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> values {
			get {
				if (s_values != null) { return s_values; }
				s_values = new Dictionary<string, string>();
				if (File.Exists(file)) {
					foreach (var line in File.ReadAllLines(file)) {
						int tab = line.IndexOf('\t');
						if (tab > 0) { s_values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1)); }
					}
				}
				return s_values;
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static string GetString(string key, string fallback = "") { return values.TryGetValue(key, out var v) ? v : fallback; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int fallback = 0) { return values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : fallback; }
		public static void SetInt(string key, int value) { values[key] = value.ToString(); }
		public static float GetFloat(string key, float fallback = 0) {
			return values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : fallback;
		}
		public static void SetFloat(string key, float value) { values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
		public static void Save() {
			var lines = new List<string>();
			foreach (var pair in values) { lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value)); }
			File.WriteAllLines(file, lines);
		}
		internal static void forget() { s_values = null; }
	}
}
