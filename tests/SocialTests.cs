using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Achievements, leaderboards, Google Play Games and the game-center coin milestones, run through the host. The players
// are returning ones whose save is given (past the first-time tutorial; a level, or a board with the coins to collect).
public class SocialTests
{
	// changes the saved board: the first items become the given item (group, item id, system)
	private static void change_saved_items(string data, string machine, int count, string group_id, string item_id, string system_id)
	{
		for (int i = 0; i < count; i++)
		{
			string item = "s:" + machine + ".Item[" + i.ToString("00") + "].";
			Saves.set_saved_values(data, item + "GroupID:" + group_id, item + "ItemID:" + item_id, item + "SystemID:" + system_id);
		}
	}

	[Fact]
	public void haunted_keeps_achievement_progress_and_scores_and_goes_on_when_play_games_refuses_the_sign_in()
	{
		// level 3: the game signs in to Play Games by itself at the start; the stand-in refuses (silent, then with prompt)
		string data = Saves.returning_player("i:current_xp:150");
		string first = HostRun.run(data, Steps.TO_THE_BOARD +
			"enter Collector CoinGold(Clone)\nenter Collector CoinGold(Clone)\nenter Collector CoinGold(Clone)\nwait 1\n" +
			"tap SettingsButton\nwait 1\ntap GooglePlayGamesButton\ntap AchievementsButton\nwait 0.5\nshow\nquit\n", "--app haunted --development");
		Assert.Matches(new Regex(@"\[Play Games\] sign-in refused \(silent\)\n(.*\n)*----- Main init finished"), first);
		// the Play Games button signs in, refused again; the achievements button says the game cannot connect
		Assert.Matches(new Regex(@"\[Play Games\] sign-in refused \(silent\)\n\[Play Games\] sign-in refused \(with prompt\)\n> tap GooglePlayGamesButton"), first);
		Assert.Matches(new Regex(@"screen: Settings\n(.*\n)*label StatusText: Unable to connect to Google Play Games.\n"), first);
		Dictionary<string, string> values = Saves.saved_values(data);
		Assert.Equal("3", values["Achievements::TotalCoinsCollected"]);
		Assert.Equal("0", values["Leaderboards::TotalPrizesCollected"]);
		Assert.Equal("0", values["GCGooglePlayGamesManager.AutoSignInAvailable"]);

		// the next session: no sign-in asked again; a prize collected counts for the score and the prize streak, and the
		// coins of the first session are still counted
		change_saved_items(data, "Haunted", 1, "Pumpkin", "Orange", "Prize");
		string second = HostRun.run(data, Steps.TO_THE_BOARD + "show\nenter Collector PumpkinOrange(Clone)\n" +
			"enter Collector CoinGold(Clone)\nwait 1\nquit\n", "--app haunted --development");
		Assert.DoesNotContain("sign-in refused", second);
		Assert.Matches(new Regex(@"board: .*PumpkinOrange x1"), second);
		values = Saves.saved_values(data);
		Assert.Equal("1", values["Leaderboards::TotalPrizesCollected"]);
		Assert.Equal("1", values["Achievements::HighestPrizeStreak"]);
		Assert.Equal("4", values["Achievements::TotalCoinsCollected"]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void the_fifth_game_center_coin_of_a_session_pays_ten_coins()
	{
		// a returning player whose saved board holds five Game Center coins
		string data = Saves.returning_player("i:current_xp:0");
		HostRun.run(data, "wait 3\nquit\n");
		change_saved_items(data, "RedBrick", 5, "GameCenter", "", "Coin");

		string output = HostRun.run(data, Steps.TO_THE_BOARD + "show\n" + Steps.repeat("enter Collector CoinGameCenter(Clone)\nwait 1.5\n", 5) + "show\nwait 3\nshow\nquit\n");
		Assert.Matches(new Regex(@"board: .*CoinGameCenter x5.*\ncoins: 30\n"), output);
		Assert.Matches(new Regex(@"label StatusText: Achievement Unlocked!\n(.*\n)*coins: 35\n"), output);
		Assert.Matches(new Regex(@"wait 3: .*\n> show\n(.*\n)*coins: 45\n"), output);
		Directory.Delete(data, true);
	}
}
