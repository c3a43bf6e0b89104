/// <summary>
/// The device family the game runs on, as Platforms reads it from the engine. Any player that is
/// neither an iOS nor an Android device (desktop players, the editor) is Other.
/// </summary>
public enum Platform {
	Other,
	iOS,
	Android
}
