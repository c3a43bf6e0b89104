using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks one countdown per SaleType. fetch_seconds skips any type not yet in
/// m_sale_coroutine_started, so nothing starts before setup has run.
/// </summary>
public class SaleManager : MonoBehaviourSingleton<SaleManager> {
	
	//public static events
	public static event Action<SaleType, bool> on_sale_change_event;

	public enum SaleType {
		Invalid = -1,
		TapjoySale = 0,
		GemSale = 1
	}

	void Awake()
	{
		Instance = this;
	}

	//constants
	const string SALE_TIME_SAVE_KEY_PREFIX = "SaleManager::";

	//members
	Dictionary<SaleType, float> m_sale_times_remaining = new Dictionary<SaleType, float>();
	Dictionary<SaleType, bool> m_sale_coroutine_started = new Dictionary<SaleType, bool>();
	Dictionary<SaleType, ABVariableString> m_abvariable_connection = new Dictionary<SaleType, ABVariableString>();
	
	/// <summary>
	/// Each call registers the three listeners again, so calling this twice makes every event
	/// refresh twice.
	/// </summary>
	public void setup()
	{
		// Connect each variables to the sale type
		m_abvariable_connection[SaleType.TapjoySale] = ABVariables.TAPJOY_SALE_END_DATE;
		m_abvariable_connection[SaleType.GemSale] = ABVariables.GEM_SALE_END_DATE;

		// Setup remaining time to 0 and coroutines to false, this is changed in fetch_seconds
		foreach (SaleType type in System.Enum.GetValues(typeof(SaleType)))
		{
			if(type != SaleType.Invalid)
			{
				m_sale_times_remaining[type] = 0;
				m_sale_coroutine_started[type] = false;
			}
		}

		//Update timer
		if (!NetworkStateManager.isConnected)
		{
			// When connected, nothing is fetched here. Countdowns start only once one of the
			// listeners registered below calls refresh_timer.
			fetch_seconds();
		}

		// If the sale is not ongoing, process it
		IAPHelper.process_sales();

		//Add event callbacks
		Main.on_login_event += this.on_date_changed_listener;
		ABTestManager.OnDownloadsFinished += this.on_variables_changed_listener;
		NetworkStateManager.OnConnectedEvent += this.on_connection_changed_listener;
	}
	
	/// <summary>
	/// Returns the seconds left until the sale ends, never negative. With no saved date, the
	/// default of UtcNow yields 0. For example, an end of 12:00:00 with a current time of 11:58:30
	/// gives 90.
	/// </summary>
	float get_sale_remaining_seconds(SaleType which_sale)
	{
		float seconds = 0;

		//Default is the end of sale according to save data
		DateTime sale_ending_date = SaveSystem.get_date(SALE_TIME_SAVE_KEY_PREFIX + which_sale.ToString(), DateTime.UtcNow);

		//Get current date
		DateTime current_date = DateTime.UtcNow;

		//Connect to network
		//If we're connected and the data is correctly parsed, update both
		//This data should always come from Leanplum, only when never able to connect
		//will we use save data with a local time.
		if(NetworkStateManager.isConnected)
		{
			// On a failed parse, TryParse sets sale_ending_date to DateTime.MinValue, so the
			// result is 0 and the saved date stays untouched.
			if( m_abvariable_connection.ContainsKey( which_sale ) && DateTime.TryParse(m_abvariable_connection[which_sale].Value, out sale_ending_date) )
			{
				SaveSystem.set_date(SALE_TIME_SAVE_KEY_PREFIX + which_sale.ToString(), sale_ending_date);
			}

			//Last confirmed date is DateTime.UtcNow with Leanplum's adjustments
			//check main.cs for more information
			current_date = Main.LastConfirmedDate;
		}

		//Compare current date with sale ending date
		if(current_date < sale_ending_date)
		{
			//Sale is ongoing
			seconds = (float)(sale_ending_date - current_date).TotalSeconds;
		}

		//Do not allow negative values.
		return Mathf.Max(seconds, 0);
	}

	void fetch_seconds()
	{
		//Time to start the ongoing sales
		foreach (SaleType type in System.Enum.GetValues(typeof(SaleType)))
		{
			if(type != SaleType.Invalid)
			{
				if(!m_sale_coroutine_started.ContainsKey(type))
				{
					continue;
				}

				m_sale_times_remaining[type] = get_sale_remaining_seconds(type);

				// A countdown starts at most once per sale. The flag stays true until
				// on_timer_complete clears it, so refreshes during a countdown only update the
				// remaining time.
				if (m_sale_times_remaining[type] != 0 && !m_sale_coroutine_started[type])
				{
					m_sale_coroutine_started[type] = true;
					// The sale type's name is used as the coroutine's name.
					CoroutineManager.Instance.start_coroutine(this, type.ToString(), timer_decay_coroutine(type));

					if(on_sale_change_event != null)
					{
						on_sale_change_event( type, m_sale_times_remaining[type] != 0);
					}
				}
			}
		}
	}

	IEnumerator timer_decay_coroutine(SaleType time_this)
	{
		// The started flag is already true, so this call only refreshes the times and cannot start
		// a second countdown for this type.
		fetch_seconds();

		if(!m_sale_times_remaining.ContainsKey(time_this))
		{
			yield break;
		}

		while(m_sale_times_remaining[time_this] > 0)
		{
			// The countdown steps down in half seconds; 90 seconds takes 180 steps. A start of 0.3
			// ends the loop at -0.2.
			m_sale_times_remaining[time_this] -= 0.5f;
			yield return new WaitForSeconds(0.5f);
			if(m_sale_times_remaining[time_this] <= 0)
			{
				// The time is re-read when the local countdown reaches zero. A later end date from
				// the refresh keeps the loop running.
				fetch_seconds();
			}
		}

		// Wait half a second to make sure we get the proper message from the server
		// Not sure if this will cause problems for other things,
		// but don't want to return from the coroutine before the dates are correct (0)
		yield return new WaitForSeconds(0.5f);
		on_timer_complete(time_this);
	}

	void on_timer_complete(SaleType which_timer)
	{
		// Clearing the flag lets a later fetch_seconds start a new countdown for this sale.
		m_sale_times_remaining[which_timer] = 0;
		m_sale_coroutine_started[which_timer] = false;

		IAPHelper.process_sales();

		//Notify subscribers that the sale has expired
		if(on_sale_change_event != null)
		{
			on_sale_change_event(which_timer, false);
		}
	}

	void on_variables_changed_listener()
	{
		//Refresh timers
		refresh_timer();
	}

	void on_date_changed_listener()
	{
		//Refresh timers
		refresh_timer();
	}

	void on_connection_changed_listener(bool is_connected)
	{
		if (is_connected)
		{
			//Refresh timer
			refresh_timer();
		}
	}

	void refresh_timer()
	{
		//Fetch seconds
		fetch_seconds();

		//If they are not ongoing, finish sales
		IAPHelper.process_sales();

		// Notify subscribers that the sale has expired
		if (on_sale_change_event != null)
		{
			foreach (SaleType type in System.Enum.GetValues(typeof(SaleType)))
			{
				if(type != SaleType.Invalid)
				{
					if (!m_sale_times_remaining.ContainsKey(type))
					{
						// This ends the whole method, so types after a missing one get no
						// notification.
						return;
					}

					on_sale_change_event( type, m_sale_times_remaining[type] != 0);
				}
			}
		}
	}

	/// <summary>
	/// Returns the locally decremented value, which can be slightly negative for the final half
	/// second before on_timer_complete resets it to 0.
	/// </summary>
	public float get_sale_display_time(SaleType which_sale)
	{
		if(!m_sale_times_remaining.ContainsKey(which_sale))
		{
			return 0;
		}

		return m_sale_times_remaining[which_sale];
	}

	public bool is_sale_active(SaleType sale_type)
	{
		if(sale_type == SaleType.Invalid) 
		{
			return false;
		}

		return get_sale_display_time(sale_type) > 0;
	}
}
