/*
 * Central store of player-facing text: constant strings (many are string.Format templates with {0}
 * and {1} slots), dictionaries that map resource types and kingdoms to names, descriptions and
 * social messages, and helpers that compose them. build_string, build_bonus_string and
 * build_plurality index the name tables directly, so every PlayerResourceType passed in needs an
 * entry in both, or the indexer throws KeyNotFoundException. The last loading-tip index persists
 * between calls so consecutive tips differ. build_progress reads WorldObjectManager for
 * destroy-all counts, and build_version_number reads AppInfo. The other helpers only format their
 * arguments.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region Specialized Classes

/// <summary>
/// The sole source of truth for all text in game.
/// </summary>
public static class StringDefinitions
{
    #region Constants

    #region Debug

    /// <summary>
    /// Debug titles carry no format slots, so they can be shown as they are.
    /// </summary>
    public const string DEBUG_TITLE_OFFER_WALL          = "Offer Wall";
    public const string DEBUG_TITLE_VIDEO_AD            = "Video Ad";
    public const string DEBUG_TITLE_OFFER_LOOP_SUPPRESSED  = "Offer Loop Suppressed";

    public const string DEBUG_DESCRIPTION_NETWORK_CONNECTED  = "Connected to Internet";
    public const string DEBUG_DESCRIPTION_NETWORK_LOST       = "Lost Internet Connection";
    /// <summary>
    /// The embedded \n breaks each question over two lines.
    /// </summary>
    public const string DEBUG_DESCRIPTION_OFFER_WALL         = "Did you complete\nan offer?";
    public const string DEBUG_DESCRIPTION_VIDEO_AD           = "Did you watch\nthe video ad?";

    #endregion

    #region Errors

    public const string ERROR_BILLING_NOT_AVAILABLE         = "Billing is not yet available.";
    /// <summary>
    /// Template for string.Format, where {0} receives the invalid data after two line breaks.
    /// </summary>
    public const string ERROR_INVALID_DATA                  = "Invalid data:\n\n{0}";
    public const string ERROR_CLOUD_SAVE_HEADER             = "Problem with Cloud Save Header.";
    public const string ERROR_CLOUD_SAVE_STATE              = "Problem with Cloud Save State";
    /// <summary>
    /// The + joins two literals at compile time into one constant, with a blank line before the
    /// second sentence.
    /// </summary>
    public const string ERROR_FACEBOOK_CANNOT_LOGIN         = "Problem logging into Facebook." +
                                                            "\n\nPlease try again later.";
    public const string ERROR_NO_INTERNET                   = "Internet Connection Required";
    public const string ERROR_NOT_ENOUGH_CURRENCY_PREMIUM   = "You don't have enough Crystals!" +
                                                            "\n\nBuy some more!";

    /// <summary>
    /// These back the fallbacks of the build_description overloads. ERROR_TODO is returned for
    /// unlisted level types, and ERROR_TODO_FORMAT wraps an unknown objective's runtime type name.
    /// </summary>
    public const string ERROR_TODO                          = "TODO";
    public const string ERROR_TODO_FORMAT                   = "TODO: {0}";
    public const string ERROR_TODO_PREFIX                   = "TODO: ";

    #endregion

    #region Facebook

    public const string FACEBOOK_FEED_NAME_LOGIN_REWARD     = "Loyalty Bonus";

    /// <summary>
    /// One-slot template; {0} is placed inside a fixed first-person sentence.
    /// </summary>
    public const string FACEBOOK_DESCRIPTION_LOGIN_REWARD   = "I collected {0} for playing today!";

    #endregion

    #region Titles

    // Titles
    public const string TITLE_CONGRATULATIONS               = "Congratulations!";
    public const string TITLE_ERROR                         = "Error";

    /// <summary>
    /// Same text as DESCRIPTION_FACEBOOK_APP_INVITE, but as a separate constant, so editing one
    /// leaves the other unchanged.
    /// </summary>
    public const string TITLE_FACEBOOK_APP_INVITE           = "Come play Brick Breaker Hero with me!";
    public const string TITLE_FACEBOOK_APP_REQUEST          = "Help me in Brick Breaker Hero!";
    /// <summary>
    /// {0} opens the sentence, ahead of the fixed text.
    /// </summary>
    public const string TITLE_FACEBOOK_APP_GIFT             = "{0} sent you a gift in Brick Breaker Hero!";
    public const string TITLE_FACEBOOK                      = "Facebook";
    public const string TITLE_FACEBOOK_SHARE                = "Share with Friends";
    public const string TITLE_MISSIONS                      = "Missions";
    /// <summary>
    /// One-slot titles, e.g. formatting TITLE_NOT_ENOUGH with the plural name "Gems" gives "Not
    /// Enough Gems!".
    /// </summary>
    public const string TITLE_NOT_ENOUGH                    = "Not Enough {0}!";
    public const string TITLE_PLAYER_RESOURCE_OFFER         = "Want more {0}?";
    public const string TITLE_PURCHASE                      = "Purchase";
    public const string TITLE_SELECT_SAVED_GAME             = "Select Saved Game";
    public const string TITLE_SELL                          = "Sell";

    // Shop
    public const string TITLE_CURRENCY_PREMIUM_SALE_SHOP    = "SALE!";
    public const string TITLE_STANDARD_CURRENCY_PREMIUM_SHOP= "Get Gems!";

    #endregion

    #region Labels

    // Labels
    public const string LABEL_ASK_FRIENDS                   = "ask friends";
    public const string LABEL_CONNECTING                    = "Connecting...";
    public const string LABEL_FACEBOOK_INVITE_FRIENDS       = "Invite Friends";
    public const string LABEL_FACEBOOK_LOGIN                = "connect"; // iOS and Android guidelines state informing them they are logging in to something.
    public const string LABEL_FACEBOOK_LOGOUT               = "logout";
    /// <summary>
    /// Singular and plural forms are separate constants, and the caller picks one: 1 gives "1
    /// Minute", 5 gives "5 Minutes".
    /// </summary>
    public const string LABEL_LEVEL                         = "Level {0}";
    public const string LABEL_MINUTE                        = "{0} Minute";
    public const string LABEL_MINUTES                       = "{0} Minutes";

    #endregion

    #region Descriptions

    // Descriptions
    public const string DESCRIPTION_AD_REMOVAL              = "Any purchase of {0} removes ads forever!";
    /// <summary>
    /// build_progress returns DESCRIPTION_COMPLETE or DESCRIPTION_INCOMPLETE for objectives it has
    /// no counter format for.
    /// </summary>
    public const string DESCRIPTION_COMPLETE                = "Complete";

    /// <summary>
    /// Two slots in order, item then price, e.g. "Purchase 3 Fireballs for 30 Gems?".
    /// </summary>
    public const string DESCRIPTION_CONFIRM_PURCHASE        = "Purchase {0} for {1}?";
    public const string DESCRIPTION_CONFIRM_SELL            = "Sell {0} for {1}?";
    public const string DESCRIPTION_CURRENCY_OFFER_INCOMPLETE= "Completed offers may take some time to process.";
    public const string DESCRIPTION_CURRENCY_OFFER_SUCCESS  = "Complete more offers to earn more!";
    /// <summary>
    /// DESCRIPTION_EARNED writes the article "a" itself, so it suits a bare singular name. The
    /// _PLURAL form suits a counted string such as build_string output.
    /// </summary>
    public const string DESCRIPTION_EARNED                  = "You earned a {0}!";
    public const string DESCRIPTION_EARNED_PLURAL           = "You earned {0}!";

    public const string DESCRIPTION_FACEBOOK_APP_INVITE     = "Come play Brick Breaker Hero with me!";
    public const string DESCRIPTION_FACEBOOK_INVITE_MAXED   = "You've reached the Max Coin Bonus from friends!";
    public const string DESCRIPTION_FACEBOOK_LOGIN          = "Connect to Facebook for perks from your friends!";
    /// <summary>
    /// The space before "as" ends the first literal, so removing it would run the two words
    /// together.
    /// </summary>
    public const string DESCRIPTION_FACEBOOK_LOGIN_REWARD   = "Connect to Facebook for an instant reward and perks "
                                                                + "as your friends join too!";
    public const string DESCRIPTION_FACEBOOK_LOGOUT         = "Disconnect from Facebook?" +
                                                                "\n\nYou'll miss out on great bonuses from your friends!";
    /// <summary>
    /// The singular form has the count 1 written in, and only the plural form takes {0}.
    /// </summary>
    public const string DESCRIPTION_FACEBOOK_NEXT_REWARD    = "Next upgrade with 1 new friend!";
    public const string DESCRIPTION_FACEBOOK_NEXT_REWARD_PLURAL = "Next upgrade with {0} new friends!";
    /// <summary>
    /// Slots in order: {0} the resource name, {1} the level number.
    /// </summary>
    public const string DESCRIPTION_FREE_CURRENCY_LOCKED    = "You can earn more {0} for FREE once you reach level {1}!";
    public const string DESCRIPTION_INCOMPLETE              = "Incomplete";
    public const string DESCRIPTION_LEVEL_CAP               = "You have reached the MAX level! Go outside and stretch "
                                                            + "your legs, you've earned it!";
    public const string DESCRIPTION_LEVEL_COMPLETE          = "{0} Completed!";
    public const string DESCRIPTION_LIFE_REFILL             = "Life Refill";
    public const string DESCRIPTION_LOGIN_REWARD            = "{0}\nShare your achievement with your friends!";
    /// <summary>
    /// Two numeric slots, e.g. 5 and 10 give "Double Your Max Lives From 5 to 10!".
    /// </summary>
    public const string DESCRIPTION_MAX_LIVES_IAP           = "Double Your Max Lives From {0} to {1}!";
    public const string DESCRIPTION_MAX_POWER_UP            = "You may have {0} active Power Ups.";
    public const string DESCRIPTION_NUM_POWER_UPS           = "{0} Power Ups";
    /// <summary>
    /// Same split as the friend-reward pair: one video is a fixed string, and any other count goes
    /// through {0}.
    /// </summary>
    public const string DESCRIPTION_ONE_VIDEO_TO_GO         = "1 video to go!";
    public const string DESCRIPTION_NUM_VIDEOS_TO_GO        = "{0} videos to go!";
    public const string DESCRIPTION_POWER_UP_UNLOCKED       = "You unlocked {0}!";
    /// <summary>
    /// {0} sits after a blank line, below the fixed heading.
    /// </summary>
    public const string DESCRIPTION_PLAYER_RESOURCE_OVERFLOW= "You've maxed your resource!\n\n{0}";
    public const string DESCRIPTION_PURCHASES_RESTORE_FAILED= "Failed to restore purchases.";
    /// <summary>
    /// DESCRIPTION_YOU_WON and its _PLURAL twin follow the same article rule as the earned pair
    /// above.
    /// </summary>
    public const string DESCRIPTION_YOU_WON                 = "You won a {0}!";
    public const string DESCRIPTION_YOU_WON_PLURAL          = "You won {0}!";
    public const string DESCRIPTION_UNLOCK_LEVEL            = "Unlocks at Level {0}";
    public const string DESCRIPTION_WATCH_MORE_VIDEOS       = "Watch more videos and earn more {0}!";
    public const string DESCRIPTION_WATCH_VIDEOS_CANCELLED  = "You must finish watching the video to earn {0}.";

    #endregion

    #region Sharing

    /// <summary>
    /// Share texts come in title, body and image groups. Body templates take their values in slot
    /// order: BOSS_DEFEATED_BODY takes a boss name and then a score, and HIGH_SCORE_BODY takes a
    /// score and then a level.
    /// </summary>
    public const string BOSS_DEFEATED_TITLE         = "Like a Boss!";
    public const string BOSS_DEFEATED_BODY          = "I defeated the {0} with a score of {1}! " +
                                                    "Think you can beat me? Play Brick Breaker Hero to find out!";
    /// <summary>
    /// Image name template where {0} follows a literal 0, so 3 gives "BossDefeat03.png".
    /// </summary>
    public const string DEFEATED_BOSS_IMAGE         = "BossDefeat0{0}.png";

    public const string HIGH_SCORE_TITLE            = "Top This!";
    public const string HIGH_SCORE_BODY             = "Can you top my score of {0} on level {1}? " +
                                                    "Play Brick Breaker Hero to find out!";
    public const string HIGH_SCORE_IMAGE            = "HighScore.png";

    public const string STAR_RATING_TITLE           = "Woohoo! Level {0} completed!";
    public const string STAR_RATING_BODY            = "My score was {0}; bring on the next one! " +
                                                    "Come play Brick Breaker Hero!";
    /// <summary>
    /// {0} lands in the middle of the file name, e.g. 3 gives "Star3Score.png".
    /// </summary>
    public const string STAR_RATING_IMAGE           = "Star{0}Score.png";

    #endregion

    #region Mystery Gift

    /// <summary>
    /// Plain string with no format slot, unlike MYSTERY_GIFT_BODY_TEXT below.
    /// </summary>
    public const string MYSTERY_GIFT                = "MysteryGift";

    #endregion

    #region Facebook

    /// <summary>
    /// Regions only fold code in the editor, so placing this in a second Facebook region changes
    /// nothing about access.
    /// </summary>
    public const string FACEBOOK_AGREEMENT          = "Agreement";

    #endregion

    #region Mystery Gift Body

    /// <summary>
    /// {0} is the subject of the sentence, placed before the fixed text.
    /// </summary>
    public const string MYSTERY_GIFT_BODY_TEXT = "{0} gave you a Mystery Gift in Brick Breaker Hero!";

    #endregion


    #endregion

    #region Static Variables

    // The wall of text for getting player resource types
    public static Dictionary<PlayerResourceType, string> DISPLAY_NAMES_PLAYER_RESOURCE =
        new Dictionary<PlayerResourceType, string>()
    {
        { PlayerResourceType.CurrencyPremium            , "Gem"},
        { PlayerResourceType.LevelBalls                 , "Ball"},
        { PlayerResourceType.LevelScore                 , "Score"},
        { PlayerResourceType.Lives                      , "Life"},
        { PlayerResourceType.UnlockLevel                , "Unlock Level"},
        { PlayerResourceType.PowerUpExplosiveBarrel     , "Explosive Barrel"},
        { PlayerResourceType.PowerUpFireball            , "Fireball"},
        { PlayerResourceType.PowerUpMultiBall           , "Multi-Ball"},
        { PlayerResourceType.PowerUpLightningBall       , "Lightning Ball"},
        { PlayerResourceType.PowerUpMagnetPaddle        , "Magnet Paddle"},
        { PlayerResourceType.PowerUpMeteorStorm         , "Meteor Storm"},
        { PlayerResourceType.PowerUpMagicMissile        , "Magic Missile" },
        { PlayerResourceType.PowerUpLevelBalls          , "Extra Ball" },
        { PlayerResourceType.PowerUpSlowField           , "Slow Field" },
    };

    // The wall of other text for getting player resource types
    public static Dictionary<PlayerResourceType, string> DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL =
        new Dictionary<PlayerResourceType, string>()
    {
        { PlayerResourceType.CurrencyPremium            , "Gems"},
        { PlayerResourceType.LevelBalls                 , "Balls"},
        { PlayerResourceType.LevelScore                 , "Score"},
        { PlayerResourceType.Lives                      , "Lives"},
        { PlayerResourceType.UnlockLevel                , "Unlock Level"},
        { PlayerResourceType.PowerUpExplosiveBarrel     , "Explosive Barrels"},
        { PlayerResourceType.PowerUpFireball            , "Fireballs"},
        { PlayerResourceType.PowerUpMultiBall           , "Multi-Balls"},
        { PlayerResourceType.PowerUpLightningBall       , "Lightning Balls"},
        { PlayerResourceType.PowerUpMagnetPaddle        , "Magnet Paddles"},
        { PlayerResourceType.PowerUpMeteorStorm         , "Meteor Storms"},
        { PlayerResourceType.PowerUpMagicMissile        , "Magic Missiles" },
        { PlayerResourceType.PowerUpLevelBalls          , "Extra Balls" },
        { PlayerResourceType.PowerUpSlowField           , "Slow Fields" },
    };

    /// <summary>
    /// Keyed by the same PlayerResourceType values as the two name tables. Indexer lookups of a
    /// type missing here throw KeyNotFoundException.
    /// </summary>
    public static Dictionary<PlayerResourceType, string> DESCRIPTIONS_PLAYER_RESOURCE =
        new Dictionary<PlayerResourceType, string>()
    {
        { PlayerResourceType.CurrencyPremium,           "Used to buy power ups and lives" },
        { PlayerResourceType.LevelBalls,                "Used to play the game"},
        { PlayerResourceType.LevelScore,                "Rates how good you are at the game" },
        { PlayerResourceType.Lives,                     "Needed to play a level" },
        { PlayerResourceType.UnlockLevel,               "Friends Help Unlock Roadblocks!" },
        { PlayerResourceType.PowerUpExplosiveBarrel,    "Transforms bricks into Explosive Barrels!" },
        { PlayerResourceType.PowerUpFireball,           "Fireballs deal more damage to bricks!" },
        { PlayerResourceType.PowerUpMultiBall,          "Suddenly Balls" },
        { PlayerResourceType.PowerUpLightningBall,      "Lightning Ball zaps nearby bricks and enemies!" },
        { PlayerResourceType.PowerUpMagnetPaddle,       "Gain more control over the ball with Magnet Paddle!" },
        { PlayerResourceType.PowerUpMeteorStorm,        "Meteors fall from the sky to destroy bricks and enemies!" },
        { PlayerResourceType.PowerUpMagicMissile,       "Magic Missiles to slay your foes" },
        { PlayerResourceType.PowerUpLevelBalls,         "Start the level with an extra ball!" },
        { PlayerResourceType.PowerUpSlowField,          "Slow down everything near the paddle" }
    };

    /// <summary>
    /// Each value is a one-slot template with {0} as the subject at the start, and the keys match
    /// the tables above.
    /// </summary>
    public static Dictionary<PlayerResourceType, string> AGREEMENTS_PLAYER_RESOURCE =
        new Dictionary<PlayerResourceType, string>()
    {
        { PlayerResourceType.CurrencyPremium,           "{0} gave you a Gem in Brick Breaker Hero!" },
        { PlayerResourceType.LevelBalls,                "{0} gave you a Ball in Brick Breaker Hero!"},
        { PlayerResourceType.LevelScore,                "{0} gave you a higher Score in Brick Breaker Hero!" },
        { PlayerResourceType.Lives,                     "{0} gave you an extra Life in Brick Breaker Hero!" },
        { PlayerResourceType.UnlockLevel,               "{0} helped you unlock a level in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpExplosiveBarrel,    "{0} gave you an Explosive Barrel in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpFireball,           "{0} gave you a Fireball in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpMultiBall,          "{0} gave you a Multi-Ball in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpLightningBall,      "{0} gave you a Lightning Ball in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpMagnetPaddle,       "{0} gave you a Magnet Paddle in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpMeteorStorm,        "{0} gave you a Meteor Storm in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpMagicMissile,       "{0} gave you a Magic Missile in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpLevelBalls,         "{0} gave you an Extra Ball in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpSlowField,          "{0} gave you a Slow Field in Brick Breaker Hero!" }
    };

    /// <summary>
    /// Counterpart of the agreement table for asking rather than giving, with the same keys and {0}
    /// again as the subject.
    /// </summary>
    public static Dictionary<PlayerResourceType, string> REQUESTS_PLAYER_RESOURCE =
        new Dictionary<PlayerResourceType, string>()
    {
        { PlayerResourceType.CurrencyPremium,           "{0} needs some Gems in Brick Breaker Hero!" },
        { PlayerResourceType.LevelBalls,                "{0} needs some Balls in Brick Breaker Hero!"},
        { PlayerResourceType.LevelScore,                "{0} needs a higher Score in Brick Breaker Hero!" },
        { PlayerResourceType.Lives,                     "{0} needs an extra Life in Brick Breaker Hero!" },
        { PlayerResourceType.UnlockLevel,               "{0} needs to unlock a level in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpExplosiveBarrel,    "{0} needs some Explosive Barrels in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpFireball,           "{0} needs some Fireballs in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpMultiBall,          "{0} needs some Multi-Balls in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpLightningBall,      "{0} needs some Lightning Balls in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpMagnetPaddle,       "{0} needs a Magnet Paddle in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpMeteorStorm,        "{0} needs a Meteor Storm in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpMagicMissile,       "{0} needs some Magic Missles in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpLevelBalls,         "{0} needs some Extra Balls in Brick Breaker Hero!" },
        { PlayerResourceType.PowerUpSlowField,          "{0} needs a Slow Field in Brick Breaker Hero!" }
    };

    /// <summary>
    /// Includes Invalid and ComingSoon, so every listed kingdom resolves. build_description spells
    /// its boss names out separately rather than reading this table.
    /// </summary>
    public static Dictionary<KingdomType, string> KINGDOM_BOSS_NAMES = new Dictionary<KingdomType, string>()
    {
        { KingdomType.Invalid,      "Invalid" },
        { KingdomType.Meadow,       "Megataur" },
        { KingdomType.Mushroom,     "Slime King" },
        { KingdomType.Desert,       "Spider Queen" },
        { KingdomType.Tundra,       "Yeti" },
        { KingdomType.Fishing,      "Kraken" },
        { KingdomType.Lava,         "Lava Golem" },
        { KingdomType.Sky,          "Sky Dragon" },
        { KingdomType.ComingSoon,   "ComingSoon" },
    };

    #endregion

    #region Utility Functions

    /// <summary>
    /// The last index that was used from Loading Text, so the same string is never shown twice in a row.
    /// </summary>
    private static int s_loading_string_last_index = -1;

    /// <summary>
    /// A list of strings shown to the player while they wait on the loading screen.
    /// </summary>
    private static readonly List<string> LOADING_TEXT = new List<string>()
    {
        "Slow Field makes dodging projectiles and juggling Multi-Ball easy!",
        "Watch out for angry penguins!",
        "Desert egg sacs contain spiderlings that you must dodge.",
        "Fire and Lightning make a powerful combination with enhanced abilities!",
        "Combine spells for awesome effects!",
        "The ball moves faster over time.",
        "Meteor Storm can hit Explosive Barrels.",
        "Fireball deals double damage!",
        "Fireballs pass through weak bricks without bouncing!",
        "The Lightning power-up has long range attacks!",
        "The Magnet power-up allows you to carefully control your aim.",
        "Tentacles can only strike the ball from the front.",
        "The puffer fish can rebound the ball at high speed!",
        "Most treasure chests contain random loot.",
        "You can shake free of status effects like stun and slow.",
        "Launch the ball like a slingshot OR simply tap where to launch it.",
        "Move the hero by dragging anywhere on the screen.",
        "Fireball, Lightning, and Magnet power-ups last until you lose the ball.",
        "Meteor Storm can devastate any level before you even start playing!",
        "Spare balls give you bonus points at the end of a level.",
        "Get a perfect bonus by beating a level without losing any balls!",
        "The Slime King heals by absorbing smaller slimes.",
        "Watch out for the Spider Queen's shadow when she leaps into the air!",
        "The Tundra Yeti gets faster and more difficult when he's low on health.",
        "You can also tap to move the hero.",
        "Catch falling stars for extra points!",
        "Air Jets can push the ball off course.",
        "The ball can destroy enemy projectiles.",
        "The second fight with each boss is much harder!",
        "The ball reflects in different directions based on where it hits the shield."
    };

    /// <summary>
    /// Gets a random message for the loading screen.
    /// </summary>
    /// <returns>A game-related string selected from a static pool of candidates, doesn't repeat, and isn't deterministic.</returns>
    public static string get_loading_screen_string()
    {
        // The stored last index starts at -1, so on the first call any draw is accepted at once.
        int index = 0;
        do
        {
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Count - 1, i.e. 0 to 29 for the thirty tips.
            index = UnityEngine.Random.Range(0, LOADING_TEXT.Count);
        }
        while (index == s_loading_string_last_index);

        // Stored after the draw so the next call rejects this index. The field is static, so every
        // caller shares it.
        s_loading_string_last_index = index;

        return LOADING_TEXT[index];
    }

    /// <summary>
    /// Builds a string that displays a number with the "{quantity} {player resource type}" syntax.
    /// </summary>
    /// <param name="data">Change data with the PlayerResourceType and quantity provided</param>
    /// <returns></returns>
    public static string build_string(PlayerResourceChangeData data, int sign = 0)
    {
        // Passes sign through unchanged, so both overloads format identically.
        return build_string(data.PlayerResourceType, data.ChangeAmount, sign);
    }

    /// <summary>
    /// Builds a string that displays a number with the "{quantity} {player resource type}" syntax.
    /// </summary>
    /// <param name="resource_type"></param>
    /// <param name="quantity"></param>
    /// <returns></returns>
    public static string build_string(PlayerResourceType resource_type, int quantity, int sign = 0)
    {
        // N0 adds the current culture's group separators, e.g. 1500 becomes "1,500" under an
        // English culture.
        string message = quantity.ToString("N0");
        // Only positive quantities get an explicit sign. A negative quantity already carries '-'
        // from ToString, and zero stays bare. The sign character depends only on the sign of the
        // argument, so 1 and 7 both give '+'.
        if (quantity > 0 && sign != 0) 
        {
            // Concatenating a char with a string yields a string: sign 1 and 1500 give "+1,500",
            // while sign -1 and 5 give "-5".
            message = (sign < 0 ? '-' : '+') + message;
        }
        // Appends a space and the singular or plural name: 1 gives "1 Gem", and 1500 with sign 1
        // gives "+1,500 Gems".
        message = message + ' ' + build_plurality(resource_type, quantity);
        return message;
    }

    /// <summary>
    /// Builds a string that displays a number with the "+ {quantity} Bonus {player resource type}" syntax.
    /// </summary>
    /// <param name="resource_type"></param>
    /// <param name="quantity"></param>
    /// <returns></returns>
    public static string build_bonus_string(PlayerResourceType resource_type, int quantity)
    {
        // The leading bracketed token is emitted verbatim before the text. Unlike build_string, a
        // space follows the '+': 250 Gems gives "[12ff00]+ 250 Bonus Gems".
        return string.Format("[12ff00]+ {0} Bonus {1}", quantity.ToString("N0"), build_plurality(resource_type, quantity));
    }

    public static string build_plurality(PlayerResourceType resource_type, int quantity)
    {
        // The absolute value makes -1 read as singular, while 0 and every count other than 1 or -1
        // read as plural, e.g. 0 gives "Gems".
        bool use_plural = Mathf.Abs(quantity) != 1;
        // Indexer lookup: a resource type missing from the chosen table throws
        // KeyNotFoundException.
        string extension = use_plural ? StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[resource_type]
                                      : StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[resource_type];
        return extension;
    }

    public static string build_description(LevelType level_type, KingdomType kingdom_type)
    {
        // The level type decides the text. Only DestroyMinions and DestroyBoss also look at the
        // kingdom.
        switch (level_type)
        {
        case LevelType.DestroyAll:
            return "Clear everything!";
        case LevelType.DestroyTargets:
            return "Destroy the targets!";
        case LevelType.RescueTargets:
            return "Save the villagers!";
        case LevelType.UnlockLevel:
            return "Unlock level";
        case LevelType.DestroyMinions:
            // Desert minions get their own line, and every other kingdom falls back to the generic
            // enemy text.
            switch (kingdom_type)
            {
            case KingdomType.Desert:
                return "Destroy the Egg Sacs!";
            default:
                return "Defeat all enemies!";
            }
        case LevelType.DestroyBoss:
            // Only Meadow, Mushroom, Desert and Tundra get a named boss. Every other kingdom,
            // including Invalid and ComingSoon, gets "Defeat the Boss!".
            switch (kingdom_type)
            {
            case KingdomType.Meadow:
                return "Defeat the Minotaur!";
            case KingdomType.Mushroom:
                return "Defeat the Slime King!";
            case KingdomType.Desert:
                return "Defeat the Spider Queen!";
            case KingdomType.Tundra:
                return "Defeat the Yeti!";
            default:
                return "Defeat the Boss!";
            }
        default:
            // Unlisted level types return the placeholder rather than throwing.
            return ERROR_TODO;
        }
    }

    /// <summary>
    /// Builds a string describing the level objective
    /// </summary>
    /// <param name="objective"></param>
    /// <returns></returns>
    public static string build_description(ObjectiveBase objective)
    {
        if (objective is ObjectiveDestroyAll)
            return "Destroy All Objects";
        else if (objective is ObjectiveDestroyTargets)
            return "Destroy Specific Object(s)";
        else if (objective is ObjectiveDestroyType)
            return "Destroy Specific Object(s)";
        else if (objective is ObjectiveActivate)
            return "Activate Specific Object(s)";
        else
            return string.Format(ERROR_TODO_FORMAT, objective.GetType().ToString());
    }

    /// <summary>
    /// Builds a string describing a list of level objectives
    /// </summary>
    /// <param name="objectives"></param>
    /// <returns></returns>
    public static string build_description(List<ObjectiveBase> objectives)
    {
        string str = string.Empty;

        // Descriptions are appended with no separator, so [DestroyAll, Activate] gives "Destroy
        // All ObjectsActivate Specific Object(s)". An empty list returns an empty string.
        objectives.ForEach(x => str += build_description(x));

        return str;
    }

    /// <summary>
    /// Builds a string describing the progress an objective has made
    /// </summary>
    /// <param name="objective"></param>
    /// <returns></returns>
    public static string build_progress(ObjectiveBase objective)
    {
        // Tested first, so any ObjectiveWorldObject uses this count even if it would also match a
        // later test.
        if (objective is ObjectiveWorldObject)
        {
            ObjectiveWorldObject obj = objective as ObjectiveWorldObject;
            // Done count is the total minus the remaining targets, e.g. 10 total with 3 left gives
            // "7/10".
            return string.Format("{0}/{1}", obj.TotalTargetCount - obj.Targets.Count, obj.TotalTargetCount);
        }
        else if (objective is ObjectiveDestroyAll)
        {
            ObjectiveDestroyAll obj = objective as ObjectiveDestroyAll;
            // Remaining comes from the live spawned-object count for Vitality.One in
            // WorldObjectManager, not from the objective. For example, 20 total with 5 spawned
            // gives "15/20".
            return string.Format("{0}/{1}", 
                                 obj.TotalTargetCount - MonoBehaviourSingleton<WorldObjectManager>.Instance.get_spawned_object_count(Vitality.One), 
                                 obj.TotalTargetCount);
        }
        else if (objective is ObjectiveDestroyType)
        {
            ObjectiveDestroyType obj = objective as ObjectiveDestroyType;
            // Same done/total form, but using the objective's own remaining counter.
            return string.Format("{0}/{1}", obj.TotalTargetCount - obj.TargetsRemaining, obj.TotalTargetCount);
        }
        else
        {
            // Exact float comparison: only a Progress of exactly 1.0 shows complete, so 0.999
            // shows "Incomplete".
            return objective.Progress == 1.0f ? DESCRIPTION_COMPLETE : DESCRIPTION_INCOMPLETE;
        }
    }

    public static string build_percent_free(float percent)
    {
        // percent is a fraction from 0 to 1. 0.5 gives "50%\nFREE!", flooring turns 0.259 into 25,
        // and the "00" format pads 0.0625 to "06".
        return (Mathf.FloorToInt(percent * 100.0f)).ToString("00") + "%\nFREE!";
    }

    /// <summary>
    /// Convert seconds to a countdown message.
    /// If > 1000 days, return empty string
    /// If > 365 days, return XXX years
    /// if > 7 days, return XXX Days
    /// else, return H:MM:SS, or M:SS when at most an hour is left
    /// </summary>
    public static string build_timer(float seconds)
    {
        // Negative input is clamped to zero, so an expired timer shows "0:00".
        TimeSpan span = TimeSpan.FromSeconds(Mathf.Max(0.0f, seconds));
        // Days round up, so any part of a day counts. Seven days and one second gives 8 and shows
        // "8 Days", while exactly seven days stays on the clock form as "168:00:00".
        int days = Mathf.CeilToInt((float)span.TotalDays);

        // Thresholds are checked from largest down. Above 365 days the year count uses integer
        // division, so 800 days gives "2 years".
        if (days > 1000)
            return string.Empty;
        else if (days > 365)
            return string.Format("{0} years", days / 365);
        else if (days > 7)
            return string.Format("{0} Days", days);
        else
            return build_timer(span);
    }

    /// <summary>
    /// Convert a TimeSpan to a countdown message
    /// </summary>
    /// <param name="span"></param>
    /// <returns></returns>
    public static string build_timer(TimeSpan span)
    {
        // Whole days are folded into the hour field, so 1 day 2 h 3 m 4 s gives "26:03:04". Under
        // one hour, 95 seconds gives "1:35".
        return span.TotalHours >= 1d ? string.Format("{0:D1}:{1:D2}:{2:D2}",
                                                   span.Days * 24 + span.Hours,
                                                   span.Minutes,
                                                   span.Seconds)
               : string.Format("{0:D1}:{1:D2}",
                               span.Minutes,
                               span.Seconds);
    }

    /// <summary>
    /// Puts each character on its own line, so "ABC" becomes "A\nB\nC". Null or empty input returns
    /// an empty string.
    /// </summary>
    public static string build_vertical(string source)
    {
        if (string.IsNullOrEmpty(source))
            return string.Empty;
        else
        {
            char[] chars = source.ToCharArray();

            // The first character is added before the loop, so newlines fall only between
            // characters and never at either end.
            string result = string.Empty + chars[0];

            for (int i = 1; i < chars.Length; ++i)
            {
                if (i < chars.Length)
                {
                    result += "\n";
                }
                result += chars[i];
            }

            return result;
        }
    }

    public static string build_version_number()
    {
        // Version is formatted with one decimal place and Revision as a whole number, so 1.2 and 7
        // give "Version: 1.2.7".
        return "Version: " + AppInfo.Instance.Version.ToString("0.0") +
        "." + AppInfo.Instance.Revision.ToString("0");
    }

    #endregion
}

#endregion
