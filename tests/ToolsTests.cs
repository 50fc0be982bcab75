using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

// A/B-test values and multivariate tests, metrics (queued, saved, pushed to the metrics server stand-in), the debug
// menu (hidden in every build) and the automation data request menu (its requests), each run through the host as a
// player (or the automation harness) would drive it.
public class ToolsTests
{
	[Fact]
	public void the_override_file_changes_a_tuning_value_and_the_multivariate_tests_are_assigned_and_saved()
	{
		string data = Saves.new_player_with_ab_overrides("\"PREMIUM_CURRENCY_STARTING_AMOUNT\": 25");

		string output = HostRun.run(data, "wait 2\nshow\nquit\n");
		Assert.Contains("----- Main init finished -----", output);
		// a new player starts with PREMIUM_CURRENCY_STARTING_AMOUNT dozer dollars: the file's 25 instead of the default 10
		Assert.Contains("dozer dollars: 25", output);
		string prefs = Saves.saved_text(data);
		Assert.Contains("i\tAB::RemoveAdsPromo\t0\n", prefs);
		Assert.Matches(new Regex("i\tAB::IAP::FirstSale\t[0-9]+\n"), prefs);
		Assert.Matches(new Regex("i\tAB::IAP::SecondSale\t[0-9]+\n"), prefs);
		Directory.Delete(data, true);
	}

	[Fact]
	public void metrics_are_saved_while_no_server_answers_and_pushed_to_the_metrics_server_later()
	{
		string data = HostRun.new_data_folder();
		string record = Path.Combine(data, "..", Path.GetFileName(data) + "-metrics.txt");
		// the time server at an address of this machine's own (its port, 123, is fixed), apart from other runs'
		Dictionary<string, string> settings = new Dictionary<string, string>
		{
			{ "COIN_DOZER_METRICS_URL", "http://127.0.0.1:" + free_port() + "/" },
			{ "COIN_DOZER_TIME_SERVER", "127.0." + Random.Shared.Next(2, 255) + "." + Random.Shared.Next(1, 255) },
		};

		// no server: the events of the session (its end, when the app goes to the background, counting the coin dropped)
		// are queued and written to disk at quit
		string first = HostRun.run(data, "wait 2\ntouch CoinDropButton\nwait 1\nshow\npause\nresume\nquit\n", "", settings);
		Assert.Contains("coins: 29", first);
		string packets = Path.Combine(data, "internal", "gcmetrics");
		List<string> saved = new List<string>();
		foreach (string file in Directory.GetFiles(packets))
		{
			saved.Add(Path.GetFileName(file));
		}
		Assert.NotEmpty(saved);
		Assert.Contains("i\tStatistics::CoinsDroppedLifetime\t1\n", Saves.saved_text(data));
		Assert.DoesNotContain("NetworkStateManager::LastNetworkDate", Saves.saved_text(data));

		// with the server up, the saved packets are pushed (then deleted) and the heartbeat is sent; the time server's
		// date is saved when the app goes to the background (the app is ended there)
		Process server = start_metrics_server(record, settings);
		try
		{
			// a push a game second, each once the answer to the one before has come: the game runs until every saved packet
			// has left the disk, the heartbeat is recorded and the time server's date has come (answers in real time)
			Func<string, bool> answered = printed => printed.Contains("NetworkStateManager: Server date is ") && File.Exists(record)
				&& File.ReadAllText(record).Contains("heartbeat {") && saved.TrueForAll(packet => !File.Exists(Path.Combine(packets, packet)));
			string second = HostRun.run(data, "wait 12\n" + HostRun.UNTIL + "\npause\n", "", settings, "> pause", until: answered);
			Assert.Contains("----- Main init finished -----", second);
			Assert.Contains("NetworkStateManager: Server date is ", second);
			Assert.Contains("s\tNetworkStateManager::LastNetworkDate\t", Saves.saved_text(data));
			server.StandardInput.Close();
			server.WaitForExit(10000);
		}
		finally
		{
			if (!server.HasExited)
			{
				server.Kill();
			}
			server.Dispose();
		}
		string pushes = File.ReadAllText(record);
		Assert.Contains("heartbeat {", pushes);
		Assert.Contains("\"name\":\"DeviceInfo\"", pushes);
		Assert.Contains("\"name\":\"Progression:SessionEnd\"", pushes);
		Assert.Contains("\\\"LifetimeCoinsDropped\\\":\\\"1\\\"", pushes);
		foreach (string packet in saved)
		{
			Assert.Contains("\"packet_id\":" + packet + "}", pushes);
			Assert.False(File.Exists(Path.Combine(packets, packet)), "packet " + packet + " still on disk");
		}
		File.Delete(record);
		Directory.Delete(data, true);
	}

	[Fact]
	public void the_debug_menu_is_hidden_in_every_build()
	{
		foreach (string options in new[] { "", "--development" })
		{
			// the menu's object, that the start builds and WidgetDebug.init hides
			string data = HostRun.new_data_folder();
			Assert.Contains("no active object to touch: WidgetDebug", HostRun.run(data, "wait 2\ntap WidgetDebug\nquit\n", options));
			Directory.Delete(data, true);
		}
	}

	[Fact]
	public void the_automation_menu_answers_status_resources_variable_export_and_close_requests_at_its_origin_column()
	{
		// the harness touches the menu's column: the origin toggles the menu on, each row below it is a request (row
		// 1 status, 2 resources, 5 export of the local variables, 8 close). The host touches named objects: the plow's
		// touch point moves down the screen and back (under a pixel a frame), so the origin is put where the plow is
		// touched 28 frames after reaching the board (x 360, y 400 from the top) and each later touch, timed in frames
		// (a tap takes 4), lands on a row: 405, then 402 and 401 as the plow comes back, then 408
		Dictionary<string, string> settings = new Dictionary<string, string>
		{
			{ "COIN_DOZER_AUTOMATION", "1" },
			{ "COIN_DOZER_AUTOMATION_CONFIG", "{\"DataRequestMenuOrigin\":[360,400]}" },
		};
		string data = Saves.returning_player();
		Saves.set_ab_overrides(data, "\"PREMIUM_CURRENCY_STARTING_AMOUNT\": 25");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + frames(28) + "tap Plow\n" + frames(2) + "tap Plow\n"
			+ frames(158) + "tap Plow\n" + frames(75) + "tap Plow\n" + frames(4) + "tap Plow\nshow\nquit\n", "", settings);

		Assert.Contains("Automation: DataRequestMenu {\"DataRequestMenu\":[360,400],\"GeneralStatus\":[360,401],\"Resources\":[360,402],", output);
		Assert.Contains("\"ExportLocalVariables\":[360,405],", output);
		Assert.Contains("\"CloseApplication\":[360,408],\"Active\":true}", output);
		// the local variables (the override file's value) written to the data folder
		Assert.Contains("Automation: ExportLocalVariables null", output);
		Assert.Contains("\"PREMIUM_CURRENCY_STARTING_AMOUNT\":25,", File.ReadAllText(Path.Combine(data, "ABVariableExport.json")));
		Assert.Contains("Automation: Resources {\"Level\":1,\"XP\":0,\"Coins\":{\"CurrentCoins\":\"30\",\"TotalCoins\":\"0\"},"
			+ "\"DozerDollars\":{\"CurrentDozerDollars\":\"25\",", output);
		Assert.Contains("Automation: GeneralStatus {\"Settings\":{\"NotificationsEnabled\":true,\"VibrationEnabled\":true,", output);
		// the close request quits the app: the commands after it are not run
		Assert.Contains("Automation: CloseApplication {", output);
		Assert.DoesNotContain("> show", output);
		Assert.Contains("host: quit", output);
		Directory.Delete(data, true);

		// off: the menu does not start
		data = HostRun.new_data_folder();
		settings["COIN_DOZER_AUTOMATION"] = "0";
		Assert.DoesNotContain("Automation:", HostRun.run(data, "wait 2\ntouch CoinDropButton\nquit\n", "", settings));
		Directory.Delete(data, true);
	}

	// a wait of that many frames (the host runs 60 a game second)
	private static string frames(int count)
	{
		return "wait " + (count / 60.0).ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture) + "\n";
	}

	private static int free_port()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	// the metrics server stand-in (MetricsServer.dll beside the tests), once it listens
	private static Process start_metrics_server(string record, Dictionary<string, string> settings)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "MetricsServer.dll") + "\" \"" + record + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		foreach (KeyValuePair<string, string> setting in settings)
		{
			start.Environment[setting.Key] = setting.Value;
		}
		Process server = Process.Start(start);
		System.Threading.Tasks.Task<string> listening = server.StandardOutput.ReadLineAsync();
		Assert.True(listening.Wait(30000), "the metrics server did not start in time");
		Assert.StartsWith("metrics server: listening on", listening.Result);
		server.StandardOutput.ReadToEndAsync();
		return server;
	}
}
