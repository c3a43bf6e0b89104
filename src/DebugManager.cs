/// <summary>
/// Holds the level of the game's own log (see Log). Release builds keep it at None; the loading
/// scene turns it to ConsoleOnly in debug builds.
/// </summary>
public static class DebugManager {
	public static LogLevel LogLevel { get; set; } = LogLevel.None;
}
