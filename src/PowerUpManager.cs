/*
 * Tracks the power-up components under this object, queues the player's pre-level and pre-launch
 * picks, and runs the rewarded-video ("incent") power-up offer. Picks go through toggle_power_up
 * into one of two pending lists. After level setup, pre-level entries are sorted and activated one
 * at a time: each activation-complete event moves the finished entry to the used list and starts
 * the next. Pre-launch entries all fire when the ball goes into play. The incent offer is chosen
 * by get_incent_power_up, then request_incent_power_up waits on flags shared with the video and ad
 * listeners, and its counters and date are kept in SaveSystem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class PowerUpManager : MonoBehaviourSingleton<PowerUpManager> {

	/// <summary>
	/// Raised at the end of incent_time_out_coroutine with the granted power-up, after the video
	/// wait, the launch-ball wait and the pause wait.
	/// </summary>
	public static event System.Action<PowerUpBase> on_incent_activated_event;

	/// <summary>
	/// Raised when a waiting incent coroutine sees the interrupted flag (failed video or ball
	/// entering play) while the world is not paused.
	/// </summary>
	public static event System.Action on_incent_interupted_event;

	/// <summary>
	/// Carries true when the power-up was added to a pending list and false when it was removed;
	/// also re-sent with true for each pending pre-launch entry once pre-level activation has
	/// finished.
	/// </summary>
	public static event System.Action<PowerUpBase, bool> on_power_up_toggled_event;

	/// <summary>
	/// Raised after the last pending pre-level power-up has activated, or straight away when none
	/// were queued.
	/// </summary>
	public static event System.Action on_pre_level_power_ups_activated_event;

	/// <summary>
	/// Saved keys: the attempt total the player must reach before the next incent offer, the number
	/// of incent activations in the current day window, and the date of the last activation.
	/// </summary>
	private const string INCENT_LEVEL_ATTEMPTS_SAVE_KEY = "PowerUpManager::IncentAttempts";
	private const string INCENT_COUNT_SAVE_KEY = "PowerUpManager::IncentCount";
	private const string INCENT_DATE_SAVE_KEY = "PowerUpManager::IncentDate";

	/// <summary>
	/// Null until PowerUps is first read, which fills it from this object's child components.
	/// </summary>
	private List<PowerUpBase> m_power_ups;
	
	/// <summary>
	/// Pre-level power-ups already activated this level; the incent roll zeroes their loot weights
	/// so they are not offered again.
	/// </summary>
	private List<PowerUpBase> m_used_pre_level_power_ups = new List<PowerUpBase>(3);
	/// <summary>
	/// Pre-level picks waiting for level setup; worked through one by one from the end after
	/// sorting.
	/// </summary>
	private List<PowerUpBase> m_pending_pre_level_power_ups = new List<PowerUpBase>(3);
	/// <summary>
	/// Pre-launch picks waiting for the ball to enter play.
	/// </summary>
	private List<PowerUpBase> m_pending_pre_launch_power_ups = new List<PowerUpBase>(3);

	private LootTable m_incent_loot_table;

	/// <summary>
	/// Set by a successful video or a matching granted ad reward; ends the wait loop in
	/// incent_time_out_coroutine. Both flags are reset when that coroutine starts.
	/// </summary>
	private bool m_incent_callback_received;
	/// <summary>
	/// Set by a failed video or by the ball entering play; makes a waiting incent coroutine stop
	/// without granting.
	/// </summary>
	private bool m_incent_interupted;

	public List<PowerUpBase> PowerUps {
		get {
			if (m_power_ups == null) {
				m_power_ups = new List<PowerUpBase>(this.GetComponentsInChildren<PowerUpBase>());
			}
			return m_power_ups;
		}
	}

	public bool HasPendingPreLevelPowerUps {
		get { return m_pending_pre_level_power_ups.Count > 0; }
	}

	public int NumPendingPreLevelPowerUps {
		get { return m_pending_pre_level_power_ups.Count; }
	}

	/// <summary>
	/// Statistics.TotalAttempts value that must be reached before another incent offer; defaults to
	/// 0, so the first offer is not held back by attempts.
	/// </summary>
	public int IncentLevelAttempts {
		get { return SaveSystem.get_int(INCENT_LEVEL_ATTEMPTS_SAVE_KEY, 0); }
		private set { SaveSystem.set_int(INCENT_LEVEL_ATTEMPTS_SAVE_KEY, value); }
	}

	public int NumIncentActivated {
		get { return SaveSystem.get_int(INCENT_COUNT_SAVE_KEY, 0); }
		private set{ SaveSystem.set_int(INCENT_COUNT_SAVE_KEY, value); }
	}

	/// <summary>
	/// Clamped at zero, so a cap below the stored count gives 0 rather than a negative; e.g. cap 3
	/// with 4 used gives 0.
	/// </summary>
	public int NumRemainingIncent {
		get { return Mathf.Max(0, ABVariables.INCENT_POWER_UP_DAILY_CAP.Value - NumIncentActivated); }
	}

	/// <summary>
	/// Toggling a queued entry removes it, so each loop shrinks its list by one until it is empty;
	/// index 0 is read fresh each pass because the list changes under it.
	/// </summary>
	public void dequeue_all() {
		while (m_pending_pre_launch_power_ups.Count > 0) {
			toggle_power_up(m_pending_pre_launch_power_ups[0]);
		}
		
		while (m_pending_pre_level_power_ups.Count > 0) {
			toggle_power_up(m_pending_pre_level_power_ups[0]);
		}
	}

	/// <summary>
	/// Only PreLevel and PreLaunch power-ups can be queued; any other activation type reports
	/// false.
	/// </summary>
	public bool is_queued(PowerUpBase power_up) {
		switch (power_up.PowerUpActivationType) {
			case PowerUpActivationType.PreLevel:
				return m_pending_pre_level_power_ups.Contains(power_up);
			case PowerUpActivationType.PreLaunch:
				return m_pending_pre_launch_power_ups.Contains(power_up);
		}
		
		return false;
	}
	
	/// <summary>
	/// Matches the exact runtime type, so a subclass of T does not count.
	/// </summary>
	public bool is_queued<T>() where T : PowerUpBase {
		if (m_pending_pre_level_power_ups.Find(x => x.GetType() == typeof(T)) != null) {
			return true;
		}
		
		if (m_pending_pre_launch_power_ups.Find(x => x.GetType() == typeof(T)) != null) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Flips a power-up's queued state in the list for its activation type. Null and Loot power-ups
	/// are ignored and raise no event.
	/// </summary>
	public void toggle_power_up(PowerUpBase power_up) {
		if (power_up == null || power_up.PowerUpActivationType == PowerUpActivationType.Loot) {
			return;
		}

		// True only when the power-up was added; this is the flag listeners receive.
		bool queue_power_up = false;
		List<PowerUpBase> active_power_ups = get_queue_for_power_up(power_up);
		
		if (active_power_ups.Contains(power_up)) {
			active_power_ups.Remove(power_up);
		} else {
			active_power_ups.Add(power_up);
			queue_power_up = true;
		}
		
		if (on_power_up_toggled_event != null) {
			on_power_up_toggled_event(power_up, queue_power_up);
		}
	}

	/// <summary>
	/// First power-up with that resource type, or null if no child component uses it.
	/// </summary>
	public PowerUpBase get_power_up(PlayerResourceType player_resource_type) {
		return PowerUps.Find(x => x.PlayerResourceType == player_resource_type);
	}

	/// <summary>
	/// Exact runtime type match; null when no such component exists.
	/// </summary>
	public T get_power_up<T>() where T : PowerUpBase {
		return PowerUps.Find(x => x.GetType() == typeof(T)) as T;
	}

	/// <summary>
	/// Builds a new list on each call holding only timed power-ups with time left.
	/// </summary>
	public List<PowerUpTimed> get_active_timed_power_ups() {
		List<PowerUpTimed> active_power_ups = new List<PowerUpTimed>(3);
		
		foreach (PowerUpBase power_up in PowerUps) {
			PowerUpTimed timed_power_up = power_up as PowerUpTimed;
			
			if (timed_power_up != null && timed_power_up.TimeRemaining > 0) {
				active_power_ups.Add(timed_power_up);
			}
		}

		return active_power_ups;
	}

	/// <summary>
	/// Compiled in only for editor or DEBUG builds; clears the daily count and sets the attempt
	/// gate to the current total so the next get_incent_power_up passes both checks.
	/// </summary>
	[Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
	public void debug_ready_incent() {
		NumIncentActivated = 0;
		IncentLevelAttempts = Statistics.TotalAttempts;
	}

	/// <summary>
	/// Result from the video flow: success sets the received flag and failure the interrupted flag;
	/// the running incent coroutine reads them.
	/// </summary>
	public void incent_video_successful(bool successful) {
		if (successful) {
			m_incent_callback_received = true;
		} else {
			m_incent_interupted = true;
		}
	}
	
	/// <summary>
	/// Picks the power-up to offer for a rewarded video, or null when no offer should show. Gates
	/// in order: a current level exists with objectives not all complete, the progression index is
	/// at least the configured minimum and not blacklisted, the attempt cooldown has passed, and
	/// daily activations remain. The first-ever offer tries the configured first reward; otherwise
	/// a weighted loot roll picks one.
	/// </summary>
	public PowerUpBase get_incent_power_up() {
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null) {
			return null;
		}
		
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ObjectivesProgress == 1) {
			return null;
		}

		int current_index = MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex;
		
		if (current_index < ABVariables.INCENT_POWER_UP_RPI.Value) {
			return null;
		}
		
		// The blacklist is comma-separated and parsed entry by entry; entries that fail TryParse
		// are skipped, so "5,x,9" blocks indices 5 and 9.
		if (!string.IsNullOrEmpty(ABVariables.INCENT_POWER_UP_BLACKLIST.Value)) {
			string[] black_list = ABVariables.INCENT_POWER_UP_BLACKLIST.Value.Split(',');
			
			for (int i = 0; i < black_list.Length; ++i) {
				int rpi = -1;
				
				if (int.TryParse(black_list[i], out rpi) && rpi == current_index) {
					return null;
				}
			}
		}
		
		if (Statistics.TotalAttempts < IncentLevelAttempts) {
			return null;
		}
		
		System.DateTime saved_date = SaveSystem.get_date(INCENT_DATE_SAVE_KEY);
		
		// Resets the daily count once more than a day's worth of minutes separates the last
		// confirmed date from the last activation, so the window runs from that activation.
		if ((Main.LastConfirmedDate - saved_date).TotalMinutes > Main.MINUTES_IN_DAY) { // 24 hours
			NumIncentActivated = 0;
		}
		
		if (NumRemainingIncent == 0) {
			return null;
		}
		
		PowerUpBase incent_power_up = null;
		
		// Only while no incent power-up has ever been activated: the configured first reward is
		// returned if unlocked; if it is locked or not found, control falls through to the
		// weighted roll.
		if (Statistics.NumIncentPowerUpActivated == 0) {
			incent_power_up = get_power_up(MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_player_resource_type(ABVariables.INCENT_POWER_UP_FIRST_REWARD.Value));
		
			if (incent_power_up != null) {
				// No offer at the level that unlocks this power-up while the player has not failed
				// there yet.
				if (incent_power_up.RequiredProgressionIndex == current_index && MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.CurrentLevelNumFails == 0) {
					return null;
				}

				if (incent_power_up.IsUnlocked) {
					return incent_power_up;
				}
			}
		}
		
		// The table is added as a component on first use; later calls run setup on it before
		// weights are zeroed again.
		if (m_incent_loot_table == null) {
			build_incent_loot_table();
		} else {
			m_incent_loot_table.setup();
		}
		
		// Power-ups used before this level get weight zero so the roll cannot pick them.
		foreach (PowerUpBase pre_level_power_up in m_used_pre_level_power_ups) {
			m_incent_loot_table.zero_out_weight(pre_level_power_up.PlayerResourceType);
		}

		// A null pick yields no offer.
		LootTable.Entry win = WeightedObjectHelper.get_random_weighted_entry(m_incent_loot_table.Entries);

		if (win == null) {
			return null;
		}

		incent_power_up = get_power_up(win.get_dominant_player_resource_type());
		
		// Same unlock-level rule as for the first reward, applied to the rolled pick.
		if (incent_power_up != null && incent_power_up.RequiredProgressionIndex == current_index && MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.CurrentLevelNumFails == 0) {
			return null;
		}
		
		return incent_power_up;
	}

	/// <summary>
	/// Starts the video wait; listeners only receive the power-up through on_incent_activated_event
	/// when that coroutine finishes.
	/// </summary>
	public void request_incent_power_up(PowerUpBase power_up) {
		StartCoroutine(incent_time_out_coroutine(power_up));
	}
	
	/// <summary>
	/// One entry per power-up type, each worth one unit and weighted by its own configured value.
	/// </summary>
	private void build_incent_loot_table() {
		m_incent_loot_table = gameObject.AddComponent<LootTable>();
		
		m_incent_loot_table.Entries.AddRange(new List<LootTable.Entry> {
			new LootTable.Entry(new PlayerResourceChangeData(PlayerResourceType.PowerUpExplosiveBarrel, 1), ABVariables.INCENT_POWER_UP_EXPLOSIVE_BARREL.Value),
			new LootTable.Entry(new PlayerResourceChangeData(PlayerResourceType.PowerUpFireball, 1), ABVariables.INCENT_POWER_UP_FIREBALL.Value),
			new LootTable.Entry(new PlayerResourceChangeData(PlayerResourceType.PowerUpLevelBalls, 1), ABVariables.INCENT_POWER_UP_LEVEL_BALLS.Value),
			new LootTable.Entry(new PlayerResourceChangeData(PlayerResourceType.PowerUpLightningBall, 1), ABVariables.INCENT_POWER_UP_LIGHTNING_BALL.Value),
			new LootTable.Entry(new PlayerResourceChangeData(PlayerResourceType.PowerUpMagicMissile, 1), ABVariables.INCENT_POWER_UP_MAGIC_MISSILE.Value),
			new LootTable.Entry(new PlayerResourceChangeData(PlayerResourceType.PowerUpMagnetPaddle, 1), ABVariables.INCENT_POWER_UP_MAGNET_PADDLE.Value),
			new LootTable.Entry(new PlayerResourceChangeData(PlayerResourceType.PowerUpMeteorStorm, 1), ABVariables.INCENT_POWER_UP_METEOR_STORM.Value),
			new LootTable.Entry(new PlayerResourceChangeData(PlayerResourceType.PowerUpMultiBall, 1), ABVariables.INCENT_POWER_UP_MULTI_BALL.Value),
			new LootTable.Entry(new PlayerResourceChangeData(PlayerResourceType.PowerUpSlowField, 1), ABVariables.INCENT_POWER_UP_SLOW_FIELD.Value)
		});
	}

	/// <summary>
	/// Waits up to 15 seconds of confirmed time for the video callback. It stops if the power-up is
	/// destroyed or an interruption is seen while unpaused; both a received callback and the
	/// timeout lead on to the grant.
	/// </summary>
	private IEnumerator incent_time_out_coroutine(PowerUpBase power_up) {
		System.DateTime time_out = Main.LastConfirmedDate.AddSeconds(15);
		
		m_incent_callback_received = false;
		m_incent_interupted = false;
		
		// Removes any queued pre-level and pre-launch picks, raising a false toggle event for
		// each.
		dequeue_all();
		
		while (time_out > Main.LastConfirmedDate && !m_incent_callback_received) {
			yield return new WaitForSeconds(0.1f);
			
			// Unity's == treats a destroyed component as null, so this ends the wait if the
			// power-up object was destroyed.
			if (power_up == null) {
				yield break;
			}

			// While paused, an interruption is not acted on yet; it is checked again on a later
			// pass.
			if (Main.IsWorldPaused) {
				continue;
			}

			if (m_incent_interupted) {
				if (on_incent_interupted_event != null) {
					on_incent_interupted_event();
				}

				yield break;
			}
		}

		// Non-pre-level power-ups wait until BallManager reports a launch ball.
		if (power_up.PowerUpActivationType != PowerUpActivationType.PreLevel) {
			while (MonoBehaviourSingleton<BallManager>.Instance.LaunchBall == null) {
				yield return new WaitForFixedUpdate();
			}
		}
		
		while (Main.IsWorldPaused) {
			yield return new WaitForFixedUpdate();
		}

		// Cleared again in case picks were queued during the wait.
		dequeue_all();
		
		// Counts the activation toward the daily cap and restarts the day window from now.
		++NumIncentActivated;
		SaveSystem.set_date(INCENT_DATE_SAVE_KEY, Main.LastConfirmedDate);
		
		// The next offer needs a random number of further attempts; e.g. 10 attempts with range
		// 2..5 gives a gate of 12 to 14, since the int Random.Range excludes its maximum.
		IncentLevelAttempts = Statistics.TotalAttempts + Random.Range(ABVariables.INCENT_POWER_UP_COOLDOWN_MIN.Value, ABVariables.INCENT_POWER_UP_COOLDOWN_MAX.Value);

		if (on_incent_activated_event != null) {
			on_incent_activated_event(power_up);
		}
	}

	/// <summary>
	/// When the ball enters play, every pending pre-launch power-up fires in sorted order and the
	/// list is emptied; any waiting incent is also marked interrupted.
	/// </summary>
	private void on_ball_state_changed_listener(BallState state) {
		if (state != BallState.InPlay) {
			return;
		}

		m_incent_interupted = true;

		m_pending_pre_launch_power_ups.Sort();
		m_pending_pre_launch_power_ups.ForEach(x => x.activate());
		m_pending_pre_launch_power_ups.Clear();
	}

	/// <summary>
	/// Returns null for activation types other than PreLevel and PreLaunch.
	/// </summary>
	private List<PowerUpBase> get_queue_for_power_up(PowerUpBase power_up) {
		switch (power_up.PowerUpActivationType) {
			case PowerUpActivationType.PreLevel:
				return m_pending_pre_level_power_ups;
			case PowerUpActivationType.PreLaunch:
				return m_pending_pre_launch_power_ups;
		}
		
		return null;
	}
	
	/// <summary>
	/// Activates one pending pre-level power-up; its completion listener moves it to the used list
	/// and calls back here, so the chain runs until the list is empty and then sends the completion
	/// events.
	/// </summary>
	private void activate_next_pre_level_power_up() {
		if (m_pending_pre_level_power_ups.Count == 0) {
			send_level_setup_power_up_events();
			return;
		}
		
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.PowerUpCastSpell);
		
		m_pending_pre_level_power_ups.last().activate();
	}
	
	/// <summary>
	/// Tells listeners pre-level activation is done, then re-announces the still-pending pre-launch
	/// entries as queued.
	/// </summary>
	private void send_level_setup_power_up_events() {
		if (on_pre_level_power_ups_activated_event != null) {
			on_pre_level_power_ups_activated_event();
		}
		
		if (on_power_up_toggled_event != null) {
			foreach (PowerUpBase power_up in m_pending_pre_launch_power_ups) {
				on_power_up_toggled_event(power_up, true);
			}
		}
	}
	
	/// <summary>
	/// Grants the unlock gift for each non-Loot power-up whose required index lies in the span just
	/// progressed through, inclusive; e.g. index 7 with delta 2 checks 5, 6 and 7. Power-ups the
	/// player has acquired before get nothing.
	/// </summary>
	private void on_level_progression_listener(int current_index, int delta) {
		for (int i = current_index - delta; i <= current_index; ++i) {
			for (int j = 0; j < PowerUps.Count; ++j) {
				PowerUpBase power_up = PowerUps[j];
				
				if (power_up.PowerUpActivationType == PowerUpActivationType.Loot) {
					continue;
				}

				if (power_up.RequiredProgressionIndex != i) {
					continue;
				}
				
				if (Statistics.get_num_acquired(power_up.PlayerResourceType) > 0) {
					continue;
				}
				
				MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(power_up.PlayerResourceType, power_up.UnlockGiftAmount, PlayerResourceSource.UnlockLevel);
			}
		}
	}
	
	/// <summary>
	/// Starts the pre-level chain: the used list is reset and pending entries sorted, then the
	/// first activation runs through wait_while_paused after 0.1 seconds.
	/// </summary>
	private void on_level_setup_complete_listener() {
		m_used_pre_level_power_ups.Clear();

		m_pending_pre_level_power_ups.Sort();

		GameHelperBoA.wait_while_paused(this, activate_next_pre_level_power_up, 0.1f, false);
	}

	/// <summary>
	/// Stops any incent wait, empties all three lists and deactivates every power-up.
	/// </summary>
	private void on_level_quit_listener(LevelQuitSource source) {
		StopAllCoroutines();
		
		m_used_pre_level_power_ups.Clear();
		m_pending_pre_level_power_ups.Clear();
		m_pending_pre_launch_power_ups.Clear();

		m_power_ups.ForEach(power_up => power_up.deactivate());
	}

	/// <summary>
	/// Only pre-level completions advance the chain; the finished entry moves from pending to used
	/// before the next is activated.
	/// </summary>
	private void on_power_up_activation_complete_listener(PowerUpBase power_up) {
		if (power_up.PowerUpActivationType != PowerUpActivationType.PreLevel) {
			return;
		}
		
		m_used_pre_level_power_ups.Add(m_pending_pre_level_power_ups.pop());
		
		activate_next_pre_level_power_up();
	}
	
	/// <summary>
	/// Loot power-ups activate as soon as their resource amount changes; other types go through the
	/// queues instead.
	/// </summary>
	private void on_player_resource_power_up_changed_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source) {
		PowerUpBase power_up = get_power_up(resource_type);

		if (power_up.PowerUpActivationType == PowerUpActivationType.Loot) {
			power_up.activate();
		}
	}
	
	/// <summary>
	/// Counts as the video callback only for a positive reward whose redirect source is the incent
	/// power-up, so rewards from other ad placements do not end the wait.
	/// </summary>
	private void on_incentivized_reward_granted_listener(ref RewardInfo info) {
		if (info.m_reward_amount <= 0) {
			return;
		}
		
		if (Main.LastWebRedirectSource != WebRedirectSource.IncentPowerUp) {
			return;
		}

		m_incent_callback_received = true;
	}
	
	private void Awake() {
		Instance = this;
		
		AdSystem.OnRewardGrantedEvent += on_incentivized_reward_granted_listener;
		
		BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
		LevelManager.on_level_progression_event += on_level_progression_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		LevelManager.on_level_quit_event += on_level_quit_listener;
		PlayerResource.on_power_up_changed_event += on_player_resource_power_up_changed_listener;
		PowerUpBase.on_power_up_activation_complete_event += on_power_up_activation_complete_listener;
	}
}
