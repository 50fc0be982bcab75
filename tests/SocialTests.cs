using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Achievements, leaderboards, Google Play Games and the game-center coin milestones, run through the host. The players
// are returning ones whose save is given (past the first-time tutorial; a level, or a board with the coins to collect).
public class SocialTests
{
	private static string prefs_path(string data)
	{
		return Path.Combine(data, "PlayerPrefs.txt");
	}

	// changes the saved board: the first items become the given item (group, item id, system)
	private static void change_saved_items(string data, string machine, int count, string group_id, string item_id, string system_id)
	{
		string prefs = File.ReadAllText(prefs_path(data));
		for (int i = 0; i < count; i++)
		{
			string item = machine + ".Item[" + i.ToString("00") + "]";
			prefs = Regex.Replace(prefs, Regex.Escape(item) + @"\.GroupID\t.*", item + ".GroupID\t" + group_id);
			prefs = Regex.Replace(prefs, Regex.Escape(item) + @"\.ItemID\t.*", item + ".ItemID\t" + item_id);
			prefs = Regex.Replace(prefs, Regex.Escape(item) + @"\.SystemID\t.*", item + ".SystemID\t" + system_id);
		}
		File.WriteAllText(prefs_path(data), prefs);
	}

	[Fact]
	public void haunted_keeps_achievement_progress_and_scores_and_goes_on_when_play_games_refuses_the_sign_in()
	{
		// level 3: the game signs in to Play Games by itself at the start; the stand-in refuses (silent, then with prompt)
		string data = Saves.returning_player(150);
		string first = HostRun.run(data, Saves.RETURN_TO_BOARD +
			"enter Collector CoinGold(Clone)\nenter Collector CoinGold(Clone)\nenter Collector CoinGold(Clone)\nwait 1\n" +
			"tap SettingsButton\nwait 1\ntap GooglePlayGamesButton\ntap AchievementsButton\nwait 0.5\nshow\nquit\n", "--app haunted --development");
		Assert.Matches(new Regex(@"\[Play Games\] sign-in refused \(silent\)\n(.*\n)*----- Main init finished"), first);
		// the Play Games button signs in, refused again; the achievements button says the game cannot connect
		Assert.Matches(new Regex(@"\[Play Games\] sign-in refused \(silent\)\n\[Play Games\] sign-in refused \(with prompt\)\n> tap GooglePlayGamesButton"), first);
		Assert.Matches(new Regex(@"screen: Settings\n(.*\n)*label StatusText: Unable to connect to Google Play Games.\n"), first);
		Dictionary<string, string> values = Saves.saved(data);
		Assert.Equal("3", values["Achievements::TotalCoinsCollected"]);
		Assert.Equal("0", values["Leaderboards::TotalPrizesCollected"]);
		Assert.Equal("0", values["GCGooglePlayGamesManager.AutoSignInAvailable"]);

		// the next session: no sign-in asked again; a prize collected counts for the score and the prize streak, and the
		// coins of the first session are still counted
		change_saved_items(data, "Haunted", 1, "Pumpkin", "Orange", "Prize");
		string second = HostRun.run(data, Saves.RETURN_TO_BOARD + "show\nenter Collector PumpkinOrange(Clone)\n" +
			"enter Collector CoinGold(Clone)\nwait 1\nquit\n", "--app haunted --development");
		Assert.DoesNotContain("sign-in refused", second);
		Assert.Matches(new Regex(@"board: .*PumpkinOrange x1"), second);
		values = Saves.saved(data);
		Assert.Equal("1", values["Leaderboards::TotalPrizesCollected"]);
		Assert.Equal("1", values["Achievements::HighestPrizeStreak"]);
		Assert.Equal("4", values["Achievements::TotalCoinsCollected"]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void the_fifth_game_center_coin_of_a_session_pays_ten_coins()
	{
		// a returning player whose saved board holds five Game Center coins
		string data = Saves.returning_player(0);
		HostRun.run(data, "wait 3\nquit\n");
		change_saved_items(data, "RedBrick", 5, "GameCenter", "", "Coin");

		string collect = "";
		for (int i = 0; i < 5; i++)
		{
			collect += "enter Collector CoinGameCenter(Clone)\nwait 1.5\n";
		}
		string output = HostRun.run(data, Saves.RETURN_TO_BOARD + "show\n" + collect + "show\nwait 3\nshow\nquit\n");
		Assert.Matches(new Regex(@"board: .*CoinGameCenter x5.*\ncoins: 30\n"), output);
		Assert.Matches(new Regex(@"label StatusText: Achievement Unlocked!\n(.*\n)*coins: 35\n"), output);
		Assert.Matches(new Regex(@"wait 3: .*\n> show\n(.*\n)*coins: 45\n"), output);
		Directory.Delete(data, true);
	}
}
