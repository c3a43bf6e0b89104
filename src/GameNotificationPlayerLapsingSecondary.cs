/*
 * Reports the PlayerLapsingPrimary type, is schedulable while NOTIFICATIONS_LAPSING_ENABLED is on,
 * and fires the serialized, possibly fractional, number of days after the current time.
 */
using UnityEngine;
using System;

public class GameNotificationPlayerLapsingSecondary : GameNotificationBase
{
	[SerializeField]
	private double m_days;

	public override NotificationType NotificationType
	{
		get
		{
			return global::NotificationType.PlayerLapsingPrimary;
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
