/*
 * Owns the child notifications and schedules them. Each schedulable notification starts at its
 * original time, then the scheduler caps how many land on one day and spaces them a minimum number
 * of hours apart and from the last opened one. It also moves any that fall in the nightly
 * blackout, repeating all passes until nothing moves. Opening a notification records the open time
 * for later runs and queues its reward, which is granted after the next fixed update.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameNotificationManager : MonoBehaviourSingleton<GameNotificationManager>
{
	/// <summary>
	/// Written when a notification is opened and read at the start of scheduling, for the per-day
	/// count and the minimum gap.
	/// </summary>
	private const string LAST_NOTIFICATION_TIME_SAVE_KEY = "Notifications::LastNotificationTime";



	public static Action<GameNotificationBase> on_game_notification_processed_event = null;

	/// <summary>
	/// The blackout window wraps past midnight: an hour at or after the start hour, or before the
	/// end hour, is inside it. The end hour is also where moved notifications are placed.
	/// </summary>
	[SerializeField]
	private int m_blackout_period_start_hour;

	[SerializeField]
	private int m_blackout_period_end_hour;

	private List<GameNotificationBase> m_notifications;

	private bool m_updated;

	/// <summary>
	/// Pending rewards per resource type, holding the largest amount seen until
	/// consume_rewards_coroutine grants and clears them.
	/// </summary>
	private Dictionary<PlayerResourceType, int> m_rewards_earned = new Dictionary<PlayerResourceType, int>();

	public void update_notification_fire_times()
	{
		// Returns at once until the callback queued through GameHelper.wait_to_call clears the
		// flag, so repeated reads from NotificationMessenger share one schedule.
		if (m_updated)
		{
			return;
		}

		DateTime last_notification_time = SaveSystem.get_date(LAST_NOTIFICATION_TIME_SAVE_KEY);

		// Initially fill the FireTime property from availiable notifications
		var schedulable_notifications = m_notifications.FindAll(x => x.Schedulable);
		// Every full run restarts from OriginalFireTime; notifications that are not schedulable
		// keep their old FireTime.
		schedulable_notifications.ForEach(x => x.FireTime = x.OriginalFireTime);

		// Sort the notifications by their fire time
		schedulable_notifications.Sort((x, y) => x.FireTime.CompareTo(y.FireTime));

		bool needs_full_refresh = false;
		// Grouping, capping and spacing rerun whenever the blackout pass moved something, since a
		// moved notification can overfill a day or break the spacing again.
		do
		{
			// Dictionary of notifications with the day of the month as the key
			Dictionary<int, List<GameNotificationBase>> notifications_per_day = new Dictionary<int, List<GameNotificationBase>>();

			// Fill the dictionary
			foreach (var notification in schedulable_notifications)
			{
				if (!notifications_per_day.ContainsKey(notification.FireTime.Day))
				{
					notifications_per_day[notification.FireTime.Day] = new List<GameNotificationBase>();
				}
				notifications_per_day[notification.FireTime.Day].Add(notification);
			}

			needs_full_refresh = false;
			bool extended_dictionary = false;
			List<int> days;
			// Reruns when overflow created a new day bucket, because the days list is a snapshot
			// and the new bucket may itself exceed the cap.
			do
			{
				extended_dictionary = false;
				days = notifications_per_day.Keys.ToList();
				days.Sort((x, y) => x.CompareTo(y));
				for (int i = 0; i < days.Count; i++)
				{
					List<GameNotificationBase> arr = notifications_per_day[days[i]];
					arr.Sort((x, y) => x.FireTime.CompareTo(y.FireTime));
					int arr_cnt = arr.Count;
					// Year > 1 treats a default year-1 saved date as no recorded open; an open on
					// this day of the month takes one slot of the cap.
					if (last_notification_time.Year > 1 && last_notification_time.Day == days[i])
					{
						arr_cnt++;	
					}
					if (arr_cnt > ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value)
					{
						// Overflow beyond the cap moves to the next day at the hour blackout ends,
						// e.g. with a cap of 2, the third and later ones move (the second and later
						// when the opened one counts).
						for (int j = arr.Count - 1; j >= 0 && arr_cnt > ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value; j--, arr_cnt--)
						{
							DateTime new_date = arr[j].FireTime.AddDays(1);
							int new_day = new_date.Day;
							if (!notifications_per_day.ContainsKey(new_day))
							{
								notifications_per_day[new_day] = new List<GameNotificationBase>();
								extended_dictionary = true;
							}
							// The moved notification takes the next date at the blackout end hour,
							// e.g. 19:30 on the 14th becomes 08:00 on the 15th with end hour 8.
							arr[j].FireTime = new DateTime(new_date.Year, new_date.Month, new_date.Day, m_blackout_period_end_hour, 0, 0, 0, new_date.Kind);
							notifications_per_day[new_day].Add(arr[j]);

							arr.RemoveAt(j);

							notifications_per_day[days[i]] = arr;
						}
					}
				}
			}while (extended_dictionary);

			bool changes_made = false;

			days = notifications_per_day.Keys.ToList();
			days.Sort((x, y) => x.CompareTo(y));

			// Another round runs only when a tie between equal fire times was broken, since the
			// shifted notification may now tie another.
			do
			{
				changes_made = false;
				foreach (var day in days)
				{
					List<GameNotificationBase> arr_day = notifications_per_day[day];
					arr_day.Sort((x, y) => x.FireTime.CompareTo(y.FireTime));
					// With no saved time the bound lies in year 1 and never applies.
					if (arr_day.Count > 0 && arr_day[0].FireTime < last_notification_time.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value))
					{
						arr_day[0].FireTime = last_notification_time.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
					}
					for (int i = 1; i < arr_day.Count; i++)
					{
						GameNotificationBase notification = arr_day[i];
						GameNotificationBase prev_notification = arr_day[i - 1];

						// On a tie the one with the larger NotificationType value moves later by
						// the gap (the current one when equal), so lower values keep their slot.
						if (notification.FireTime == prev_notification.FireTime)
						{
							if (notification.NotificationType < prev_notification.NotificationType)
							{
								prev_notification.FireTime = prev_notification.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
							}
							else
							{
								notification.FireTime = notification.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
							}

							changes_made = true;
						}
						else
						{
							if (notification.FireTime < last_notification_time.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value))
							{
								notification.FireTime = last_notification_time.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
							}

							// With a 4 hour gap, a notification at 12:00 after one at 10:00 moves
							// to 14:00.
							if (notification.FireTime <= prev_notification.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value))
							{
								notification.FireTime = prev_notification.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
							}
						}
					}
				}
			} while (changes_made);

			foreach (var day in days)
			{
				List<GameNotificationBase> arr_day = notifications_per_day[day];
				foreach (GameNotificationBase notification in arr_day)
				{
					if (is_in_blackout_period(notification.FireTime))
					{
						notification.FireTime = clamp_around_blackout_period(notification.FireTime);

						needs_full_refresh = true;
					}
				}
			}
		} while (needs_full_refresh);

		m_updated = true;

		GameHelper.wait_to_call(this, () => 
		{
			m_updated = false;
		});

		if (Debug.isDebugBuild)
		{
			m_notifications.Sort((x, y) => x.FireTime.CompareTo(y.FireTime));

			string result = m_notifications.Count + " Notifications Setup";
			foreach (var notification in m_notifications)
			{ 
				result += "\n" + notification.NotificationType + ",  Schedulable: " + notification.Schedulable
					+ (notification.Schedulable ? " , FireTime: " + notification.FireTime + " , OriginalFireTime: " + notification.OriginalFireTime : string.Empty);
			}
		}
	}

	public GameNotificationBase get_notification(NotificationType type, bool update_fire_times = false)
	{
		if (update_fire_times)
		{
			update_notification_fire_times();
		}

		return m_notifications.FirstOrDefault(x => x.NotificationType == type);
	}

	/// <summary>
	/// This will be called when the game is opened up from a notification
	/// </summary>
	public void process_notification(NotificationType type, System.Collections.Hashtable custom_data)
	{
		GameNotificationBase notification = get_notification(type);
		// Only positive rewards of a valid type are queued, and per type the larger amount wins
		// instead of adding up, e.g. 2 then 5 queues 5.
		if (notification.PlayerResource.PlayerResourceType != PlayerResourceType.Invalid &&
			notification.PlayerResource.ChangeAmount > 0)
		{
			int existing_amount = 0;
			if (m_rewards_earned.TryGetValue(notification.PlayerResource.PlayerResourceType, out existing_amount))
			{
				if (notification.PlayerResource.ChangeAmount > existing_amount)
				{
					m_rewards_earned[notification.PlayerResource.PlayerResourceType] = notification.PlayerResource.ChangeAmount;
				}
			}
			else
			{
				m_rewards_earned[notification.PlayerResource.PlayerResourceType] = notification.PlayerResource.ChangeAmount;
			}
		}

		SaveSystem.set_date(LAST_NOTIFICATION_TIME_SAVE_KEY, DateTime.Now);

		if (on_game_notification_processed_event != null)
		{
			on_game_notification_processed_event(notification);
		}

		// Several notifications processed before the next fixed update share one table, which the
		// first coroutine to run pays out and empties.
		StartCoroutine(consume_rewards_coroutine());
	}

	/// <summary>
	/// Attempts to check if the game was started by a push notification.
	/// </summary>
	public void check_for_push_notification_rewards()
	{
		string reward_data = GCPushNotifications.push_notification_reward_information;
		if (string.IsNullOrEmpty(reward_data))
		{
			return;
		}
		else
		{
			GCPushNotifications.clear_reward_information();
		}

		// Expects exactly "type:amount" with a case-insensitive type name, e.g. "Lives:3" adds 3
		// lives; any other shape returns without granting.
		string[] split = reward_data.Split(':');
		if (split.Length != 2)
		{
			return;
		}

		string str_reward_type = split[0];
		int reward_amount = 0;
		if (!int.TryParse(split[1], out reward_amount))
		{
			return;
		}

		PlayerResourceType prt;
		try
		{
			prt = (PlayerResourceType)System.Enum.Parse(typeof(PlayerResourceType), str_reward_type, true);
		}
		catch (System.Exception)
		{
			return;
		}

		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(prt, reward_amount, PlayerResourceSource.PushNotifications);

		string message = "You got {0} {1}!";
		string noun = reward_amount == 1 ?
			StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[prt] :
			StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[prt];

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show(string.Empty, string.Format(message, reward_amount, noun));
	}



	private IEnumerator consume_rewards_coroutine()
	{
		yield return new WaitForFixedUpdate();
		foreach (var reward_kvp in m_rewards_earned)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(reward_kvp.Key, reward_kvp.Value, PlayerResourceSource.Notifications);
		}
		m_rewards_earned.Clear();
	}

	private bool is_in_blackout_period(DateTime date)
	{
		// With start 22 and end 8, hours 22 to 23 and 0 to 7 are inside.
		return date.Hour >= m_blackout_period_start_hour || date.Hour < m_blackout_period_end_hour;
	}

	private DateTime clamp_around_blackout_period(DateTime date)
	{
		if (is_in_blackout_period(date))
		{
			// With end hour 8, 23:30 becomes 08:00 the next day, while 03:00 becomes 08:00 the
			// same day.
			DateTime d = new DateTime(date.Year, date.Month, date.Day, m_blackout_period_end_hour, 0, 0, 0, date.Kind);
			if (d < date)
			{
				d = d.AddDays(1);
			}
			return d;
		}

		return date;
	}

	private void Awake()
	{
		Instance = this;
		// Collected once; by Unity's default this covers this object and active children only.
		m_notifications = new List<GameNotificationBase>(GetComponentsInChildren<GameNotificationBase>());

		NotificationsManager.Instance.NotificationsEnabled = NotificationsManager.Instance.NotificationsEnabled;
	}
}
