using System;
using System.IO;
using System.Reflection;
using Retro;
using UnityEngine;
using Xunit;

/// <summary>
/// The economy and social jobs from the program's own start: player resources, the store and
/// its sales, ads, social and the daily gift; with the rules of AdManager and SocialManager those
/// jobs rest on.
/// </summary>
public class EconomySocialJobTests : GameStartTest, IDisposable {
	/// <summary>The service stand-ins live as long as the process: what a test's own calls made available ends with it.</summary>
	void IDisposable.Dispose() {
		Dispose();
		GCFacebookManager.Instance.logout();
		set(GCFacebookManager.Instance, "m_test_account", null);
		GCGooglePlayGamesManager.Instance.logout();
		set(GCGooglePlayGamesManager.Instance, "m_login_available", false);
	}

	/// <summary>
	/// The player's progression index from an earlier session, in which the lessons of the map's
	/// buttons it reached were seen.
	/// </summary>
	static void player_at(int progression_index) {
		SaveSystem.set_int(LevelManager.CURRENT_PROGRESSION_INDEX_SAVE_KEY, progression_index);
		foreach (string tutorial in new[] { "TutorialDailyGift", "TutorialStarterPack", "TutorialTapjoy" }) {
			SaveSystem.set_bool("TutorialBase::Complete::" + tutorial, progression_index > 0);
		}
	}

	/// <summary>
	/// The start, then play from the title screen: the map, once the popups it opens with are closed
	/// (the story's first pages, an ad).
	/// </summary>
	void start_on_map(int progression_index = 0) {
		player_at(progression_index);
		start_game();
		click("ScreenLogin.on_play_click");
		run(2f);
		dismiss_all();
		Assert.False(PopupManager.Instance.is_any_active());
	}

	static PlayerResourceManager resources { get { return PlayerResourceManager.Instance; } }
	static int gems { get { return resources.get_amount(PlayerResourceType.CurrencyPremium); } }

	/// <summary>The player taps the button at the path inside the active view of type T.</summary>
	static void tap<T>(string path) where T : MonoBehaviour {
		T view = active<T>();
		Assert.True(view != null, typeof(T).Name + " is not showing");
		Transform button = path.Length == 0 ? view.transform : view.transform.Find(path);
		Assert.True(button != null && button.gameObject.activeInHierarchy, path + " is not showing in " + typeof(T).Name);
		tap(button);
	}

	static string text<T>(string path) where T : MonoBehaviour {
		return active<T>().transform.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>All the text the view shows.</summary>
	static string all_text<T>() where T : MonoBehaviour {
		T view = active<T>();
		Assert.True(view != null, typeof(T).Name + " is not showing");
		return string.Join("\n", Array.ConvertAll(view.GetComponentsInChildren<UILabel>(), x => x.text));
	}

	/// <summary>The player closes the view with its close button, wherever it sits.</summary>
	static void tap_close<T>() where T : MonoBehaviour {
		UIButton button = Array.Find(active<T>().GetComponentsInChildren<UIButton>(), x => x.name == "ButtonClose");
		tap(button);
	}

	static bool showing<T>(string path) where T : MonoBehaviour {
		T view = active<T>();
		return view != null && view.transform.Find(path).gameObject.activeInHierarchy;
	}

	// Player resources -------------------------------------------------------------------------------

	[Fact]
	public void lives_spent_while_away_refill_on_the_timer_and_the_lives_max_offer_doubles_the_cap() {
		// A player who left with 1 life, and whose next life was due 2000 s ago (1800 s a life).
		SaveSystem.set_int("Resources::Lives", 1);
		SaveSystem.set_date(PlayerResourceManager.DATE_LIFE_READY_SAVE_KEY, DateTime.UtcNow.AddSeconds(-2000));
		start_on_map();
		Assert.Equal(10, gems); // the starting balance
		Assert.Equal(5, resources.get_amount_max(PlayerResourceType.Lives));

		// Two lives came in: the one due and the one earned since; the next is 1600 s away, and the
		// top bar counts down to it.
		Assert.Equal(3, resources.get_amount(PlayerResourceType.Lives));
		Assert.InRange(resources.SecondsUntilLifeReady, 1590f, 1601f);
		Assert.InRange(resources.SecondsUntilLivesFull, 1590f + 1800f, 1601f + 1800f);
		Assert.Equal("3", text<HUDTop>("Global/Lives/Label"));
		Assert.StartsWith("26:", text<HUDTop>("Global/Lives/Timer"));

		// Out of lives, the lives max offer (which the player meets from progression 15 on, past this
		// game's levels: shown here as its pending check shows it). The store answers unpaid.
		resources.remove_all(PlayerResourceType.Lives, PlayerResourceSource.LevelFailed);
		PopupManager.Instance.get<PopupLivesMaxIAP>().show();
		run(0.5f);
		Assert.Equal("Double Your Max Lives From 5 to 10!", text<PopupLivesMaxIAP>("Description"));
		Assert.Equal("$2.99", text<PopupLivesMaxIAP>("Products/Product1/Price"));
		tap<PopupLivesMaxIAP>("Products/Product1");
		run(0.5f);
		Assert.True(active<PopupPurchaseFailed>() != null);
		Assert.Equal(0, resources.get_amount(PlayerResourceType.Lives));
		tap<PopupPurchaseFailed>("ButtonClose");

		// Paid, it doubles the cap and fills it; the offer closes and is not offered again.
		IAPHelper.make_purchase_succeed_for_test("MaxLivesA");
		tap<PopupLivesMaxIAP>("Products/Product1");
		run(0.5f);
		Assert.Equal(10, resources.get_amount_max(PlayerResourceType.Lives));
		Assert.Equal(10, resources.get_amount(PlayerResourceType.Lives));
		Assert.True(active<PopupLivesMaxIAP>() == null);
		Assert.True(active<PopupPurchaseSuccessful>() != null);
		Assert.True(ProductManager.Instance.HasPurchasedMaxLivesIAP);
	}

	[Fact]
	public void a_level_takes_a_life_and_gives_its_balls() {
		start_on_map();
		click("WidgetMapPip.on_click");
		click("PopupLevelReady.on_play_click");
		run(3f);

		LevelBase level = LevelManager.Instance.CurrentLevel;
		Assert.True(level != null);
		Assert.Equal(4, resources.get_amount(PlayerResourceType.Lives));
		Assert.InRange(resources.SecondsUntilLifeReady, 1790f, 1801f); // the refill started
		Assert.Equal(level.StartingBalls, resources.get_amount(PlayerResourceType.LevelBalls));
		Assert.Equal(level.StartingBalls.ToString(), text<HUDTop>("InLevel/LevelBalls/Label"));
	}

	// The store and its sales ------------------------------------------------------------------------

	[Fact]
	public void the_gem_shop_lists_the_packs_and_a_purchase_the_store_does_not_pay_grants_nothing() {
		start_on_map();
		tap<HUDTop>("Global/CurrencyPremium/ButtonAdd");

		Assert.Equal("Get Gems!", text<PopupCurrencyPremium>("Header"));
		Assert.False(showing<PopupCurrencyPremium>("SaleDisplay"));
		ProductIAPCurrencyPremium[] packs = ProductManager.Instance.ProductsIAPCurrencyPremium;
		Assert.Equal(6, packs.Length);
		for (int i = 0; i < packs.Length; i++) {
			string widget = "DefaultDisplay/Products/Product" + (i + 1);
			Assert.Equal(string.Format("${0:0.00}", packs[i].Price), text<PopupCurrencyPremium>(widget + "/Price"));
			Assert.Contains(packs[i].Amount.ToString("N0"), text<PopupCurrencyPremium>(widget + "/Amount"));
		}

		tap<PopupCurrencyPremium>("DefaultDisplay/Products/Product1");
		run(0.5f);

		Assert.True(active<PopupPurchaseFailed>() != null);
		Assert.Equal(10, gems);
		Assert.Equal(0, packs[0].NumPurchases);
		Assert.False(ProductManager.Instance.HasPurchasedProductIAP);
	}

	[Fact]
	public void a_gem_sale_the_server_schedules_turns_the_gem_shop_into_its_sale_with_a_countdown() {
		string name = ABVariables.GEM_SALE_END_DATE.Name;
		ABTestManager.make_server_send_for_test(name, DateTime.UtcNow.AddHours(2).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
		try {
			start_on_map();
			Assert.True(SaleManager.Instance.is_sale_active(SaleManager.SaleType.GemSale));

			tap<HUDTop>("Global/CurrencyPremium/ButtonAdd");
			Assert.Equal("SALE!", text<PopupCurrencyPremium>("Header"));
			Assert.True(showing<PopupCurrencyPremium>("SaleDisplay"));
			Assert.False(showing<PopupCurrencyPremium>("DefaultDisplay"));
			Assert.StartsWith("1:59:", text<PopupCurrencyPremium>("SaleDisplay/Timer"));
		}
		finally { ABTestManager.make_server_send_for_test(name, null); }
	}

	[Fact]
	public void a_paid_starter_pack_grants_its_gems_and_its_gift_and_is_offered_no_more() {
		start_on_map(ABVariables.STARTER_SCREEN_MAP_RPI.Value);
		int fireballs = resources.get_amount(PlayerResourceType.PowerUpFireball);
		tap<ScreenMap>("ButtonsLeft/StarterPack");
		Assert.Equal("$4.99", text<PopupStarterPack>("Product/Price"));

		IAPHelper.make_purchase_succeed_for_test("StarterPack");
		tap<PopupStarterPack>("Product");
		run(0.5f);

		Assert.True(active<PopupPurchaseSuccessful>() != null);
		Assert.Equal(10 + 50, gems);
		Assert.Equal(fireballs + 3, resources.get_amount(PlayerResourceType.PowerUpFireball)); // the gift with the purchase
		Assert.False(StarterPack.IsAvailable);
		Assert.True(ProductManager.Instance.HasPurchasedProductIAP);

		// The gems fly to the counter, the popup taking no input until they are there.
		Assert.True(active<PopupPurchaseSuccessful>().InputDisabled);
		run(3f);
		Assert.False(active<PopupPurchaseSuccessful>().InputDisabled);
		tap_close<PopupPurchaseSuccessful>();
		tap_close<PopupStarterPack>();
		run(1.5f);
		Assert.False(showing<ScreenMap>("ButtonsLeft/StarterPack"));
	}

	[Fact]
	public void a_resource_bought_with_gems_shows_the_purchase_popup_with_its_amount_flying() {
		start_on_map();
		ProductStandardPlayerResource balls = ProductManager.Instance.get_product(PlayerResourceType.LevelBalls, ProductStandardPlayerResource.Variant.One);
		PopupManager.Instance.get<PopupPurchaseSuccessful>().show(balls);

		Assert.True(active<PopupPurchaseSuccessful>() != null);
		Assert.True(active<PopupPurchaseSuccessful>().InputDisabled); // while the balls fly
	}

	// Ads --------------------------------------------------------------------------------------------

	/// <summary>Collects the first daily gift, then makes the next one due (the debug menu's cheat).</summary>
	void collect_first_daily_gift_and_ready_the_next() {
		tap<ScreenMap>("ButtonsLeft/DailyGift");
		tap<PopupDailyGift>("Available/ButtonCollect");
		run(4f);
		tap<PopupDailyGiftReward>("ButtonOk");
		PopupDailyGift.debug_ready_gift_early(0f);
		run(1.5f);
		tap<ScreenMap>("ButtonsLeft/DailyGift");
		tap<PopupDailyGift>("Available/ButtonCollect");
		run(2f);
	}

	[Fact]
	public void without_a_video_to_watch_the_double_gift_offer_tells_so_and_grants_nothing() {
		start_on_map(ABVariables.DAILY_GIFT_RPI.Value);
		collect_first_daily_gift_and_ready_the_next();
		Assert.True(showing<PopupDailyGiftReward>("DoubleOffer"));
		int before = gems;

		tap<PopupDailyGiftReward>("DoubleOffer/ButtonWatch");
		run(1f);
		Assert.True(active<PopupVideoNotReady>() != null);
		Assert.True(active<PopupDailyGiftReward>() == null);
		Assert.Equal(before, gems);
		run(4f);
		Assert.True(active<PopupVideoNotReady>() == null); // it closes by itself
	}

	[Fact]
	public void a_watched_video_doubles_the_daily_gift() {
		start_on_map(ABVariables.DAILY_GIFT_RPI.Value);
		collect_first_daily_gift_and_ready_the_next();
		int[] before = Array.ConvertAll(resources.GetComponentsInChildren<PlayerResource>(), x => x.Amount);

		AdSystem.make_video_available_for_test(1);
		tap<PopupDailyGiftReward>("DoubleOffer/ButtonWatch");
		run(1f);

		Assert.True(showing<PopupDailyGiftReward>("DoubleSuccess"));
		PlayerResource[] after = resources.GetComponentsInChildren<PlayerResource>();
		int changed = 0;
		for (int i = 0; i < after.Length; i++) {
			if (after[i].Amount == before[i]) { continue; }
			++changed;
			int delta = after[i].Amount - before[i];
			Assert.True(delta == 2 || delta == 6 || delta == 10, after[i].PlayerResourceType + " +" + delta);
		}
		Assert.Equal(1, changed);
		Assert.StartsWith("You won ", text<PopupDailyGiftReward>("DoubleSuccess/Reward"));
	}

	[Fact]
	public void the_offer_wall_with_no_offers_brings_back_the_notice_of_pending_rewards_until_the_player_opts_out() {
		start_on_map();
		click("ScreenMap.on_tapjoy_click"); // the map's button (shown from progression 10 on, past this game's levels)
		Assert.True(active<PopupTapjoyPending>() != null);

		// On to the offer wall: no offers come, and the notice is back.
		tap<PopupTapjoyPending>("ButtonFreeGems");
		Assert.True(active<PopupTapjoyPending>() == null);
		run(1f);
		Assert.True(active<PopupTapjoyPending>() != null);
		Assert.Equal(10, gems);

		// Opted out, the player goes to the wall and is simply back on the map.
		active<PopupTapjoyPending>().transform.Find("Toggle").GetComponent<UIToggle>().value = true;
		tap<PopupTapjoyPending>("ButtonFreeGems");
		run(1f);
		Assert.True(PopupTapjoyPending.IsSuppressed);
		Assert.False(PopupManager.Instance.is_any_active());
		Assert.False(Main.IsWorldPaused);
		Assert.Equal(10, gems);
	}

	[Fact]
	public void a_game_start_interstitial_serves_the_starter_pack_and_then_no_other_ad_comes_during_the_cooldown() {
		player_at(ABVariables.STARTER_POPUP_STARTER_PACK_RPI.Value);
		start_game();
		AdManager ads = AdManager.Instance;

		// Playing from the title screen loads the map: the game start placement serves our own popup.
		click("ScreenLogin.on_play_click");
		run(2f);
		Assert.True(active<PopupStarterPack>() != null);
		Assert.Equal("GameStart", ads.LastPlacementName);
		Assert.Equal("Displayed", ads.LastStatus);
		Assert.True(Main.IsWorldPaused);

		tap<PopupStarterPack>("ButtonClose");
		Assert.Equal("Dismissed", ads.LastStatus);
		Assert.False(Main.IsWorldPaused);
		Assert.True(AdManager.IsGlobalInterstitialOnCooldown);

		// Idle on the map past the idle timer: the cooldown keeps the idle ad away.
		run(ABVariables.INTERSTITIAL_IDLE_TIMER.Value + 2f);
		Assert.Equal("GameStart", ads.LastPlacementName);
		Assert.True(active<PopupStarterPack>() == null);
	}

	[Fact]
	public void the_idle_interstitial_is_asked_for_after_the_idle_time_on_the_map_and_not_on_the_title_screen() {
		start_game();
		AdManager ads = AdManager.Instance;
		run(ABVariables.INTERSTITIAL_IDLE_TIMER.Value + 2f);
		Assert.Equal("None", ads.LastPlacementName); // the title screen does not count

		click("ScreenLogin.on_play_click");
		run(2f);
		Assert.Equal("GameStart", ads.LastPlacementName);
		Assert.Equal("Failed", ads.LastStatus); // nothing of ours can show this early in the game
		dismiss_all(); // the story's first pages

		run(ABVariables.INTERSTITIAL_IDLE_TIMER.Value - 5f);
		Assert.Equal("GameStart", ads.LastPlacementName);
		run(7f);
		Assert.Equal("Idle", ads.LastPlacementName);
	}

	// Social -----------------------------------------------------------------------------------------

	[Fact]
	public void a_facebook_login_that_fails_tells_the_player_and_pays_nothing() {
		start_game();
		click("ScreenLogin.on_facebook_click");
		run(1f);

		Assert.True(active<PopupFacebookConnecting>() == null);
		Assert.Contains("Problem logging into Facebook.", all_text<PopupGenericMessage>());
		Assert.False(GCFacebookManager.Instance.IsLoggedIn);
		Assert.Equal(10, gems);

		// Not logged in, the map has no invite or inbox button.
		tap_close<PopupGenericMessage>();
		click("ScreenLogin.on_play_click");
		run(2f);
		Assert.False(showing<ScreenMap>("ButtonsRight/FacebookInvite"));
		Assert.False(showing<ScreenMap>("ButtonsRight/FacebookInbox"));
	}

	[Fact]
	public void a_facebook_login_pays_its_reward_once_and_opens_the_inbox_and_the_gifts() {
		GCFacebookManager.Instance.make_login_succeed_for_test("100001", "Test Player");
		start_game();
		click("ScreenLogin.on_facebook_info_click");
		tap<PopupFacebookInfo>("ButtonLogin");
		run(1f);

		Assert.True(GCFacebookManager.Instance.IsLoggedIn);
		Assert.Equal(10 + SocialManager.Instance.FacebookLoginReward.ChangeAmount, gems);
		Assert.True(SocialManager.Instance.HasCollectedFacebookLoginReward);
		dismiss_all();
		click("ScreenLogin.on_play_click");
		run(2f);

		// An invite: Facebook's dialog is not there, so none goes out and none is counted.
		dismiss_all(); // the story's first pages
		Assert.True(SocialManager.Instance.can_send_invites());
		tap<ScreenMap>("ButtonsRight/FacebookInvite");
		run(0.5f);
		Assert.True(active<PopupFacebookLimitReached>() == null);
		Assert.Equal(SocialManager.InviteSource.Invalid, SocialManager.LastPlaceInviteWasClicked);
		Assert.Equal(ABVariables.FACEBOOK_INVITE_LIMIT_PER_DAY.Value, SocialManager.Instance.NumRemainingInvites);

		// The inbox has no requests (none came): it offers to send gifts instead.
		tap<ScreenMap>("ButtonsRight/FacebookInbox");
		Assert.False(showing<PopupFacebookInbox>("ButtonAccept"));
		tap<PopupFacebookInbox>("GiveGift/ButtonSendGift");
		Assert.True(active<PopupFacebookSendGifts>() != null);
		tap<PopupFacebookSendGifts>("ButtonClose");

		// Logged out and in again: the reward is not paid twice.
		click("HUDBottom.on_facebook_click");
		tap<PopupFacebookInfo>("ButtonLogout");
		Assert.False(GCFacebookManager.Instance.IsLoggedIn);
		click("HUDBottom.on_facebook_click");
		run(1f);
		Assert.True(GCFacebookManager.Instance.IsLoggedIn);
		Assert.Equal(10 + SocialManager.Instance.FacebookLoginReward.ChangeAmount, gems);
	}

	[Fact]
	public void a_feed_post_pauses_the_world_until_it_completes() {
		start_on_map();
		SocialManager.Instance.post_to_feed("level_win", "Level won", "A level won.");
		Assert.True(Main.IsWorldPaused);
		run(0.5f);
		Assert.False(Main.IsWorldPaused);
	}

	[Fact]
	public void requests_stop_at_the_daily_limit_until_a_day_after_the_last() {
		GCFacebookManager.Instance.make_login_succeed_for_test("100001", "Test Player");
		start_on_map();
		click("HUDBottom.on_facebook_click");
		run(1f);
		dismiss_all();
		SocialManager social = SocialManager.Instance;
		Assert.True(social.can_send_requests());

		// The day's requests go out (one a friend), and the limit is reached.
		var friends = new System.Collections.Generic.List<string>();
		for (int i = 0; i < ABVariables.FACEBOOK_REQUEST_LIMIT_PER_DAY.Value; i++) { friends.Add("2000" + i); }
		GCFacebookManager.Instance.send_app_request("Help!", "Help", "Lives", null, friends);
		run(0.2f);
		Assert.Equal(0, social.NumRemainingRequests);
		Assert.False(social.can_send_requests());
		Assert.InRange(social.TimeToRequestCountReset.TotalHours, 23.9, 24.0);

		tap<ScreenMap>("ButtonsRight/FacebookInbox");
		tap<PopupFacebookInbox>("GiveGift/ButtonSendGift");
		Assert.True(active<PopupFacebookLimitReached>() != null);
		Assert.True(showing<PopupFacebookLimitReached>("MaxRequest"));
		Assert.StartsWith("23:59:", text<PopupFacebookLimitReached>("Timer"));
	}

	[Fact]
	public void a_friends_mystery_gift_is_collected_in_the_inbox_along_with_an_ask_for_a_life() {
		GCFacebookManager.Instance.make_login_succeed_for_test("100001", "Test Player");
		start_on_map();
		click("HUDBottom.on_facebook_click");
		run(1f);
		dismiss_all();
		GCFacebookFriend friend = (GCFacebookFriend)Activator.CreateInstance(typeof(GCFacebookFriend), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { "200001", "A Friend" }, null);
		foreach (string type in new[] { "MysteryGift", "Lives" }) { // as Facebook delivers them
			GCFacebookRequest request = new GCFacebookRequest();
			set(request, "RequestType", type);
			set(request, "From", friend);
			GCFacebookManager.Instance.Requests.Add(request);
		}
		int[] before = Array.ConvertAll(resources.GetComponentsInChildren<PlayerResource>(), x => x.Amount);

		tap<ScreenMap>("ButtonsRight/FacebookInbox");
		tap<PopupFacebookInbox>("ButtonAccept");
		run(3f);

		Assert.Empty(GCFacebookManager.Instance.Requests);
		PlayerResource[] after = resources.GetComponentsInChildren<PlayerResource>();
		Assert.Single(Array.FindAll(after, x => x.Amount > before[Array.IndexOf(after, x)])); // the gift
		Assert.True(active<PopupFacebookInbox>() == null);
	}

	[Fact]
	public void leaderboards_open_once_signed_in_to_the_game_service() {
		start_game();
		click("ScreenLogin.on_secondary_social_click");
		run(0.5f);
		Assert.Contains("Could not log in", all_text<PopupGenericMessage>());
		tap_close<PopupGenericMessage>();

		GCGooglePlayGamesManager.Instance.make_login_succeed_for_test();
		click("ScreenLogin.on_secondary_social_click");
		run(0.5f);
		click("ScreenLogin.on_secondary_social_click");
		Assert.True(showing<PopupSecondarySocial>("ButtonSignOut"));
		Assert.Equal("Google Play Games", text<PopupSecondarySocial>("Title"));
		string log = log_of(() => tap<PopupSecondarySocial>("GooglePlayGames/ButtonLeaderboards"));
		Assert.Contains("GooglePlayGamesLeaderboardsAdapter: leaderboards shown", log);
	}

	// The daily gift ---------------------------------------------------------------------------------

	[Fact]
	public void the_first_daily_gift_pays_its_reward_and_the_next_is_a_day_away() {
		start_on_map(ABVariables.DAILY_GIFT_RPI.Value);
		tap<ScreenMap>("ButtonsLeft/DailyGift");
		Assert.True(showing<PopupDailyGift>("Available"));
		tap<PopupDailyGift>("Available/ButtonCollect");

		// The chest opens after a moment: the first gift is 4 gems.
		Assert.True(showing<PopupDailyGiftReward>("Chest"));
		Assert.Equal(10, gems);
		run(2f);
		Assert.True(showing<PopupDailyGiftReward>("Icons/Gem3"));
		Assert.Equal("You won 4 Gems!", text<PopupDailyGiftReward>("Gift/Reward"));
		Assert.Equal(14, gems);
		Assert.Equal(1, Statistics.NumDailyGiftCollected);
		Assert.True(active<PopupDailyGiftReward>().InputDisabled); // while the gems fly to the counter
		run(2f);
		tap<PopupDailyGiftReward>("ButtonOk");
		Assert.True(active<PopupDailyGiftReward>() == null);

		run(1.5f);
		tap<ScreenMap>("ButtonsLeft/DailyGiftLocked");
		Assert.True(showing<PopupDailyGift>("Unavailable"));
		Assert.StartsWith("23:59:", text<PopupDailyGift>("Unavailable/Timer"));
	}

	/// <summary>The player backs out of the popups on screen (the back button goes to the top one).</summary>
	static void dismiss_all() {
		for (int i = 0; i < 10 && PopupManager.Instance.is_any_active(); i++) {
			PopupManager.Instance.navigate_backwards();
			run(0.5f);
		}
	}
}
