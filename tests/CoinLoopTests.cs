using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The core loop through the host: drop coins on the board, the plow, walls and landing coins, items pushed into the
// collector or the gutter credited through their activators, and the coin bonus the collected coins feed. A player's
// saved state (gift coins, coins left, a board, a bonus level) is written to the data folder's PlayerPrefs.txt before
// the run, as an earlier session would have left it.
public class CoinLoopTests
{
	[Fact]
	public void a_touch_drops_a_gift_coin_first_then_coins_up_to_the_drop_indicators_then_the_out_of_coins_dialog()
	{
		string data = Saves.new_save("i:GiftManager:GiftType:0:1", "i:total_coins:7");
		string output = HostRun.run(data, "wait 3\ntouch CoinDropButton\nshow\n" + Steps.repeat("touch CoinDropButton\n", 7) + "show\n"
			+ "wait 4\ntouch CoinDropButton\nwait 1.5\ntouch CoinDropButton\nwait 1\nshow\nenter Collector CoinSilver(Clone)\nwait 1\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);

		// the gift coin drops first and costs no coin; its counter goes
		Assert.Contains("CoinGift x1, CoinGold x45,", shows[0]);
		Assert.Contains("coins: 7\n", shows[0]);
		Assert.DoesNotContain("GiftCoinCounter", shows[0]);
		// six coins drop, one per drop indicator; the seventh touch drops nothing
		Assert.Contains("CoinGold x51,", shows[1]);
		Assert.Contains("label CoinCounter: Coins: 1\n", shows[1]);
		Assert.Contains("label CoinDropIndicators: Coin drops: 0\n", shows[1]);
		Assert.Contains("coins: 1\n", shows[1]);
		// after the plow's cycle the indicators are back: the last coin drops, then the out-of-coins dialog opens
		Assert.Contains("CoinGold x52,", shows[2]);
		Assert.Contains("coins: 0\n", shows[2]);
		Assert.Contains("label CoinDropIndicators: Coin drops: 5\n", shows[2]);
		Assert.Matches(new Regex(@"dialogs: .*OutOfCoinsDialog"), shows[2]);
		Assert.Contains("label Text: You're out of coins!", shows[2]);
		// coins won close it
		Assert.Contains("coins: 10\n", shows[3]);
		Assert.DoesNotContain("OutOfCoinsDialog", shows[3]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void a_wall_coin_raises_the_walls_until_their_timer_lowers_them_and_a_landing_coin_turns_silver_by_the_bonus_odds()
	{
		// a board of a wall coin and two coins, the silver-on-landing bonus just upgraded to level 1
		string data = Saves.new_save(Saves.with(Saves.board("RedBrick", "Wall", "Basic", "Basic"), "i:ChanceToChangeBasicToSilverOnLanding.level:1"));
		string first = HostRun.run(data, "wait 2\nenter Collector CoinWall(Clone)\ntouch CoinDropButton\nwait 1\nenter CoinLandingTrigger *\nshow\nquit\n");
		// the dropped coin landed and turned silver; the walls are up, on their timer
		Assert.Matches(new Regex(@"board: CoinGold x2, CoinSilver x1\n"), HostRun.show_blocks(first)[0]);
		Dictionary<string, string> prefs = Saves.saved_values(data);
		Assert.Equal("2", prefs["RedBrick.CoinWall0.CoinWallState"]);
		Assert.Equal("2", prefs["RedBrick.CoinWall1.CoinWallState"]);
		Assert.InRange(float.Parse(prefs["RedBrick.CoinWall0.CoinWallRemainingTime"], System.Globalization.CultureInfo.InvariantCulture), 5f, 10f);

		// the same player again: the walls come back up and go down when their time is over
		HostRun.run(data, "wait 2\ntouch CoinDropButton\nwait 12\nquit\n");
		prefs = Saves.saved_values(data);
		Assert.Equal("3", prefs["RedBrick.CoinWall0.CoinWallState"]);
		Assert.Equal("3", prefs["RedBrick.CoinWall1.CoinWallState"]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void collected_coins_give_their_coins_xp_and_dozer_dollars_and_a_guttered_coin_gives_shake_points()
	{
		string data = Saves.new_save(Saves.board("RedBrick", "Dollar:DozerDollar", "XP:15", "Red", "Blue", "Basic"));
		string output = HostRun.run(data, "wait 2\nenter Collector CoinDollar(Clone)\nenter Collector CoinXP15(Clone)\nenter Collector CoinRed(Clone)\n"
			+ "enter Gutter CoinBlue(Clone)\nwait 3\nshow\nquit\n");
		string shown = HostRun.show_blocks(output)[0];
		Assert.Contains("board: CoinGold x1\n", shown);
		Assert.Contains("coins: 35\n", shown);
		Assert.Contains("dozer dollars: 11\n", shown);
		Assert.Contains("xp: 15", shown);
		Assert.Contains("label CoinCounter: Coins: 35\n", shown);
		Assert.Contains("label DozerDollarCounter: Dozer Dollars: 11\n", shown);
		Assert.Contains("label ShakePoints: Shake: 2\n", shown);
		Directory.Delete(data, true);
	}

	[Fact]
	public void coins_collected_together_show_the_multi_coin_popups_and_feed_the_coin_bonus_that_turns_coins_special()
	{
		// a new player without the first-time tutorial, who gets the older tutorial prompts instead
		string data = Saves.new_player_with_ab_overrides("\"FTUE_TUTORIAL_ENABLED\": false");
		string output = HostRun.run(data, "wait 3\nenter Collector CoinGold(Clone)\nshow\n" + Steps.repeat("enter Collector CoinGold(Clone)\n", 3) + "show\n"
			+ "wait 1.5\nwait 1\ntap CoinAttackPrompt\nwait 1.5\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);
		Assert.Contains("label PopupText: Single Coin!", shows[0]);
		Assert.Contains("label PopupText: Coin Attack!", shows[1]);
		Assert.Contains("CoinGold x41, CoinRed x1, CoinSilver x1\n", shows[1]);
		// the coin attack popup, animated in, opens the coin attack prompt, the game paused until it is tapped
		MatchCollection times = Regex.Matches(output, @"> wait \S+: \d+ frames, game time ([\d.]+)");
		Assert.Equal(times[1].Groups[1].Value, times[2].Groups[1].Value);
		Assert.Contains("> tap CoinAttackPrompt at", output);
		Assert.NotEqual(times[2].Groups[1].Value, times[3].Groups[1].Value);
		// four coins at once: a coin of the board turned silver
		Assert.Contains("CoinGold x40, CoinRed x1, CoinSilver x2\n", shows[2]);
		Directory.Delete(data, true);
	}
}
