using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The gifts through the host: the daily gift (its dialog, the video, the reward claimed, one a period), the mystery box
// (coins spent fill its cooldown, the box spawns, collected it opens its dialog: the base reward or double after a
// video), the spin wheel (spins from a video, a spin turns the wheel to a reward, the spins' purchase answered unpaid)
// and the seasonal prize of the daily gift (on during a season the A/B override file sets) with its reward hunt. The
// player has played past the tutorial; a longer play's state (level, coins spent) is written to the saved values before
// the run, the A/B values of the player's bucket to ABVariableOverrides.json.
public class GiftsTests
{
	private static readonly string[] LEVEL_5 = { "i:Player.Level:5", "i:current_xp:300", "i:Player.PrevLevelXp:250", "i:Player.NextLevelXp:400" };
	// the mystery box gives dozer dollars, 3 (6 doubled)
	private const string MYSTERY_BOX_DOZER_DOLLARS = "\"MysteryBox.Weights.Coins\": 0, \"MysteryBox.Weights.SilverBurst\": 0, \"MysteryBox.Weights.GiftCoins\": 0, " +
		"\"MysteryBox.Amounts.DozerDollars\": 3";

	[Fact]
	public void the_daily_gift_is_a_video_then_the_reward_claimed_once_a_period()
	{
		// the layout without the HUD menu, where the daily gift's tutorial points the player at the gift
		string data = Saves.player_with_a_prize_on_the_board(LEVEL_5);
		Saves.set_ab_overrides(data, "\"HUD_MENU_ENABLED\": false, \"DailyGift.Weights.DozerDollars\": 0, \"DailyGift.Weights.SilverBurst\": 0, " +
			"\"DailyGift.Weights.GiftCoins\": 0, \"DailyGift.Amounts.Coins\": 25");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "wait 1\nshow\ntap DailyGiftButton\nwait 1\nshow\ntap WatchVideo\nwait 3\nshow\n" +
			"tap ClaimButton\nwait 1\nshow\ntap DailyGiftButton\nwait 1\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");
		Assert.Contains("label Text: A free daily gift! Tap the gift to open it.\n", shows[1]);
		Assert.DoesNotContain("A free daily gift!", shows[2]);
		Assert.Contains("dialogs: DailyGiftDialog\n", shows[2]);
		Assert.Contains("label Text: Watch a video to get your daily gift!\n", shows[2]);
		// the video was watched: the reward dialog shows the gift won
		Assert.Contains("[AdColony] showing incentivized AdColony_DailyGift", shows[2]);
		Assert.Contains("dialogs: DailyGiftRewardDialog\n", shows[3]);
		Assert.Contains("label RewardCoins: Coins!\n", shows[3]);
		Assert.DoesNotContain("label RewardDozerDollars", shows[3]);
		// claimed; the button gives no second gift in the period, in this session or the next
		Assert.Equal(HostRun.number_after(shows[3], "\ncoins: ") + 25, HostRun.number_after(shows[4], "\ncoins: "));
		Assert.Contains("dialogs: \n", shows[5]);
		Assert.Contains("i\tDailyGiftSystem::RewardsCollectedCount\t1", Saves.saved_text(data));
		// the tutorial was shown once, and saved
		string next = HostRun.run(data, Steps.TO_THE_BOARD + "wait 1\nshow\ntap DailyGiftButton\nwait 1\nshow\nquit\n");
		Assert.DoesNotContain("A free daily gift!", next);
		Assert.Contains("dialogs: \n", Regex.Split(next, "> show\n")[2]);
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Directory.Delete(data, true);
	}

	[Fact]
	public void coins_spent_spawn_the_mystery_box_whose_reward_is_doubled_after_a_video()
	{
		string data = Saves.player_with_a_prize_on_the_board(Saves.with(LEVEL_5, "i:MysteryBoxManager::CoinCounter:99"));
		Saves.set_ab_overrides(data, MYSTERY_BOX_DOZER_DOLLARS);
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "wait 1\ntouch CoinDropButton\nwait 1\nshow\nenter Collector MysteryBox(Clone)\nwait 1\nshow\n" +
			"tap DoubleButton\nwait 3\nshow\ntap CollectDoubleButton\nwait 1\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");
		// the hundredth coin spent spawns the box
		Assert.Matches(new Regex(@"board: .*MysteryBox x1"), shows[1]);
		Assert.Contains("dialogs: MysteryBoxDialog\n", shows[2]);
		Assert.Contains("label RewardDozerDollars: Dozer Dollars!\n", shows[2]);
		Assert.DoesNotContain("MysteryBox x1", shows[2]);
		Assert.Contains("dialogs: MysteryBoxVideoDialog\n", shows[3]);
		Assert.Equal(HostRun.number_after(shows[3], "\ndozer dollars: ") + 6, HostRun.number_after(shows[4], "\ndozer dollars: "));
		Assert.Contains("i\tMysteryBoxManager::RewardsCollectedCount\t1", Saves.saved_text(data));
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Directory.Delete(data, true);
	}

	[Fact]
	public void the_mystery_box_waits_for_its_level_and_its_daily_cap_and_without_the_video_gives_the_base_reward()
	{
		string drop = Steps.TO_THE_BOARD + "wait 1\ntouch CoinDropButton\nwait 1\nshow\nquit\n";
		// below the unlock level (4) no box spawns, the coins spent are not counted
		string locked = Saves.player_with_a_prize_on_the_board("i:Player.Level:3", "i:current_xp:100", "i:Player.PrevLevelXp:90", "i:Player.NextLevelXp:200",
			"i:MysteryBoxManager::CoinCounter:99");
		Assert.DoesNotContain("MysteryBox x1", HostRun.run(locked, drop));
		Assert.Contains("i\tMysteryBoxManager::CoinCounter\t99", Saves.saved_text(locked));
		// five boxes already collected today: the cap
		string capped = Saves.player_with_a_prize_on_the_board(Saves.with(LEVEL_5, "i:MysteryBoxManager::CoinCounter:99",
			"i:MysteryBoxManager::RewardsCollectedCount:5", "s:MysteryBoxManager::LastResetDate:" + DateTime.UtcNow.ToBinary()));
		Assert.DoesNotContain("MysteryBox x1", HostRun.run(capped, drop));
		// collected, the base reward
		string data = Saves.player_with_a_prize_on_the_board(Saves.with(LEVEL_5, "i:MysteryBoxManager::CoinCounter:99"));
		Saves.set_ab_overrides(data, MYSTERY_BOX_DOZER_DOLLARS);
		string[] shows = Regex.Split(HostRun.run(data, Steps.TO_THE_BOARD + "wait 1\ntouch CoinDropButton\nwait 1\nenter Collector MysteryBox(Clone)\nwait 1\n" +
			"show\ntap CollectButton\nwait 1\nshow\nquit\n"), "> show\n");
		Assert.Contains("dialogs: MysteryBoxDialog\n", shows[1]);
		Assert.Equal(HostRun.number_after(shows[1], "\ndozer dollars: ") + 3, HostRun.number_after(shows[2], "\ndozer dollars: "));
		Directory.Delete(locked, true);
		Directory.Delete(capped, true);
		Directory.Delete(data, true);
	}

	[Fact]
	public void a_spin_from_a_video_turns_the_wheel_to_a_reward_and_bought_spins_answered_unpaid_give_none()
	{
		string data = Saves.player_with_a_prize_on_the_board(LEVEL_5);
		string rewards = "";
		for (int i = 1; i <= 8; i++)
		{
			rewards += (i > 1 ? ", " : "") + "\"FortuneWheel.Rewards.Reward" + i + ".Type\": \"PremiumCurrency\", \"FortuneWheel.Rewards.Reward" + i + ".Value\": 4";
		}
		Saves.set_ab_overrides(data, rewards);
		// the HUD's wheel button shows with the wheel's offer and its tutorial (which pause the game until it is tapped)
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "tap SpinWheelButton\nwait 10\ntap SpinWheelButton\nwait 1\ntap WheelSpinButton\nwait 1\n" +
			"tap WheelBuyButton\nwait 2\nshow\ntap WheelVideoButton\nwait 2\nshow\ntap WheelSpinButton\nwait 4\nshow\ntap WheelCloseButton\nwait 1\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");
		Assert.Contains("> no active object to touch: SpinWheelButton\n", shows[0]);
		// no spins: a spin turns nothing, the purchase answered unpaid gives none
		Assert.Contains("dialogs: SpinWheelScreen\n", shows[1]);
		Assert.Contains("label SpinWheelSpinsAmount: 0\n", shows[1]);
		Assert.Contains("label OutOfSpins: Out of spins!\n", shows[1]);
		// a video gives a spin; the spin gives the reward it lands on
		Assert.Contains("[AdColony] showing incentivized AdColony_SpinWheel", shows[1]);
		Assert.Contains("label SpinWheelSpinsAmount: 1\n", shows[2]);
		Assert.Contains("label SpinWheelSpinsAmount: 0\n", shows[3]);
		Assert.Equal(HostRun.number_after(shows[2], "\ndozer dollars: ") + 4, HostRun.number_after(shows[3], "\ndozer dollars: "));
		Assert.Contains("dialogs: \n", shows[4]);
		string prefs = Saves.saved_text(data);
		Assert.Contains("i\tPlayerResource.WheelTokens.Amount\t0", prefs);
		Assert.Contains("i\tSpinWheelManager::VideosWatched\t1", prefs);
		// leaving, the free spin's return is notified
		Assert.Contains("[notifications] scheduled \"Spin Wheel\" at ", output);
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));

		// one video a day (past the wheel's video tutorial, which the spin showed): later that day the video button
		// gives none; the next day (the video's date a day back) one again
		string again = Steps.TO_THE_BOARD + "tap SpinWheelButton\nwait 1\ntap WheelVideoButton\nwait 2\nshow\nquit\n";
		output = HostRun.run(data, again, "--development");
		Assert.DoesNotContain("showing incentivized", output);
		Assert.Contains("label SpinWheelSpinsAmount: 0\n", output);
		Saves.set_saved_values(data, "s:SpinWheelManager::VideoWatchedDate:" + DateTime.Now.AddDays(-1).ToBinary());
		output = HostRun.run(data, again, "--development");
		Assert.Contains("[AdColony] showing incentivized AdColony_SpinWheel", output);
		Assert.Contains("label SpinWheelSpinsAmount: 1\n", output);
		Directory.Delete(data, true);
	}

	[Fact]
	public void during_a_season_the_daily_gift_gives_the_seasonal_prize_which_collected_opens_its_reward_hunt()
	{
		string data = Saves.player_with_a_prize_on_the_board(Saves.with(LEVEL_5, "i:total_dozer_dollars:5"));
		string gift = Steps.TO_THE_BOARD + "wait 1\ntap DailyGiftButton\nwait 1\ntap WatchVideo\nwait 3\ntap ClaimButton\nwait 1\nshow\n";
		string weights = "\"DailyGift.Weights.DozerDollars\": 0, \"DailyGift.Weights.SilverBurst\": 0, \"DailyGift.Weights.GiftCoins\": 0";
		// no season running: the daily gift gives no seasonal prize
		string out_of_season = Saves.player_with_a_prize_on_the_board(LEVEL_5);
		Saves.set_ab_overrides(out_of_season, weights);
		Assert.DoesNotContain("SeasonalPrizeTheme01", HostRun.run(out_of_season, gift + "quit\n"));
		string season = weights + ", \"DailyGift.Weights.Coins\": 0, \"DailyGift.Weights.SeasonalPrize\": 1, \"SEASONAL_CONTENT_DETAILS_THEME\": 1, " +
			"\"SEASONAL_CONTENT_DETAILS_START_DATE\": \"2020-01-01\", \"SEASONAL_CONTENT_DETAILS_END_DATE\": \"2099-12-31\"";
		Saves.set_ab_overrides(data, season);
		string output = HostRun.run(data, gift + "enter Collector SeasonalPrizeTheme01(Clone)\nwait 1\nshow\ntap HiddenItem0\nwait 1\ntap ReplayButton\nwait 1\n" +
			"tap HiddenItem1\nwait 1\nshow\ntap ReplayButton\nwait 1\nshow\ntap CloseButton\nwait 1\ntap ClaimButton\nwait 2\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");
		Assert.Matches(new Regex(@"board: .*SeasonalPrizeTheme01 x1"), shows[1]);
		Assert.Contains("dialogs: SeasonalRewardHuntDialog\n", shows[2]);
		Assert.Contains("label Title: Holiday Hunt\n", shows[2]);
		Assert.DoesNotContain("SeasonalPrizeTheme01 x1", shows[2]);
		// two items revealed, the second bought with the 5 dozer dollars: coins and dozer dollars given at once, gift
		// coins when the hunt is claimed
		Assert.Equal(2, Regex.Matches(shows[3], @"label Item\dReward: ").Count);
		Assert.DoesNotContain("GiftCoinCounter", shows[3]);
		int at_once = HostRun.number_after(shows[3], "\ncoins: ") - HostRun.number_after(shows[1], "\ncoins: ") + HostRun.number_after(shows[3], "\ndozer dollars: ");
		Assert.Equal(2, at_once + HostRun.number_after(shows[5], "label GiftCoinCounter: Gift Coins: "));
		// too few dozer dollars for another replay
		Assert.Contains("dialogs: SeasonalRewardHuntDialog, NotEnoughCurrencyDialog\n", shows[4]);
		Assert.Contains("dialogs: \n", shows[5]);
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Directory.Delete(out_of_season, true);
		Directory.Delete(data, true);

		// the hunt left open with an item revealed: a later session keeps its order and what was revealed
		data = Saves.player_with_a_prize_on_the_board(LEVEL_5);
		Saves.set_ab_overrides(data, season);
		HostRun.run(data, gift + "enter Collector SeasonalPrizeTheme01(Clone)\nwait 1\ntap HiddenItem0\nwait 1\nquit\n");
		Dictionary<string, string> left_open = Saves.saved_values(data);
		HostRun.run(data, Steps.TO_THE_BOARD + "quit\n");
		Assert.Contains("1", left_open["SeasonalContentRewardHunt.RewardsRevealedList"]);
		Assert.Equal(left_open["SeasonalContentRewardHunt.RewardsRevealedList"], Saves.saved_values(data)["SeasonalContentRewardHunt.RewardsRevealedList"]);
		Assert.Equal(left_open["SeasonalContentRewardHunt.IndexList"], Saves.saved_values(data)["SeasonalContentRewardHunt.IndexList"]);
		Directory.Delete(data, true);
	}
}
