/*
 * Notification for a level lock's timer running out: schedulable only while a lock exists with
 * time remaining, and due that many seconds from now.
 */
using System;

public class GameNotificationRoadblockCleared : GameNotificationBase
{
	public override NotificationType NotificationType
	{
		get
		{
			return global::NotificationType.RoadblockCleared;
		}
	}

	public override bool Schedulable
	{
		get
		{
			return MonoBehaviourSingleton<LevelManager>.Instance.LevelLock != null &&
				MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.TimeRemainingSeconds > 0f;
		}
	}

	public override DateTime OriginalFireTime
	{
		get
		{
			if (MonoBehaviourSingleton<LevelManager>.Instance.LevelLock != null)
			{
				return System.DateTime.Now.AddSeconds(MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.TimeRemainingSeconds);
			}

			return DateTime.UtcNow;
		}
	}

	public override string AlertBodyText
	{
		get
		{
			// The body text is used as a format string whose {0} receives the kingdom type name
			// for the locked level's index; without a lock the raw text is returned.
			if (MonoBehaviourSingleton<LevelManager>.Instance.LevelLock != null)
			{
				string kingdom_name = MonoBehaviourSingleton<KingdomManager>.Instance.get_kingdom_type(
					MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.LevelDefinition.Index).ToString();
				return string.Format(m_alert_body_text, kingdom_name);
			}
			return m_alert_body_text;
		}
	}
}
