/*
 * Sale notification that the manager's scheduler never schedules; reading its fire time picks one
 * weighted day offset at random and fires at a weekday or weekend hour on that date.
 */
using System;
using UnityEngine;

public class GameNotificationSale : GameNotificationBase
{
	[Serializable]
	private class SaleNotificationFireTimeData : IWeightedObject
	{
		[SerializeField]
		private int m_days;
		public int Days
		{ get { return m_days; } }

		[SerializeField]
		private int m_weight;
		public int Weight
		{
			get
			{
				// Weekend dates scale the weight and round up, e.g. weight 3 with multiplier 1.5
				// gives 5.
				DateTime fire_time = System.DateTime.Now.Add(TimeSpan.FromDays(Days)).ToLocalTime();

				// Check if we are in the weekend
				if (fire_time.DayOfWeek == DayOfWeek.Saturday || fire_time.DayOfWeek == DayOfWeek.Sunday)
				{
					return Mathf.CeilToInt(m_weight * m_weekend_weight_multiplier);
				}

				return m_weight;
			}
		}

		[SerializeField]
		private float m_weekend_weight_multiplier;
	}

	[SerializeField]
	private int m_fire_time_weekday_hour;

	[SerializeField]
	private int m_fire_time_weekend_hour;

	[SerializeField]
	private SaleNotificationFireTimeData[] m_fire_time_data;

	public override NotificationType NotificationType
	{
		get
		{
			return global::NotificationType.Sale;
		}
	}

	public override bool Schedulable
	{
		get
		{
			return false;
		}
	}

	public override DateTime OriginalFireTime
	{
		get
		{
			DateTime fire_time = System.DateTime.Now.Add(
				TimeSpan.FromDays(WeightedObjectHelper.get_random_object<SaleNotificationFireTimeData>(m_fire_time_data).Days))
				.ToLocalTime();

			// Check if we are in the weekend
			int hour = (fire_time.DayOfWeek == DayOfWeek.Saturday || fire_time.DayOfWeek == DayOfWeek.Sunday ? m_fire_time_weekend_hour : m_fire_time_weekday_hour);
			// Only the date of the random offset is kept, so each read may return a different day,
			// set to the whole hour chosen for weekdays or weekends.
			return new DateTime(fire_time.Year, fire_time.Month, fire_time.Day, hour, 0, 0, 0, fire_time.Kind);
		}
	}
}
