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

	// a command line "#until" (a comment to the host) holds the next commands back until the run's condition holds on
	// what the host has printed so far, for an answer from outside the program (a server on this machine, a socket): the
	// game runs a game second at a time meanwhile, each once the one before has ended, up to a deadline in real time
	public const string UNTIL = "#until";
	private const int UNTIL_DEADLINE_MS = 30000;
	private const int UNTIL_POLL_MS = 100;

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
	// printed until then is returned. With until, the condition of the "#until" lines.
	public static string run(string data_folder, string commands, string options = "", IDictionary<string, string> settings = null,
		string kill_at_line = null, int kill_at_count = 1, Func<string, bool> until = null)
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
			StringBuilder printed = new StringBuilder();
			Task output = Task.Run(() => read_lines(process.StandardOutput, printed, kill_at_line, kill_at_count));
			Task<string> error = process.StandardError.ReadToEndAsync();
			int waits = 0;
			foreach (string line in commands.TrimEnd('\n').Split('\n'))
			{
				if (line == UNTIL)
				{
					waits = wait_until(process, printed, waits, until);
					continue;
				}
				process.StandardInput.Write(line + "\n");
				process.StandardInput.Flush();
				waits += line.StartsWith("wait ") ? 1 : 0;
			}
			if (kill_at_line != null)
			{
				// the input is left open: at its end the host would quit
				bool reached = output.Wait(TIMEOUT_MS);
				process.Kill(true);
				process.WaitForExit();
				if (!reached)
				{
					throw new TimeoutException("the host did not print \"" + kill_at_line + "\" in time:\n" + error.Result);
				}
				return text(printed) + error.Result;
			}
			process.StandardInput.Close();
			if (!process.WaitForExit(TIMEOUT_MS))
			{
				process.Kill(true);
				throw new TimeoutException("the host did not quit in time:\n" + text(printed) + error.Result);
			}
			output.Wait();
			return text(printed) + error.Result;
		}
	}

	// reads the lines into printed, up to the count-th one starting with the text (with a text) or to the end
	private static void read_lines(StreamReader reader, StringBuilder printed, string line_start, int count)
	{
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			lock (printed)
			{
				printed.Append(line).Append('\n');
			}
			if (line_start != null && line.StartsWith(line_start) && --count == 0)
			{
				break;
			}
		}
	}

	private static string text(StringBuilder printed)
	{
		lock (printed)
		{
			return printed.ToString();
		}
	}

	// a game second at a time (once the host has run the waits sent before) until the condition holds; returns the
	// waits sent
	private static int wait_until(Process process, StringBuilder printed, int waits, Func<string, bool> until)
	{
		Stopwatch deadline = Stopwatch.StartNew();
		while (true)
		{
			string so_far = text(printed);
			if (Regex.Matches(so_far, "^> wait ", RegexOptions.Multiline).Count >= waits)
			{
				if (until(so_far))
				{
					return waits;
				}
				process.StandardInput.Write("wait 1\n");
				process.StandardInput.Flush();
				waits++;
			}
			if (deadline.ElapsedMilliseconds > UNTIL_DEADLINE_MS || process.HasExited)
			{
				throw new TimeoutException("no answer in time:\n" + so_far);
			}
			Thread.Sleep(UNTIL_POLL_MS);
		}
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
