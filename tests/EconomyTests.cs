using System;
using System.IO;
using Retro;
using UnityEngine;
using Xunit;

/// <summary>Store, sale, achievement and notification rules, through the game's own classes.</summary>
public class EconomyTests : EngineTest {
	[Fact]
	public void an_achievement_unlocks_once_when_its_progress_reaches_the_goal() {
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Unlock messages go to the console, so it is captured here, and the finally restores it
		// even when an assertion throws.
		Console.SetOut(log);
		try {
			AchievementsManager.add_achievement("Economy Tier", 5, 2);
			AchievementsManager.add_achievement("Economy Done", 5, 5);
			AchievementsManager.update_progress("Economy Tier", 4);
			AchievementsManager.update_progress("Economy Tier", 3);
			AchievementsManager.update_progress("Economy Done", 6);
			// Nothing may print yet, even after Economy Tier's progress falls from 4 to 3.
			Assert.DoesNotContain("Achievement unlocked", log.ToString());

			// Reaching 5 must unlock once, and going on to 9 must not print it again.
			AchievementsManager.update_progress("Economy Tier", 5);
			AchievementsManager.update_progress("Economy Tier", 9);
		}
		finally {
			Console.SetOut(console);
		}

		// Trim drops a trailing \r where lines end in \r\n.
		string[] lines = log.ToString().Split('\n');
		Assert.Single(lines, x => x.Trim() == "Achievement unlocked: Economy Tier");
		Assert.DoesNotContain(lines, x => x.Contains("Economy Done"));
	}

	static ProductManager make_products() {
		ProductManager products = MonoBehaviourSingleton<ProductManager>.Instance;
		products.setup();
		return products;
	}

	[Fact]
	public void a_product_bought_with_gems_takes_its_price_and_grants_its_resource() {
		PlayerResourceManager resources = make_player_resources(PlayerResourceType.CurrencyPremium, PlayerResourceType.LevelBalls);
		resources.set_amount(PlayerResourceType.CurrencyPremium, 20, PlayerResourceSource.DebugMenu);
		ProductStandardPlayerResource balls = make_products().get_product(PlayerResourceType.LevelBalls, ProductStandardPlayerResource.Variant.One);
		int price = balls.Price.ChangeAmount;
		int amount = balls.Amount.ChangeAmount;

		ProductBase purchased = null;
		Action<ProductBase> listener = x => purchased = x;
		// The event is static, so the listener is removed in finally, or it would outlive this
		// test.
		ProductBase.on_purchased_event += listener;
		try {
			Assert.True(balls.purchase());
			Assert.Same(balls, purchased);
			Assert.Equal(20 - price, resources.get_amount(PlayerResourceType.CurrencyPremium));
			Assert.Equal(amount, resources.get_amount(PlayerResourceType.LevelBalls));
			Assert.Equal(1, balls.NumPurchases);

			// Not enough gems left for another: nothing is taken or granted.
			resources.remove_amount(PlayerResourceType.CurrencyPremium, 20 - price - (price - 1), PlayerResourceSource.DebugMenu);
			purchased = null;
			Assert.False(balls.purchase());
			Assert.Null(purchased);
			Assert.Equal(price - 1, resources.get_amount(PlayerResourceType.CurrencyPremium));
			Assert.Equal(amount, resources.get_amount(PlayerResourceType.LevelBalls));
			Assert.Equal(1, balls.NumPurchases);
		}
		finally {
			ProductBase.on_purchased_event -= listener;
		}
	}

	[Fact]
	public void an_iap_grants_its_offer_only_once_the_store_reports_it_paid() {
		PlayerResourceManager resources = make_player_resources(PlayerResourceType.CurrencyPremium, PlayerResourceType.Lives);
		ProductManager products = make_products();
		ProductIAPCurrencyPremium pack = products.ProductsIAPCurrencyPremium[1];
		int gems = resources.get_amount(PlayerResourceType.CurrencyPremium);
		// Checked before the grant, so the flag can only come from it.
		Assert.False(products.HasPurchasedProductIAP);

		pack.unlock_from_purchase();
		Assert.Equal(gems + pack.Amount, resources.get_amount(PlayerResourceType.CurrencyPremium));
		Assert.True(pack.Amount > 0);
		Assert.True(products.HasPurchasedProductIAP);
		Assert.False(products.HasPurchasedMaxLivesIAP);

		// The lives max offer of the A/B variant doubles the cap and fills it.
		Assert.NotNull(LivesMaxIAP.Product);
		LivesMaxIAP.Product.unlock_from_purchase();
		Assert.True(products.HasPurchasedMaxLivesIAP);
		// The cap and the current amount both equal twice the A/B maximum, so lives are filled to
		// the new cap.
		Assert.Equal(ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value * 2, resources.get_amount_max(PlayerResourceType.Lives));
		Assert.Equal(ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value * 2, resources.get_amount(PlayerResourceType.Lives));
	}

	[Fact]
	public void sale_packs_and_bundles_are_priced_at_the_regular_gem_rate() {
		ProductManager products = make_products();
		ProductIAPCurrencyPremium smallest = products.ProductsIAPCurrencyPremium[0];
		float rate = products.calculate_price_per_currency_premium();
		Assert.Equal(smallest.Price / smallest.Amount, rate, 5);

		Assert.NotEmpty(products.ProductsIAPCurrencyPremiumOnSale);
		foreach (ProductIAPCurrencyPremium sale in products.ProductsIAPCurrencyPremiumOnSale) {
			Assert.True(sale.IsOnSale);
			Assert.DoesNotContain(sale, products.ProductsIAPCurrencyPremium);
			// Each sale pack must cost less per gem than the regular rate.
			Assert.True(sale.Price / sale.Amount < rate);
		}

		// A bundle of 50 gems is worth 50 gems at the regular rate.
		GiftWithPurchase gift = new GameObject("Gift").AddComponent<GiftWithPurchase>();
		gift.add_amount(PlayerResourceType.CurrencyPremium, 50);
		// With a rate of 0.02 per gem, the gift appraises at 1.0.
		Assert.Equal(50 * rate, gift.appraise(), 4);
	}

	[Fact]
	public void notifications_that_would_fire_together_are_spaced_apart_outside_the_night() {
		GameObject root = new GameObject("GameNotificationManager");
		GameNotificationBase primary = new GameObject("Primary").AddComponent<GameNotificationPlayerLapsingPrimary>();
		GameNotificationBase secondary = new GameObject("Secondary").AddComponent<GameNotificationPlayerLapsingSecondary>();
		// Both fire one day out, so they would coincide unless the manager spaces them.
		foreach (GameNotificationBase notification in new[] { primary, secondary }) {
			notification.transform.SetParent(root.transform, false);
			set(notification, "m_days", 1.0);
		}
		NotificationMessenger messenger = root.AddComponent<NotificationMessenger>();
		set(messenger, "m_notification_type", primary.NotificationType);
		GameNotificationManager manager = root.AddComponent<GameNotificationManager>();
		set(manager, "m_blackout_period_start_hour", 22);
		set(manager, "m_blackout_period_end_hour", 9);

		// This is taken before FireTime is read, so a fire time a day after that read is still at
		// least this.
		DateTime earliest = DateTime.Now.AddDays(1);
		DateTime fire_time = messenger.FireTime;
		Assert.Equal(primary.FireTime, fire_time);

		double hours_apart = Math.Abs((primary.FireTime - secondary.FireTime).TotalHours);
		Assert.True(hours_apart >= ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value - 1e-6);
		foreach (GameNotificationBase notification in new[] { primary, secondary }) {
			Assert.True(notification.FireTime >= earliest);
			// The blackout runs from 22 to 9, so the allowed hours are 9 through 21.
			Assert.InRange(notification.FireTime.Hour, 9, 21);
		}
	}
}
