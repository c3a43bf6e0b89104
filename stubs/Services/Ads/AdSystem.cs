// Stand-in for the ad system (interstitials, rewarded videos, offer wall, quit ad). No ad server
// answers here, so no profile arrives and the external networks have no ads: a request for them
// fails on the next frame, as a request with no fill does. The internal interstitial adapter is
// local and serves the game's own popups: an alias ending in "_Internal" (the internal one or the
// fallback of "_External_Internal") is served from the waterfall of its placement, the part of the
// alias before the first '_'. A rewarded video is not available unless a test's own call makes
// one available (make_video_available_for_test).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdSystem {
	public delegate void RewardEvent(ref RewardInfo info);

	const string INTERNAL_SUFFIX = "_Internal";
	const string NO_PROVIDER = "None";
	const string VIDEO_PROVIDER = "RandomVideoProvider";

	static readonly Dictionary<string, InternalInterstitial> s_loaded = new Dictionary<string, InternalInterstitial>();
	static InternalInterstitial s_showing;
	static string s_showing_alias;
	static bool s_incentivized_pending;
	static readonly Queue<int> s_test_video_rewards = new Queue<int>();
	static string s_profile_platform;

	public static event Action<string, string> OnInterstitialLoadedEvent;
	public static event Action<string, string> OnInterstitialDisplayedEvent;
	public static event Action<string, string> OnInterstitialFailedEvent;
	public static event Action<string, string> OnInterstitialDismissedEvent;
	public static event Action OnInterstitialQuitCancelledEvent;
	public static event Action<string, string> OnIncentivizedFailedEvent;
	public static event Action<string, string> OnIncentivizedDismissedEvent;
	public static event RewardEvent OnRewardGrantedEvent;
	public static event RewardEvent OnRewardFailedToGrantEvent;

	/// <summary>The external network's placement shown when the game quits.</summary>
	public static string quit_interstitial_placement { get; set; }

	/// <summary>True while an interstitial shows or an incentivized ad is under way.</summary>
	public static bool IsBusy { get { return s_showing != null || s_incentivized_pending; } }

	/// <summary>Asks the ad server for the platform's profile; none answers, so only the local adapter serves.</summary>
	public static void request_profile(string platform) { s_profile_platform = platform; }

	public static bool is_interstitial_active() { return s_showing != null; }

	public static void cache_interstitial(string placement_alias) {
		ServiceRunner.next_frame(() => {
			InternalInterstitial interstitial = find_internal(placement_alias);
			if (interstitial == null) {
				s_loaded.Remove(placement_alias);
				OnInterstitialFailedEvent?.Invoke(NO_PROVIDER, placement_alias);
				return;
			}
			s_loaded[placement_alias] = interstitial;
			OnInterstitialLoadedEvent?.Invoke(InternalInterstitialAdapter.PROVIDER_NAME, placement_alias);
		});
	}

	public static void show_interstitial(string placement_alias, Dictionary<string, string> additional_data) {
		InternalInterstitial interstitial;
		if (s_showing != null || !s_loaded.TryGetValue(placement_alias, out interstitial) || !interstitial.can_show()) {
			ServiceRunner.next_frame(() => { OnInterstitialFailedEvent?.Invoke(NO_PROVIDER, placement_alias); });
			return;
		}
		s_loaded.Remove(placement_alias);
		s_showing = interstitial;
		s_showing_alias = placement_alias;
		interstitial.show(placement_alias, placement_of(placement_alias));
		OnInterstitialDisplayedEvent?.Invoke(InternalInterstitialAdapter.PROVIDER_NAME, placement_alias);
	}

	/// <summary>Shows the quit ad of the external network; it has none, so the game quits at once.</summary>
	public static void quit_game() { Application.Quit(); }

	public static void show_incentivized(string placement_alias, Dictionary<string, string> additional_data) {
		s_incentivized_pending = true;
		string data = join(additional_data);
		ServiceRunner.next_frame(() => {
			s_incentivized_pending = false;
			if (s_test_video_rewards.Count == 0) {
				OnIncentivizedFailedEvent?.Invoke(NO_PROVIDER, placement_alias);
				return;
			}
			var info = new RewardInfo(VIDEO_PROVIDER, placement_alias, placement_alias, false, s_test_video_rewards.Dequeue(), string.Empty, data);
			OnRewardGrantedEvent?.Invoke(ref info);
			OnIncentivizedDismissedEvent?.Invoke(VIDEO_PROVIDER, placement_alias);
		});
	}

	/// <summary>For tests: the next incentivized request plays a video that grants the reward.</summary>
	public static void make_video_available_for_test(int reward_amount) { s_test_video_rewards.Enqueue(reward_amount); }

	internal static void on_internal_dismissed(InternalInterstitial interstitial) {
		if (interstitial != s_showing) { return; }
		string alias = s_showing_alias;
		s_showing = null;
		s_showing_alias = null;
		OnInterstitialDismissedEvent?.Invoke(InternalInterstitialAdapter.PROVIDER_NAME, alias);
	}

	static InternalInterstitial find_internal(string placement_alias) {
		if (placement_alias == null || !placement_alias.EndsWith(INTERNAL_SUFFIX)) { return null; }
		return InternalInterstitialAdapter.find(placement_of(placement_alias));
	}

	static string placement_of(string placement_alias) {
		int split = placement_alias.IndexOf('_');
		return split < 0 ? placement_alias : placement_alias.Substring(0, split);
	}

	static string join(Dictionary<string, string> data) {
		if (data == null) { return string.Empty; }
		var parts = new List<string>();
		foreach (var pair in data) { parts.Add(pair.Key + "=" + pair.Value); }
		return string.Join("&", parts);
	}
}
