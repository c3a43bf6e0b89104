/// <summary>
/// How far the game's own log reaches: None keeps it silent, ConsoleOnly writes it to the
/// engine's console.
/// </summary>
public enum LogLevel {
	None,
	ConsoleOnly
}
