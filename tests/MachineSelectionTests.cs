using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Machine selection (Menus.load_machine_select, MachineSelectionUI, MachineSelectButton, MachineProxy,
// MachineUnlockEvents) run through the host. The player here has played up to level 24 (the saved level and XP of
// the first session are raised, as a returning player's save would have them); the level-up to 25 that unlocks the
// Chip Dozer comes from a prize the player collects.
public class MachineSelectionTests
{
	[Fact]
	public void a_machine_unlocked_by_level_is_chosen_and_loaded_with_its_hud_the_old_one_saved()
	{
		// a player drawn into the Casino's disabled A/B case: at level 25 still no machine selection
		string data = level_24_player("i:AB.CasinoEnabled:0");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector BearBlue(Clone)\nwait 4\ntap MachinesButton\nwait 2\nshow\nquit\n");
		Assert.Contains("> no active object to touch: MachinesButton\n", output);
		Assert.Contains("screen: Main\n", output);
		Assert.Contains("level: 25\n", output);
		Directory.Delete(data, true);

		// in the Casino's enabled case
		data = level_24_player("i:AB.CasinoEnabled:1");
		output = HostRun.run(data,
			Steps.TO_THE_BOARD + "tap MachinesButton\nwait 2\nshow\ntap Close\nwait 1\ntap CasinoColumn/Machine\nwait 1\nshow\n" +
			"tap RedBrickColumn/Machine\nwait 2\nshow\nenter Collector BearBlue(Clone)\nwait 4\nshow\n" +
			"tap MachinesButton\nwait 2\ntap CasinoColumn/Machine\nwait 2\nshow\ntap OK\nwait 1\ntap MachinesButton\nwait 2\n" +
			"tap RedBrickColumn/Machine\nwait 2\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");

		// the screen lists the app's machines; at level 24 it offers to pick a dozer, and the Chip Dozer stays locked
		Assert.Contains("screen: MachineSelect\n", shows[1]);
		Assert.Contains("label RedBrickLabel: RedBrick\n", shows[1]);
		Assert.Contains("label CasinoLabel: Casino (level 25)\n", shows[1]);
		Assert.Contains("dialogs: PickADozerDialog(Clone)\n", shows[1]);
		Assert.Contains("screen: MachineSelect\n", shows[2]);
		Assert.Contains("dialogs: \n", shows[2]);
		Assert.Contains("screen: Main\n", shows[3]);
		Assert.Contains("label Label: MachinesButton\n", shows[3]);
		string red_brick_board = Regex.Match(shows[4], @"board: .*\n").Value;

		// the collected prize makes level 25: the Chip Dozer is chosen, loaded with its board, HUD and first tutorial
		Assert.Contains("level: 25\n", shows[4]);
		Assert.Contains("screen: Main\n", shows[5]);
		Assert.Contains("dialogs: FTUEChipDozerWelcome(Clone)\n", shows[5]);
		Assert.Matches(new Regex(@"board: .*FancyBearPink x1"), shows[5]);
		Assert.Contains("label LevelLabel: Level 25\n", shows[5]);
		Assert.Contains("label Label: MachinesButton\n", shows[5]);

		// back on the first machine: its board was saved when it was shut down
		Assert.Contains(red_brick_board, shows[6]);
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Directory.Delete(data, true);
	}

	[Fact]
	public void without_the_hud_menu_the_level_ups_to_the_chip_dozer_open_their_dialogs()
	{
		// the A/B buckets of this player: the layout without the HUD menu, the Chip Dozer enabled; the dozers-added
		// dialog of level 8 already seen
		string data = level_24_player("i:AB.CasinoEnabled:1", "i:MachineUnlock.EverShownDozersAddedDialog:1");
		Saves.set_ab_overrides(data, "\"HUD_MENU_ENABLED\": false");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector BearBlue(Clone)\nwait 1\nshow\n" +
			"tap Play\nwait 2\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");
		Assert.Contains("dialogs: ChipDozerUnlockedDialog(Clone)\n", shows[1]);
		Assert.Contains("label Text: You unlocked the Chip Dozer!\n", shows[1]);
		Assert.Contains("screen: MachineSelect\n", shows[2]);
		Assert.Contains("i\tMachineUnlock.Casino.DialogShown\t1", Saves.saved_text(data));
		Directory.Delete(data, true);

		// the level-up to 8 opens the dozers-added dialog (of the dialog manager's CloseDialog), which its OK closes
		data = Saves.player_with_a_prize_on_the_board("i:Player.Level:7", "i:current_xp:499", "i:Player.PrevLevelXp:400",
			"i:Player.NextLevelXp:500", "i:AB.CasinoEnabled:1", "i:RateUsSystem::Rated:1");
		Saves.set_ab_overrides(data, "\"HUD_MENU_ENABLED\": false");
		shows = Regex.Split(HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector BearBlue(Clone)\nwait 1\nshow\ntap OK\nwait 1\nshow\nquit\n"), "> show\n");
		Assert.Contains("dialogs: NewMachinesAddedDialog(Clone)\n", shows[1]);
		Assert.Contains("dialogs: \n", shows[2]);
		Directory.Delete(data, true);
	}

	// a player who went through the first-time tutorial (the scripted prize BearBlue left on the board), then played
	// up to level 24, one XP short of 25, and rated the game when asked (else the rate-us dialog comes at level 25);
	// plus the given saved values
	private static string level_24_player(params string[] more_values)
	{
		return Saves.player_with_a_prize_on_the_board(Saves.with(new[] { "i:Player.Level:24", "i:current_xp:2019", "i:Player.PrevLevelXp:1902",
			"i:Player.NextLevelXp:2020", "i:RateUsSystem::Rated:1" }, more_values));
	}
}
