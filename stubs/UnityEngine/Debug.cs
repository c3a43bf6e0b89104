// Stand-in for the game engine's Debug: logs to standard output.
using System;

namespace UnityEngine {
	public static class Debug {
		public static bool isDebugBuild { get; set; } = true;
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		/// <summary>
		/// Nothing is drawn here; Unity draws the line in the Scene view for the given duration.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration = 0) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c, float duration = 0) { }
		public static void Assert(bool condition, string message = null) { if (!condition) { LogError("Assertion failed: " + message); } }
		public static void Break() { }
	}
}
