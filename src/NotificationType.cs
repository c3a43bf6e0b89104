/// <summary>
/// The game's local notifications, one of each. The number names the platform notification
/// ("Notification03") and breaks ties when two would fire at once: the lower one keeps its time.
/// </summary>
public enum NotificationType {
	Invalid = -1,
	LivesFull = 0,
	RoadblockCleared = 1,
	PlayerLapsingPrimary = 2,
	PlayerLapsingSecondary = 3,
	PlayerLapsed = 4,
	Sale = 5
}
