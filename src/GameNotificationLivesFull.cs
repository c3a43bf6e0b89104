/// <summary>
/// Schedules the lives-full notification only while lives are below their maximum, due the resource
/// manager's SecondsUntilLivesFull after the current time.
/// </summary>
public class GameNotificationLivesFull : GameNotificationBase
{
	public override NotificationType NotificationType
	{
		get
		{
			return global::NotificationType.LivesFull;
		}
	}

	public override bool Schedulable
	{
		get
		{
			return !MonoBehaviourSingleton<PlayerResourceManager>.Instance.is_amount_maxed(PlayerResourceType.Lives);
		}
	}

	public override System.DateTime OriginalFireTime
	{
		get
		{
			return System.DateTime.Now.AddSeconds(MonoBehaviourSingleton<PlayerResourceManager>.Instance.SecondsUntilLivesFull);
		}
	}
}
