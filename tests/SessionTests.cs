using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Through the program's start: boot after the quit ad, the HUD's screens and dialogs with the back key and
// quitting, saving and loading, sessions and play time. A new player's boot and first-time flow and a returning
// player's restored save are in StartTests, the welcome screen with the coins regenerated while away in
// ProgressionTests, the Haunted and Jackpot HUDs' buttons in VariantsTests.
public class SessionTests
{
	// boot (a new player's: StartTests): a run that last ended on the quit ad quits at once, and the next one boots
	[Fact]
	public void boot_quits_at_once_after_the_quit_ad_and_the_next_run_loads_main()
	{
		string data = Saves.new_save("i:QuitInterstitialDisplayed:1");
		string output = HostRun.run(data, "wait 2\nshow\nquit\n");
		Assert.DoesNotContain("Main init finished", output);
		Assert.DoesNotContain("> wait", output);
		Assert.Contains("host: quit\n", output);
		Assert.Equal("0", Saves.saved_values(data)["QuitInterstitialDisplayed"]);

		Assert.Contains("----- Main init finished -----", HostRun.run(data, "wait 2\nquit\n"));
		Directory.Delete(data, true);
	}

	// the HUD's buttons open their screens and dialogs, closing or the back key leads back to the main screen, the back
	// key there opens the exit dialog, and its Quit ends the app
	[Fact]
	public void hud_buttons_open_screens_and_dialogs_and_the_back_key_leads_to_the_exit_dialog_and_quit()
	{
		string data = Saves.returning_player();
		string output = HostRun.run(data, Steps.TO_THE_BOARD
			+ "tap MenuButton\nwait 1\nshow\ntap Close\nwait 1\nshow\ntap MenuButton\nwait 1\nkey escape\nwait 1\nshow\n"
			+ "tap SettingsButton\nwait 1\nshow\nkey escape\nwait 1\nshow\n"
			+ "tap TreasuresButton\nwait 1\nshow\nkey escape\nwait 1\nshow\n"
			+ "key escape\nwait 1\nshow\ntap Stay\nwait 1\nshow\n"
			+ "key escape\nwait 1\ntap Quit\nwait 1\nshow\n");
		// each show's screen and dialogs
		string[] shows = output.Split("> show\n").Skip(1).Select(show => string.Join("; ", show.Split('\n').Take(2))).ToArray();
		Assert.Equal(new[]
		{
			"screen: Main; dialogs: ScreenMenu",
			"screen: Main; dialogs: ",
			"screen: Main; dialogs: ",
			"screen: Settings; dialogs: ",
			"screen: Main; dialogs: ",
			"screen: Treasure; dialogs: TreasureScreen(Clone)",
			"screen: Main; dialogs: ",
			"screen: Main; dialogs: ExitDialog(Clone)",
			"screen: Main; dialogs: ",
		}, shows);
		Assert.Contains("label Text: Are you sure you want to quit?\n", output);
		// (quitting, the game schedules its local notifications)
		Assert.Matches(new Regex(@"> tap Quit at .*\n(\[notifications\] .*\n)*host: quit\n"), output);
		Directory.Delete(data, true);
	}

	// the game saves every 31 s and when it goes to the background: a run that ends without quitting leaves the coins,
	// dozer dollars, level, XP, collections and board items that a second run goes on from
	[Fact]
	public void the_game_saves_every_31_seconds_and_on_pause_and_a_second_run_goes_on_from_it()
	{
		string data = Saves.returning_player();
		// killed after the autosave: the state after a coin collected is kept (a run killed before it would lose it)
		string killed = HostRun.run(data, Steps.TO_THE_BOARD + "show\nenter Collector CoinSilver(Clone)\nwait 34\nshow\n", kill_at_line: "xp: ", kill_at_count: 2);
		Assert.DoesNotContain("host: quit", killed);
		string[] first = states(killed);
		Assert.NotEqual(first[0], first[1]);
		// killed after going to the background: the state after a prize collected (XP, its collection) is kept
		killed = HostRun.run(data, Steps.TO_THE_BOARD + "show\nenter Collector BearPink(Clone)\nwait 1\nshow\npause\n", kill_at_line: "> pause");
		Assert.DoesNotContain("host: quit", killed);
		string[] second = states(killed);
		Assert.Equal(first[1], second[0]);
		Assert.NotEqual(second[0], second[1]);

		string[] third = states(HostRun.run(data, Steps.TO_THE_BOARD + "show\nquit\n"));
		Assert.Equal(second[1], third[0]);
		Assert.Equal("1", Saves.saved_values(data)["collectable.Bear.0"]);
		Directory.Delete(data, true);
	}

	// back from the background: a new session; the session count, logoff time and play time are saved
	[Fact]
	public void going_to_the_background_and_back_starts_a_new_session_and_play_time_is_kept()
	{
		string data = HostRun.new_data_folder();
		DateTime before = DateTime.Now;
		HostRun.run(data, "wait 2\npause\nwait 1\nresume\nwait 2\nquit\n");
		Dictionary<string, string> values = Saves.saved_values(data);
		Assert.Equal("2", values["Sessions:num_played"]);
		DateTime logoff = DateTime.FromBinary(long.Parse(values["logoff_time"]));
		Assert.True(logoff >= before && logoff <= DateTime.Now);
		float game_time = float.Parse(values["GameTime.Elapsed"], System.Globalization.CultureInfo.InvariantCulture);
		float session_time = float.Parse(values["SessionManager.GameTime.Elapsed"], System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(game_time, 2f, 10f);
		Assert.InRange(session_time, 2f, 10f);

		HostRun.run(data, "wait 3\nquit\n");
		values = Saves.saved_values(data);
		Assert.Equal("3", values["Sessions:num_played"]);
		Assert.True(float.Parse(values["SessionManager.GameTime.Elapsed"], System.Globalization.CultureInfo.InvariantCulture) > session_time + 1f);
		Assert.True(float.Parse(values["GameTime.Elapsed"], System.Globalization.CultureInfo.InvariantCulture) > game_time + 1f);
		Directory.Delete(data, true);
	}

	// the board, coins, dozer dollars, level and XP of each show
	private static string[] states(string output)
	{
		return output.Split("> show\n").Skip(1).Select(show => show.Substring(show.IndexOf("board: ")))
			.Select(state => string.Join("\n", state.Split('\n').Take(5))).ToArray();
	}
}
