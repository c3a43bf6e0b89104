using EnumFactory;
using UnityEngine;

namespace GameCore {
	/// <summary>
	/// The game's own debug log: a line goes to the engine's console, tagged with its filter, only
	/// while DebugManager.LogLevel lets it through.
	/// </summary>
	public static class Log {
		public static void debug_filter(string message, LogFilter filter) {
			if (DebugManager.LogLevel == LogLevel.None) { return; }
			Debug.Log("[" + filter + "] " + message);
		}
	}
}
