using System.Text.RegularExpressions;
using Xunit;

// The start (001_Assets/src/Start) run through the host: Loading (the device permission, Leanplum and metrics on the
// advertiser id, the variables), Main.init(), the first player screen (a new player's first-time flow), and a second
// run that goes on from the first one's save (a returning player's coins regenerated while away and the welcome
// screen: ProgressionTests).
public class StartTests
{
	[Fact]
	public void standard_app_starts_shows_its_first_screen_and_a_second_run_keeps_the_player()
	{
		string data = HostRun.new_data_folder();

		// a new player: the first-time flow; drops a coin (coins 30 -> 29), then quits (the game saves, on the last machine)
		string first = HostRun.run(data, "wait 3\nshow\ntouch CoinDropButton\nwait 2\nshow\nquit\n", "--app standard");
		Assert.Contains("Load Time: Leanplum Download Complete", first);
		Assert.Contains("[AppsFlyer] initialized", first);
		Assert.Contains("----- Main init finished -----", first);
		Assert.DoesNotContain("Exception:", first.Replace("SocketException", ""));
		Assert.DoesNotContain("on_dns_query_complete: Exception", first);
		Assert.Matches(new Regex(@"screen: Main\n"), first);
		Assert.Contains("dialogs: FTUESection01(Clone)\n", HostRun.show_blocks(first)[0]);
		Assert.Contains("label Text: Tap the board to drop a coin!\n", first);
		Assert.Contains("\ncoins: 30\n", HostRun.show_blocks(first)[0]);
		Assert.Matches(new Regex(@"board: .*CoinGold x46"), first);
		Assert.Contains("coins: 29", first);
		Assert.Contains("level: 1", first);
		Assert.Equal("RedBrick", Saves.saved_values(data)["LastActiveMachine"]);
		Assert.False(Saves.saved_values(data).ContainsKey("Loading::UserDeniedPermissionAccessCoarseLocationCount"));

		// the same player again: the saved board (the initial layout; the dropped coin never landed, there is no physics)
		// and the coins are restored
		string second = HostRun.run(data, "wait 3\nshow\nquit\n", "--app standard");
		Assert.Contains("----- Main init finished -----", second);
		Assert.Matches(new Regex(@"board: BearPink x1, CoinBlue x1, CoinGold x45, CoinRed x1, CoinSilver x1\n"), second);
		Assert.Contains("coins: 29", second);
		Assert.Contains("level: 1", second);
		System.IO.Directory.Delete(data, true);

		// a save whose last machine this app does not hold: no machine is loaded, and the start still finishes
		data = Saves.returning_player("s:LastActiveMachine:Haunted");
		string other = HostRun.run(data, "wait 3\nshow\nquit\n", "--app standard");
		Assert.Contains("----- Main init finished -----", other);
		Assert.DoesNotContain("Exception:", other.Replace("SocketException", ""));
		System.IO.Directory.Delete(data, true);
	}
}
