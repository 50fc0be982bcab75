using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The first-time tutorial (TutorialPopup, TutorialSection, FTUESpawnManager) run through the host as a new player
// plays it, and the other tutorial sections.
public class TutorialTests
{
	[Fact]
	public void a_new_player_goes_through_the_tutorial_in_order_gets_the_scripted_drops_and_does_not_see_it_again()
	{
		string data = HostRun.new_data_folder();
		string first = HostRun.run(data,
			"wait 3\nshow\ntouch CoinDropButton\nwait 1\nenter Collector CoinGold(Clone)\nwait 1\nshow\nwait 2\nshow\n" +
			"tap OK\nwait 1\nshow\nenter Collector BearPink(Clone)\nwait 1\nshow\ntap OK\nwait 1\nshow\ntap OK\nwait 1\nshow\n" +
			Steps.SPECIAL_DROP + "show\n" + Steps.SPECIAL_DROP + Steps.SPECIAL_DROP + "show\nquit\n");
		string[] shows = Regex.Split(first, "> show\n");

		// section 1: drop a coin, then (a coin collected) the screen that pauses the game until its button is tapped
		Assert.Contains("dialogs: FTUESection01(Clone)\n", shows[1]);
		Assert.Contains("label Text: Tap the board to drop a coin!", shows[1]);
		Assert.Contains("label Text: Coins pushed off the edge are yours!", shows[2]);
		MatchCollection times = Regex.Matches(first, @"> wait \S+: \d+ frames, game time ([\d.]+)");
		Assert.Equal(times[2].Groups[1].Value, times[3].Groups[1].Value);
		Assert.Contains("label Text: Coins pushed off the edge are yours!", shows[3]);
		Assert.NotEqual(times[3].Groups[1].Value, times[4].Groups[1].Value);

		// section 2 (the ad section) is off; section 3 waits for a prize, its button opens the Prize screen where section 4
		// follows, which goes back to the board; then no tutorial is left
		Assert.Contains("dialogs: FTUESection03(Clone)\n", shows[4]);
		Assert.DoesNotContain("label Text:", shows[4]);
		Assert.Contains("label Text: You won a prize! Collect all four of a prize line.", shows[5]);
		Assert.Contains("screen: Prize\ndialogs: CollectionsManagerDialogBaked(Clone), FTUESection04(Clone)\n", shows[6]);
		Assert.Contains("screen: Main\ndialogs: \n", shows[7]);

		// the scripted drops: the first special is the prize line's next prize, the next one the XP coin
		Assert.Matches(new Regex(@"board: BearBlue x1, .*\n"), shows[8]);
		Assert.Matches(new Regex(@"board: .*CoinXP50 x1"), shows[9]);
		Assert.DoesNotContain("Exception:", first.Replace("SocketException", ""));

		// the finished steps are saved: the returning player gets the welcome screen, no tutorial
		Assert.Contains("i\tftue_tutorial_section\t4", Saves.saved_text(data));
		string second = HostRun.run(data, "wait 3\nshow\nquit\n");
		Assert.Contains("dialogs: WelcomeDialog(Clone)\n", second);
		Assert.DoesNotContain("FTUESection", second);
		Directory.Delete(data, true);
	}

	[Fact]
	public void the_coin_shop_tutorial_shows_once_when_the_player_runs_out_of_coins()
	{
		string data = HostRun.new_data_folder();
		string output = HostRun.run(data, Steps.FTUE + Steps.repeat("touch CoinDropButton\nwait 0.5\n", 40) + "show\ntap OK\nwait 1\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");
		Assert.Contains("coins: 0\n", shows[1]);
		Assert.Contains("dialogs: FTUEShopSection01(Clone)\n", shows[1]);
		Assert.Contains("label Text: Out of coins? Get more in the coin shop!", shows[1]);
		Assert.Contains("dialogs: \n", shows[2]);
		Assert.Contains("i\tcoin_shop_tutorial_section\t1", Saves.saved_text(data));
		Directory.Delete(data, true);
	}
}
