// Test helper: runs the built host program (host.dll beside the tests) as its own process, as a player would start
// it, on a data folder, feeding commands on standard input; returns what it printed (standard output and error), and
// reads the state each "show" printed. Steps: the commands a player gives again and again in the tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

public static class HostRun
{
	private const int TIMEOUT_MS = 180000;

	// a command line "#pause MILLISECONDS" (a comment to the host) holds the next commands back for that long in real time:
	// the host runs its frames much faster than a device, so an answer from outside the program (a server on this
	// machine) arrives while the game waits between commands
	public const string PAUSE = "#pause ";

	// a fresh, empty data folder (a new player)
	public static string new_data_folder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "coindozer-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	// runs the host with the given options and commands (one a line), and the given settings (environment variables)
	// added to the test's own; returns standard output and error. With kill_at_line, the host is ended without quitting
	// (as when the app is killed) once it has printed a line starting with that text kill_at_count times; what it
	// printed until then is returned.
	public static string run(string data_folder, string commands, string options = "", IDictionary<string, string> settings = null,
		string kill_at_line = null, int kill_at_count = 1)
	{
		string host = Path.Combine(AppContext.BaseDirectory, "host.dll");
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + host + "\" --data \"" + data_folder + "\" " + options)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		if (settings != null)
		{
			foreach (KeyValuePair<string, string> setting in settings)
			{
				start.Environment[setting.Key] = setting.Value;
			}
		}
		using (Process process = Process.Start(start))
		{
			Task<string> output = kill_at_line == null ? process.StandardOutput.ReadToEndAsync()
				: Task.Run(() => output_until_line(process.StandardOutput, kill_at_line, kill_at_count));
			Task<string> error = process.StandardError.ReadToEndAsync();
			foreach (string line in commands.TrimEnd('\n').Split('\n'))
			{
				process.StandardInput.Write(line + "\n");
				process.StandardInput.Flush();
				int pause;
				if (line.StartsWith(PAUSE) && int.TryParse(line.Substring(PAUSE.Length), out pause))
				{
					Thread.Sleep(pause);
				}
			}
			if (kill_at_line != null)
			{
				// the input is left open: at its end the host would quit
				bool printed = output.Wait(TIMEOUT_MS);
				process.Kill(true);
				process.WaitForExit();
				if (!printed)
				{
					throw new TimeoutException("the host did not print \"" + kill_at_line + "\" in time:\n" + error.Result);
				}
				return output.Result + error.Result;
			}
			process.StandardInput.Close();
			if (!process.WaitForExit(TIMEOUT_MS))
			{
				process.Kill(true);
				throw new TimeoutException("the host did not quit in time:\n" + output.Result + error.Result);
			}
			return output.Result + error.Result;
		}
	}

	// the lines read up to the count-th one starting with the text
	private static string output_until_line(StreamReader reader, string line_start, int count)
	{
		StringBuilder output = new StringBuilder();
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			output.Append(line).Append('\n');
			if (line.StartsWith(line_start) && --count == 0)
			{
				break;
			}
		}
		return output.ToString();
	}

	// the text each "show" printed, from its screen to its XP
	public static List<string> show_blocks(string output)
	{
		List<string> blocks = new List<string>();
		foreach (Match match in Regex.Matches(output, @"> show\n(.*?\nxp: \d+)", RegexOptions.Singleline))
		{
			blocks.Add(match.Groups[1].Value);
		}
		return blocks;
	}

	// the number after the text in what a show printed, e.g. ("\ncoins: ") or ("CoinGold x"); 0 if the text is not there
	public static int number_after(string show, string text)
	{
		Match match = Regex.Match(show, Regex.Escape(text) + @"(-?\d+)");
		return match.Success ? int.Parse(match.Groups[1].Value) : 0;
	}
}

// What a player does again and again in these tests.
public static class Steps
{
	// a new player's first-time tutorial: a coin dropped and collected, the initial prize collected, every screen tapped
	public const string FTUE = "wait 3\ntouch CoinDropButton\nwait 1\nenter Collector CoinGold(Clone)\nwait 1\ntap OK\nwait 1\n" +
		"enter Collector BearPink(Clone)\nwait 1\ntap OK\nwait 1\ntap OK\nwait 1\n";

	// a returning player's way to the board: the welcome screen's continue button
	public const string TO_THE_BOARD = "wait 3\ntap ContinueButton\nwait 1\n";

	// two runs of six coins collected together: the coin bonus counter reaches its requirement, a special item drops
	public static readonly string SPECIAL_DROP = repeat(repeat("enter Collector CoinGold(Clone)\n", 6) + "wait 1.5\n", 2);

	public static string repeat(string text, int times)
	{
		return new StringBuilder().Insert(0, text, times).ToString();
	}
}
