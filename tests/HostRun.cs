// Test helper: runs the built host program (host.dll beside the tests) as its own process, as a player would start
// it, on a data folder, feeding commands on standard input; returns what it printed (standard output and error).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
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
	// added to the test's own; returns standard output and error
	public static string run(string data_folder, string commands, string options = "", IDictionary<string, string> settings = null)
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
			Task<string> output = process.StandardOutput.ReadToEndAsync();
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
			process.StandardInput.Close();
			if (!process.WaitForExit(TIMEOUT_MS))
			{
				process.Kill(true);
				throw new TimeoutException("the host did not quit in time:\n" + output.Result + error.Result);
			}
			return output.Result + error.Result;
		}
	}
}
