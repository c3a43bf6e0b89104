/*
 * Abstract base for the game's local notifications: it holds the serialized alert texts and
 * reward, while subclasses decide the type, whether it can be scheduled and its original fire
 * time. GameNotificationManager copies OriginalFireTime into the settable FireTime and then shifts
 * FireTime to meet its caps, spacing and blackout rules.
 */
using UnityEngine;
using System;

public abstract class GameNotificationBase : MonoBehaviour
{
	[SerializeField]
	protected string m_alert_action_text;

	[SerializeField]
	protected string m_alert_body_text;

	[SerializeField]
	protected string m_alert_title_text;

	[SerializeField]
	protected string m_ticker_text;

	[SerializeField]
	private PlayerResourceChangeData m_reward;



	public abstract NotificationType NotificationType { get; }

	public abstract DateTime OriginalFireTime { get; }

	public DateTime FireTime { get; set; }

	public virtual string AlertActionText
	{
		get
		{
			return m_alert_action_text;
		}
	}

	public virtual string AlertBodyText
	{
		get
		{
			return m_alert_body_text;
		}
	}

	public virtual string AlertTitleText
	{
		get
		{
			return m_alert_title_text;
		}
	}

	public virtual string TickerText
	{
		get
		{
			return m_ticker_text;
		}
	}

	public PlayerResourceChangeData PlayerResource
	{
		get
		{
			return m_reward;
		}
	}

	public abstract bool Schedulable { get; }
}
