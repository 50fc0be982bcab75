// The gifts: the daily gift (DailyGiftSystem's rewards, a seasonal prize among them, its dialog with the video button,
// the reward dialog whose parts DailyGiftGameObjectEnable shows for the won reward, the video-failed dialog), the
// mystery box (the box item prefab, MysteryBoxManager's rewards, its dialog of the base reward or the video for double,
// the video's dialogs, parts shown by MysteryBoxGameObjectEnable) and the HUD daily gift button's availability. (Their
// rewarded videos' placements and IncentiveManager's rewards are the ads' (Ads.cs).)
using UnityEngine;

public static class Gifts
{
	private const string DAILY_GIFT_BUTTON = "DailyGiftButton";
	private const string DAILY_GIFT_DIALOG = "Dialogs/DailyGiftDialog";
	private const string DAILY_GIFT_REWARD_DIALOG = "Dialogs/DailyGiftRewardDialog";
	private const string DAILY_GIFT_VIDEO_FAILED_DIALOG = "Dialogs/DailyGiftVideoFailedDialog";
	private const string MYSTERY_BOX_DIALOG = "Dialogs/MysteryBoxDialog";
	private const string MYSTERY_BOX_VIDEO_DIALOG = "Dialogs/MysteryBoxVideoDialog";
	private const string MYSTERY_BOX_VIDEO_FAILED_DIALOG = "Dialogs/MysteryBoxVideoFailedDialog";
	// the daily gift's seasonal prize: the first theme's prize on the board (its weight an A/B value, 0 unless a season's give one)
	private const string SEASONAL_PRIZE = "SeasonalPrize";
	private static readonly Vector3 MYSTERY_BOX_SIZE = new Vector3(0.25f, 0.25f, 0.25f);

	// the rewards of the daily gift and of the mystery box (weights and amounts come from ABVariables): identifier,
	// reward class, the text of its part in the reward dialogs
	private static readonly object[][] GIFT_REWARDS =
	{
		new object[] { "Coins", typeof(RewardCoin), "Coins!" },
		new object[] { "DozerDollars", typeof(RewardDozerDollar), "Dozer Dollars!" },
		new object[] { "SilverBurst", typeof(RewardSilverBurst), "Silver Burst!" },
		new object[] { "GiftCoins", typeof(RewardGiftCoin), "Gift Coins!" },
	};

	public static void register()
	{
		GameObject gift = Dialogs.dialog("DailyGiftDialog");
		Dialogs.text(gift, "Text", "Watch a video to get your daily gift!", 250f);
		close_after(Dialogs.button(gift, "WatchVideo", "DailyGiftSystem.WatchVideo", 0f, true));
		Dialogs.button(gift, "CloseButton", "CloseDialog", -300f, false);
		StartBuilder.register(DAILY_GIFT_DIALOG, gift);

		GameObject reward = reward_dialog("DailyGiftRewardDialog", "Your daily gift:", typeof(DailyGiftGameObjectEnable));
		StartBuilder.set_field(Dialogs.text(reward, "Reward" + SEASONAL_PRIZE, "A Seasonal Prize!", 100f).gameObject.AddComponent<DailyGiftGameObjectEnable>(),
			"m_reward_id", SEASONAL_PRIZE);
		close_after(Dialogs.button(reward, "ClaimButton", "DailyGiftSystem.ClaimReward", -300f, true));
		StartBuilder.register(DAILY_GIFT_REWARD_DIALOG, reward);
		StartBuilder.register(DAILY_GIFT_VIDEO_FAILED_DIALOG, failed_dialog("DailyGiftVideoFailedDialog"));

		GameObject box = reward_dialog("MysteryBoxDialog", "The mystery box holds:", typeof(MysteryBoxGameObjectEnable));
		close_after(Dialogs.button(box, "CollectButton", "MysteryBoxManager.AwardBaseReward", -150f, true));
		close_after(Dialogs.button(box, "DoubleButton", "MysteryBoxManager.WatchVideo", -300f, true));
		StartBuilder.register(MYSTERY_BOX_DIALOG, box);
		GameObject doubled = reward_dialog("MysteryBoxVideoDialog", "Doubled!", typeof(MysteryBoxGameObjectEnable));
		close_after(Dialogs.button(doubled, "CollectDoubleButton", "MysteryBoxManager.AwardEnhancedReward", -300f, true));
		StartBuilder.register(MYSTERY_BOX_VIDEO_DIALOG, doubled);
		GameObject box_failed = failed_dialog("MysteryBoxVideoFailedDialog");
		close_after(Dialogs.button(box_failed, "CollectButton", "MysteryBoxManager.AwardBaseReward", -150f, true));
		StartBuilder.register(MYSTERY_BOX_VIDEO_FAILED_DIALOG, box_failed);
	}

	// the gift managers' rewards, dialogs and box item (under the scene's managers)
	public static void build(GameObject managers)
	{
		DailyGiftSystem daily_gift = managers.transform.Find("DailyGiftSystem").GetComponent<DailyGiftSystem>();
		rewards(daily_gift.gameObject, PlayerResourceChangeSource.DailyGift, DozerDollarEarnType.DailyGift);
		StartBuilder.set_fields(StartBuilder.child<RewardSeasonalPrize>(daily_gift.gameObject, SEASONAL_PRIZE), "m_identifier", SEASONAL_PRIZE,
			"m_theme_id", SeasonalContentThemeType.Theme01.ToString());
		StartBuilder.set_fields(daily_gift, "m_daily_gift_dialog", StartBuilder.resource_id(DAILY_GIFT_DIALOG),
			"m_reward_dialog", StartBuilder.resource_id(DAILY_GIFT_REWARD_DIALOG), "m_video_failed_dialog", StartBuilder.resource_id(DAILY_GIFT_VIDEO_FAILED_DIALOG));

		MysteryBoxManager mystery_box = managers.transform.Find("MysteryBoxManager").GetComponent<MysteryBoxManager>();
		rewards(mystery_box.gameObject, PlayerResourceChangeSource.MysteryBox, DozerDollarEarnType.MysteryBox);
		StartBuilder.set_fields(mystery_box, "m_reward_dialog", StartBuilder.resource_id(MYSTERY_BOX_DIALOG),
			"m_video_succeeded_dialog", StartBuilder.resource_id(MYSTERY_BOX_VIDEO_DIALOG),
			"m_video_failed_dialog", StartBuilder.resource_id(MYSTERY_BOX_VIDEO_FAILED_DIALOG), "m_mystery_box_prefab", mystery_box_item());
	}

	// the HUD's daily gift button opens the dialog while a gift is available (one per period)
	public static void build_hud(GameObject layout)
	{
		Transform button = layout.transform.Find(DAILY_GIFT_BUTTON);
		if (button == null)
		{
			return;
		}
		ValueEnableBinding available = button.gameObject.AddComponent<ValueEnableBinding>();
		StartBuilder.set_fields(available, "m_named_value", "DailyGiftSystem::IsGiftAvailable",
			"m_behaviors_to_enable", new Behaviour[] { button.GetComponent<OnClickUseCallbackRegistry>() },
			"m_game_objects_to_show", new GameObject[0], "m_game_objects_to_activate", new GameObject[0], "m_game_objects_to_deactivate", new GameObject[0]);
	}

	// a reward per row, each on its own child, its coins and dozer dollars earned from that source
	private static void rewards(GameObject parent, PlayerResourceChangeSource source, DozerDollarEarnType earn_type)
	{
		foreach (object[] row in GIFT_REWARDS)
		{
			RewardBase reward = StartBuilder.child(parent, (string)row[0], (System.Type)row[1]).GetComponent<RewardBase>();
			StartBuilder.set_field(reward, "m_identifier", row[0]);
			if (reward is RewardCoin)
			{
				StartBuilder.set_field(reward, "m_change_source", source);
			}
			if (reward is RewardDozerDollar)
			{
				StartBuilder.set_field(reward, "m_dozer_dollar_earn_type", earn_type);
			}
		}
	}

	// the mystery box on the board: an item of the MysteryBox system
	private static ItemCollectable mystery_box_item()
	{
		GameObject go = StartBuilder.template("MysteryBox");
		go.tag = "Trinket";
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = MYSTERY_BOX_SIZE;
		ItemCollectable item = go.AddComponent<ItemCollectable>();
		StartBuilder.set_fields(item, "m_system_id", MysteryBoxManager.ITEM_SYSTEM_IDENTIFIER, "m_group_id", "MysteryBox", "m_item_id", "Box",
			"m_metrics_id", "MysteryBox", "m_display_name", "Mystery Box");
		return item;
	}

	// a dialog showing the won reward: a part per reward that the reward's enabler shows only for the current reward
	private static GameObject reward_dialog(string name, string text, System.Type enabler)
	{
		GameObject dialog = Dialogs.dialog(name);
		Dialogs.text(dialog, "Text", text, 250f);
		foreach (object[] row in GIFT_REWARDS)
		{
			UILabel part = Dialogs.text(dialog, "Reward" + row[0], (string)row[2], 100f);
			StartBuilder.set_field(part.gameObject.AddComponent(enabler), "m_reward_id", row[0]);
		}
		return dialog;
	}

	private static GameObject failed_dialog(string name)
	{
		GameObject dialog = Dialogs.dialog(name);
		Dialogs.text(dialog, "Text", "The video could not be shown.", 250f);
		Dialogs.button(dialog, "CloseButton", "CloseDialog", -300f, false);
		return dialog;
	}

	// the button closes its dialog too
	private static void close_after(GameObject button)
	{
		StartBuilder.set_fields(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", "CloseDialog", "m_use_default_registry", false);
	}
}
