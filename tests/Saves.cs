// Test helper: a player's save in a data folder, as an earlier session would have left it. The saved values are the
// data folder's PlayerPrefs.txt (TYPE<tab>KEY<tab>VALUE a line); the tests give them as TYPE:KEY:VALUE (TYPE i, f or s;
// the key may hold "::"). The A/B values of the player's bucket are the game's override file, ABVariableOverrides.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

public static class Saves
{
	// the A/B overrides (JSON members) that turn the first-time tutorial and the coin shop tutorial off
	public const string NO_TUTORIAL_OVERRIDES = "\"FTUE_TUTORIAL_ENABLED\": false, \"COIN_SHOP_FTUE_ENABLED\": false";

	// a Casino (Chip Dozer) player at level 25, past the machine's tutorial
	public static readonly string[] CASINO_PLAYER =
	{
		"i:Player.Level:25", "i:current_xp:2100", "i:Player.PrevLevelXp:2020", "i:Player.NextLevelXp:2200", "s:LastActiveMachine:Casino",
		"i:AB.CasinoEnabled:1", "i:TutorialSection.ChipDozer:9",
	};

	// a player who went through the first-time tutorial and got its first scripted prize, BearBlue, left on the board
	// (made once, then copied for each test)
	private static readonly Lazy<string> s_player_with_a_prize_on_the_board = new Lazy<string>(delegate
	{
		string data = HostRun.new_data_folder();
		HostRun.run(data, Steps.FTUE + Steps.SPECIAL_DROP + "quit\n");
		return data;
	});

	public static string saved_values_file(string data)
	{
		return Path.Combine(data, "PlayerPrefs.txt");
	}

	// the text of the saved values file
	public static string saved_text(string data)
	{
		return File.ReadAllText(saved_values_file(data));
	}

	// the player's saved values by key
	public static Dictionary<string, string> saved_values(string data)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(saved_values_file(data)))
		{
			string[] parts = line.Split('\t');
			if (parts.Length == 3)
			{
				values[parts[1]] = parts[2];
			}
		}
		return values;
	}

	// sets saved values (TYPE:KEY:VALUE), replacing the key's line or adding one, as a longer play would have saved them
	public static void set_saved_values(string data, params string[] values)
	{
		string text = File.Exists(saved_values_file(data)) ? saved_text(data) : "";
		foreach (string value in values)
		{
			int first = value.IndexOf(':');
			int last = value.LastIndexOf(':');
			string type = value.Substring(0, first);
			string key = value.Substring(first + 1, last - first - 1);
			string line = type + "\t" + key + "\t" + value.Substring(last + 1);
			Regex existing = new Regex("^" + type + "\t" + Regex.Escape(key) + "\t.*$", RegexOptions.Multiline);
			text = existing.IsMatch(text) ? existing.Replace(text, line.Replace("$", "$$")) : text.TrimEnd('\n') + "\n" + line + "\n";
		}
		File.WriteAllText(saved_values_file(data), text.TrimStart('\n'));
	}

	// a new data folder whose save holds only the given values (TYPE:KEY:VALUE)
	public static string new_save(params string[] values)
	{
		string data = HostRun.new_data_folder();
		set_saved_values(data, values);
		return data;
	}

	// a new data folder of a player past the first-time tutorial, with the given saved values
	public static string returning_player(params string[] values)
	{
		return new_save(with(new[] { "i:ftue_tutorial_section:4" }, values));
	}

	// a new data folder of a player past the first-time tutorial who left the machine just now, its board holding the
	// items (as board gives them), with the given saved values
	public static string returning_player_with_board(string machine, string[] items, params string[] values)
	{
		return returning_player(with(with(new[] { "s:logoff_time:" + DateTime.Now.ToBinary() }, board(machine, items)), values));
	}

	// a copy of the player who went through the first-time tutorial with the prize left on the board, with the given
	// saved values
	public static string player_with_a_prize_on_the_board(params string[] values)
	{
		string data = HostRun.new_data_folder();
		foreach (string file in Directory.GetFiles(s_player_with_a_prize_on_the_board.Value))
		{
			File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
		}
		set_saved_values(data, values);
		return data;
	}

	// the saved values of the machine the player is on, already played once, whose board holds the items: coins
	// GROUP[:ITEM] (e.g. Basic, Dollar:DozerDollar) or other items SYSTEM:GROUP:ITEM (e.g. Prize:Watch:White)
	public static string[] board(string machine, params string[] items)
	{
		List<string> values = new List<string>
		{
			"s:LastActiveMachine:" + machine, "i:Machine." + machine + ".FirstTimeInit:1", "i:ItemStorage.NumCollectables." + machine + ":" + items.Length,
		};
		for (int i = 0; i < items.Length; i++)
		{
			string[] ids = items[i].Split(':');
			bool coin = ids.Length < 3;
			string key = string.Format("s:{0}.Item[{1:00}].", machine, i);
			values.Add(key + "SystemID:" + (coin ? "Coin" : ids[0]));
			values.Add(key + "GroupID:" + (coin ? ids[0] : ids[1]));
			values.Add(key + "ItemID:" + (coin ? (ids.Length > 1 ? ids[1] : "") : ids[2]));
		}
		return values.ToArray();
	}

	// that many basic coins, items of a board
	public static string[] coins(int count)
	{
		string[] coins = new string[count];
		for (int i = 0; i < count; i++)
		{
			coins[i] = "Basic";
		}
		return coins;
	}

	// the values, then more
	public static string[] with(string[] values, params string[] more)
	{
		List<string> all = new List<string>(values);
		all.AddRange(more);
		return all.ToArray();
	}

	// the player's A/B values (the game's override file): JSON members
	public static void set_ab_overrides(string data, string members)
	{
		File.WriteAllText(Path.Combine(data, "ABVariableOverrides.json"), "{ " + members + " }");
	}

	// a new player's data folder with the given A/B overrides
	public static string new_player_with_ab_overrides(string members)
	{
		string data = HostRun.new_data_folder();
		set_ab_overrides(data, members);
		return data;
	}
}
