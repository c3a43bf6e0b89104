using System;

/// <summary>
/// Date and time constants shared by the game.
/// </summary>
public static class DateTimeUtilities {
	/// <summary>The start of Unix time, from which ids and timestamps count seconds.</summary>
	public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
}
