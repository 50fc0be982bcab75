using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The options screen, the rate-us dialog and the local notifications, run through the host as a player drives them.
public class OptionsTests
{
	// the first-time tutorial as a new player plays it: drop a coin, collect a coin, OK, collect the prize, OK, OK
	private const string FTUE = "wait 2\ntouch CoinDropButton\nwait 1\nenter Collector CoinGold(Clone)\nwait 1\ntap OK\nwait 1\n" +
		"enter Collector BearPink(Clone)\nwait 1\ntap OK\nwait 1\ntap OK\nwait 2\n";

	private const string RETURN_TO_BOARD = Saves.RETURN_TO_BOARD;

	[Fact]
	public void settings_screen_changes_and_saves_volume_vibration_and_notifications()
	{
		string data = HostRun.new_data_folder();
		string output = HostRun.run(data, FTUE + "tap SettingsButton\nwait 1\nshow\n" +
			"tap VolumeSlider\ntap VibrationCheckbox\ntap NotificationsCheckbox\ntap PrivacyPolicyLink\ntap TermsOfServiceLink\n" +
			"tap BackButton\nwait 1\nshow\nquit\n");
		Assert.Matches(new Regex(@"screen: Settings\n(.*\n)*label Title: Options\n"), output);
		Assert.Matches(new Regex(@"OpenURL: https://coindozer.example/privacy-policy\n> tap PrivacyPolicyLink"), output);
		Assert.Matches(new Regex(@"OpenURL: https://coindozer.example/terms-of-service\n> tap TermsOfServiceLink"), output);
		Assert.Matches(new Regex(@"tap BackButton.*\n(.*\n)*> show\nscreen: Main\n"), output);

		Dictionary<string, string> values = Saves.saved(data);
		Assert.Equal("0.5", values["volume2"]);
		Assert.Equal("0", values["VibrationEnabled"]);
		Assert.Equal("0", values["NotificationsManager::notifications_enabled"]);
		// with notifications off, quitting schedules none
		Assert.DoesNotContain("[notifications] scheduled", output);
		Directory.Delete(data, true);
	}

	[Fact]
	public void rate_us_asks_at_level_five_close_closes_and_rate_opens_the_store_page_once_for_all()
	{
		// a player one prize short of level 5 (the save is given that XP: reaching it by play takes hundreds of XP coins)
		string closing = Saves.returning_player(219);
		string output = HostRun.run(closing, RETURN_TO_BOARD + "show\nenter Collector BearPink(Clone)\nwait 1\nshow\ntap Close\nwait 1\nshow\nquit\n");
		Assert.Matches(new Regex(@"screen: Main\ndialogs: \n(.*\n)*level: 4\n"), output);
		Assert.Matches(new Regex(@"dialogs: RateUsDialog\n(.*\n)*label Text: Enjoying Coin Dozer\? Please rate us!\n(.*\n)*level: 5\n"), output);
		Assert.Matches(new Regex(@"tap Close.*\n(.*\n)*?> show\n.*\ndialogs: \n"), output);
		Assert.DoesNotContain("OpenURL:", output);
		Assert.False(Saves.saved(closing).ContainsKey("RateUsSystem::Rated"));
		Directory.Delete(closing, true);

		string rating = Saves.returning_player(219);
		output = HostRun.run(rating, RETURN_TO_BOARD + "enter Collector BearPink(Clone)\nwait 1\ntap Rate\nwait 1\nshow\nquit\n");
		Assert.Contains("OpenURL: market://details?id=com.dalratec.coindozer", output);
		Assert.Matches(new Regex(@"tap Rate.*\n(.*\n)*?> show\n.*\ndialogs: \n"), output);
		Assert.Equal("1", Saves.saved(rating)["RateUsSystem::Rated"]);
		Directory.Delete(rating, true);
	}

	[Fact]
	public void pausing_schedules_the_notifications_and_resuming_cancels_them()
	{
		string data = HostRun.new_data_folder();
		// coins full: the day notifications; a coin dropped: the coins-full notification
		string output = HostRun.run(data, "wait 2\npause\nresume\ntouch CoinDropButton\nwait 1\npause\nresume\nquit\n");
		Assert.Matches(new Regex(@"(\[notifications\] scheduled ""Day Notification"" at .*: Coin Dozer: .*\n){3}> pause\n"), output);
		Assert.Matches(new Regex(@"(\[notifications\] cancelled ""Day Notification"" .*\n){3}> resume\n"), output);
		Assert.Matches(new Regex(@"\[notifications\] scheduled ""Max Regen"" at .*: Coin Dozer: .*30.*\n> pause\n(.*\n)*?\[notifications\] cancelled ""Max Regen"" .*\n> resume\n"), output);
		Assert.Matches(new Regex(@"> quit\n\[notifications\] scheduled ""Max Regen"""), output);
		Directory.Delete(data, true);

		// a returning player offered the starter pack (its coin drops asked: none, by an A/B override; the store is set up
		// once the game has seen a connection): its end coming, 4 hours before its 48, is notified too
		data = HostRun.new_data_folder();
		File.WriteAllText(Path.Combine(data, "ABVariableOverrides.json"),
			"{ \"FTUE_TUTORIAL_ENABLED\": false, \"COIN_SHOP_FTUE_ENABLED\": false, \"OfferPack.StarterPack01.RequirementCoins\": 0 }");
		HostRun.run(data, "wait 2\nquit\n");
		output = HostRun.run(data, "wait 24\ntap ContinueButton\nwait 1\nshow\npause\nresume\nquit\n");
		Assert.Contains("dialogs: OfferPackDialog", output);
		Match ending = Regex.Match(output, @"\[notifications\] scheduled ""Starter Pack Sale Ending"" at (.*): Coin Dozer: Your Starter Pack expires soon! .*\n(.*\n)*> pause\n");
		Assert.True(ending.Success, output);
		double hours = (System.DateTime.Parse(ending.Groups[1].Value) - System.DateTime.Now).TotalHours;
		Assert.InRange(hours, 43.5, 44.5);
		Directory.Delete(data, true);
	}

	[Fact]
	public void pausing_during_a_themed_sale_schedules_its_start_day_in_progress_and_end_and_with_no_sale_none()
	{
		// the December sale (theme 12) from two days on to five: its start, a day into it and a day before its end
		string format = "yyyy-MM-ddTHH:mm:ss";
		System.DateTime start = System.DateTime.Now.AddDays(2);
		string data = Saves.returning_player(0);
		File.WriteAllText(Path.Combine(data, "ABVariableOverrides.json"), "{ \"THEMED_SALES_ENABLED\": true, \"THEMED_SALES_THEME\": 12, " +
			"\"THEMED_SALES_START_DATE\": \"" + start.ToString(format) + "\", \"THEMED_SALES_END_DATE\": \"" + start.AddDays(3).ToString(format) + "\" }");
		string output = HostRun.run(data, RETURN_TO_BOARD + "pause\nresume\nquit\n");
		string time = "yyyy-MM-dd HH:mm:ss";
		Assert.Matches(new Regex(@"\[notifications\] scheduled ""Sale Started"" at " + start.ToString(time) + ": Coin Dozer: December sale has started! 20% More on all purchases!\n"
			+ @"\[notifications\] scheduled ""Sale In Progress"" at " + start.AddDays(1).ToString(time) + ": Coin Dozer: December Sale! 20% More on all purchases!\n"
			+ @"\[notifications\] scheduled ""Sale Ending"" at " + start.AddDays(2).ToString(time) + @": Coin Dozer: December Sale is almost over! 20% More on all purchases!\n"
			+ @"(.*\n)*> pause\n"), output);
		Directory.Delete(data, true);

		// no sale (the defaults): the other notifications only, and nothing thrown
		data = Saves.returning_player(0);
		output = HostRun.run(data, RETURN_TO_BOARD + "pause\nresume\nquit\n");
		Assert.Matches(new Regex(@"(\[notifications\] scheduled ""Day Notification"" .*\n){3}> pause\n"), output);
		Assert.DoesNotContain("scheduled \"Sale", output);
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Directory.Delete(data, true);
	}
}

// A player's save in the data folder: reading the saved values, and a returning player given by their save.
public static class Saves
{
	// the player's saved values (the data folder's PlayerPrefs file: TYPE, KEY, VALUE a line)
	public static Dictionary<string, string> saved(string data)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(Path.Combine(data, "PlayerPrefs.txt")))
		{
			string[] parts = line.Split('\t');
			if (parts.Length == 3)
			{
				values[parts[1]] = parts[2];
			}
		}
		return values;
	}

	// a returning player (past the first-time tutorial) with a saved XP, on the Main screen after the Welcome screen
	public const string RETURN_TO_BOARD = "wait 3\ntap ContinueButton\nwait 1\n";

	public static string returning_player(int xp)
	{
		string data = HostRun.new_data_folder();
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "i\tcurrent_xp\t" + xp + "\ni\tftue_tutorial_section\t4\n");
		return data;
	}
}
