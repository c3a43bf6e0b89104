/*
 * Holds one player resource's amount, an optional cap and a per-day collection count, saves them
 * through SaveSystem, and reports changes made through change_amount on static events. on_setup
 * should run before load, because load falls back to the starting amount that on_setup may set.
 * load then overrides the Lives cap after the purchase. change_amount is the path that clamps a
 * change and raises events, while patch_amount writes the value with neither. The events are
 * static, so listeners hear every instance and tell them apart by the type argument or by which
 * type-specific event fired.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class PlayerResource : MonoBehaviour
{
	#region Constants

	/// <summary>
	/// The date and daily-count keys end with the resource type name, while the amount key uses
	/// m_save_key_id (see AmountSaveKey).
	/// </summary>
	private const string LAST_COLLECTED_DATE_SAVE_KEY = "PlayerResource::LastCollectDate:";

	private const string NUM_COLLECTED_TODAY_SAVE_KEY = "PlayerResource::NumCollectedToday:";

	#endregion

	#region Inspector Variables

	[SerializeField]
	protected PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;

	[SerializeField]
	protected int m_amount_start;

	[SerializeField]
	protected int m_amount_max;

	[SerializeField]
	private string m_save_key_id;

	#endregion

	#region Member Variables

	/// <summary>
	/// Count collected from Loot sources since m_collect_date; read it through NumCollectedToday so
	/// that a stale day is cleared first.
	/// </summary>
	private int m_num_collected_today;

	/// <summary>
	/// Read and written only through the Amount property.
	/// </summary>
	private EncodedInt m_amount = new EncodedInt();

	private DateTime m_collect_date = new DateTime();

	#endregion

	#region Events

	public static event Action<int, int, PlayerResourceSource> on_currency_premium_changed_event;

	public static event Action<int, int, PlayerResourceSource> on_level_balls_changed_event;

	public static event Action<int, int, PlayerResourceSource> on_level_score_changed_event;

	public static event Action<int, int, PlayerResourceSource> on_lives_changed_event;

	public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_power_up_changed_event;

	public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_resource_changed_event;

	public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_resource_overflow_event;
	#endregion

	#region Properties

	public int Amount
	{
		get { return m_amount.Value; }
		private set { m_amount.Value = value; }
	}

	public int AmountMax
	{
		get { return m_amount_max; }
		set { m_amount_max = value; }
	}

	/// <summary>
	/// Rolls over lazily: when the stored date's calendar day differs from today's local date, the
	/// count resets to 0 and the date moves to now before the value is returned, so calling this
	/// getter can change state.
	/// </summary>
	public int NumCollectedToday {
		get {
			var current_date = DateTime.Now;
			if( m_collect_date.Date != current_date.Date ){
				m_collect_date = current_date;
				m_num_collected_today = 0;
			}
			return m_num_collected_today;
		}
		private set {
			m_num_collected_today = value;
		}
	}

	public PlayerResourceType PlayerResourceType
	{
		get { return m_player_resource_type; }
	}

	public bool IsMaxed
	{
		get
		{
			// A positive cap bounds the amount. Zero or less means uncapped, and then the only
			// maxed value is int.MaxValue, which change_amount sets when an addition overflows.
			// Example: Amount 5 with AmountMax 5 gives true.
			if (AmountMax > 0)
			{
				return Amount >= AmountMax;
			}

			return Amount == int.MaxValue;
		}
	}

	private string AmountSaveKey
	{
		get { return "Resources::" + m_save_key_id; }
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// Pulls configured values before load: Lives takes its cap and CurrencyPremium its starting
	/// amount, which load uses as the default when no amount is saved.
	/// </summary>
	public virtual void on_setup()
	{
		if (m_player_resource_type == PlayerResourceType.Lives)
		{
			m_amount_max = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value;
		}
		else if (m_player_resource_type == PlayerResourceType.CurrencyPremium)
		{
			m_amount_start = ABVariables.PLAYER_RESOURCE_GEMS_STARTING_BALANCE.Value;
		}
	}

	public virtual void load()
	{
		// Doubles the Lives cap after the max-lives purchase; this overwrites the cap set in
		// on_setup, so it must run after it.
		if (m_player_resource_type == PlayerResourceType.Lives && MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedMaxLivesIAP)
		{
			m_amount_max = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value * 2;
		}
		m_collect_date = SaveSystem.get_date( LAST_COLLECTED_DATE_SAVE_KEY + PlayerResourceType.ToString(), new DateTime() );
		NumCollectedToday = SaveSystem.get_int( NUM_COLLECTED_TODAY_SAVE_KEY + PlayerResourceType.ToString(), 0 );
		// The saved amount, or m_amount_start when none exists, seeds the EncodedInt under the
		// same key.
		m_amount.load(AmountSaveKey, SaveSystem.get_int(AmountSaveKey, m_amount_start));
	}

	public virtual void save()
	{
		m_amount.save(AmountSaveKey);
		SaveSystem.set_int( NUM_COLLECTED_TODAY_SAVE_KEY + this.PlayerResourceType.ToString(), this.NumCollectedToday );
		SaveSystem.set_date( LAST_COLLECTED_DATE_SAVE_KEY + PlayerResourceType.ToString(), m_collect_date );
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("DEBUG")]
	public void debug_reset()
	{
		// Passes the difference as a delta so the reset goes through clamping and events. Example:
		// Amount 12 with a start of 5 gives delta -7 and a result of 5. The Conditional attributes
		// drop calls to this method from builds that define neither UNITY_EDITOR nor DEBUG.
		change_amount(m_amount_start - Amount, PlayerResourceSource.DebugMenu);
	}

	public void patch_amount(int quantity)
	{
		// Bypasses clamping to 0 or AmountMax and raises no events.
		Amount = quantity;
	}

	public bool has_amount(int quantity)
	{
		return Amount >= quantity;
	}

	public virtual void change_amount(int delta, PlayerResourceSource source)
	{
		// A zero delta returns early, so no events fire.
		if (delta == 0)
		{
			return;
		}

		var amount_overflow = false;

		var new_amount = Amount;
		try
		{
			// checked makes an int overflow throw instead of wrapping; the sum is floored at 0 and
			// then capped when AmountMax is positive. Example: Amount 3, AmountMax 5, delta 4
			// gives 7, then 5; delta -10 gives 0.
			new_amount = Mathf.Max(0, checked((new_amount + delta)));
			if (AmountMax > 0)
			{
				new_amount = Mathf.Min(new_amount, AmountMax);
			}
		}
		catch (OverflowException)
		{
			// On overflow the amount becomes int.MaxValue without AmountMax being applied.
			new_amount = int.MaxValue;
		}

		Amount = new_amount;
		// Listeners receive the requested delta, not the difference actually applied after
		// clamping.
		send_events(new_amount, delta, amount_overflow, source);
	}
	#endregion

	#region Private Methods

	private void send_events(int new_amount, int delta, bool overflow, PlayerResourceSource source)
	{
		if (overflow)
		{
			if (on_resource_overflow_event != null)
			{
				on_resource_overflow_event( PlayerResourceType, new_amount, delta, source);
			}
			return;
		}

		if (source == PlayerResourceSource.Loot)
		{
			// Loot gains add to today's count after the getter clears a stale day, then the
			// collect date is stamped to now.
			NumCollectedToday += delta;
			m_collect_date = DateTime.Now;
		}
		
		// Raises at most one type-specific event, then the general on_resource_changed_event.
		switch (m_player_resource_type)
		{
			case PlayerResourceType.CurrencyPremium:
				if (on_currency_premium_changed_event != null)
				{
					on_currency_premium_changed_event(new_amount, delta, source);
				}
				break;
			
			case PlayerResourceType.LevelBalls:
				if (on_level_balls_changed_event != null)
				{
					on_level_balls_changed_event(new_amount, delta, source);
				}
				break;
			
			case PlayerResourceType.LevelScore:
				if (on_level_score_changed_event != null)
				{
					on_level_score_changed_event(new_amount, delta, source);
				}
				break;
			
			case PlayerResourceType.Lives:
				if (on_lives_changed_event != null)
				{
					on_lives_changed_event(new_amount, delta, source);
				}
				break;
			
			case PlayerResourceType.PowerUpExplosiveBarrel:
			case PlayerResourceType.PowerUpFireball:
			case PlayerResourceType.PowerUpMultiBall:
			case PlayerResourceType.PowerUpLightningBall:
			case PlayerResourceType.PowerUpMagnetPaddle:
			case PlayerResourceType.PowerUpMeteorStorm:
			case PlayerResourceType.PowerUpMagicMissile:
			case PlayerResourceType.PowerUpLevelBalls:
			case PlayerResourceType.PowerUpSlowField:
				if (on_power_up_changed_event != null)
				{
					on_power_up_changed_event(m_player_resource_type, new_amount, delta, source);
				}
				break;
		}

		if (on_resource_changed_event != null)
		{
			on_resource_changed_event(m_player_resource_type, new_amount, delta, source);
		}
	}
	#endregion
}
