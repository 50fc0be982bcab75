using System.Text.RegularExpressions;
using Xunit;

// The start (001_Assets/src/Start) run through the host: Loading, Main.init(), the first player screen, and a second
// run that goes on from the first one's save.
public class StartTests
{
	[Fact]
	public void standard_app_starts_shows_its_first_screen_and_a_second_run_keeps_the_player()
	{
		string data = HostRun.new_data_folder();

		// a new player: drops a coin (coins 30 -> 29), then quits (the game saves)
		string first = HostRun.run(data, "wait 3\ntouch CoinDropButton\nwait 2\nshow\nquit\n", "--app standard");
		Assert.Contains("----- Main init finished -----", first);
		Assert.DoesNotContain("Exception:", first.Replace("SocketException", ""));
		Assert.Matches(new Regex(@"screen: Main\n"), first);
		Assert.Contains("dialogs: FTUESection01", first);
		Assert.Matches(new Regex(@"board: .*CoinGold x46"), first);
		Assert.Contains("coins: 29", first);
		Assert.Contains("level: 1", first);

		// the same player again: the saved board (the initial layout; the dropped coin never landed, there is no physics)
		// and the coins are restored
		string second = HostRun.run(data, "wait 3\nshow\nquit\n", "--app standard");
		Assert.Contains("----- Main init finished -----", second);
		Assert.Matches(new Regex(@"board: BearPink x1, CoinBlue x1, CoinGold x45, CoinRed x1, CoinSilver x1\n"), second);
		Assert.Contains("coins: 29", second);
		Assert.Contains("level: 1", second);
		System.IO.Directory.Delete(data, true);
	}
}
