namespace EnumFactory {
	/// <summary>
	/// The subject a log line belongs to; Log writes it in front of the line so the console can be
	/// filtered by it.
	/// </summary>
	public enum LogFilter {
		Resources
	}
}
