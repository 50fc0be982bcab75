/*
 * Maps each Ids member to its save-key string. Callers pass an id to get_save_key and get back the
 * string, or null when the id has no usable key. Ids values sit in numbered blocks that start at
 * explicit values. A member with no explicit value takes the previous value plus one, and the
 * dictionary is keyed by those values.
 */
using System.Collections.Generic;
using Cakeslice;
using UnityEngine;

public static class GameSaveKeys
{
	/// <summary>
	/// Adding a member without "=" inside a run renumbers every implicit member after it, up to the
	/// next explicit value, so any stored or compared numeric id would change.
	/// </summary>
	public enum Ids
	{
		// Meaningless dummy id that could be given if no value is needed.
		Invalid,
		/// <summary>
		/// None and INVALID are aliases for 0, not separate members. They equal Invalid, so
		/// get_save_key returns null for them too, and they cannot have dictionary entries of their
		/// own.
		/// </summary>
		None = Invalid,
		INVALID = Invalid,
        // Generic game IDs
        PlayerCoins = 1,
        /// <summary>
        /// PlayerDozerDollars through PlayerNextLevelXp take 2 to 7. Because LeanplumConvert is
        /// pinned to 9, no member has the value 8.
        /// </summary>
        PlayerDozerDollars,
        DozerDollarsUnlocked,
        PlayerXp,
        PlayerLevel,
        PlayerPrevLevelXp,
        PlayerNextLevelXp,
        LeanplumConvert = 9,

        // Puzzle Board IDs (as 100s)
        CoinDozerPuzzleBoardFeatureLock = 100,
        /// <summary>
        /// The locks run from 100 (CoinDozer) to 115 (PrizeClawTwo) in this order, and the timers
        /// restart at 200 and run to 205.
        /// </summary>
        CarnivalAPuzzleBoardFeatureLock,
        CarnivalBPuzzleBoardFeatureLock,
        FrogTossPuzzleBoardFeatureLock,
        HorseFrenzyPuzzleBoardFeatureLock,
        PrizeClawPuzzleBoardFeatureLock,
        PaplinkoPuzzleBoardFeatureLock,
        CarnivalCPuzzleBoardFeatureLock,
        SongzPuzzleBoardFeatureLock,
        MoviezPuzzleBoardFeatureLock,
        BlackjackPuzzleBoardFeatureLock,
        SlotsPuzzleBoardFeatureLock,
        CrapsPuzzleBoardFeatureLock,
        RoulettePuzzleBoardFeatureLock,
        PokerPuzzleBoardFeatureLock,
        PrizeClawTwoPuzzleBoardFeatureLock,

        HorseFrenzyPuzzleBoardTimer = 200,
        PrizeClawPuzzleBoardTimer,
        PaplinkoPuzzleBoardTimer,
        SongzPuzzleBoardTimer,
        MoviezPuzzleBoardTimer,
        PrizeClawTwoPuzzleBoardTimer,

        // Special Item Instance Data (300)
        ItemBombInstanceData = 300,

        // IAP stuff (400)
        PrimaryCoinSale = 400,
        /// <summary>
        /// The explicit 401 is the same value implicit numbering would give.
        /// </summary>
        SecondaryCoinSale = 401,

		// Mini Game Save Keys (500)
		MiniGameSlotsConsumable = 500,
		/// <summary>
		/// These take 501 to 506. CoinWallState is pinned to 510, so 507 to 509 are unassigned, and
		/// the CoinWall members take 510 to 513.
		/// </summary>
		MiniGameSlotsRewardQueueItem,
		MiniGameSlotsRewardQueueCount,
		MiniGameSlotsForcedRewardQueueItem,
		MiniGameSlotsForcedRewardQueueCount,
		MiniGameChanceChipForcedRewardQueueItem,
		MiniGameChanceChipForcedRewardQueueCount,
		CoinWallState = 510,
		CoinWallRemainingTime,
		CoinWallNormalizedTime,
		CoinWallPrefix,
        
        // Kampu Gacha Key (600)
        KampuGachaPoints = 600,
        /// <summary>
        /// These take 601 to 607.
        /// </summary>
        KampuGachaCommonCount,
        KampuGachaUncommonCount,
        KampuGachaRareCount,
        KampuGachaCommonRewardCount,
        KampuGachaUncommonRewardCount,
        KampuGachaRareRewardCount,
        KampuGachaHasGivenFirstReward,
        
        // Legacy Puzzle Board IDs - Puzzle board lock state, puzzle board timer state
		LegacyHorseFrenzyPuzzleBoardFeatureLock = 1000,
		/// <summary>
		/// These take 1001 to 1005.
		/// </summary>
		LegacyPrizeClawPuzzleBoardFeatureLock,
		LegacyPaplinkoPuzzleBoardFeatureLock,
		LegacyHorseFrenzyPuzzleBoardTimer,
		LegacyPrizeClawPuzzleBoardTimer,
		LegacyPaplinkoPuzzleBoardTimer,

		//Legacy notifications key
		LegacyNotificationsEnabled = 1100,
		
		// AB TestIDs
		CloserSpawnPointEnabled = 2000,
		/// <summary>
		/// HUDButtonPlacement is 2001 and FTUETutorial is 2002. The pinned values 2004, 2006, 2008
		/// and 2011 leave gaps, and FTUETutorialSection02 to 04 become 2012 to 2014.
		/// </summary>
		HUDButtonPlacement,
        FTUETutorial,
        CasinoEnabled = 2004,
        VideoAdsEnabled = 2006,
        RemoveAdsPromo = 2008,
        SpeedCoinEnabled = 2011,
        FTUETutorialSection02,
        FTUETutorialSection03,
        FTUETutorialSection04,
		
        // Ads
        QuitInterstitialDisplayed = 3001,
        /// <summary>
        /// The run continues from 3001: this member is 3002, PC2Installed is 3009 and
        /// FrequencyCapTimesShown is 3014. The PC2 members are numbered here even though their
        /// dictionary entries sit under a separate heading.
        /// </summary>
        TutorialCurrentSectionActivated,
        OptionalInterstitialDisplayedTime,
        DozerDollarCoinCooldown,
        VideoAdLastDisplayTime,
        VideoAdsWatchedToday,
        VibrationEnabled,
		RemoveAdsInterstitialCount,
		PC2Installed,
        PC2ToasterEndDate,
        PC2ToasterLastShownDate,

		GlobalLastDisplayTime,
		FrequencyCapDisplayTime,
		FrequencyCapTimesShown
	};


	/// <summary>
	/// Every Ids member except the aliases has exactly one entry, and Invalid maps to the empty
	/// string. Entry order does not affect lookup. A duplicate key in this initializer makes the
	/// Dictionary Add throw when the class is first initialised, so every later use of GameSaveKeys
	/// fails.
	/// </summary>
	private static readonly Dictionary<Ids, string> SAVE_KEYS_DICTIONARY = new Dictionary<Ids, string>()
	{
		{Ids.Invalid, string.Empty},
        {Ids.PlayerCoins, "total_coins"},
        {Ids.PlayerDozerDollars, "total_dozer_dollars"}, // original name and value for backwards compatibility
        {Ids.DozerDollarsUnlocked, "dozer_dollars_unlocked"},
        {Ids.PlayerXp, "current_xp"},
        {Ids.PlayerLevel, "Player.Level"},
        {Ids.PlayerPrevLevelXp, "Player.PrevLevelXp"},
        {Ids.PlayerNextLevelXp, "Player.NextLevelXp"},
        {Ids.LeanplumConvert, "LeanplumConvert"},

        // Puzzle Board Locks and Timers
        {Ids.CoinDozerPuzzleBoardFeatureLock, "Puzzle.CD.Lock"},
        {Ids.CarnivalAPuzzleBoardFeatureLock, "Puzzle.CA.Lock"},
        {Ids.CarnivalBPuzzleBoardFeatureLock, "Puzzle.CB.Lock"},
        {Ids.FrogTossPuzzleBoardFeatureLock, "Puzzle.FT.Lock"},
        {Ids.HorseFrenzyPuzzleBoardFeatureLock, "Puzzle.HF.Lock"},
        {Ids.PrizeClawPuzzleBoardFeatureLock, "Puzzle.PC.Lock"},
        {Ids.PaplinkoPuzzleBoardFeatureLock, "Puzzle.PP.Lock"},
        {Ids.CarnivalCPuzzleBoardFeatureLock, "Puzzle.CC.Lock"},
        {Ids.SongzPuzzleBoardFeatureLock, "Puzzle.SZ.Lock"},
        {Ids.MoviezPuzzleBoardFeatureLock, "Puzzle.MZ.Lock"},
        {Ids.BlackjackPuzzleBoardFeatureLock, "Puzzle.CBJ.Lock"},
        {Ids.SlotsPuzzleBoardFeatureLock, "Puzzle.CSL.Lock"},
        {Ids.CrapsPuzzleBoardFeatureLock, "Puzzle.CCR.Lock"},
        {Ids.RoulettePuzzleBoardFeatureLock, "Puzzle.CRL.Lock"},
        {Ids.PokerPuzzleBoardFeatureLock, "Puzzle.CPK.Lock"},
        {Ids.PrizeClawTwoPuzzleBoardFeatureLock, "Puzzle.PC2.Lock"},
        {Ids.HorseFrenzyPuzzleBoardTimer, "Puzzle.HF.Timer"},
        {Ids.PrizeClawPuzzleBoardTimer, "Puzzle.PC.Timer"},
        {Ids.PaplinkoPuzzleBoardTimer, "Puzzle.PP.Timer"},
        {Ids.SongzPuzzleBoardTimer, "Puzzle.SZ.Timer"},
        {Ids.MoviezPuzzleBoardTimer, "Puzzle.MZ.Timer"},
        {Ids.PrizeClawTwoPuzzleBoardTimer, "Puzzle.PC2.Timer"},

        // Item Instance Data
        {Ids.ItemBombInstanceData, "Item.Bomb"},

        // IAP stuff
        {Ids.PrimaryCoinSale, "IAP::PrimaryCoinSale"},
        {Ids.SecondaryCoinSale, "IAP::SecondaryCoinSale"},

		// Hour-by-hour rewards game's save keys
		{Ids.MiniGameSlotsConsumable, "MiniGame.SlotMachine.Consumable"},
		{Ids.MiniGameSlotsRewardQueueItem, "MiniGame.SlotMachine.RewardQueueItem"},
		{Ids.MiniGameSlotsRewardQueueCount, "MiniGame.SlotMachine.RewardQueueCount"},
		{Ids.MiniGameSlotsForcedRewardQueueItem, "MiniGame.SlotMachine.ForcedRewardQueueItem"},
		{Ids.MiniGameSlotsForcedRewardQueueCount, "MiniGame.SlotMachine.ForcedRewardQueueCount"},
		{Ids.MiniGameChanceChipForcedRewardQueueItem, "MiniGame.ChanceChip.ForcedRewardQueueItem"},
		{Ids.MiniGameChanceChipForcedRewardQueueCount, "MiniGame.ChanceChip.ForcedRewardQueueCount"},
			// 15 mins coin wall
		{Ids.CoinWallState, "CoinWallState"},
		{Ids.CoinWallRemainingTime, "CoinWallRemainingTime"},
		{Ids.CoinWallNormalizedTime, "CoinWallNormalizedTime"},
		{Ids.CoinWallPrefix, "CoinWall"},

        // Kampu Gacha
        {Ids.KampuGachaPoints, "KampuGacha.Points"},
        {Ids.KampuGachaCommonCount, "KampuGacha.CommonCount"},
        {Ids.KampuGachaUncommonCount, "KampuGacha.UnCommonCount"},
        {Ids.KampuGachaRareCount, "KampuGacha.RareCount"},
        {Ids.KampuGachaCommonRewardCount, "KampuGachu.CommonRewardCount"},
        {Ids.KampuGachaUncommonRewardCount, "KampuGachu.UncommonRewardCount"},
        {Ids.KampuGachaRareRewardCount, "KampuGachu.RareRewardCount"},
        {Ids.KampuGachaHasGivenFirstReward, "KampuGachu.HasGivenFirstReward"},

        // Legacy Puzzle Board Locks and Timers
		{Ids.LegacyHorseFrenzyPuzzleBoardFeatureLock, "HF_Puzzle::DD_Prereq"},
		{Ids.LegacyPrizeClawPuzzleBoardFeatureLock, "PC_Puzzle::DD_Prereq"},
		{Ids.LegacyPaplinkoPuzzleBoardFeatureLock, "Paplinko_Puzzle::DD_Prereq"},
		{Ids.LegacyHorseFrenzyPuzzleBoardTimer, "PuzzleTimer[3]"},
		{Ids.LegacyPrizeClawPuzzleBoardTimer, "PuzzleTimer[4]"},
		{Ids.LegacyPaplinkoPuzzleBoardTimer, "PuzzleTimer[5]"},

		// Legacy Notification ID
		{Ids.LegacyNotificationsEnabled, "notifications_enabled"},
		
        // Cross promo save ids
        {Ids.PC2Installed, "Ads.PC2Installed"},
        {Ids.PC2ToasterEndDate, "Ads.PC2ToasterEndDate"},
        {Ids.PC2ToasterLastShownDate, "Ads.PC2ToasterLastShownDate"},

        // AB TestIDs
        {Ids.CloserSpawnPointEnabled, "AB::Puzzle::CloserSpawnPointEnabled"}, 
		{Ids.HUDButtonPlacement, "AB::UI::HUDButtonPlacement"}, // Original name and value for backwards compatibility.
        {Ids.FTUETutorial, "AB::FTUETutorial"},
        {Ids.CasinoEnabled, "AB.CasinoEnabled"},
        {Ids.VideoAdsEnabled, "AB::VideoAdsEnabled"},
        {Ids.RemoveAdsPromo, "AB::RemoveAdsPromo"},
        {Ids.SpeedCoinEnabled, "AB::SpeedCoinEnabled"},
        {Ids.FTUETutorialSection02, "AB::FTUETutorialSection02"},
        {Ids.FTUETutorialSection03, "AB::FTUETutorialSection03"},
        {Ids.FTUETutorialSection04, "AB::FTUETutorialSection04"},

        // Ads
		{Ids.QuitInterstitialDisplayed, "QuitInterstitialDisplayed"},
        {Ids.TutorialCurrentSectionActivated, "Tutorial.CurrentSectionActivated"},
        {Ids.OptionalInterstitialDisplayedTime, "OptionalInterstitialDisplayed"},
        {Ids.DozerDollarCoinCooldown, "DozerDollarCoinCooldown"},
        {Ids.VideoAdLastDisplayTime, "VideoAdLastDisplayTime"},
        {Ids.VideoAdsWatchedToday, "VideoAdsWatchedToday"},
        {Ids.VibrationEnabled, "VibrationEnabled"},
        {Ids.RemoveAdsInterstitialCount, "Ads.RemoveAdsInterstitialCount"},
        {Ids.GlobalLastDisplayTime, "Ads.GlobalLastDisplayTime"},
        {Ids.FrequencyCapDisplayTime, "Ads.FrequencyCapDisplayTime"},
        {Ids.FrequencyCapTimesShown, "Ads.FrequencyCapTimesShown"}
    };

	/// <summary>
	/// Returns null for Invalid or its aliases, for a value with no entry such as (Ids)8 cast from
	/// an integer, and for an entry that is null or empty. Callers must handle null. For example,
	/// get_save_key(Ids.PlayerLevel) returns "Player.Level".
	/// </summary>
	public static string get_save_key(Ids save_key_id)
	{
		// Sanity check - 
		if(save_key_id == Ids.Invalid)
		{
			// This check runs before the lookup, so Invalid's empty-string entry is never
			// returned.
			return null;
		}

		// See if we have a key for it
		string save_key_string = string.Empty;
		// On a miss TryGetValue sets the out value to null, replacing the string.Empty it started
		// with.
		if(!SAVE_KEYS_DICTIONARY.TryGetValue(save_key_id, out save_key_string))
		{
			// No key found for desired Id
			return null;
		}

		// Sanity check again, just to make sure we didn't hit an unfilled dict value
		if(string.IsNullOrEmpty(save_key_string))
		{
			// In the shown table only Invalid has an empty value, and it has already returned at
			// the first check. This guard therefore applies only to entries whose value is null or
			// empty.
			return null;
		}

		// If we're still here, we've got a non-empty string
		return save_key_string;
	}
}
