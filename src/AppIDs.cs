/// <summary>
/// The game's ids at the outside services.
/// </summary>
public static class AppIDs {
	/// <summary>The offer wall's pay-per-action id, completed when the player reaches progression index 15.</summary>
	public const string TapjoyPayPerActionID = "ProgressionIndex15";
}
