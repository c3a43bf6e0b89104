/// <summary>
/// How much an event matters, least first: a metrics service set to a level takes the events at that
/// level and above. Debug events are for development builds only.
/// </summary>
public enum MetricsLevel {
	Debug = 0,
	LOWEST = 1,
	LOW = 2,
	MEDIUM = 3,
	HIGH = 4,
	ALWAYS = 5
}
