using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Prize collections (CollectionsManager, Collection, the Prize screen), puzzles (PuzzleManager, the boards, the Puzzle
// screen and board dialogs) and the impulse spawn and save (the dozer dollar purchases of the next piece and of a
// guttered item) through the host. A returning player's state (the first-time tutorial done, the board, the prizes
// collected, the level, the wallet) is written to the data folder's PlayerPrefs.txt before the run.
public class PrizesAndPuzzlesTests
{
	// the player at the level that unlocks the puzzles, whose next prize drop is a piece of the first board
	private static readonly string[] PUZZLES_UNLOCKED =
	{
		"i:Player.Level:3", "i:current_xp:100", "i:Player.PrevLevelXp:100", "i:Player.NextLevelXp:180", "i:special_drop_counter:2",
	};
	private const string NEXT_DROP_A_PIECE = "i:Puzzle.carnivala_spawn_counter:2";

	[Fact]
	public void a_collected_prize_is_counted_a_full_tier_pays_its_bonus_an_upgrade_raises_it_for_dozer_dollars_and_a_sold_prize_pays_coins()
	{
		// the Watch line one prize short of its first tier, that prize on the board; every Bear at 7, its tier held at 6
		string data = Saves.returning_player_with_board("RedBrick", new[] { "Prize:Watch:White", "Basic" }, "i:collectable.Watch.0:1", "i:collectable.Watch.1:1",
			"i:collectable.Watch.2:1", "i:collectable.Bear.0:7", "i:collectable.Bear.1:7", "i:collectable.Bear.2:7", "i:collectable.Bear.3:7");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector WatchWhite(Clone)\nwait 3\nshow\n"
			+ "tap BearPrizes/UpgradeButton\nwait 1\nshow\ntap UnlockTierButton\nwait 1\nshow\n"
			+ "tap BearPrizes/Prize1\nwait 1\nshow\ntap SellButton\nwait 1\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);

		// the prize counted (+XP), its line's first tier complete: the Prize screen opens on it
		Assert.Contains("screen: Prize\ndialogs: CollectionsManagerDialogBaked(Clone)\n", shows[0]);
		Assert.Contains("label WatchWhiteCount: White x1\n", shows[0]);
		Assert.Contains("label WatchTier: Tier 1\n", shows[0]);
		Assert.Contains("label PopupText: Prize line tier unlocked!\n", shows[0]);
		Assert.Contains("label BearTier: Tier 6\nlabel BearTierLimit: Tier limit 6\n", shows[0]);
		Assert.EndsWith("xp: 1", shows[0]);
		// the upgrade costs 10 dozer dollars and raises the Bear tier limit: its tier follows its prizes
		Assert.Contains("label Text: Raise the tier limit for 10 Dozer Dollars?\n", shows[1]);
		Assert.Contains("dozer dollars: 0\n", shows[2]);
		Assert.Contains("label BearTier: Tier 7\nlabel BearTierLimit: Tier limit 9\n", shows[2]);
		// a sold prize pays its coins and lowers the tier again
		Assert.Contains("label SellText: Sell 1 Pink Bear for 10 Coins.\n", shows[3]);
		Assert.Contains("coins: 40\n", shows[4]);
		Assert.Contains("label BearPinkCount: Pink x6\n", shows[4]);
		Assert.Contains("label BearTier: Tier 6\n", shows[4]);

		// the tiers' bonuses: Watch's at 1, Bear's raised to 7 by the upgrade and back to 6
		Dictionary<string, string> prefs = Saves.saved_values(data);
		Assert.Equal("1", prefs["collectable.Watch.3"]);
		Assert.Equal("1", prefs["SpecialDropFrequencyModifier.level"]);
		Assert.Equal("7", prefs["ChanceToChangeBasicToSilverOnLanding.highest_level"]);
		Assert.Equal("6", prefs["ChanceToChangeBasicToSilverOnLanding.level"]);
		Assert.Equal("1", prefs["PrizesSold"]);
		Directory.Delete(data, true);

		// the Sunglasses line's first tier levels the XP bonus: the next prize gives 5 + 2 XP (at level 25, past the early levels' XP cap)
		data = Saves.returning_player_with_board("RedBrick", new[] { "Prize:Sunglasses:Yellow", "Prize:Sunglasses:Red" }, "i:collectable.Sunglasses.0:1",
			"i:collectable.Sunglasses.1:1", "i:collectable.Sunglasses.2:1", "i:Player.Level:25", "i:current_xp:2100", "i:Player.PrevLevelXp:2020", "i:Player.NextLevelXp:2200");
		output = HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector SunglassesYellow(Clone)\nwait 3\nenter Collector SunglassesRed(Clone)\nwait 1\nshow\nquit\n");
		Assert.EndsWith("xp: 2112", HostRun.show_blocks(output)[0]);
		Assert.Equal("1", Saves.saved_values(data)["XpBonusOne.level"]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void puzzle_pieces_spawn_by_the_counter_and_the_timer_fill_their_board_a_board_unlocks_or_spawns_for_dozer_dollars_and_a_full_board_pays()
	{
		string data = Saves.returning_player_with_board("RedBrick", Saves.coins(14), Saves.with(PUZZLES_UNLOCKED, NEXT_DROP_A_PIECE));
		string output = HostRun.run(data, Steps.TO_THE_BOARD + Steps.SPECIAL_DROP + "show\nenter Collector PuzzleTicket\nwait 2\nshow\n"
			+ "tap TicketPiece\nwait 1\nshow\ntap CloseButton\nwait 1\n"
			+ "tap HorseFrenzyButton\nwait 1\nshow\ntap UnlockPuzzleButton\nwait 1\nshow\n"
			+ "tap HorseFrenzyCloseButton\nwait 1\ntap CarnivalButton\nwait 1\ntap HorseFrenzyButton\nwait 1\nshow\ntap SpawnPieceButton\nwait 1\nshow\n"
			+ "tap PuzzlesBackButton\nwait 1\nenter Collector PuzzleHorse\nenter Collector PuzzleSaddle\nwait 1\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);

		// the counter's piece takes the prize drop; collected, it fills its board, shown with the board's dialog
		Assert.Matches(new Regex(@"board: .*PuzzleTicket x1"), shows[0]);
		Assert.Contains("screen: Puzzle\ndialogs: PuzzleCarnivalScrollBase(Clone), CarnivalPuzzle\n", shows[1]);
		Assert.Contains("label CarnivalComplete: 25% complete\n", shows[1]);
		Assert.Contains("label TicketCollected: Collected\n", shows[1]);
		Assert.Contains("label HorseFrenzyLocked: Locked\n", shows[1]);
		Assert.Contains("label Text: Carnival Puzzle is 25% Complete!\n", shows[2]);
		// the locked board unlocked for 5 dozer dollars: its timer spawns its first piece
		Assert.Contains("label Cost: Unlock for 5 Dozer Dollars\n", shows[3]);
		Assert.Contains("dialogs: PuzzleCarnivalScrollBase(Clone), HorseFrenzyPuzzle\n", shows[4]);
		Assert.Matches(new Regex(@"board: .*PuzzleHorse x1"), shows[4]);
		Assert.Contains("dozer dollars: 5\n", shows[4]);
		// its timer skipped for 5 dozer dollars: the next piece
		Assert.Contains("label Cost: Spawn the next piece now for 5 Dozer Dollars\n", shows[5]);
		Assert.Matches(new Regex(@"board: .*PuzzleSaddle x1"), shows[6]);
		Assert.Contains("dozer dollars: 0\n", shows[6]);
		// the full board pays its rewards: 50 coins, 25 XP, 5 dozer dollars
		Assert.Contains("label PopupText: Puzzle complete!\n", shows[7]);
		Assert.Contains("label HorseFrenzyComplete: 100% complete\n", shows[7]);
		Assert.Contains("dozer dollars: 5\n", shows[7]);
		Assert.EndsWith("xp: 125", shows[7]);
		Dictionary<string, string> prefs = Saves.saved_values(data);
		Assert.Equal("1", prefs["Puzzle.carnivala_Ticket"]);
		Assert.Equal("0", prefs["Puzzle.HF.Lock"]);
		Directory.Delete(data, true);

		// an unlocked board's timer spawns its piece when its time is up
		data = Saves.returning_player_with_board("RedBrick", Saves.coins(2), Saves.with(PUZZLES_UNLOCKED, "i:Puzzle.HF.Lock:0", "f:Puzzle.HF.Timer:1798"));
		Assert.Matches(new Regex(@"board: .*PuzzleHorse x1"), HostRun.show_blocks(HostRun.run(data, Steps.TO_THE_BOARD + "wait 2\nshow\nquit\n"))[0]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void dozer_dollars_buy_the_next_piece_on_impulse_and_save_a_guttered_piece_back_onto_the_board()
	{
		string data = Saves.returning_player_with_board("RedBrick", Saves.coins(14), Saves.with(PUZZLES_UNLOCKED, NEXT_DROP_A_PIECE));
		string output = HostRun.run(data, Steps.TO_THE_BOARD + Steps.SPECIAL_DROP + "enter Collector PuzzleTicket\nwait 2\n"
			+ "tap CarnivalCloseButton\nwait 1\nshow\ntap BuyPieceButton\nwait 1\nshow\n"
			+ "tap CarnivalCloseButton\nwait 1\ntap PuzzlesBackButton\nwait 1\nenter Gutter PuzzleBalloon\nwait 1\nshow\n"
			+ "tap ImpulseSaveButton\nwait 1\nshow\ntap SaveItemButton\nwait 1\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);

		// closing the board of the piece just collected offers the next piece
		Assert.Contains("dialogs: PuzzleCarnivalScrollBase(Clone), CarnivalPuzzle, ImpulseSpawnPuzzlePieceDialog\n", shows[0]);
		Assert.Contains("label PieceName: Get the Balloon piece now!\n", shows[0]);
		Assert.Contains("label ImpulseSpawnCost: For 3 Dozer Dollars\n", shows[0]);
		Assert.Matches(new Regex(@"board: .*PuzzleBalloon x1"), shows[1]);
		Assert.Contains("dozer dollars: 7\n", shows[1]);
		// the piece guttered: the toast offers to save it, its dialog re-creates it on the board for 3 dozer dollars
		Assert.DoesNotContain("PuzzleBalloon", shows[2]);
		Assert.Contains("label Label: Save it!\n", shows[2]);
		Assert.Contains("dialogs: ImpulseSaveDialog\n", shows[3]);
		Assert.Contains("label ImpulseSaveCost: For 3 Dozer Dollars\n", shows[3]);
		Assert.Contains("dialogs: \n", shows[4]);
		Assert.Matches(new Regex(@"board: .*PuzzleBalloon x1"), shows[4]);
		Assert.Contains("dozer dollars: 4\n", shows[4]);
		Directory.Delete(data, true);

		// the board left for another one while its offer is pending: the back key afterwards reaches the menus
		data = Saves.returning_player_with_board("RedBrick", Saves.coins(14), Saves.with(PUZZLES_UNLOCKED, NEXT_DROP_A_PIECE, "i:Puzzle.HF.Lock:0"));
		output = HostRun.run(data, Steps.TO_THE_BOARD + Steps.SPECIAL_DROP + "enter Collector PuzzleTicket\nwait 2\n"
			+ "tap HorseFrenzyButton\nwait 1\ntap SpawnPieceButton\nwait 1\ntap PuzzlesBackButton\nwait 1\nkey escape\nwait 1\nshow\nquit\n");
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Assert.Contains("dialogs: ExitDialog(Clone)\n", HostRun.show_blocks(output)[0]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void without_the_dozer_dollars_a_tier_upgrade_a_board_unlock_an_impulse_spawn_and_an_impulse_save_open_the_not_enough_dialog()
	{
		// the Watch line one prize short of its first tier (its bonus, a drop more before the next piece: one more count);
		// the spin wheel's tutorial seen (else its offer pauses the game for it)
		string data = Saves.returning_player_with_board("RedBrick", Saves.with(Saves.coins(14), "Prize:Watch:White", "Prize:Bear:Blue"),
			Saves.with(PUZZLES_UNLOCKED, "i:Puzzle.carnivala_spawn_counter:3", "i:total_dozer_dollars:2", "i:dozer_dollars_unlocked:1",
			"i:collectable.Watch.0:1", "i:collectable.Watch.1:1", "i:collectable.Watch.2:1",
			"i:SpinWheelManager::SpinWheelScreenButtonTutorialShown:1"));
		string not_enough = "wait 1\nshow\ntap CloseButton\nwait 1\n";
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector WatchWhite(Clone)\nwait 3\ntap WatchPrizes/UpgradeButton\nwait 1\ntap UnlockTierButton\n"
			+ not_enough + "tap PrizesPuzzlesButton\nwait 1\ntap CarnivalButton\nwait 1\ntap HorseFrenzyButton\nwait 1\ntap UnlockPuzzleButton\n" + not_enough
			+ "tap CarnivalCloseButton\nwait 1\ntap PuzzlesBackButton\nwait 1\n" + Steps.SPECIAL_DROP + "enter Collector PuzzleTicket\nwait 2\n"
			+ "tap CarnivalCloseButton\nwait 1\ntap BuyPieceButton\n" + not_enough
			+ "tap NoThanksButton\nwait 1\ntap CarnivalCloseButton\nwait 1\ntap PuzzlesBackButton\nwait 1\n"
			+ "enter Gutter BearBlue(Clone)\nwait 1\ntap ImpulseSaveButton\nwait 1\ntap SaveItemButton\n" + not_enough
			+ "tap NoThanksButton\nwait 1\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);

		Assert.Equal(5, shows.Count);
		for (int i = 0; i < 4; i++)
		{
			Assert.Matches(new Regex(@"dialogs: .*NotEnoughDozerDollarsDialog"), shows[i]);
			Assert.Contains("label Text: Not enough Dozer Dollars!\n", shows[i]);
			Assert.Contains("dozer dollars: 2\n", shows[i]);
		}
		// nothing was bought: the tier limit, the board's lock, no piece spawned, the prize not saved
		Assert.DoesNotContain("PuzzleBalloon", shows[2]);
		Assert.DoesNotContain("BearBlue", shows[4]);
		Dictionary<string, string> prefs = Saves.saved_values(data);
		Assert.Equal("0", prefs.GetValueOrDefault("collectable.Watch.::TierUnlock", "0"));
		Assert.Equal("1", prefs.GetValueOrDefault("Puzzle.HF.Lock", "1"));
		Directory.Delete(data, true);
	}
}
