using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Shaking the board through the host: shake points from guttered items, a shake by the HUD's button or the device
// spending them (the vibration of a large shake, the shake prompt after the first), the earthquake of a giant coin's
// landing adding coins, the Pirates' cannon firing coins, a bomb's blast when it meets the board. The players have gone
// through the first-time tutorial.
public class ShakingTests
{
	// the first machine's board: the bomb (the Watch line's Black prize, first), a prize and two coins
	private static readonly string[] BOMB_BOARD = { "Prize:Watch:Black", "Prize:Bear:Blue", "Basic", "Basic" };

	[Fact]
	public void guttered_items_give_shake_points_a_shake_spends_them_and_a_giant_coin_landing_starts_an_earthquake_that_adds_coins()
	{
		// the Car prize line at tier 2: its bonus, two coins after a giant coin's earthquake
		string data = Saves.returning_player("i:shake_points:320", "i:collectable.Car.0:2", "i:collectable.Car.1:2", "i:collectable.Car.2:2", "i:collectable.Car.3:2");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "show\nenter Gutter CoinRed(Clone)\nenter Gutter CoinBlue(Clone)\n"
			+ "enter Gutter CoinSilver(Clone)\nshow\nshake\nwait 1\nshow\nwait 5\nshow\ntap ShakePromptStep\nwait 0.5\nshow\n"
			+ "tap BonusItemsButton\nwait 0.5\ntap GiantCoinButton\nwait 0.5\ntap GiantCoinConfirmationButton\nwait 0.5\ntap CloseButton\nwait 1.5\nshow\n"
			+ "enter CoinLandingTrigger CoinGiant(Clone)\nwait 2\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);

		// three special coins guttered: 2 points each, a small shake's worth
		Assert.Contains("label ShakePoints: Shake: 320\n", shows[0]);
		Assert.Contains("label ShakePoints: Shake: 326\n", shows[1]);
		// the device shaken: the shake's cost spent; five seconds on, the shake prompt, once, until tapped
		Assert.Contains("label ShakePoints: Shake: 1\n", shows[2]);
		Assert.DoesNotContain("ShakePromptText", shows[2]);
		Assert.Contains("label ShakePromptText: Shake your device or tap Shake to push the coins!\n", shows[3]);
		Assert.DoesNotContain("ShakePromptText", shows[4]);
		// the giant coin lands: the earthquake (the device vibrates), then its extra coins
		Assert.Contains("board: BearPink x1, CoinGiant x1, CoinGold x45\n", shows[5]);
		Assert.Contains("board: BearPink x1, CoinGiant x1, CoinGold x47\n", shows[6]);
		int landing = output.IndexOf("> tap CloseButton");
		Assert.DoesNotContain("Vibrate", output.Substring(0, landing));
		Assert.Contains("Vibrate", output.Substring(landing));
		string prefs = Saves.saved_text(data);
		Assert.Contains("i\tshake_points\t1\n", prefs);
		Assert.Contains("i\tshake_tutorial\t1\n", prefs);
		Directory.Delete(data, true);

		// a full meter: the HUD's button shakes the board hard, with the vibration
		data = Saves.returning_player("i:shake_points:960");
		output = HostRun.run(data, Steps.TO_THE_BOARD + "tap ShakeButton\nwait 0.5\nshow\nquit\n");
		Assert.Contains("label ShakePoints: Shake: 5\n", HostRun.show_blocks(output)[0]);
		Assert.Contains("Vibrate", output.Substring(output.IndexOf("> tap ContinueButton")));
		Directory.Delete(data, true);
	}

	[Fact]
	public void no_shake_during_an_earthquake_nor_with_too_few_points()
	{
		string data = Saves.returning_player("i:shake_points:400");
		string output = HostRun.run(data, Steps.TO_THE_BOARD
			+ "tap BonusItemsButton\nwait 0.5\ntap GiantCoinButton\nwait 0.5\ntap GiantCoinConfirmationButton\nwait 0.5\ntap CloseButton\nwait 1.5\n"
			+ "enter CoinLandingTrigger CoinGiant(Clone)\nshake\nshow\nwait 1.5\nshake\nshow\ntap ShakeButton\nwait 0.5\nshake\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);

		Assert.Contains("label ShakePoints: Shake: 400\n", shows[0]);
		Assert.Contains("label ShakePoints: Shake: 75\n", shows[1]);
		Assert.Contains("label ShakePoints: Shake: 75\n", shows[2]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void the_pirates_shake_fires_coins_from_the_cannon()
	{
		string data = Saves.returning_player("i:shake_points:960");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "show\nshake\nwait 1\nshow\nquit\n", "--app pirates");
		List<string> shows = HostRun.show_blocks(output);

		Assert.Contains("CoinGold x45,", shows[0]);
		// a large shake: three coins fired
		Assert.Contains("label ShakePoints: Shake: 5\n", shows[1]);
		Assert.Contains("CoinGold x48,", shows[1]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void a_bomb_meeting_the_board_blasts_once_and_saves_its_state_and_one_saved_without_a_state_stays_quiet()
	{
		// the bomb (the Watch line's Black prize) on a returning player's board, saved live, beside a prize and coins
		string data = Saves.returning_player_with_board("RedBrick", BOMB_BOARD, "i:Item.Bomb[0].exploded:0");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "show\nenter Floor WatchBlack(Clone)\nenter CoinGold(Clone) WatchBlack(Clone)\nquit\n");
		string after_show = output.Substring(output.IndexOf("> show"));

		Assert.Contains("board: BearBlue x1, CoinGold x2, WatchBlack x1\n", HostRun.show_blocks(output)[0]);
		// it meets the board: the blast (its shake, the device vibrating) sends the items about it off, the prize towards the
		// collector; a coin meeting it afterwards sets off nothing more; its exploded state is saved
		Assert.Single(Regex.Matches(after_show, "Vibrate"));
		Assert.True(after_show.IndexOf("Vibrate") < after_show.IndexOf("> enter Floor: 1 object(s)"));
		string prefs = Saves.saved_text(data);
		Assert.Contains("i\tItem.Bomb[0].exploded\t1\n", prefs);
		Assert.Contains("i\tItem.Bomb[0].layer\t2\n", prefs);
		Directory.Delete(data, true);

		// saved without its state: taken as already exploded, it stays quiet
		data = Saves.returning_player_with_board("RedBrick", BOMB_BOARD);
		output = HostRun.run(data, Steps.TO_THE_BOARD + "show\nenter Floor WatchBlack(Clone)\nquit\n");
		Assert.DoesNotContain("Vibrate", output.Substring(output.IndexOf("> show")));
		Directory.Delete(data, true);
	}
}
