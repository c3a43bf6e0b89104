/*
 * Gathers the PlayerResource components under its game object, gives one entry point for querying
 * and changing them by type, and drives life regeneration. setup must run before load: it reads
 * the regen rate, builds the resource list, calls each resource's on_setup and starts a coroutine
 * that checks lives once a second. The next-life time is kept only in SaveSystem and is read or
 * written on each access of DateLifeReady. Level events reset the per-level balls and score
 * resources. The daily premium-currency limit is checked against the Loot count kept by the
 * premium resource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

public class PlayerResourceManager : MonoBehaviourSingletonVersioned<PlayerResourceManager>
{
	#region Constants
	public const string DATE_LIFE_READY_SAVE_KEY = "PlayerResourceManager::DateLifeAwarded";
	#endregion

	#region Member Variables

	/// <summary>
	/// Seconds to regenerate one life, read in setup.
	/// </summary>
	private float m_seconds_per_life;

	private List< PlayerResource > m_resources;
	#endregion

	#region Events
	public static event Action on_player_resources_loaded_event;
	#endregion

	#region Properties

	public DateTime DateLifeReady {
		get
		{
			// A default DateTime when nothing is saved.
			return SaveSystem.get_date(DATE_LIFE_READY_SAVE_KEY, new DateTime());
		}
		private set
		{
			SaveSystem.set_date(DATE_LIFE_READY_SAVE_KEY, value);
		}
	}

	public float SecondsUntilLifeReady
	{
		// Negative once the ready time has passed.
		get { return (float)(DateLifeReady - DateTime.UtcNow).TotalSeconds; }
	}

	public float SecondsUntilLivesFull {
		get { 
			var deficit = get_amount_max(PlayerResourceType.Lives) - get_amount(PlayerResourceType.Lives);
			if (deficit <= 0)
			{
				return 0f;
			}
			
			// The first missing life arrives at DateLifeReady and each further one a full period
			// later. Example: cap 5, have 2, next life in 40 s, 300 s per life: 40 + 2 × 300 =
			// 640.
			return SecondsUntilLifeReady + ((deficit - 1) * m_seconds_per_life);
		}
	}

	public override int SystemVersion
	{
		get { return 1; }
	}

	protected override string SystemSaveKey
	{
		get { return "PlayerResourceManager"; }
	}
	#endregion

	#region Public Methods

	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	public void debug_ready_life_early(float seconds)
	{
		DateLifeReady = DateTime.UtcNow.AddSeconds(seconds);
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("DEBUG")]
	public void debug_reset_all()
	{
		DateLifeReady = DateTime.UtcNow.AddSeconds(m_seconds_per_life);
		
		m_resources.ForEach(x => x.debug_reset());
	}

	public void add_amount(List< PlayerResourceChangeData > list, PlayerResourceSource source)
	{
		list.ForEach(x => add_amount(x, source));
	}

	public void add_amount(PlayerResourceChangeData data, PlayerResourceSource source)
	{
		if (data != null)
		{
			add_amount(data.PlayerResourceType, data.ChangeAmount, source);
		}
	}

	public void add_amount(PlayerResourceType resource_type, int delta, PlayerResourceSource source)
	{
		if (resource_type == PlayerResourceType.Invalid)
		{
			return;
		}

		// Only additions go through here; a negative delta is ignored rather than removed, and the
		// result is clamped by the resource's cap.
		if (delta < 0)
		{
			return;
		}
		
		var resource = get_resource(resource_type);
		resource.change_amount(delta, source);
	}

	public bool remove_amount(PlayerResourceType resource_type, int delta, PlayerResourceSource source)
	{
		if (resource_type == PlayerResourceType.Invalid)
		{
			return false;
		}

		if (delta < 0)
		{
			return false;
		}

		var resource = get_resource(resource_type);
		// All-or-nothing: nothing changes and false is returned unless the full delta is
		// available.
		if (resource.has_amount(delta))
		{
			resource.change_amount(-delta, source);
			return true;
		}

		return false;
	}

	public bool remove_all(PlayerResourceType resource_type, PlayerResourceSource source)
	{
		// An empty resource removes 0, which returns true but raises no events because
		// change_amount ignores a zero delta.
		return remove_amount(resource_type, get_resource(resource_type).Amount, source);
	}

	public bool remove_amount(PlayerResourceChangeData data, PlayerResourceSource source)
	{
		return remove_amount(data.PlayerResourceType, data.ChangeAmount, source);
	}

	public void set_amount(PlayerResourceType resource_type, int amount, PlayerResourceSource source)
	{
		// Done in two steps, so listeners see a removal and then an addition; the new amount is
		// clamped by the cap, and a negative amount leaves 0.
		remove_all(resource_type, source);
		add_amount(resource_type, amount, source);
	}

	public bool has_amount(PlayerResourceChangeData data)
	{
		return has_amount(data.PlayerResourceType, data.ChangeAmount);
	}

	public bool has_amount(PlayerResourceType resource_type, int quantity)
	{
		if (resource_type == PlayerResourceType.Invalid)
		{
			return false;
		}

		var resource = get_resource(resource_type);
		return resource.has_amount(quantity);
	}

	public int get_amount(PlayerResourceType resource_type)
	{
		if (resource_type == PlayerResourceType.Invalid)
		{
			return 0;
		}

		return get_resource(resource_type).Amount;
	}

	public int get_amount_max(PlayerResourceType resource_type)
	{
		if (resource_type == PlayerResourceType.Invalid)
		{
			return 0;
		}

		return get_resource(resource_type).AmountMax;
	}

	public void set_amount_max(PlayerResourceType resource_type, int value, PlayerResourceSource source)
	{
		if (resource_type == PlayerResourceType.Invalid)
		{
			return;
		}
		var resource = get_resource(resource_type);
		// The new cap is also added as a delta and clamped by that cap, so a positive value fills
		// the resource. Example: amount 3 with a new cap of 10 gives 13, clamped to 10.
		resource.AmountMax = value;
		resource.change_amount(value, source);
	}

	public bool is_amount_maxed(PlayerResourceType resource_type)
	{
		var resource = get_resource(resource_type);
		return resource.IsMaxed;
	}

	public bool is_any_amount_maxed()
	{
		foreach (var resource in m_resources)
		{
			// Uncapped resources count as maxed only at int.MaxValue.
			if (resource.IsMaxed)
			{
				return true;
			}
		}
		return false;
	}

	public PlayerResource get_resource(PlayerResourceType resource_type)
	{
		// Returns null when no child resource has that type; a duplicate type resolves to the
		// first one found.
		return m_resources.FirstOrDefault(x => x.PlayerResourceType == resource_type);
	}

	public PlayerResourceType get_player_resource_type(string player_resource_string)
	{
		try
		{
			// Case-insensitive; any parse failure falls back to Invalid.
			return (PlayerResourceType) Enum.Parse(typeof (PlayerResourceType), player_resource_string, true);
		}
		catch (Exception)
		{
		}

		return PlayerResourceType.Invalid;
	}

	public void setup()
	{
		m_seconds_per_life = ABVariables.PLAYER_RESOURCE_LIVES_REGEN_RATE.Value;
		m_resources = new List< PlayerResource >(gameObject.GetComponentsInChildren< PlayerResource >());
		m_resources.ForEach(x => x.on_setup());

		StartCoroutine(life_regen_coroutine());
	}

	public override void load()
	{
		base.load();

		// On a first run with no saved date, the first regeneration period starts now.
		if (!SaveSystem.has_key(DATE_LIFE_READY_SAVE_KEY, SaveKeyType.Other))
		{
			DateLifeReady = DateTime.UtcNow.AddSeconds(m_seconds_per_life);
		}

		m_resources.ForEach(x => x.load());

		// Raised after every resource has loaded.
		if (on_player_resources_loaded_event != null)
		{
			on_player_resources_loaded_event();
		}
	}

	public override void save()
	{
		base.save();
		m_resources.ForEach(x => x.save());
	}
	#endregion

	#region Private Methods

	private IEnumerator life_regen_coroutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);

			// While lives are full, the ready time keeps moving one period ahead, so the countdown
			// starts fresh when a life is spent.
			if (is_amount_maxed(PlayerResourceType.Lives))
			{
				DateLifeReady = DateTime.UtcNow.AddSeconds(m_seconds_per_life);
			}
			else if (SecondsUntilLifeReady <= 0f)
			{
				// Catches up when more than one period has passed: one life plus one per whole
				// period past the ready time, and the next ready time keeps the leftover. Example:
				// 300 s per life, 700 s late: 1 + 2 = 3 lives, next ready in 300 − 100 = 200 s.
				// add_amount clamps the lives at the cap.
				var excess_seconds = (float) (DateTime.UtcNow - DateLifeReady).TotalSeconds;
				var lives = 1 + Mathf.FloorToInt(excess_seconds / m_seconds_per_life);
				var seconds_to_add = m_seconds_per_life;
				if (!is_amount_maxed(PlayerResourceType.Lives))
				{
					seconds_to_add -= excess_seconds % m_seconds_per_life;
				}
				DateLifeReady = DateTime.UtcNow.AddSeconds(seconds_to_add);
				
				add_amount(PlayerResourceType.Lives, lives, PlayerResourceSource.LifeRegen);
			}
		}
	}

	private void on_level_setup_start_listener()
	{
		// At level start the balls resource is set to the pending level's starting count and the
		// score is cleared.
		set_amount(PlayerResourceType.LevelBalls, MonoBehaviourSingleton< LevelManager >.Instance.PendingLevel.StartingBalls, PlayerResourceSource.LevelSetup);
		remove_all(PlayerResourceType.LevelScore, PlayerResourceSource.LevelSetup);
	}

	private void on_level_quit_listener(LevelQuitSource quit_source)
	{
		// Quit sources not listed stay Invalid and are still passed to the removals.
		var resource_source = PlayerResourceSource.Invalid;
		switch (quit_source)
		{
			case LevelQuitSource.LevelAbandoned: resource_source = PlayerResourceSource.LevelAbandoned; break;
			case LevelQuitSource.LevelComplete: resource_source = PlayerResourceSource.LevelComplete; break;
			case LevelQuitSource.LevelFailed: resource_source = PlayerResourceSource.LevelFailed; break;
			case LevelQuitSource.LevelRetry: resource_source = PlayerResourceSource.LevelRetry; break;
		}
		
		remove_all(PlayerResourceType.LevelBalls, resource_source);
		remove_all(PlayerResourceType.LevelScore, resource_source);
	}

	public bool can_spawn_premium_currency()
	{
		// A configured limit of -1 means no daily limit. Otherwise today's Loot count on the
		// premium resource is compared, and the date rollover in NumCollectedToday restarts it
		// each day. A missing premium resource also allows spawning.
		if( ABVariables.PLAYER_RESOURCE_GEMS_MAX_PER_DAY.Value == -1 ){
			return true;
		}
		var premium_currency = get_resource(PlayerResourceType.CurrencyPremium);
		if( premium_currency != null ){
			return premium_currency.NumCollectedToday < ABVariables.PLAYER_RESOURCE_GEMS_MAX_PER_DAY.Value;
		}
		return true;
	}

	private void Awake()
	{
		// Registers this instance as the singleton and subscribes to the static level setup and
		// quit events.
		MonoBehaviourSingleton< PlayerResourceManager >.Instance = this;

		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		LevelManager.on_level_quit_event += on_level_quit_listener;
	}
	#endregion
}
