/*
 * Lapsed-player notification whose type is set in the inspector, schedulable while
 * NOTIFICATIONS_LAPSING_ENABLED is on and due m_days after now; fractional days work, e.g. 0.5 is
 * twelve hours.
 */
using UnityEngine;
using System;

public class GameNotificationPlayerLapsed : GameNotificationBase
{
	[SerializeField]
	private double m_days;

	[SerializeField]
	private NotificationType m_notification_type = global::NotificationType.Invalid;

	public override NotificationType NotificationType
	{
		get
		{
			return m_notification_type;
		}
	}

	public override bool Schedulable
	{
		get
		{
			return ABVariables.NOTIFICATIONS_LAPSING_ENABLED.Value;
		}
	}

	public override DateTime OriginalFireTime
	{
		get
		{
			return System.DateTime.Now.AddDays(m_days);
		}
	}
}
