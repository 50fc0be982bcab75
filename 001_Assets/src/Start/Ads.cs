// The ads, the offer wall and the treasures: the "AdSystem" object under the managers (AdSystem, whose name the ad
// SDKs' answers are sent to, and AdSystemCoinDozer) with the game's interstitial placements (Interstitial,
// IdleInterstitial, BackOutInterstitial: name, ad profile alias, A/B variable id); the ad profiles, TextAssets under
// Resources "AdProfiles/<name>" (one per store, with .NoAds and .ReducedAds: which networks serve the banner, the
// interstitials, the more games pages, the rewarded videos and the offer wall, with their limiters) and the remove-ads
// banner asset under "AdSDKs"; IncentiveManager's rewards (children it finds); the dialogs that the ads open (the
// remove-ads offer, video not ready); the treasure box screen (KompuGacha) and the treasures screen (TreasureManagerDialog,
// opened by its ScreenResourceLoader row in Dialogs.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Ads
{
	public const string AD_SYSTEM = "AdSystem";
	private const string TREASURE_BOX = "Dialogs/TreasureBoxScreen";
	private const string TREASURES = "Screens/TreasureScreen";

	// the game's interstitial placements: type, placement name, ad profile alias, A/B variable id
	private static readonly object[][] INTERSTITIALS =
	{
		new object[] { typeof(Interstitial), AdSystemCoinDozer.PLACEMENT_GAME_LAUNCH, "game_launch", "Launch" },
		new object[] { typeof(Interstitial), AdSystemCoinDozer.PLACEMENT_GAME_EXIT, "game_quit", "Exit" },
		new object[] { typeof(IdleInterstitial), AdSystemCoinDozer.PLACEMENT_IDLE, "idle", "Idle" },
		new object[] { typeof(Interstitial), AdSystemCoinDozer.PLACEMENT_OUT_OF_COINS, "out_of_coins", "OutOfCoins" },
		new object[] { typeof(BackOutInterstitial), AdSystemCoinDozer.PLACEMENT_PRIZE_TIER, "prize_tier", "PrizeTier" },
		new object[] { typeof(BackOutInterstitial), AdSystemCoinDozer.PLACEMENT_PUZZLE_PIECE, "puzzle_piece", "PuzzlePiece" },
	};

	// the more games pages (AdSystemCoinDozer's placements, shown even when ads are removed)
	private static readonly string[] MORE_GAMES = { "mg_on_screen_small_wtih_tj", "mg_on_screen_small_wtih_tj_cp", "more_games", "more_games_exit", "moregames_rightside", "jackpot_mg", "haunted_mg" };

	// the rewarded video placements (IncentiveManager's, the daily gift's and the mystery box's)
	private static readonly string[] VIDEOS = { "FreeCoins", "FreeDozerDollars", "ImpulseSave", "ImpulseSpawn", "DailyGift", "MysteryBox", "SpinWheel", "AnyPuzzlePrize", "SeasonalPrize" };

	// IncentiveManager's rewards
	private static readonly Type[] REWARDS =
	{
		typeof(IncentiveRewardCoins), typeof(IncentiveRewardDozerDollars), typeof(IncentiveRewardDailyGift), typeof(IncentiveRewardMysteryBox),
		typeof(IncentiveRewardSpinWheel), typeof(IncentiveRewardAnyPuzzlePrize), typeof(IncentiveRewardSeasonalPrize),
	};

	public static void register()
	{
		foreach (string store in new string[] { "GooglePlay", "Amazon", "AmazonUnlocked" })
		{
			profile("CoinDozer." + store, true, 6);
			profile("CoinDozer." + store + ".ReducedAds", true, 2);
			profile("CoinDozer." + store + ".NoAds", false, 0);
		}

		RemoveAdsBanner remove_ads_banner = ScriptableObject.CreateInstance<RemoveAdsBanner>();
		remove_ads_banner.name = "RemoveAdsBanner";
		StartBuilder.set_fields(remove_ads_banner, "m_banner", new RemoveAdsBanner.Banner("RemoveAds", "offer.remove.ads.one", true),
			"m_banner_atlas", new Texture2D(4, 4));
		Resources.register("AdSDKs/RemoveAdsBanner", remove_ads_banner);

		// the remove-ads offer (its button buys through ShopUI's callback; the back button closes it) and video not ready
		GameObject remove_ads = Dialogs.dialog("RemoveAdsInterstitial");
		remove_ads.AddComponent<ShopUI>();
		Dialogs.text(remove_ads, "Text", "Remove all ads!", 150f);
		Dialogs.button(remove_ads, "RemoveAds", "Shop.RemoveAds.Clicked", -150f, false);
		StartBuilder.register(Legacy.ResourceManager.resource_id_to_path(Legacy.ResourceManager.ResourceId.RemoveAdsInterstitial), remove_ads);
		GameObject video_not_ready = Dialogs.dialog("VideoNotReadyDialog");
		Dialogs.text(video_not_ready, "Text", "No video is ready. Please try again later.", 100f);
		Dialogs.button(video_not_ready, "OK", "CloseDialog", -250f, false);
		StartBuilder.register(Legacy.ResourceManager.resource_id_to_path(Legacy.ResourceManager.ResourceId.VideoNotReady), video_not_ready);

		// the treasure box screen (a treasure is waiting: open it) and the treasures screen (the collection, trade in)
		GameObject treasure_box = Dialogs.dialog("TreasureBoxScreen");
		Dialogs.text(treasure_box, "Text", "You found a treasure!", 150f);
		Dialogs.button(treasure_box, "OpenBox", "GachaTreasureBoxUI.open_box_button_pressed_receiver", -150f, true);
		StartBuilder.register(TREASURE_BOX, treasure_box);
		GameObject treasures = Dialogs.dialog("TreasureScreen");
		treasures.AddComponent<TreasureManagerDialog>();
		string[][] counts = { new[] { "Common", "CommonCount" }, new[] { "Uncommon", "UncommonCount" }, new[] { "Rare", "RareCount" }, new[] { "TradeInReward", "DozerDollarReward" } };
		for (int i = 0; i < counts.Length; i++)
		{
			UILabel label = Dialogs.text(treasures, counts[i][0], "", 300f - 100f * i);
			StartBuilder.set_fields(label.gameObject.AddComponent<CDValueTextFieldBinding>(), "m_named_value", counts[i][1], "m_prefix", counts[i][0] + ": ");
		}
		Dialogs.button(treasures, "TradeIn", "trade_in", -150f, false);
		Dialogs.button(treasures, "Back", "Menus.puzzle_and_prizes_back_button", -300f, true);
		StartBuilder.register(TREASURES, treasures);
	}

	// the Main scene's parts under the managers: the AdSystem object with its placements, IncentiveManager's rewards,
	// KompuGacha's treasure box screen
	public static void build(GameObject managers)
	{
		GameObject ad_system = StartBuilder.child(managers, AD_SYSTEM, typeof(AdSystem), typeof(AdSystemCoinDozer));
		foreach (object[] row in INTERSTITIALS)
		{
			Component placement = StartBuilder.child(ad_system, (string)row[1], (Type)row[0]).GetComponent((Type)row[0]);
			StartBuilder.set_fields(placement, "m_placement_name", row[1], "m_placement_alias", row[2], "m_ab_variable_name", row[3]);
		}

		GameObject incentives = managers.transform.Find("IncentiveManager").gameObject;
		foreach (Type reward in REWARDS)
		{
			StartBuilder.child(incentives, reward.Name, reward);
		}

		StartBuilder.set_field(managers.transform.Find("KompuGacha").GetComponent<KompuGacha>(), "m_screen_treasure_collection_resource_id", StartBuilder.resource_id(TREASURE_BOX));
	}

	// the treasures screen's loader, under the screens' parent (for ScreenResourceLoader's Treasure row)
	public static ResourceLoader treasure_screen_loader(GameObject screens)
	{
		ResourceLoader loader = StartBuilder.child<ResourceLoader>(screens, "TreasureScreenLoader");
		StartBuilder.set_field(loader, "m_or_resource_path", TREASURES);
		return loader;
	}

	// an ad profile: with ads, the banner (the remove-ads banner first when it is due, else AdMob) and the interstitials
	// (at most max_per_hour, online only; the quit ad free of that limit), and for paying players the cross promotion
	// ("_cp") ones; always the more games pages, the rewarded videos and the Tapjoy offer wall
	private static void profile(string name, bool with_ads, int max_per_hour)
	{
		List<string> entries = new List<string>();
		if (with_ads)
		{
			entries.Add(string.Format("{{\"GlobalLimiter.Interstitial\": [{{\"HasInternet\": {{}}}}, {{\"MaxPerPeriod\": {{\"Max\": {0}, \"Seconds\": 3600}}}}]}}", max_per_hour));
			entries.Add(mediation("Banner", AdSystemCoinDozer.DEFAULT_BANNER, "", "RemoveAdsBanner", "AdMob"));
			foreach (object[] row in INTERSTITIALS)
			{
				bool quit = (string)row[1] == AdSystemCoinDozer.PLACEMENT_GAME_EXIT;
				entries.Add(mediation("Interstitial", (string)row[2], quit ? "{\"IgnoreGlobal\": {}}" : "", "Chartboost", "AdMob"));
				entries.Add(mediation("Interstitial", row[2] + "_cp", quit ? "{\"IgnoreGlobal\": {}}" : "", "Chartboost"));
			}
		}
		foreach (string alias in MORE_GAMES)
		{
			entries.Add(mediation("Interstitial", alias, "{\"IgnoreGlobal\": {}}", "Chartboost"));
		}
		foreach (string alias in VIDEOS)
		{
			entries.Add(mediation("Incentivized", alias, "{\"HasInternet\": {}}", "AdColony", "Vungle"));
		}
		entries.Add(mediation("Incentivized", "OfferWall", "{\"HasInternet\": {}}", "Tapjoy"));

		TextAsset asset = new TextAsset(string.Format("{{\"{0}\": [{1}]}}", name, string.Join(", ", entries.ToArray())));
		asset.name = name;
		Resources.register("AdProfiles/" + name, asset);
	}

	// a mediation entry: its providers in priority order (the first highest; a number with a fraction, which the
	// profile parser reads as a double), their placement id the alias
	private static string mediation(string service, string alias, string limiter, params string[] providers)
	{
		List<string> provider_entries = new List<string>();
		for (int i = 0; i < providers.Length; i++)
		{
			provider_entries.Add(string.Format("\"{0}\": {{\"Priority\": {1}.0, \"PlacementID\": \"{2}\"}}", providers[i], providers.Length - i, alias));
		}
		return string.Format("{{\"Mediation\": {{\"ServiceType\": \"{0}\", \"PlacementAlias\": \"{1}\", \"Limiter\": [{2}], \"Providers\": {{{3}}}}}}}",
			service, alias, limiter, string.Join(", ", provider_entries.ToArray()));
	}
}
