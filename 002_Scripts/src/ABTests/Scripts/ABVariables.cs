using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's A/B-test tunables: each is a Leanplum variable (through ABVariableBool/Int/Float/String/Array*, which
/// also apply ABVariableFileOverrides) named as its field, with the default the game uses until the server or the
/// override file says otherwise. ABTestManager reports every field here. The get_* methods look a variable up by its
/// Leanplum name (fields and the dictionaries below); for a name not defined here they answer the override file's
/// value, else the caller's default, else the type's default (with a warning).
///
/// Defaults: features default to enabled; dated events (boost sale, themed sale, seasonal content) have no dates, so
/// none runs until dates are set. Where the code gives no value, the number is the plainest that makes the caller's
/// rule work (marked "plain"): a level, count, price or time of the usual size, chances as fractions (0..1), costs
/// in dozer dollars, times in the unit the caller reads (seconds unless the name says hours or minutes).
/// </summary>
public static class ABVariables
{
	// Features.
	public static readonly ABVariableBool BOOST_SALE_ENABLED = new ABVariableBool("BOOST_SALE_ENABLED", true);
	public static readonly ABVariableBool COIN_SHOP_FTUE_ENABLED = new ABVariableBool("COIN_SHOP_FTUE_ENABLED", true);
	public static readonly ABVariableBool DAILY_GIFT_ENABLED = new ABVariableBool("DAILY_GIFT_ENABLED", true);
	public static readonly ABVariableBool FTUE_COLLECTION_SECTION_ENABLED = new ABVariableBool("FTUE_COLLECTION_SECTION_ENABLED", true);
	public static readonly ABVariableBool FTUE_PRIZE_SECTION_ENABLED = new ABVariableBool("FTUE_PRIZE_SECTION_ENABLED", true);
	public static readonly ABVariableBool FTUE_TUTORIAL_ENABLED = new ABVariableBool("FTUE_TUTORIAL_ENABLED", true);
	public static readonly ABVariableBool FULL_MOON_RARE_PRIZE_TUTORIAL_ENABLED = new ABVariableBool("FULL_MOON_RARE_PRIZE_TUTORIAL_ENABLED", true);
	public static readonly ABVariableBool FULL_MOON_TIME_TUTORIAL_ENABLED = new ABVariableBool("FULL_MOON_TIME_TUTORIAL_ENABLED", true);
	public static readonly ABVariableBool FULL_MOON_TUTORIAL_FORCE_RARE_ENABLED = new ABVariableBool("FULL_MOON_TUTORIAL_FORCE_RARE_ENABLED", true);
	public static readonly ABVariableBool FULL_MOON_UNTRANSFORM_GHOST_COIN = new ABVariableBool("FULL_MOON_UNTRANSFORM_GHOST_COIN", true);
	public static readonly ABVariableBool GHOST_COIN_BOX_TUTORIAL_ENABLED = new ABVariableBool("GHOST_COIN_BOX_TUTORIAL_ENABLED", true);
	public static readonly ABVariableBool GHOST_HUNT_KEEP_PLAYING_TUTORIAL_ENABLED = new ABVariableBool("GHOST_HUNT_KEEP_PLAYING_TUTORIAL_ENABLED", true);
	public static readonly ABVariableBool HUD_MENU_ENABLED = new ABVariableBool("HUD_MENU_ENABLED", true);
	public static readonly ABVariableBool METRICS_HEARTBEAT_ENABLED = new ABVariableBool("METRICS_HEARTBEAT_ENABLED", true);
	public static readonly ABVariableBool MOON_COIN_TUTORIAL_ENABLED = new ABVariableBool("MOON_COIN_TUTORIAL_ENABLED", true);
	public static readonly ABVariableBool NOTIFICATION_DAY1_ENABLED = new ABVariableBool("NOTIFICATION_DAY1_ENABLED", true);
	public static readonly ABVariableBool NOTIFICATION_DAY2_ENABLED = new ABVariableBool("NOTIFICATION_DAY2_ENABLED", true);
	public static readonly ABVariableBool NOTIFICATION_DAY3_ENABLED = new ABVariableBool("NOTIFICATION_DAY3_ENABLED", true);
	public static readonly ABVariableBool NOTIFICATION_REGEN_ENABLED = new ABVariableBool("NOTIFICATION_REGEN_ENABLED", true);
	public static readonly ABVariableBool PRIZELINE_RUBBERBANDING_ENABLED = new ABVariableBool("PRIZELINE_RUBBERBANDING_ENABLED", true);
	public static readonly ABVariableBool SEASONAL_CONTENT_ENABLED = new ABVariableBool("SEASONAL_CONTENT_ENABLED", true);
	public static readonly ABVariableBool SHOP_LAYOUT_ENABLED = new ABVariableBool("SHOP_LAYOUT_ENABLED", true);
	public static readonly ABVariableBool SPECIAL_COIN_RUBBERBANDING_ENABLED = new ABVariableBool("SPECIAL_COIN_RUBBERBANDING_ENABLED", true);
	public static readonly ABVariableBool SPIN_WHEEL_ENABLED = new ABVariableBool("SPIN_WHEEL_ENABLED", true);
	public static readonly ABVariableBool STARTER_PACK_ENABLED = new ABVariableBool("STARTER_PACK_ENABLED", true);
	public static readonly ABVariableBool THEMED_SALES_ENABLED = new ABVariableBool("THEMED_SALES_ENABLED", false); // turned on with its dates (its notifications need them)

	// Dated events: no dates (DateTime.TryParse fails), so the event is off until dates are set. Themes: 0 = none.
	public static readonly ABVariableString BOOST_SALE_START_DATE = new ABVariableString("BOOST_SALE_START_DATE", string.Empty);
	public static readonly ABVariableString BOOST_SALE_END_DATE = new ABVariableString("BOOST_SALE_END_DATE", string.Empty);
	public static readonly ABVariableFloat BOOST_SALE_PERCENTAGE_VALUE = new ABVariableFloat("BOOST_SALE_PERCENTAGE_VALUE", 0.25f); // plain
	public static readonly ABVariableString SEASONAL_CONTENT_DETAILS_START_DATE = new ABVariableString("SEASONAL_CONTENT_DETAILS_START_DATE", string.Empty);
	public static readonly ABVariableString SEASONAL_CONTENT_DETAILS_END_DATE = new ABVariableString("SEASONAL_CONTENT_DETAILS_END_DATE", string.Empty);
	public static readonly ABVariableInt SEASONAL_CONTENT_DETAILS_THEME = new ABVariableInt("SEASONAL_CONTENT_DETAILS_THEME", (int)SeasonalContentThemeType.Invalid);
	public static readonly ABVariableString THEMED_SALES_START_DATE = new ABVariableString("THEMED_SALES_START_DATE", string.Empty);
	public static readonly ABVariableString THEMED_SALES_END_DATE = new ABVariableString("THEMED_SALES_END_DATE", string.Empty);
	public static readonly ABVariableInt THEMED_SALES_THEME = new ABVariableInt("THEMED_SALES_THEME", 0); // ShopThemeType.Normal
	public static readonly ABVariableString SHOP_SALE_TEXT = new ABVariableString("SHOP_SALE_TEXT", "20% More"); // plain
	public static readonly ABVariableInt NOTIFICATION_THEMED_SALES_AFTER_START_HOURS = new ABVariableInt("NOTIFICATION_THEMED_SALES_AFTER_START_HOURS", 24); // plain
	public static readonly ABVariableInt NOTIFICATION_THEMED_SALES_BEFORE_EXPIRATION_HOURS = new ABVariableInt("NOTIFICATION_THEMED_SALES_BEFORE_EXPIRATION_HOURS", 24); // plain

	// Unlock levels (plain).
	public static readonly ABVariableInt DAILY_GIFT_UNLOCK_LEVEL = new ABVariableInt("DAILY_GIFT_UNLOCK_LEVEL", 2);
	public static readonly ABVariableInt GHOST_HUNT_DOUBLE_POINTS_MIN_LEVEL = new ABVariableInt("GHOST_HUNT_DOUBLE_POINTS_MIN_LEVEL", 5);
	public static readonly ABVariableInt GOOGLE_PLAY_GAMES_AUTOMATIC_SIGN_IN_MIN_LEVEL = new ABVariableInt("GOOGLE_PLAY_GAMES_AUTOMATIC_SIGN_IN_MIN_LEVEL", 3);
	public static readonly ABVariableInt MYSTERY_BOX_UNLOCK_LEVEL = new ABVariableInt("MYSTERY_BOX_UNLOCK_LEVEL", 4);
	public static readonly ABVariableInt PUZZLE_UNLOCK_LEVEL = new ABVariableInt("PUZZLE_UNLOCK_LEVEL", 3);
	public static readonly ABVariableInt SEASONAL_CONTENT_UNLOCK_LEVEL = new ABVariableInt("SEASONAL_CONTENT_UNLOCK_LEVEL", 5);
	public static readonly ABVariableInt SPIN_WHEEL_UNLOCK_LEVEL = new ABVariableInt("SPIN_WHEEL_UNLOCK_LEVEL", 3);

	// Costs in dozer dollars (plain).
	public static readonly ABVariableInt FULL_MOON_MODE_PREMIUM_COST = new ABVariableInt("FULL_MOON_MODE_PREMIUM_COST", 5);
	public static readonly ABVariableInt GHOST_COIN_BOX_COST = new ABVariableInt("GHOST_COIN_BOX_COST", 5);
	public static readonly ABVariableInt GHOST_HUNT_DOUBLE_POINTS_COSTS = new ABVariableInt("GHOST_HUNT_DOUBLE_POINTS_COSTS", 5);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_CHANCE_CHIP = new ABVariableInt("PREMIUM_CURRENCY_COST_CHANCE_CHIP", 3);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_COIN_SHOWER = new ABVariableInt("PREMIUM_CURRENCY_COST_COIN_SHOWER", 5);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_COIN_WALL = new ABVariableInt("PREMIUM_CURRENCY_COST_COIN_WALL", 5);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_GIANT_COIN = new ABVariableInt("PREMIUM_CURRENCY_COST_GIANT_COIN", 5);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_GIFT_COIN = new ABVariableInt("PREMIUM_CURRENCY_COST_GIFT_COIN", 3);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_IMPULSE_SAVE = new ABVariableInt("PREMIUM_CURRENCY_COST_IMPULSE_SAVE", 3);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_IMPULSE_SPAWN = new ABVariableInt("PREMIUM_CURRENCY_COST_IMPULSE_SPAWN", 3);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_PRIZE_BOX = new ABVariableInt("PREMIUM_CURRENCY_COST_PRIZE_BOX", 5);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_PRIZE_LINE_TIER_UNLOCK = new ABVariableInt("PREMIUM_CURRENCY_COST_PRIZE_LINE_TIER_UNLOCK", 10);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_PUZZLE_PIECE_BASE = new ABVariableInt("PREMIUM_CURRENCY_COST_PUZZLE_PIECE_BASE", 5);
	public static readonly ABVariableInt PREMIUM_CURRENCY_COST_SPEED_COIN = new ABVariableInt("PREMIUM_CURRENCY_COST_SPEED_COIN", 3);
	public static readonly ABVariableInt SEASONAL_CONTENT_PURCHASE_RESET_TIME_IN_HOURS = new ABVariableInt("SEASONAL_CONTENT_PURCHASE_RESET_TIME_IN_HOURS", 24);
	public static readonly ABVariableInt SEASONAL_CONTENT_REWARD_HUNT_REPLAY_PREMIUM_CURRENCY_COST = new ABVariableInt("SEASONAL_CONTENT_REWARD_HUNT_REPLAY_PREMIUM_CURRENCY_COST", 5);
	/// <summary> Dozer dollars to keep playing the ghost hunt, by reward tier (tiers 0 to MAX_REWARD_TIER - 1; plain). </summary>
	public static readonly ABVariableInt[] GHOST_HUNT_KEEP_PLAYING_COSTS = new ABVariableInt[]
	{
		new ABVariableInt("GHOST_HUNT_KEEP_PLAYING_COSTS.0", 1),
		new ABVariableInt("GHOST_HUNT_KEEP_PLAYING_COSTS.1", 2),
		new ABVariableInt("GHOST_HUNT_KEEP_PLAYING_COSTS.2", 3),
		new ABVariableInt("GHOST_HUNT_KEEP_PLAYING_COSTS.3", 4)
	};

	// Rewards and amounts (plain).
	public static readonly ABVariableInt COIN_FULL_MOON_MODE_TIME = new ABVariableInt("COIN_FULL_MOON_MODE_TIME", 30);
	public static readonly ABVariableInt DOZER_DOLLAR_EARN_NOTIFICATIONS = new ABVariableInt("DOZER_DOLLAR_EARN_NOTIFICATIONS", 1);
	public static readonly ABVariableInt DOZER_DOLLAR_VIDEO_ADS_REWARD = new ABVariableInt("DOZER_DOLLAR_VIDEO_ADS_REWARD", 1);
	public static readonly ABVariableInt GHOST_COIN_BOX_REWARD_AMOUNT = new ABVariableInt("GHOST_COIN_BOX_REWARD_AMOUNT", 5);
	public static readonly ABVariableInt GHOST_HUNT_COIN_COST = new ABVariableInt("GHOST_HUNT_COIN_COST", 50);
	public static readonly ABVariableInt MYSTERY_BOX_AMOUNTS_WHEEL_SPINS = new ABVariableInt("MYSTERY_BOX_AMOUNTS_WHEEL_SPINS", 1);
	public static readonly ABVariableInt PREMIUM_CURRENCY_STARTING_AMOUNT = new ABVariableInt("PREMIUM_CURRENCY_STARTING_AMOUNT", 10);
	public static readonly ABVariableInt TAPJOY_DOZER_DOLLAR_REWARD_AMOUNT = new ABVariableInt("TAPJOY_DOZER_DOLLAR_REWARD_AMOUNT", 5);
	public static readonly ABVariableInt TAPJOY_UNCOMMON_REWARD_THRESHOLD = new ABVariableInt("TAPJOY_UNCOMMON_REWARD_THRESHOLD", 100);
	public static readonly ABVariableInt TAPJOY_RARE_REWARD_THRESHOLD = new ABVariableInt("TAPJOY_RARE_REWARD_THRESHOLD", 500);
	/// <summary> Ghost hunt points needed for each chest, in order (plain). </summary>
	public static readonly ABVariableInt[] GHOST_HUNT_CHEST_POINT_REQUIREMENTS = new ABVariableInt[]
	{
		new ABVariableInt("GHOST_HUNT_CHEST_POINT_REQUIREMENTS.0", 25),
		new ABVariableInt("GHOST_HUNT_CHEST_POINT_REQUIREMENTS.1", 50),
		new ABVariableInt("GHOST_HUNT_CHEST_POINT_REQUIREMENTS.2", 75),
		new ABVariableInt("GHOST_HUNT_CHEST_POINT_REQUIREMENTS.3", 100)
	};
	/// <summary> Scripted ghost value types (ValueArrayType names) for the first ghost hunts: none, so every hunt uses
	/// the standard pick. </summary>
	public static readonly ABVariableArrayString[] GHOST_HUNT_INITIAL_GHOST_VALUES = new ABVariableArrayString[0];
	/// <summary> Weights of the standard ghost values: empty keeps the prefab's weights (the caller overrides only when
	/// the count matches). </summary>
	public static readonly ABVariableArrayFloat GHOST_HUNT_GHOST_VALUE_STANDARD_WEIGHTS = new ABVariableArrayFloat("GHOST_HUNT_GHOST_VALUE_STANDARD_WEIGHTS", new float[0]);
	/// <summary> Slot rewards forced in the pirates FTUE: none. </summary>
	public static readonly ABVariableArrayString SLOT_REWARD_FTUE = new ABVariableArrayString("SLOT_REWARD_FTUE", new string[0]);

	// Coin economy (plain).
	public static readonly ABVariableInt COIN_DROP_TUTORIAL_DISMISS_COIN_DROP_REQUIREMENT = new ABVariableInt("COIN_DROP_TUTORIAL_DISMISS_COIN_DROP_REQUIREMENT", 4); // the code animates 4 or 6
	public static readonly ABVariableInt DOZER_DOLLAR_COIN_COOLDOWN = new ABVariableInt("DOZER_DOLLAR_COIN_COOLDOWN", 100);
	public static readonly ABVariableInt FREE_COINS_HIGHLIGHT_THRESHOLD = new ABVariableInt("FREE_COINS_HIGHLIGHT_THRESHOLD", 10);
	public static readonly ABVariableInt OFFLINE_REGEN_BASE_SECONDS = new ABVariableInt("OFFLINE_REGEN_BASE_SECONDS", 60);
	public static readonly ABVariableInt ONLINE_REGEN_BASE_SECONDS = new ABVariableInt("ONLINE_REGEN_BASE_SECONDS", 30);
	public static readonly ABVariableInt REGEN_LIMIT_BASE = new ABVariableInt("REGEN_LIMIT_BASE", 30);
	public static readonly ABVariableInt STARTING_LAYOUT_INDEX = new ABVariableInt("STARTING_LAYOUT_INDEX", 0);
	public static readonly ABVariableFloat COIN_WEIGHT_REDUCTION_FACTOR = new ABVariableFloat("COIN_WEIGHT_REDUCTION_FACTOR", 0.5f);
	public static readonly ABVariableFloat COIN_WEIGHT_INCREASE_PERCENT = new ABVariableFloat("COIN_WEIGHT_INCREASE_PERCENT", 0.1f);
	public static readonly ABVariableFloat COIN_WEIGHT_INCREASE_CONSTANT = new ABVariableFloat("COIN_WEIGHT_INCREASE_CONSTANT", 0.1f);
	public static readonly ABVariableFloat FIXED_DELTA_TIME = new ABVariableFloat("FIXED_DELTA_TIME", 0.02f); // Unity's default step
	public static readonly ABVariableFloat PRIZE_COMMON_WEIGHT = new ABVariableFloat("PRIZE_COMMON_WEIGHT", 1.0f);
	public static readonly ABVariableFloat PRIZE_RARE_WEIGHT = new ABVariableFloat("PRIZE_RARE_WEIGHT", 0.1f);

	// Mystery box and daily gift (plain).
	public static readonly ABVariableInt DAILY_GIFT_RESET_TIME_HOURS = new ABVariableInt("DAILY_GIFT_RESET_TIME_HOURS", 24);
	public static readonly ABVariableInt MYSTERY_BOX_COIN_DROP_COOLDOWN = new ABVariableInt("MYSTERY_BOX_COIN_DROP_COOLDOWN", 100);
	public static readonly ABVariableInt MYSTERY_BOX_COLLECTION_LIMIT = new ABVariableInt("MYSTERY_BOX_COLLECTION_LIMIT", 5);
	public static readonly ABVariableInt MYSTERY_BOX_RESET_TIMEHOURS = new ABVariableInt("MYSTERY_BOX_RESET_TIMEHOURS", 24);
	public static readonly ABVariableFloat MYSTERY_BOX_WEIGHTS_WHEEL_SPINS = new ABVariableFloat("MYSTERY_BOX_WEIGHTS_WHEEL_SPINS", 1.0f); // RewardBase's own default weight
	public static readonly ABVariableInt SPIN_WHEEL_RESET_TIME_HOURS = new ABVariableInt("SPIN_WHEEL_RESET_TIME_HOURS", 24);

	// Full moon mode (times in seconds, chances 0..1; plain).
	public static readonly ABVariableFloat FULL_MOON_COIN_DROP_TRANSFORM_CHANCE = new ABVariableFloat("FULL_MOON_COIN_DROP_TRANSFORM_CHANCE", 0.1f);
	public static readonly ABVariableFloat FULL_MOON_COIN_FIELD_TRANSFORM_CHANCE = new ABVariableFloat("FULL_MOON_COIN_FIELD_TRANSFORM_CHANCE", 0.1f);
	public static readonly ABVariableFloat FULL_MOON_COIN_TRANSFORM_TO_GHOST_CHANCE = new ABVariableFloat("FULL_MOON_COIN_TRANSFORM_TO_GHOST_CHANCE", 0.1f);
	public static readonly ABVariableFloat FULL_MOON_PRIZE_TRANSFORM_CHANCE = new ABVariableFloat("FULL_MOON_PRIZE_TRANSFORM_CHANCE", 0.05f);
	public static readonly ABVariableFloat FULL_MOON_MAX_MODE_TIME = new ABVariableFloat("FULL_MOON_MAX_MODE_TIME", 300.0f);
	public static readonly ABVariableFloat FULL_MOON_MODE_IMPULSE_DELAY = new ABVariableFloat("FULL_MOON_MODE_IMPULSE_DELAY", 10.0f);
	public static readonly ABVariableInt FULL_MOON_MODE_NEAR_MISS_COLLECT_DROUGHT = new ABVariableInt("FULL_MOON_MODE_NEAR_MISS_COLLECT_DROUGHT", 200);
	public static readonly ABVariableFloat FULL_MOON_NEAR_MISS_COLLECT_DROUGHT_CHANCE = new ABVariableFloat("FULL_MOON_NEAR_MISS_COLLECT_DROUGHT_CHANCE", 0.1f);
	public static readonly ABVariableFloat FULL_MOON_NEAR_MISS_ENOUGH_CURRENCY = new ABVariableFloat("FULL_MOON_NEAR_MISS_ENOUGH_CURRENCY", 0.1f);
	public static readonly ABVariableFloat FULL_MOON_NEAR_MISS_IAP_CONVERT_CHANCE = new ABVariableFloat("FULL_MOON_NEAR_MISS_IAP_CONVERT_CHANCE", 0.1f);
	public static readonly ABVariableFloat FULL_MOON_NEAR_MISS_IAP_RECENT_CONVERT_CHANCE = new ABVariableFloat("FULL_MOON_NEAR_MISS_IAP_RECENT_CONVERT_CHANCE", 0.1f);
	public static readonly ABVariableFloat FULL_MOON_NEAR_MISS_LAST_IAP_MADE_TIME = new ABVariableFloat("FULL_MOON_NEAR_MISS_LAST_IAP_MADE_TIME", 3600.0f);
	public static readonly ABVariableFloat FULL_MOON_NEAR_MISS_NEVER_COLLECT_CHANCE = new ABVariableFloat("FULL_MOON_NEAR_MISS_NEVER_COLLECT_CHANCE", 0.1f);
	public static readonly ABVariableFloat FULL_MOON_NEAR_MISS_PREMIUM_CONVERT_CHANCE = new ABVariableFloat("FULL_MOON_NEAR_MISS_PREMIUM_CONVERT_CHANCE", 0.1f);
	public static readonly ABVariableInt FULL_MOON_NEAR_MISS_SPAWN_SKIP_CAP = new ABVariableInt("FULL_MOON_NEAR_MISS_SPAWN_SKIP_CAP", 3);
	public static readonly ABVariableFloat FULL_MOON_NEAR_MISS_TRIGGER_TIME_MIN = new ABVariableFloat("FULL_MOON_NEAR_MISS_TRIGGER_TIME_MIN", 5.0f);
	public static readonly ABVariableFloat FULL_MOON_NEAR_MISS_TRIGGER_TIME_MAX = new ABVariableFloat("FULL_MOON_NEAR_MISS_TRIGGER_TIME_MAX", 15.0f);
	public static readonly ABVariableString FULL_MOON_PURCHASE_TIME_TEXT = new ABVariableString("FULL_MOON_PURCHASE_TIME_TEXT", "2 Minutes"); // PURCHASED_FULL_MOON_MODE_TIME in words
	public static readonly ABVariableFloat FULL_MOON_TIME_TUTORIAL_SECONDS = new ABVariableFloat("FULL_MOON_TIME_TUTORIAL_SECONDS", 5.0f);
	public static readonly ABVariableFloat PURCHASED_FULL_MOON_MODE_TIME = new ABVariableFloat("PURCHASED_FULL_MOON_MODE_TIME", 120.0f);
	private static readonly ABVariableString s_full_moon_mode_show_impulse = new ABVariableString("FULL_MOON_MODE_SHOW_IMPULSE", "rare");
	public static readonly ABVariableString GHOST_HUNT_KEEP_PLAYING_TUTORIAL_TEXT = new ABVariableString("GHOST_HUNT_KEEP_PLAYING_TUTORIAL_TEXT", "Keep playing to open the next chest!"); // plain

	/// <summary> When the full moon impulse offer shows: "always", "rare" (only with a rare prize on the field; plain
	/// choice) or anything else for never. </summary>
	public static string FULL_MOON_MODE_SHOW_IMPULSE
	{
		get { return s_full_moon_mode_show_impulse.Value; }
	}

	// Ads and notifications (minutes where the caller uses FromMinutes; plain).
	public static readonly ABVariableInt GLOBAL_FREQUENCY_CAP_LIMIT = new ABVariableInt("GLOBAL_FREQUENCY_CAP_LIMIT", 3);
	public static readonly ABVariableInt GLOBAL_FREQUENCY_CAP_TIME = new ABVariableInt("GLOBAL_FREQUENCY_CAP_TIME", 60);
	public static readonly ABVariableInt GLOBAL_INTERSTITIAL_COOLDOWN = new ABVariableInt("GLOBAL_INTERSTITIAL_COOLDOWN", 3);
	public static readonly ABVariableString LEANPLUM_DISABLED_EVENTS = new ABVariableString("LEANPLUM_DISABLED_EVENTS", string.Empty); // none

	// Not-enough-currency dialog: the lowest priority among the available offers wins (free offers first; plain).
	public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PRIORITY_DAILY_GIFT = new ABVariableInt("NOT_ENOUGH_CURRENCY_PRIORITY_DAILY_GIFT", 1);
	public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PRIORITY_SPIN_WHEEL_VIDEO = new ABVariableInt("NOT_ENOUGH_CURRENCY_PRIORITY_SPIN_WHEEL_VIDEO", 2);
	public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PRIORITY_SPIN_WHEEL_CURRENCY = new ABVariableInt("NOT_ENOUGH_CURRENCY_PRIORITY_SPIN_WHEEL_CURRENCY", 3);
	public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PRIORITY_SLOT_CURRENCY = new ABVariableInt("NOT_ENOUGH_CURRENCY_PRIORITY_SLOT_CURRENCY", 4);
	public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PRIORITY_SPECIAL_OFFER = new ABVariableInt("NOT_ENOUGH_CURRENCY_PRIORITY_SPECIAL_OFFER", 5);
	public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PRIORITY_QUICK_IAP = new ABVariableInt("NOT_ENOUGH_CURRENCY_PRIORITY_QUICK_IAP", 6);
	public static readonly ABVariableInt NOT_ENOUGH_CURRENCY_PRIORITY_OFFERWALL = new ABVariableInt("NOT_ENOUGH_CURRENCY_PRIORITY_OFFERWALL", 7);

	// Toasts: cooldowns in toasts shown (BonusTestTimer.ToastCounter), durations and the global cooldown in seconds,
	// the cross-promo cooldown in minutes, badge cooldowns in seconds (the callers' own defaults: 5 s and 300 s).
	public static readonly ABVariableInt TOAST_CHIP_DOZER_UNLOCK_DISPLAY_COOLDOWN = new ABVariableInt("TOAST_CHIP_DOZER_UNLOCK_DISPLAY_COOLDOWN", 3);
	public static readonly ABVariableFloat TOAST_CHIP_DOZER_UNLOCK_DURATION = new ABVariableFloat("TOAST_CHIP_DOZER_UNLOCK_DURATION", 5.0f);
	public static readonly ABVariableInt TOAST_CHIP_DOZER_UNLOCK_PRIORITY = new ABVariableInt("TOAST_CHIP_DOZER_UNLOCK_PRIORITY", 5);
	public static readonly ABVariableInt TOAST_DAILY_GIFT_DISPLAY_COOLDOWN = new ABVariableInt("TOAST_DAILY_GIFT_DISPLAY_COOLDOWN", 3);
	public static readonly ABVariableFloat TOAST_DAILY_GIFT_DURATION = new ABVariableFloat("TOAST_DAILY_GIFT_DURATION", 5.0f);
	public static readonly ABVariableInt TOAST_DAILY_GIFT_PRIORITY = new ABVariableInt("TOAST_DAILY_GIFT_PRIORITY", 4);
	public static readonly ABVariableInt TOAST_FREE_COINS_DISPLAY_COOLDOWN = new ABVariableInt("TOAST_FREE_COINS_DISPLAY_COOLDOWN", 3);
	public static readonly ABVariableFloat TOAST_FREE_COINS_DURATION = new ABVariableFloat("TOAST_FREE_COINS_DURATION", 5.0f);
	public static readonly ABVariableInt TOAST_FREE_COINS_PRIORITY = new ABVariableInt("TOAST_FREE_COINS_PRIORITY", 3);
	public static readonly ABVariableInt TOAST_SPECIAL_OFFER_DISPLAY_COOLDOWN = new ABVariableInt("TOAST_SPECIAL_OFFER_DISPLAY_COOLDOWN", 3);
	public static readonly ABVariableFloat TOAST_SPECIAL_OFFER_DURATION = new ABVariableFloat("TOAST_SPECIAL_OFFER_DURATION", 5.0f);
	public static readonly ABVariableInt TOAST_SPECIAL_OFFER_PRIORITY = new ABVariableInt("TOAST_SPECIAL_OFFER_PRIORITY", 2);
	public static readonly ABVariableInt TOAST_SPIN_WHEEL_DISPLAY_COOLDOWN = new ABVariableInt("TOAST_SPIN_WHEEL_DISPLAY_COOLDOWN", 3);
	public static readonly ABVariableFloat TOAST_SPIN_WHEEL_DURATION = new ABVariableFloat("TOAST_SPIN_WHEEL_DURATION", 5.0f);
	public static readonly ABVariableInt TOAST_SPIN_WHEEL_PRIORITY = new ABVariableInt("TOAST_SPIN_WHEEL_PRIORITY", 1);
	public static readonly ABVariableInt TOAST_GIANT_COIN_MIN_ITEMS = new ABVariableInt("TOAST_GIANT_COIN_MIN_ITEMS", 20);
	public static readonly ABVariableFloat TOAST_GLOBAL_COOLDOWN = new ABVariableFloat("TOAST_GLOBAL_COOLDOWN", 5.0f);
	public static readonly ABVariableFloat TOAST_GLOBAL_CROSS_PROMO_COOLDOWN = new ABVariableFloat("TOAST_GLOBAL_CROSS_PROMO_COOLDOWN", 60.0f);
	public static readonly ABVariableFloat TOAST_NOTIFICATION_BADGE_DAILY_GIFT_COOLDOWN = new ABVariableFloat("TOAST_NOTIFICATION_BADGE_DAILY_GIFT_COOLDOWN", 300.0f);
	public static readonly ABVariableFloat TOAST_NOTIFICATION_BADGE_FREE_COINS_COOLDOWN = new ABVariableFloat("TOAST_NOTIFICATION_BADGE_FREE_COINS_COOLDOWN", 300.0f);
	public static readonly ABVariableFloat TOAST_NOTIFICATION_BADGE_SHOP_COOLDOWN = new ABVariableFloat("TOAST_NOTIFICATION_BADGE_SHOP_COOLDOWN", 300.0f);

	/// <summary> The machines' special-coin weights "CoinWeights.GROUP.Initial"/".Max" (and the casino's chips under
	/// Machine.ChipWeightsABVarPrefix): every group starts at weight 1 and may grow to 2 (plain: an even pick). </summary>
	private static readonly Dictionary<string, ABVariableFloat> COIN_WEIGHTS = create_coin_weights();

	/// <summary> The shop's products and the offer packs, by the names their Leanplum ids give (plain): each shop tier's
	/// IAP offer, its coins or dozer dollars, its offer in the coin sale (none for dozer dollars: empty) and 20% more in
	/// a sale; each pack's offer, coins, dozer dollars, texts and hours on offer, and the starter pack's coin drops and
	/// idle seconds before it shows. </summary>
	private static readonly List<ABVariableBase> SHOP_AND_OFFER_PACKS = define_variables(new object[]
	{
		"Shop.PrimaryCurrency.Tier1.OfferName", "offer.coins.one", "Shop.PrimaryCurrency.Tier1.Value", 60,
		"Shop.PrimaryCurrency.Tier1.SaleOfferName", "offer.coins.one.sale", "Shop.PrimaryCurrency.Tier1.SaleValue", 72,
		"Shop.PrimaryCurrency.Tier2.OfferName", "offer.coins.two", "Shop.PrimaryCurrency.Tier2.Value", 200,
		"Shop.PrimaryCurrency.Tier2.SaleOfferName", "offer.coins.two.sale", "Shop.PrimaryCurrency.Tier2.SaleValue", 240,
		"Shop.PrimaryCurrency.Tier3.OfferName", "offer.coins.three", "Shop.PrimaryCurrency.Tier3.Value", 450,
		"Shop.PrimaryCurrency.Tier3.SaleOfferName", "offer.coins.three.sale", "Shop.PrimaryCurrency.Tier3.SaleValue", 540,
		"Shop.PrimaryCurrency.Tier4.OfferName", "offer.coins.four", "Shop.PrimaryCurrency.Tier4.Value", 1000,
		"Shop.PrimaryCurrency.Tier4.SaleOfferName", "offer.coins.four.sale", "Shop.PrimaryCurrency.Tier4.SaleValue", 1200,
		"Shop.PremiumCurrency.Tier1.OfferName", "offer.dollars.one", "Shop.PremiumCurrency.Tier1.Value", 10,
		"Shop.PremiumCurrency.Tier1.SaleOfferName", "", "Shop.PremiumCurrency.Tier1.SaleValue", 12,
		"Shop.PremiumCurrency.Tier2.OfferName", "offer.dollars.two", "Shop.PremiumCurrency.Tier2.Value", 35,
		"Shop.PremiumCurrency.Tier2.SaleOfferName", "", "Shop.PremiumCurrency.Tier2.SaleValue", 42,
		"Shop.PremiumCurrency.Tier3.OfferName", "offer.dollars.three", "Shop.PremiumCurrency.Tier3.Value", 80,
		"Shop.PremiumCurrency.Tier3.SaleOfferName", "", "Shop.PremiumCurrency.Tier3.SaleValue", 96,
		"OfferPack.StarterPack01.OfferName", "offer.pack.starter", "OfferPack.StarterPack01.PrimaryCurrency", 500,
		"OfferPack.StarterPack01.PremiumCurrency", 20, "OfferPack.StarterPack01.OfferValueText", "5x Value",
		"OfferPack.StarterPack01.OfferText", "Starter Pack", "OfferPack.StarterPack01.DurationHours", 48.0f,
		"OfferPack.StarterPack01.RequirementCoins", 20, "OfferPack.StarterPack01.RequirementIdleSeconds", 5.0f,
		"OfferPack.StarterPack02.OfferName", "offer.pack.weekend", "OfferPack.StarterPack02.PrimaryCurrency", 800,
		"OfferPack.StarterPack02.PremiumCurrency", 30, "OfferPack.StarterPack02.OfferValueText", "5x Value",
		"OfferPack.StarterPack02.OfferText", "Weekend Pack", "OfferPack.StarterPack02.DurationHours", 48.0f,
		"OfferPack.ValuePack01.OfferName", "offer.pack.value", "OfferPack.ValuePack01.PrimaryCurrency", 1500,
		"OfferPack.ValuePack01.PremiumCurrency", 60, "OfferPack.ValuePack01.OfferValueText", "3x Value",
		"OfferPack.ValuePack01.OfferText", "Value Pack", "OfferPack.ValuePack01.DurationHours", 48.0f,
		"OfferPack.DefaultSalePack.OfferName", "offer.pack.sale", "OfferPack.DefaultSalePack.PrimaryCurrency", 300,
		"OfferPack.DefaultSalePack.PremiumCurrency", 10, "OfferPack.DefaultSalePack.OfferValueText", "2x Value",
		"OfferPack.DefaultSalePack.OfferText", "Coin Sale", "OfferPack.DefaultSalePack.DurationHours", 24.0f,
	});

	/// <summary> The Jackpot app's tuning, by the names the code gives (plain): the die's coins, each slot machine payout's
	/// weight and currencies ("Jackpot.SlotMachine.Payouts.ID.*"), the weight of a spin without free spins icons, and the
	/// spins between the JACKPOT letters' payouts. </summary>
	private static readonly List<ABVariableBase> JACKPOT = define_variables(new object[]
	{
		"Jackpot.Die.RewardPrimaryCurrency", 5,
		"Jackpot.SlotMachine.Payouts.Cherries.DefaultWeight", 4.0f, "Jackpot.SlotMachine.Payouts.Cherries.PrimaryCurrency", 10,
		"Jackpot.SlotMachine.Payouts.Bells.DefaultWeight", 2.0f, "Jackpot.SlotMachine.Payouts.Bells.PrimaryCurrency", 20,
		"Jackpot.SlotMachine.Payouts.Sevens.DefaultWeight", 1.0f, "Jackpot.SlotMachine.Payouts.Sevens.PrimaryCurrency", 30,
		"Jackpot.SlotMachine.Payouts.Sevens.PremiumCurrency", 1,
		"Jackpot.SlotMachine.Payouts.GoldBars.DefaultWeight", 1.0f, "Jackpot.SlotMachine.Payouts.GoldBars.PremiumCurrency", 3,
		"Jackpot.SlotMachine.FreeSpins.None", 1.0f,
		"Jackpot.Letters.J.Cooldown", 3, "Jackpot.Letters.A.Cooldown", 3, "Jackpot.Letters.C.Cooldown", 3, "Jackpot.Letters.K.Cooldown", 3,
		"Jackpot.Letters.P.Cooldown", 3, "Jackpot.Letters.O.Cooldown", 3, "Jackpot.Letters.T.Cooldown", 3,
	});

	/// <summary> The daily gift's seasonal prize ("DailyGift.Weights.SeasonalPrize"): weight 0, never given, unless the A/B
	/// values of a season give it one (the other rewards' weights are the pattern's). </summary>
	private static readonly ABVariableFloat s_daily_gift_seasonal_prize_weight = new ABVariableFloat("DailyGift.Weights.SeasonalPrize", 0.0f);

	private static readonly ABVariableBool s_impulse_save_enabled = new ABVariableBool("IMPULSE_SAVE_ENABLED", true);
	private static readonly ABVariableBool s_impulse_spawn_enabled = new ABVariableBool("IMPULSE_SPAWN_ENABLED", true);

	/// <summary> Defaults of the variables the callers name by pattern ("PREFIX*SUFFIX", * = an identifier from the
	/// game's data) without giving one (plain): even weights, an amount of 1, coins as the wheel's reward type, the
	/// interstitial limits in minutes and coins (no new-user or updating-user minutes: nothing writes the install or
	/// update time they count from, so such a cooldown would never end), -1 ("no override") for the ghost hunt tutorial
	/// coins, and the cross promotion's toasts off (when on: no set priority, the other toasts' 5 seconds, no level or
	/// day limit). </summary>
	private static readonly Dictionary<string, object> PATTERN_DEFAULTS = new Dictionary<string, object>()
	{
		{ "DailyGift.Weights.*", 1.0f },
		{ "DailyGift.Amounts.*", 1 },
		{ "MysteryBox.Weights.*", 1 },
		{ "MysteryBox.Amounts.*", 1 },
		{ "FortuneWheel.Rewards.*.Weight", 1.0f },
		{ "FortuneWheel.Rewards.*.Value", 1 },
		{ "FortuneWheel.Rewards.*.Type", "PrimaryCurrency" },
		{ "Haunted.Tutorial.GhostHunt.CoinReward.*", -1 },
		{ "InterstitialValues.*.Cooldown", 3.0f },
		{ "InterstitialValues.*.NewUserCooldown", 0.0f },
		{ "InterstitialValues.*.UpdatingUserCooldown", 0.0f },
		{ "InterstitialValues.*.NewUserCooldownCoins", 100.0f },
		{ "InterstitialValues.*.UpdatingUserCooldownCoins", 50.0f },
		{ "InterstitialValues.*.GlobalCoolDownEnabled", 1.0f },
		{ "InterstitialValues.*.GlobalFrequencyCapEnabled", 1.0f },
		{ "InterstitialValues.*.IdleDisplayTime", 5.0f },
		{ "Toast.*.Enabled", false },
		{ "Toast.*.PriorityValue", 0 },
		{ "Toast.*.Duration", 5.0f },
		{ "Toast.*.MinLevel", 0 },
		{ "Toast.*.TotalDays", 0 },
	};

	private static HashSet<string> s_reported_missing = new HashSet<string>();

	static ABVariables()
	{
	}

	/// <summary> Defines every variable (the first use of the class does it; ABTestManager calls this at start). </summary>
	public static void initialize()
	{
		ABVariableFileOverrides.internal_log("ABVariables: " + COIN_WEIGHTS.Count + " coin weights and the named variables defined", false);
	}

	public static bool IsImpulseSaveEnabled
	{
		get { return s_impulse_save_enabled.Value; }
	}

	public static bool IsImpulseSpawnEnabled
	{
		get { return s_impulse_spawn_enabled.Value; }
	}

	public static ABVariableBase find(string name)
	{
		return ABVariableBase.find(name);
	}

	public static int get_int(string name, int? default_value = null)
	{
		ABVariableBase variable = find(name);
		if (variable is ABVariable<int>)
		{
			return ((ABVariable<int>)variable).Value;
		}

		if (variable is ABVariable<float>)
		{
			return Mathf.RoundToInt(((ABVariable<float>)variable).Value);
		}

		int parsed;
		if (variable is ABVariable<string> && int.TryParse(((ABVariable<string>)variable).Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
		{
			return parsed;
		}

		int? file_value = ABVariableFileOverrides.Instance.get_int_variable_override(name);
		if (file_value.HasValue)
		{
			return file_value.Value;
		}

		return default_value.HasValue ? default_value.Value : missing(name, 0);
	}

	public static float get_float(string name, float? default_value = null)
	{
		ABVariableBase variable = find(name);
		if (variable is ABVariable<float>)
		{
			return ((ABVariable<float>)variable).Value;
		}

		if (variable is ABVariable<int>)
		{
			return ((ABVariable<int>)variable).Value;
		}

		float parsed;
		if (variable is ABVariable<string> && float.TryParse(((ABVariable<string>)variable).Value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
		{
			return parsed;
		}

		float? file_value = ABVariableFileOverrides.Instance.get_float_variable_override(name);
		if (file_value.HasValue)
		{
			return file_value.Value;
		}

		return default_value.HasValue ? default_value.Value : missing(name, 0.0f);
	}

	public static bool get_bool(string name, bool? default_value = null)
	{
		ABVariableBase variable = find(name);
		if (variable is ABVariable<bool>)
		{
			return ((ABVariable<bool>)variable).Value;
		}

		bool? file_value = ABVariableFileOverrides.Instance.get_bool_variable_override(name);
		if (file_value.HasValue)
		{
			return file_value.Value;
		}

		return default_value.HasValue ? default_value.Value : missing(name, false);
	}

	public static string get_string(string name, string default_value = null)
	{
		string value = find_string(name);
		if (value != null)
		{
			return value;
		}

		return default_value != null ? default_value : missing<string>(name, null);
	}

	/// <summary> The string array variable (or a comma-delimited string one) of that name; null when there is none. </summary>
	public static string[] get_string_array(string name)
	{
		ABVariableBase variable = find(name);
		if (variable is ABVariableArray<string>)
		{
			return ((ABVariableArray<string>)variable).Value;
		}

		string value = find_string(name);
		return string.IsNullOrEmpty(value) ? null : value.Split(',');
	}

	/// <summary> The store page of a cross-promoted app ("CrossPromo.KEY.URL" if defined): the Coin Dozer variants by
	/// package, any other app by a store search for its key. </summary>
	public static string get_cross_promo_url(string app_key)
	{
		string url = find_string(string.Format("CrossPromo.{0}.URL", app_key));
		if (!string.IsNullOrEmpty(url))
		{
			return url;
		}

		switch (app_key)
		{
			case "CoinDozerVanilla": return URLData.Instance.get_url_by_app_type(AppType.STANDARD);
			case "CoinDozerHaunted": return URLData.Instance.get_url_by_app_type(AppType.HAUNTED);
			case "CoinDozerJackpot": return URLData.Instance.get_url_by_app_type(AppType.JACKPOT);
			case "CoinDozerPirates": return URLData.Instance.get_url_by_app_type(AppType.PIRATES);
		}

		return (Platforms.IsAmazon ? "amzn://apps/android?s=" : "market://search?q=") + Uri.EscapeDataString(app_key);
	}

	/// <summary> Dozer dollars for a pack of slot spins ("SlotSpin.IDENTIFIER.Cost"; plain default 3). </summary>
	public static int get_slot_spin_cost(string identifier)
	{
		return get_int(string.Format("SlotSpin.{0}.Cost", identifier), 3);
	}

	private static string find_string(string name)
	{
		ABVariableBase variable = find(name);
		if (variable is ABVariable<string>)
		{
			return ((ABVariable<string>)variable).Value;
		}

		return ABVariableFileOverrides.Instance.get_string_variable_override(name);
	}

	private static Dictionary<string, ABVariableFloat> create_coin_weights()
	{
		Dictionary<string, ABVariableFloat> weights = new Dictionary<string, ABVariableFloat>();
		string[] coin_groups = new string[] { "Blue", "ChipStack", "Dollar", "GameCenter", "Gem", "Ghost", "Gift", "Moon", "Red", "Silver", "SilverBurst", "Slots", "Speed", "Wall", "XP" };
		string[] chip_groups = new string[] { "Dollar", "Gambler", "GiantRewarder", "Gift", "Silver", "Slots", "Wall", "XP" };
		add_weights(weights, "CoinWeights", coin_groups, "Initial", "Max");
		add_weights(weights, Machine.ChipWeightsABVarPrefix, chip_groups, Machine.ChipWeightsInitialSubVarSuffix, Machine.ChipWeightsMaxSubVarSuffix);
		return weights;
	}

	// pairs of (name, default): a string, int or float variable by the default's type
	private static List<ABVariableBase> define_variables(object[] names_and_defaults)
	{
		List<ABVariableBase> variables = new List<ABVariableBase>();
		for (int i = 0; i < names_and_defaults.Length; i += 2)
		{
			string name = (string)names_and_defaults[i];
			object default_value = names_and_defaults[i + 1];
			if (default_value is string)
			{
				variables.Add(new ABVariableString(name, (string)default_value));
			}
			else if (default_value is int)
			{
				variables.Add(new ABVariableInt(name, (int)default_value));
			}
			else
			{
				variables.Add(new ABVariableFloat(name, (float)default_value));
			}
		}
		return variables;
	}

	private static void add_weights(Dictionary<string, ABVariableFloat> weights, string prefix, string[] groups, string initial_suffix, string max_suffix)
	{
		foreach (string group in groups)
		{
			string initial_name = string.Format("{0}.{1}.{2}", prefix, group, initial_suffix);
			string max_name = string.Format("{0}.{1}.{2}", prefix, group, max_suffix);
			if (!weights.ContainsKey(initial_name))
			{
				weights[initial_name] = new ABVariableFloat(initial_name, 1.0f);
				weights[max_name] = new ABVariableFloat(max_name, 2.0f);
			}
		}
	}

	private static T missing<T>(string name, T type_default)
	{
		foreach (KeyValuePair<string, object> pattern_default in PATTERN_DEFAULTS)
		{
			string[] parts = pattern_default.Key.Split('*');
			if (name.Length > parts[0].Length + parts[1].Length && name.StartsWith(parts[0], StringComparison.Ordinal) && name.EndsWith(parts[1], StringComparison.Ordinal))
			{
				return (T)Convert.ChangeType(pattern_default.Value, typeof(T), CultureInfo.InvariantCulture);
			}
		}

		if (s_reported_missing.Add(name))
		{
			Debug.LogWarning(string.Format("ABVariables: no variable {0} and no default given; using {1}.", name, type_default));
		}

		return type_default;
	}
}
