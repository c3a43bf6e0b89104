using System.Collections.Generic;

/// <summary>
/// Every value of the game that the A/B test server may tune, each named after its field, with the
/// default the game ships with. "RPI" is a required progression index: the feature appears once
/// LevelManager.CurrentProgressionIndex reaches it. Durations are in seconds unless the name says
/// otherwise.
/// </summary>
public static class ABVariables {
	#region Ads

	// Seconds between any two interstitials, and between two from an outside network.
	public static readonly ABVariableFloat INTERSTITIAL_GLOBAL_COOLDOWN_SECONDS = new ABVariableFloat("INTERSTITIAL_GLOBAL_COOLDOWN_SECONDS", 60f);
	public static readonly ABVariableFloat INTERSTITIAL_EXTERNAL_COOLDOWN_SECONDS = new ABVariableFloat("INTERSTITIAL_EXTERNAL_COOLDOWN_SECONDS", 120f);
	// Seconds without a touch before the idle interstitial is asked for.
	public static readonly ABVariableFloat INTERSTITIAL_IDLE_TIMER = new ABVariableFloat("INTERSTITIAL_IDLE_TIMER", 90f);
	// Outside networks are used only from this progression index on.
	public static readonly ABVariableInt INTERSTITIALS_UNLOCK_LEVEL = new ABVariableInt("INTERSTITIALS_UNLOCK_LEVEL", 10);
	// Levels attempted (or completed) between two level interstitials.
	public static readonly ABVariableInt INTERSTITIAL_LEVEL_COOLDOWN = new ABVariableInt("INTERSTITIAL_LEVEL_COOLDOWN", 3);
	// At most LIMIT interstitials within a window of TIME minutes; a negative limit turns the cap off.
	public static readonly ABVariableInt INTERSTITIAL_GLOBAL_FREQUENCY_CAP_LIMIT = new ABVariableInt("INTERSTITIAL_GLOBAL_FREQUENCY_CAP_LIMIT", 3);
	public static readonly ABVariableFloat INTERSTITIAL_GLOBAL_FREQUENCY_CAP_TIME = new ABVariableFloat("INTERSTITIAL_GLOBAL_FREQUENCY_CAP_TIME", 30f);
	public static readonly ABVariableInt INTERSTITIAL_EXTERNAL_FREQUENCY_CAP_LIMIT = new ABVariableInt("INTERSTITIAL_EXTERNAL_FREQUENCY_CAP_LIMIT", 3);
	public static readonly ABVariableFloat INTERSTITIAL_EXTERNAL_FREQUENCY_CAP_TIME = new ABVariableFloat("INTERSTITIAL_EXTERNAL_FREQUENCY_CAP_TIME", 30f);
	// Whether a placement may use an outside network; when off it shows in-house popups only.
	public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_GAME_START = new ABVariableBool("INTERSTITIAL_PLACEMENT_AVAILABILITY_GAME_START", true);
	public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_IDLE = new ABVariableBool("INTERSTITIAL_PLACEMENT_AVAILABILITY_IDLE", true);
	public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_ON_QUIT_GAME = new ABVariableBool("INTERSTITIAL_PLACEMENT_AVAILABILITY_ON_QUIT_GAME", true);
	public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_LEVEL_ATTEMPT = new ABVariableBool("INTERSTITIAL_PLACEMENT_AVAILABILITY_LEVEL_ATTEMPT", true);
	public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_LEVEL_COMPLETE = new ABVariableBool("INTERSTITIAL_PLACEMENT_AVAILABILITY_LEVEL_COMPLETE", true);
	// The ad network placement shown on quit as the last fallback; empty: none is configured.
	public static readonly ABVariableString INTERSTITIAL_QUIT_GAME_MOPUB_ID = new ABVariableString("INTERSTITIAL_QUIT_GAME_MOPUB_ID", string.Empty);
	public static readonly ABVariableBool INTERSTITIAL_CACHING_ENABLED = new ABVariableBool("INTERSTITIAL_CACHING_ENABLED", true);
	// In-house interstitials tried in turn for a placement: InternalInterstitial identifiers,
	// comma-separated, first one that can show wins.
	public static readonly ABVariableString INTERNAL_INTERSTITIAL_WATERFALL_GAME_START = new ABVariableString("INTERNAL_INTERSTITIAL_WATERFALL_GAME_START", "PopupStarterPack,PopupGemSale,PopupTapjoySale,PopupFacebookLogin,PopupFacebookInviteNative");
	public static readonly ABVariableString INTERNAL_INTERSTITIAL_WATERFALL_LEVEL_COMPLETE = new ABVariableString("INTERNAL_INTERSTITIAL_WATERFALL_LEVEL_COMPLETE", "PopupStarterPack,PopupGemSale,PopupTapjoySale,PopupFacebookLogin,PopupFacebookInviteNative");
	public static readonly ABVariableString INTERNAL_INTERSTITIAL_WATERFALL_IDLE = new ABVariableString("INTERNAL_INTERSTITIAL_WATERFALL_IDLE", "PopupGemSale,PopupTapjoySale,PopupStarterPack");
	// Gems for watching a video.
	public static readonly ABVariableInt VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT = new ABVariableInt("VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT", 1);
	public static readonly ABVariableInt CROSS_PROMO_RPI = new ABVariableInt("CROSS_PROMO_RPI", 12);

	#endregion

	#region Offer wall

	// The offer wall's reward method: 0 keeps the adapter's own, 1 currency pop, 2 and 3 power-ups.
	public static readonly ABVariableInt TAPJOY_METHOD = new ABVariableInt("TAPJOY_METHOD", 0);
	public static readonly ABVariableInt TAPJOY_REQUIRED_PROGRESSION_INDEX = new ABVariableInt("TAPJOY_REQUIRED_PROGRESSION_INDEX", 10);
	public static readonly ABVariableBool TAPJOY_POPUP_PENDING = new ABVariableBool("TAPJOY_POPUP_PENDING", true);
	public static readonly ABVariableBool TAPJOY_IMPULSE_BUTTON_AVAILABILITY = new ABVariableBool("TAPJOY_IMPULSE_BUTTON_AVAILABILITY", true);
	// A sale's end date comes from the server only; empty means no sale is scheduled.
	public static readonly ABVariableString TAPJOY_SALE_END_DATE = new ABVariableString("TAPJOY_SALE_END_DATE", string.Empty);
	public static readonly ABVariableInt TAPJOY_SALE_POPUP_COOLDOWN = new ABVariableInt("TAPJOY_SALE_POPUP_COOLDOWN", 86400);

	#endregion

	#region Store

	public static readonly ABVariableString GEM_SALE_END_DATE = new ABVariableString("GEM_SALE_END_DATE", string.Empty);
	public static readonly ABVariableInt GEM_SALE_RPI = new ABVariableInt("GEM_SALE_RPI", 10);
	public static readonly ABVariableInt GEM_SALE_POPUP_COOLDOWN = new ABVariableInt("GEM_SALE_POPUP_COOLDOWN", 86400);
	// Extra gems given with a gem pack bought during a gem sale; each name ends with the name of
	// the pack's offer.
	public static readonly ABVariableInt[] GEM_SALE_EXTRA_GIFT_AMOUNTS = new ABVariableInt[] {
		new ABVariableInt("GEM_SALE_EXTRA_GIFT_AMOUNT_CurrencyPremiumVariant1", 5),
		new ABVariableInt("GEM_SALE_EXTRA_GIFT_AMOUNT_CurrencyPremiumVariant2", 15),
		new ABVariableInt("GEM_SALE_EXTRA_GIFT_AMOUNT_CurrencyPremiumVariant3", 35),
		new ABVariableInt("GEM_SALE_EXTRA_GIFT_AMOUNT_CurrencyPremiumVariant4", 75),
		new ABVariableInt("GEM_SALE_EXTRA_GIFT_AMOUNT_CurrencyPremiumVariant5", 200),
		new ABVariableInt("GEM_SALE_EXTRA_GIFT_AMOUNT_CurrencyPremiumVariant6", 500)
	};
	public static readonly ABVariableInt STARTER_POPUP_STARTER_PACK_RPI = new ABVariableInt("STARTER_POPUP_STARTER_PACK_RPI", 6);
	public static readonly ABVariableInt STARTER_POPUP_STARTER_PACK_COOLDOWN = new ABVariableInt("STARTER_POPUP_STARTER_PACK_COOLDOWN", 86400);
	public static readonly ABVariableInt STARTER_SCREEN_MAP_RPI = new ABVariableInt("STARTER_SCREEN_MAP_RPI", 6);
	public static readonly ABVariableInt STARTER_POPUP_CURRENCY_PREMIUM_RPI = new ABVariableInt("STARTER_POPUP_CURRENCY_PREMIUM_RPI", 6);
	// Which starter pack contents the player sees, as reported to metrics.
	public static readonly ABVariableString STARTER_PACK_CONTENTS = new ABVariableString("STARTER_PACK_CONTENTS", "Default");
	// The max-lives offer: its product variant name (empty turns the offer off), the progression
	// index it needs, and the level attempts between two showings of its popup.
	public static readonly ABVariableString LIVES_MAX_IAP_VARIANT = new ABVariableString("LIVES_MAX_IAP_VARIANT", "A");
	public static readonly ABVariableInt LIVES_MAX_IAP_RPI = new ABVariableInt("LIVES_MAX_IAP_RPI", 15);
	public static readonly ABVariableInt LIVES_MAX_IAP_POPUP_COOLDOWN = new ABVariableInt("LIVES_MAX_IAP_POPUP_COOLDOWN", 10);

	#endregion

	#region Player resources

	public static readonly ABVariableInt PLAYER_RESOURCE_LIVES_MAX = new ABVariableInt("PLAYER_RESOURCE_LIVES_MAX", 5);
	// Seconds to regain one life.
	public static readonly ABVariableFloat PLAYER_RESOURCE_LIVES_REGEN_RATE = new ABVariableFloat("PLAYER_RESOURCE_LIVES_REGEN_RATE", 1800f);
	public static readonly ABVariableInt PLAYER_RESOURCE_GEMS_STARTING_BALANCE = new ABVariableInt("PLAYER_RESOURCE_GEMS_STARTING_BALANCE", 10);
	// Gems that loot may give in a day; -1 means no limit.
	public static readonly ABVariableInt PLAYER_RESOURCE_GEMS_MAX_PER_DAY = new ABVariableInt("PLAYER_RESOURCE_GEMS_MAX_PER_DAY", -1);
	// Scales the loot weight of gems.
	public static readonly ABVariableFloat PLAYER_RESOURCE_GEMS_SPAWN_RATE_MULTIPLIER = new ABVariableFloat("PLAYER_RESOURCE_GEMS_SPAWN_RATE_MULTIPLIER", 1f);
	// A level lock opens after this wait, or at once for this many gems.
	public static readonly ABVariableInt ROADBLOCK_TIME_TO_WAIT = new ABVariableInt("ROADBLOCK_TIME_TO_WAIT", 86400);
	public static readonly ABVariableInt ROADBLOCK_GEMS_TO_BYPASS = new ABVariableInt("ROADBLOCK_GEMS_TO_BYPASS", 20);
	// Newline-separated level UniqueIDs giving the map order; empty keeps the built-in order.
	public static readonly ABVariableString LEVEL_ORDER = new ABVariableString("LEVEL_ORDER", string.Empty);

	#endregion

	#region Power-ups

	// Power-ups given when one unlocks.
	public static readonly ABVariableInt POWER_UP_UNLOCKED_REWARD = new ABVariableInt("POWER_UP_UNLOCKED_REWARD", 3);
	public static readonly ABVariableInt POWER_UP_REQUIRED_PROGRESSION_INDEX_MULTI_BALL = new ABVariableInt("POWER_UP_REQUIRED_PROGRESSION_INDEX_MULTI_BALL", 2);
	public static readonly ABVariableInt POWER_UP_REQUIRED_PROGRESSION_INDEX_LEVEL_BALLS = new ABVariableInt("POWER_UP_REQUIRED_PROGRESSION_INDEX_LEVEL_BALLS", 4);
	public static readonly ABVariableInt POWER_UP_REQUIRED_PROGRESSION_INDEX_FIREBALL = new ABVariableInt("POWER_UP_REQUIRED_PROGRESSION_INDEX_FIREBALL", 6);
	public static readonly ABVariableInt POWER_UP_REQUIRED_PROGRESSION_INDEX_MAGIC_MISSILE = new ABVariableInt("POWER_UP_REQUIRED_PROGRESSION_INDEX_MAGIC_MISSILE", 7);
	public static readonly ABVariableInt POWER_UP_REQUIRED_PROGRESSION_INDEX_EXPLOSIVE_BARREL = new ABVariableInt("POWER_UP_REQUIRED_PROGRESSION_INDEX_EXPLOSIVE_BARREL", 9);
	public static readonly ABVariableInt POWER_UP_REQUIRED_PROGRESSION_INDEX_SLOW_FIELD = new ABVariableInt("POWER_UP_REQUIRED_PROGRESSION_INDEX_SLOW_FIELD", 10);
	public static readonly ABVariableInt POWER_UP_REQUIRED_PROGRESSION_INDEX_LIGHTNING_BALL = new ABVariableInt("POWER_UP_REQUIRED_PROGRESSION_INDEX_LIGHTNING_BALL", 12);
	public static readonly ABVariableInt POWER_UP_REQUIRED_PROGRESSION_INDEX_MAGNET_PADDLE = new ABVariableInt("POWER_UP_REQUIRED_PROGRESSION_INDEX_MAGNET_PADDLE", 15);
	public static readonly ABVariableInt POWER_UP_REQUIRED_PROGRESSION_INDEX_METEOR_STORM = new ABVariableInt("POWER_UP_REQUIRED_PROGRESSION_INDEX_METEOR_STORM", 18);
	// The free power-up for watching a video: from this progression index, not on the listed
	// indexes (comma-separated), at most DAILY_CAP a day, then again after a random number of level
	// attempts from COOLDOWN_MIN up to (not including) COOLDOWN_MAX. The very first one is
	// FIRST_REWARD (a PlayerResourceType name); later ones are drawn by the weights below.
	public static readonly ABVariableInt INCENT_POWER_UP_RPI = new ABVariableInt("INCENT_POWER_UP_RPI", 5);
	public static readonly ABVariableString INCENT_POWER_UP_BLACKLIST = new ABVariableString("INCENT_POWER_UP_BLACKLIST", string.Empty);
	public static readonly ABVariableInt INCENT_POWER_UP_DAILY_CAP = new ABVariableInt("INCENT_POWER_UP_DAILY_CAP", 5);
	public static readonly ABVariableInt INCENT_POWER_UP_COOLDOWN_MIN = new ABVariableInt("INCENT_POWER_UP_COOLDOWN_MIN", 3);
	public static readonly ABVariableInt INCENT_POWER_UP_COOLDOWN_MAX = new ABVariableInt("INCENT_POWER_UP_COOLDOWN_MAX", 6);
	public static readonly ABVariableString INCENT_POWER_UP_FIRST_REWARD = new ABVariableString("INCENT_POWER_UP_FIRST_REWARD", "PowerUpFireball");
	public static readonly ABVariableInt INCENT_POWER_UP_EXPLOSIVE_BARREL = new ABVariableInt("INCENT_POWER_UP_EXPLOSIVE_BARREL", 10);
	public static readonly ABVariableInt INCENT_POWER_UP_FIREBALL = new ABVariableInt("INCENT_POWER_UP_FIREBALL", 10);
	public static readonly ABVariableInt INCENT_POWER_UP_LEVEL_BALLS = new ABVariableInt("INCENT_POWER_UP_LEVEL_BALLS", 10);
	public static readonly ABVariableInt INCENT_POWER_UP_LIGHTNING_BALL = new ABVariableInt("INCENT_POWER_UP_LIGHTNING_BALL", 10);
	public static readonly ABVariableInt INCENT_POWER_UP_MAGIC_MISSILE = new ABVariableInt("INCENT_POWER_UP_MAGIC_MISSILE", 10);
	public static readonly ABVariableInt INCENT_POWER_UP_MAGNET_PADDLE = new ABVariableInt("INCENT_POWER_UP_MAGNET_PADDLE", 10);
	public static readonly ABVariableInt INCENT_POWER_UP_METEOR_STORM = new ABVariableInt("INCENT_POWER_UP_METEOR_STORM", 10);
	public static readonly ABVariableInt INCENT_POWER_UP_MULTI_BALL = new ABVariableInt("INCENT_POWER_UP_MULTI_BALL", 10);
	public static readonly ABVariableInt INCENT_POWER_UP_SLOW_FIELD = new ABVariableInt("INCENT_POWER_UP_SLOW_FIELD", 10);

	#endregion

	#region Daily gift

	public static readonly ABVariableInt DAILY_GIFT_RPI = new ABVariableInt("DAILY_GIFT_RPI", 3);
	public static readonly ABVariableInt DAILY_GIFT_COOLDOWN = new ABVariableInt("DAILY_GIFT_COOLDOWN", 86400);
	// Gifts collected before the double-or-nothing video offer appears.
	public static readonly ABVariableInt DAILY_GIFT_DOUBLING_DELAY = new ABVariableInt("DAILY_GIFT_DOUBLING_DELAY", 1);
	// The very first gift, "<amount> <PlayerResourceType>".
	public static readonly ABVariableString DAILY_GIFT_FIRST_REWARD = new ABVariableString("DAILY_GIFT_FIRST_REWARD", "4 CurrencyPremium");
	public static readonly ABVariableInt DAILY_GIFT_WEIGHT_GEM_1 = new ABVariableInt("DAILY_GIFT_WEIGHT_GEM_1", 30);
	public static readonly ABVariableInt DAILY_GIFT_WEIGHT_GEM_3 = new ABVariableInt("DAILY_GIFT_WEIGHT_GEM_3", 15);
	public static readonly ABVariableInt DAILY_GIFT_WEIGHT_GEM_5 = new ABVariableInt("DAILY_GIFT_WEIGHT_GEM_5", 5);
	public static readonly ABVariableInt DAILY_GIFT_WEIGHT_EXPLOSIVE_BARREL = new ABVariableInt("DAILY_GIFT_WEIGHT_EXPLOSIVE_BARREL", 10);
	public static readonly ABVariableInt DAILY_GIFT_WEIGHT_FIREBALL = new ABVariableInt("DAILY_GIFT_WEIGHT_FIREBALL", 10);
	public static readonly ABVariableInt DAILY_GIFT_WEIGHT_LEVEL_BALLS = new ABVariableInt("DAILY_GIFT_WEIGHT_LEVEL_BALLS", 10);
	public static readonly ABVariableInt DAILY_GIFT_WEIGHT_LIGHTNING_BALL = new ABVariableInt("DAILY_GIFT_WEIGHT_LIGHTNING_BALL", 10);
	public static readonly ABVariableInt DAILY_GIFT_WEIGHT_MAGNET_PADDLE = new ABVariableInt("DAILY_GIFT_WEIGHT_MAGNET_PADDLE", 10);
	public static readonly ABVariableInt DAILY_GIFT_WEIGHT_METEOR_STORM = new ABVariableInt("DAILY_GIFT_WEIGHT_METEOR_STORM", 10);

	#endregion

	#region Social

	public static readonly ABVariableBool FACEBOOK_INVITE_AVAILABILITY = new ABVariableBool("FACEBOOK_INVITE_AVAILABILITY", true);
	public static readonly ABVariableInt FACEBOOK_INVITE_LIMIT_PER_DAY = new ABVariableInt("FACEBOOK_INVITE_LIMIT_PER_DAY", 20);
	public static readonly ABVariableInt FACEBOOK_REQUEST_LIMIT_PER_DAY = new ABVariableInt("FACEBOOK_REQUEST_LIMIT_PER_DAY", 20);
	public static readonly ABVariableInt FACEBOOK_INVITE_POPUP_RPI = new ABVariableInt("FACEBOOK_INVITE_POPUP_RPI", 8);
	public static readonly ABVariableInt FACEBOOK_INVITE_POPUP_COOLDOWN = new ABVariableInt("FACEBOOK_INVITE_POPUP_COOLDOWN", 86400);
	public static readonly ABVariableInt FACEBOOK_LOGIN_PROMPT_POPUP_RPI = new ABVariableInt("FACEBOOK_LOGIN_PROMPT_POPUP_RPI", 5);
	public static readonly ABVariableInt FACEBOOK_LOGIN_PROMPT_POPUP_COOLDOWN = new ABVariableInt("FACEBOOK_LOGIN_PROMPT_POPUP_COOLDOWN", 86400);
	// Progression index from which Game Center / Google Play Games sign in on their own.
	public static readonly ABVariableInt GC_AUTO_LOGIN_LEVEL = new ABVariableInt("GC_AUTO_LOGIN_LEVEL", 3);
	public static readonly ABVariableInt GPG_AUTO_LOGIN_LEVEL = new ABVariableInt("GPG_AUTO_LOGIN_LEVEL", 3);
	// Weights of the mystery gift from a friend, keyed by PlayerResourceType name. The three gem
	// entries come first, in the order 1, 3 and 5 gems, as the inbox reads them by position.
	public static readonly List<KeyValuePair<string, ABVariableInt>> MYSTERY_GIFT_WEIGHTS = new List<KeyValuePair<string, ABVariableInt>> {
		new KeyValuePair<string, ABVariableInt>("CurrencyPremium", new ABVariableInt("MYSTERY_GIFT_WEIGHT_GEM_1", 30)),
		new KeyValuePair<string, ABVariableInt>("CurrencyPremium", new ABVariableInt("MYSTERY_GIFT_WEIGHT_GEM_3", 15)),
		new KeyValuePair<string, ABVariableInt>("CurrencyPremium", new ABVariableInt("MYSTERY_GIFT_WEIGHT_GEM_5", 5)),
		new KeyValuePair<string, ABVariableInt>("PowerUpExplosiveBarrel", new ABVariableInt("MYSTERY_GIFT_WEIGHT_EXPLOSIVE_BARREL", 10)),
		new KeyValuePair<string, ABVariableInt>("PowerUpFireball", new ABVariableInt("MYSTERY_GIFT_WEIGHT_FIREBALL", 10)),
		new KeyValuePair<string, ABVariableInt>("PowerUpLevelBalls", new ABVariableInt("MYSTERY_GIFT_WEIGHT_LEVEL_BALLS", 10)),
		new KeyValuePair<string, ABVariableInt>("PowerUpLightningBall", new ABVariableInt("MYSTERY_GIFT_WEIGHT_LIGHTNING_BALL", 10)),
		new KeyValuePair<string, ABVariableInt>("PowerUpMagnetPaddle", new ABVariableInt("MYSTERY_GIFT_WEIGHT_MAGNET_PADDLE", 10)),
		new KeyValuePair<string, ABVariableInt>("PowerUpMeteorStorm", new ABVariableInt("MYSTERY_GIFT_WEIGHT_METEOR_STORM", 10))
	};

	#endregion

	#region Notifications

	public static readonly ABVariableBool NOTIFICATIONS_LAPSING_ENABLED = new ABVariableBool("NOTIFICATIONS_LAPSING_ENABLED", true);
	public static readonly ABVariableInt NOTIFICATIONS_MAX_PER_DAY = new ABVariableInt("NOTIFICATIONS_MAX_PER_DAY", 2);
	public static readonly ABVariableInt NOTIFICATIONS_MIN_HOURS_BETWEEN = new ABVariableInt("NOTIFICATIONS_MIN_HOURS_BETWEEN", 4);

	#endregion

	#region Gameplay and dynamic difficulty

	// Seconds before the next ball appears after one is lost.
	public static readonly ABVariableFloat BALL_RESPAWN_SPEED = new ABVariableFloat("BALL_RESPAWN_SPEED", 0.5f);
	// The ball's acceleration time as a dynamic difficulty value: the assist points it can absorb
	// and its weight in the tuning table. Its easy and hard seconds are per kingdom (see
	// get_ball_speed_timer_easy/hard).
	public static readonly ABVariableInt BALL_SPEED_TIMER_ASSIST_POINTS = new ABVariableInt("BALL_SPEED_TIMER_ASSIST_POINTS", 5);
	public static readonly ABVariableInt BALL_SPEED_TIMER_WEIGHT = new ABVariableInt("BALL_SPEED_TIMER_WEIGHT", 1);
	// Assist points gained per level load range from MIN to MAX (scaled by the player rating), and
	// a level absorbs at most MAX_PERCENT of its points.
	public static readonly ABVariableInt ASSIST_POINTS_MIN_GAIN = new ABVariableInt("ASSIST_POINTS_MIN_GAIN", 2);
	public static readonly ABVariableInt ASSIST_POINTS_MAX_GAIN = new ABVariableInt("ASSIST_POINTS_MAX_GAIN", 10);
	public static readonly ABVariableFloat ASSIST_POINTS_MAX_PERCENT = new ABVariableFloat("ASSIST_POINTS_MAX_PERCENT", 0.8f);
	// A level's grade reaches 0 at par times this many launches.
	public static readonly ABVariableFloat MAX_DEATH_MULTIPLIER = new ABVariableFloat("MAX_DEATH_MULTIPLIER", 2f);
	// Above 1 leans a freshly rolled dynamic value toward hard; RESERVED keeps that share of the
	// range toward easy for assist points.
	public static readonly ABVariableFloat DYNAMIC_EXPONENTIAL_BIAS = new ABVariableFloat("DYNAMIC_EXPONENTIAL_BIAS", 2f);
	public static readonly ABVariableFloat VALUE_RESERVED = new ABVariableFloat("VALUE_RESERVED", 0.5f);
	// How fast older level grades lose weight in the player rating, and how fast the assist point
	// gain grows with repeated fails.
	public static readonly ABVariableFloat WEIGHT_DECAY = new ABVariableFloat("WEIGHT_DECAY", 0.1f);
	public static readonly ABVariableFloat WEIGHT_DECAY_EXPONENT = new ABVariableFloat("WEIGHT_DECAY_EXPONENT", 2f);
	public static readonly ABVariableFloat WEIGHT_GROWTH = new ABVariableFloat("WEIGHT_GROWTH", 0.5f);

	private const float BALL_SPEED_TIMER_EASY_DEFAULT = 6f;
	private const float BALL_SPEED_TIMER_HARD_DEFAULT = 2f;
	private const int OBJECT_VITALITY_VARIANT_A_DEFAULT = 1;
	private const int OBJECT_VITALITY_VARIANT_B_DEFAULT = 2;

	private static readonly Dictionary<string, ABVariableFloat> s_ball_speed_timers_easy = new Dictionary<string, ABVariableFloat>();
	private static readonly Dictionary<string, ABVariableFloat> s_ball_speed_timers_hard = new Dictionary<string, ABVariableFloat>();
	private static readonly Dictionary<string, ABVariableInt> s_object_vitalities = new Dictionary<string, ABVariableInt>();

	/// <summary>
	/// Seconds the ball takes to reach full speed on the easiest setting, in the named kingdom
	/// (e.g. "Meadow"); the variable is BALL_SPEED_TIMER_EASY_&lt;kingdom&gt;.
	/// </summary>
	public static float get_ball_speed_timer_easy(string kingdom) {
		return get_variable(s_ball_speed_timers_easy, kingdom, () => new ABVariableFloat("BALL_SPEED_TIMER_EASY_" + kingdom, BALL_SPEED_TIMER_EASY_DEFAULT)).Value;
	}

	/// <summary>
	/// The same on the hardest setting; the variable is BALL_SPEED_TIMER_HARD_&lt;kingdom&gt;.
	/// </summary>
	public static float get_ball_speed_timer_hard(string kingdom) {
		return get_variable(s_ball_speed_timers_hard, kingdom, () => new ABVariableFloat("BALL_SPEED_TIMER_HARD_" + kingdom, BALL_SPEED_TIMER_HARD_DEFAULT)).Value;
	}

	/// <summary>
	/// The vitality (as the Vitality enum's number) of a world object placed with a variant
	/// vitality, keyed "&lt;WorldObjectType&gt;.VariantA" or ".VariantB"; the variable is
	/// OBJECT_VITALITY_&lt;key&gt;. Unless the server says otherwise, variant A has vitality 1 and
	/// variant B vitality 2.
	/// </summary>
	public static int get_object_vitality(string key) {
		int default_value = key.EndsWith(".VariantB") ? OBJECT_VITALITY_VARIANT_B_DEFAULT : OBJECT_VITALITY_VARIANT_A_DEFAULT;
		return get_variable(s_object_vitalities, key, () => new ABVariableInt("OBJECT_VITALITY_" + key, default_value)).Value;
	}

	private static V get_variable<V>(Dictionary<string, V> variables, string key, System.Func<V> create) {
		V variable;
		if (!variables.TryGetValue(key, out variable)) {
			variable = create();
			variables[key] = variable;
		}
		return variable;
	}

	#endregion
}
