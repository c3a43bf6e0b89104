/*
 * Adapts one NotificationType to the Notification base by forwarding every text, the fire time and
 * schedulability to the manager's GameNotificationBase of that type, and sends opening back to the
 * manager. Each forwarded read asks the manager to update fire times first.
 */
using System;
using System.Collections;
using UnityEngine;

public class NotificationMessenger : Notification
{
	[SerializeField]
	private NotificationType m_notification_type = NotificationType.Invalid;



	public override string Name
	{
		get
		{
			// The type's integer value padded to two digits, e.g. 3 gives "Notification03".
			return "Notification" + ((int)m_notification_type).ToString("00");
		}
	}

	public override DateTime FireTime
	{
		get
		{
			return GameNotification.FireTime;
		}
	}

	public override string AlertActionText
	{
		get
		{
			return GameNotification.AlertActionText;
		}
	}

	public override string AlertBodyText
	{
		get
		{
			return GameNotification.AlertBodyText;
		}
	}

	public override string AlertTitleText
	{
		get
		{
			return GameNotification.AlertTitleText;
		}
	}

	public override string TickerText
	{
		get
		{
			return GameNotification.TickerText;
		}
	}

	public override Hashtable CustomData
	{
		get
		{
			// No custom data is attached; process_notification passes along whatever it receives.
			return null;
		}
	}

	public override bool Schedulable
	{
		get
		{
			return GameNotification.Schedulable;
		}
	}

	/// <summary>
	/// This needs to go to the game notification manager and have it process everything
	/// </summary>
	public override void process_notification(Hashtable custom_data)
	{
		MonoBehaviourSingleton<GameNotificationManager>.Instance.process_notification(m_notification_type, custom_data);
	}



	private GameNotificationBase GameNotification
	{
		get
		{
			return MonoBehaviourSingleton<GameNotificationManager>.Instance.get_notification(m_notification_type, true);
		}
	}
}
