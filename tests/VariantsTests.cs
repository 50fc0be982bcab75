using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The app variants through the host (--app haunted|jackpot|pirates): Haunted's ghost hunt (ghost coins up to its cost
// start it, windows tapped score points, the chest opened shows what it holds and claimed drops its coins; replays and
// double points (from a level) cost dozer dollars, back from the chest below the top one) and full moon (a moon coin
// turns coins rare for a while, and the new coins and prizes as they appear, its time counting down on the HUD, more
// time costs dozer dollars, the coins turn back when it ends), with their tips; Jackpot's slot machine (spins bought or won open it; its payout table, back
// to the board and its tip; its lever pulled: a win, double or nothing, the payout dropped, the coin wall offer), the
// JACKPOT letters and the dice; Pirates' slot machine (its lever spends a spin on a reward). Each player is a returning player past the first-time tutorial
// whose saved board (PlayerPrefs.txt) holds the items the test needs.
public class VariantsTests
{
	private const string HUNT = "tap PlayButton\nwait 4\ntouch Window0\nwait 1\ntouch Window1\nwait 1\ntouch Window4\nwait 10\n";

	[Fact]
	public void ghost_coins_up_to_the_cost_start_the_ghost_hunt_whose_windows_score_points_and_whose_chest_drops_its_coins()
	{
		string data = Saves.returning_player_with_board("Haunted", new[] { "Ghost", "Basic", "Basic", "Basic" }, "i:GhostHunt::CurrentConsumables:49");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector CoinGhost(Clone)\nwait 3\nshow\n" + HUNT + "show\n"
			+ "tap OK\nwait 1\ntap ClaimButton\nwait 1\nshow\ntap OpenBoxButton\nwait 1\nshow\ntap ClaimRewardsButton\nwait 5\nshow\ntap SettingsButton\nwait 1\nshow\nquit\n",
			"--app haunted");
		List<string> shows = HostRun.show_blocks(output);

		// the fiftieth ghost coin: the hunt's start dialog
		Assert.Contains("dialogs: GhostHuntStartDialog\n", shows[0]);
		Assert.Contains("label GhostCoinCounter: Ghost coins: 50\n", shows[0]);
		Assert.Contains("board: CoinGold x3\n", shows[0]);
		// below GHOST_HUNT_DOUBLE_POINTS_MIN_LEVEL: no double points
		Assert.DoesNotContain("DoublePointsButton", shows[0]);
		// three windows opened: their points, the replay options and the keep-playing tip of the first hunt
		Assert.True(HostRun.number_after(shows[1], "label Points: Points: ") > 0, shows[1]);
		Assert.Contains("label Label: ReplayButton\n", shows[1]);
		Assert.Contains("label Text: Keep playing to open the next chest!\n", shows[1]);
		Assert.Contains("label GhostCoinCounter: Ghost coins: 0\n", shows[1]);
		// every window shows its ghost's points
		Assert.Equal(6, shows[1].Split("label GhostValue: ").Length - 1);
		// claimed: the chest's dialog with its coins, which fall onto the board; what else it holds and the claim
		// button show once it is opened
		Assert.Contains("dialogs: GhostHuntRewardDialog\n", shows[2]);
		int coins = HostRun.number_after(shows[2], "label Coins: Coins: ");
		Assert.True(coins > 0, shows[2]);
		Assert.DoesNotContain("ClaimRewardsButton", shows[2]);
		Assert.DoesNotContain("RewardText_", shows[2]);
		Assert.Contains("label Label: ClaimRewardsButton\n", shows[3]);
		Assert.Contains("label RewardText_1: ", shows[3]);
		Assert.Contains("dialogs: \n", shows[4]);
		Assert.Equal(3 + coins, HostRun.number_after(shows[4], "CoinGold x"));
		string prefs = Saves.saved_text(data);
		Assert.Contains("i\tGhostHunt::TotalTimesCompleted\t1\n", prefs);
		Assert.Contains("i\tTutorial::GhostHuntKeepPlaying\t1\n", prefs);
		// the Haunted HUD, loaded through its own loader: its settings button opens the settings screen
		Assert.Contains("screen: Settings\n", shows[5]);
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Directory.Delete(data, true);
	}

	[Fact]
	public void double_points_replays_and_full_moon_time_cost_dozer_dollars_and_without_them_the_cant_afford_dialogs_open()
	{
		// a player at GHOST_HUNT_DOUBLE_POINTS_MIN_LEVEL
		string data = Saves.returning_player_with_board("Haunted", new[] { "Ghost", "Basic" }, "i:GhostHunt::CurrentConsumables:49", "i:total_dozer_dollars:5",
			"i:Player.Level:5", "i:current_xp:400", "i:Player.PrevLevelXp:380", "i:Player.NextLevelXp:500");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector CoinGhost(Clone)\nwait 3\n" + HUNT.Replace("PlayButton", "DoublePointsButton")
			+ "show\ntap OK\nwait 1\ntap ReplayButton\nwait 1\nshow\ntap CloseButton\nwait 1\ntap ClaimButton\nwait 1\ntap BackButton\nwait 1\nshow\n"
			+ "tap ClaimButton\nwait 1\ntap OpenBoxButton\nwait 1\ntap ClaimRewardsButton\nwait 5\ntap FullMoonButton\nwait 1\ntap MoreTimeButton\nwait 1\nshow\nquit\n",
			"--app haunted");
		List<string> shows = HostRun.show_blocks(output);

		// double points bought: every ghost's points doubled
		Assert.Contains("dozer dollars: 0\n", shows[0]);
		Assert.Equal(0, HostRun.number_after(shows[0], "label Points: Points: ") % 10);
		// playing on costs dozer dollars too: none left, the can't-afford dialog and no new hunt
		Assert.Contains("dialogs: GhostHuntCantAffordDialog\n", shows[1]);
		Assert.Contains("label GhostCoinCounter: Ghost coins: 0\n", shows[1]);
		// below the top chest the reward dialog's back button goes back to the replay options
		Assert.Contains("dialogs: \n", shows[2]);
		Assert.Contains("label Label: ReplayButton\n", shows[2]);
		// the full moon's more time: not enough dozer dollars
		Assert.Contains("dialogs: FullMoonDialog, FullMoonCantAffordDialog\n", shows[3]);
		Assert.Contains("i\tStatistics::FullMoonTimesBought\t0\n", Saves.saved_text(data));

		// the same player come back to a hunt of the top chest's points: its reward dialog has no back button
		Saves.set_saved_values(data, "i:GhostHunt::CurrentPointsEarned:260");
		string top = HostRun.show_blocks(HostRun.run(data, Steps.TO_THE_BOARD + "show\nquit\n", "--app haunted"))[0];
		Assert.Contains("dialogs: GhostHuntRewardDialog\n", top);
		Assert.Contains("label Label: OpenBoxButton\n", top);
		Assert.DoesNotContain("BackButton", top);
		Directory.Delete(data, true);
	}

	[Fact]
	public void a_moon_coin_starts_the_full_moon_that_turns_coins_rare_with_its_tip_more_time_for_dozer_dollars_and_its_end_turns_them_back()
	{
		string data = Saves.returning_player_with_board("Haunted", Saves.with(new[] { "Moon", "Prize:Pumpkin:Orange" }, Saves.coins(30)));
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector CoinMoon(Clone)\nwait 3\nshow\ntap OK\nwait 1\nshow\n"
			+ "tap FullMoonButton\nwait 1\ntap MoreTimeButton\nwait 1\nshow\nquit\n", "--app haunted");
		List<string> shows = HostRun.show_blocks(output);

		// the first moon coin: its tip, the game paused until it is tapped; some coins of the board turned full moon silver
		Assert.Contains("label Text: A moon coin! The full moon turns coins and prizes rare.\n", shows[0]);
		Assert.Contains("label FullMoonTime: Full moon: 0:2", shows[0]);
		int rare = HostRun.number_after(shows[1], "CoinFullMoonSilver x");
		Assert.True(rare > 0, shows[1]);
		Assert.Equal(30, rare + HostRun.number_after(shows[1], "CoinGold x"));
		// more time bought from the full moon's dialog
		Assert.Contains("dialogs: FullMoonDialog\n", shows[2]);
		Assert.Contains("label PurchasedTime: More time: 2 Minutes\n", shows[2]);
		Assert.Contains("label Price: Price: 5 Dozer Dollars\n", shows[2]);
		Assert.Contains("dozer dollars: 5\n", shows[2]);
		Assert.Contains("label FullMoonTime: Full moon: 2:2", shows[2]);
		Dictionary<string, string> prefs = Saves.saved_values(data);
		Assert.InRange(float.Parse(prefs["FullMoonMode::FullMoonModeTimeRemaining"], System.Globalization.CultureInfo.InvariantCulture), 140f, 150f);
		Assert.Equal("1", prefs["Tutorial::MoonCoinCollectIndexKey"]);

		// the same player with the full moon's last seconds (its near miss past): it ends, the coins turn back, no tip again
		Saves.set_saved_values(data, "f:FullMoonMode::FullMoonModeTimeRemaining:2", "i:FullMoonMode::NearMissTriggeredThisSession:1");
		string second = HostRun.run(data, Steps.TO_THE_BOARD + "show\nwait 4\nshow\nquit\n", "--app haunted");
		List<string> second_shows = HostRun.show_blocks(second);
		// (the coins laid back on the board are checked as new coins are: some more may turn)
		Assert.True(HostRun.number_after(second_shows[0], "CoinFullMoonSilver x") >= rare, second_shows[0]);
		Assert.Contains("label FullMoonTimeLow: The full moon is ending!\n", second_shows[0]);
		Assert.DoesNotContain("CoinFullMoonSilver", second_shows[1]);
		Assert.DoesNotContain("FullMoonTime", second_shows[1]);
		Assert.Equal(30, HostRun.number_after(second_shows[1], "CoinGold x"));
		Assert.DoesNotContain("A moon coin!", second);
		Assert.Equal("0", Saves.saved_values(data)["FullMoonMode::FullMoonModeTimeRemaining"]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void during_a_full_moon_a_dropped_coin_and_the_prizes_of_a_prize_box_turn_as_it_decides_and_outside_it_they_stay()
	{
		// the full moon's chances: every new coin turns full moon silver, none on the field, every new prize rare
		string chances = "\"FULL_MOON_COIN_DROP_TRANSFORM_CHANCE\": 1.0, \"FULL_MOON_COIN_FIELD_TRANSFORM_CHANCE\": 0.0, "
			+ "\"FULL_MOON_COIN_TRANSFORM_TO_GHOST_CHANCE\": 0.0, \"FULL_MOON_PRIZE_TRANSFORM_CHANCE\": 1.0";
		string commands = Steps.TO_THE_BOARD + "show\ntouch CoinDropButton\nwait 1\nshow\ntap BonusItemsButton\nwait 0.5\ntap PrizeBoxButton\nwait 0.5\n"
			+ "tap PrizeBoxConfirmationButton\nwait 3\nshow\nquit\n";
		string data = Saves.returning_player_with_board("Haunted", Saves.coins(5), "f:FullMoonMode::FullMoonModeTimeRemaining:100", "i:FullMoonMode::NearMissTriggeredThisSession:1",
			"i:total_dozer_dollars:40");
		Saves.set_ab_overrides(data, chances);
		List<string> shows = HostRun.show_blocks(HostRun.run(data, commands, "--app haunted"));
		Assert.Equal(HostRun.number_after(shows[0], "CoinFullMoonSilver x") + 1, HostRun.number_after(shows[1], "CoinFullMoonSilver x"));
		Assert.Equal(HostRun.number_after(shows[0], "CoinGold x"), HostRun.number_after(shows[1], "CoinGold x"));
		// (the box's three prizes, of the Pumpkin and Bat lines, each turned into its line's rare Black)
		Assert.Equal(3, HostRun.number_after(shows[2], "PumpkinBlack x") + HostRun.number_after(shows[2], "BatBlack x"));
		Assert.DoesNotMatch(new Regex(@"(Pumpkin|Bat)(Orange|Purple|Green|White)"), shows[2]);
		Directory.Delete(data, true);

		// no full moon: the dropped coin stays gold
		data = Saves.returning_player_with_board("Haunted", Saves.coins(5), "i:total_dozer_dollars:40");
		Saves.set_ab_overrides(data, chances);
		shows = HostRun.show_blocks(HostRun.run(data, commands, "--app haunted"));
		Assert.Equal(HostRun.number_after(shows[0], "CoinGold x") + 1, HostRun.number_after(shows[1], "CoinGold x"));
		Assert.DoesNotContain("CoinFullMoonSilver", shows[1]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void a_spin_bought_and_the_lever_pulled_win_coins_doubled_or_nothing_that_drop_onto_the_board_then_the_coin_wall_offer()
	{
		// a full board; the slot machine's next spin is queued to land on three cherries
		string data = Saves.returning_player_with_board("Jackpot", Saves.coins(75), "i:SlotMachine::NumQueuedPayouts:1", "i:SlotMachine::PayoutQueue[0]::Type:1",
			"i:SlotMachine::PayoutQueue[0]::Icon0:5", "i:SlotMachine::PayoutQueue[0]::Icon1:5", "i:SlotMachine::PayoutQueue[0]::Icon2:5");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "tap SpinsButton\nwait 1\nshow\ntap BuySpinButton\nwait 2\nshow\ntouch LeverButton\nwait 6\nshow\n"
			+ "tap DoubleOrNothingButton\nwait 12\nshow\ntap PurchaseCoinWallButton\nwait 3\nshow\ntap OK\nwait 2\nquit\n", "--app jackpot");
		List<string> shows = HostRun.show_blocks(output);

		// no spins: the buy-spins dialog; a spin bought for a dozer dollar shows the slot machine with its lever
		Assert.Contains("dialogs: BuySpinsDialog\n", shows[0]);
		Assert.Contains("dozer dollars: 9\n", shows[1]);
		Assert.Contains("label Spins: Spins: 1\n", shows[1]);
		// the lever pulled: three cherries, 10 coins, double or nothing?
		Assert.Contains("dialogs: DoubleOrNothingDialog\n", shows[2]);
		Assert.Contains("label Coins: Coins: 10\n", shows[2]);
		Assert.Contains("label Spins: Spins: 0\n", shows[2]);
		// doubled: 20 coins' worth dropped onto the board, which is now full: the coin wall offer
		Assert.Contains("dialogs: CoinWallDialog\n", shows[3]);
		Assert.Equal(75 + 20, HostRun.number_after(shows[3], "CoinGold x") + 2 * HostRun.number_after(shows[3], "CoinChipStack2 x")
			+ 3 * HostRun.number_after(shows[3], "CoinChipStack3 x") + 4 * HostRun.number_after(shows[3], "CoinChipStack4 x"));
		// the walls bought for dozer dollars, back on the board
		Assert.Contains("dozer dollars: 4\n", shows[4]);
		Assert.DoesNotContain("PayoutButton", shows[4]);
		Dictionary<string, string> prefs = Saves.saved_values(data);
		Assert.Equal("2", prefs["Jackpot.CoinWall0.CoinWallState"]);
		Assert.Equal("1", prefs["SlotMachine::DoubleOrNothingSpinCount"]);
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Directory.Delete(data, true);
	}

	[Fact]
	public void a_spin_won_opens_the_jackpot_slot_machine_with_its_payout_table_its_way_back_shows_the_tip_and_spins_cost_dozer_dollars()
	{
		string data = Saves.returning_player_with_board("Jackpot", new[] { "Basic", "Basic", "Basic", "Slots" }, "i:total_dozer_dollars:0");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "tap SpinsButton\nwait 1\ntap BuySpinButton\nwait 1\nshow\ntap CloseButton\nwait 1\n"
			+ "enter Collector CoinJackpotSpin(Clone)\nwait 2\nshow\ntap PayoutButton\nwait 1\nshow\ntap CloseButton\nwait 1\ntap BackButton\nwait 2\nshow\n"
			+ "tap OK\nwait 1\nshow\nquit\n", "--app jackpot");
		List<string> shows = HostRun.show_blocks(output);

		// no dozer dollars: the spin can't be bought
		Assert.Contains("dialogs: CantAffordSpinsDialog\n", shows[0]);
		Assert.Contains("label SpinCounter: Spins: 0\n", shows[0]);
		// the slot chip of the board wins a spin: the slot machine shows
		Assert.Contains("label Spins: Spins: 1\n", shows[1]);
		Assert.Contains("label Label: PayoutButton\n", shows[1]);
		// the payout table: the coins of three cherries
		Assert.Contains("dialogs: PayoutTableDialog\n", shows[2]);
		Assert.Contains("label Cherries: 3 Cherries: 10\n", shows[2]);
		// back to the board: the slot machine put away, the spins button's tip the first time
		Assert.DoesNotContain("PayoutButton", shows[3]);
		Assert.Contains("label Text: Won spins? Tap the spins button to play the slot machine!\n", shows[3]);
		Assert.DoesNotContain("Won spins?", shows[4]);
		Assert.Contains("i\tTutorial::SlotMachineButton\t1\n", Saves.saved_text(data));
		Directory.Delete(data, true);
	}

	[Fact]
	public void a_jackpot_letter_and_a_die_collected_give_their_coins_and_a_shake_launches_the_dice()
	{
		string data = Saves.returning_player_with_board("Jackpot", new[] { "Basic", "Basic", "Basic", "JackpotLetters:Letter:J", "Die:Die:" }, "i:shake_points:400");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "show\nenter Collector LetterJ(Clone)\nenter Collector Die(Clone)\nwait 1\nshow\n"
			+ "tap ShakeButton\nwait 2\nshow\ntap SettingsButton\nwait 1\nshow\nquit\n", "--app jackpot");
		List<string> shows = HostRun.show_blocks(output);

		Assert.Contains("board: CoinGold x3, Die x1, LetterJ x1\n", shows[0]);
		Assert.DoesNotContain("label LetterJ", shows[0]);
		// the letter's 10 coins and the die's 5 (Jackpot.Die.RewardPrimaryCurrency); the letter lit on the HUD
		Assert.Contains("coins: 45\n", shows[1]);
		Assert.Contains("label LetterJ: J\n", shows[1]);
		Assert.Contains("board: CoinGold x3\n", shows[1]);
		// a shake spends its points and launches two dice onto the board
		Assert.Contains("board: CoinGold x3, Die x2\n", shows[2]);
		// the Jackpot HUD, loaded through its own loader: its settings button opens the settings screen
		Assert.Contains("screen: Settings\n", shows[3]);
		Assert.Contains("i\tJackpotLetterManager::JIsCollected\t1\n", Saves.saved_text(data));
		Assert.DoesNotContain("ABVariables: no variable", output);
		Directory.Delete(data, true);
	}

	[Fact]
	public void a_slot_chip_gives_the_pirates_a_spin_that_their_slot_machine_spends_on_a_reward_dropped_onto_the_board()
	{
		string data = Saves.returning_player_with_board("Pirates", new[] { "Basic", "Basic", "Basic", "Slots" });
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector CoinSlots(Clone)\nwait 1\ntap SpinButton\nwait 2\nshow\n"
			+ "touch LeverButton\nwait 15\nshow\ntap CloseButton\nwait 2\nshow\nquit\n", "--app pirates");
		List<string> shows = HostRun.show_blocks(output);
		Assert.Contains("label SpinsCounter: Spins: 1\n", shows[0]);
		Assert.Contains("board: CoinGold x3\n", shows[0]);
		// the lever pulled: the spin spent on the reels' reward, a free spin's slot chip dropped onto the board
		Assert.Contains("label SpinsCounter: Spins: 0\n", shows[1]);
		Assert.Contains("label RewardLabel: Free Spin!\n", shows[1]);
		Assert.Contains("dialogs: BuySpinsDialog\n", shows[1]);
		Assert.DoesNotContain("SpinsCounter", shows[2]);
		Assert.Contains("board: CoinGold x3, CoinSlots x1\n", shows[2]);
		Assert.Contains("i\tMiniGame.SlotMachine.Consumable\t0", Saves.saved_text(data));
		Directory.Delete(data, true);
	}
}
