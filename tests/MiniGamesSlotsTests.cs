using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The Casino's mini-games through the host: the slot machine (a slot chip from the board gives a spin, the HUD's spin
// button opens the slot machine with its lever, its back button puts it away; without spins the buy-spins dialog sells
// spins for dozer dollars) and the gamblers box (a chance chip opens it, its reel lands on a reward given when it
// closes). The player plays the Chip Dozer at level 25 (a returning player's saved state) on its first board, as the
// machine lays it out (a slot chip and a chance chip among its chips). The lever is pulled by the host's touch, which
// moves down across it.
public class MiniGamesSlotsTests
{
	[Fact]
	public void a_slot_chip_gives_a_spin_that_the_lever_spends_on_the_reels_whose_win_drops_onto_the_board()
	{
		string data = Saves.player_with_a_prize_on_the_board(Saves.CASINO_PLAYER);
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "enter Collector CoinSlots(Clone)\nwait 1\ntap SpinButton\nwait 2\nshow\n" +
			"touch LeverButton\nwait 15\nshow\ntap CloseButton\nwait 6\nshow\ntap BackButton\nwait 2\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");
		Assert.Contains("label SpinsCounter: Spins: 1\n", shows[1]);
		Assert.Contains("label Label: BackButton\n", shows[1]);
		Assert.DoesNotContain("CoinSlots", shows[1]);
		// the lever pulled down spins the reels: the spin is spent, the reels land on a win, and out of spins the
		// buy-spins dialog follows
		Assert.Contains("label SpinsCounter: Spins: 0\n", shows[2]);
		Assert.Contains("label RewardLabel: Coins!\n", shows[2]);
		Assert.Contains("label RewardAmount: 10\n", shows[2]);
		Assert.Contains("dialogs: BuySpinsDialog\n", shows[2]);
		// the won coins drop from the slot machine onto the board
		Assert.Equal(HostRun.number_after(shows[1], "CoinGold x") + 10, HostRun.number_after(shows[3], "CoinGold x"));
		Assert.DoesNotContain("SpinsCounter", shows[4]);
		Assert.Contains("i\tMiniGame.SlotMachine.Consumable\t0", Saves.saved_text(data));
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Directory.Delete(data, true);
	}

	[Fact]
	public void without_spins_the_spin_button_opens_the_buy_spins_dialog_whose_spins_cost_dozer_dollars()
	{
		string data = Saves.player_with_a_prize_on_the_board(Saves.CASINO_PLAYER);
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "tap SpinButton\nwait 1\nshow\ntap BuySpins\nwait 1\nshow\n" +
			"tap SpinButton\nwait 2\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");
		Assert.Contains("dialogs: BuySpinsDialog\n", shows[1]);
		Assert.Contains("label Cost: 3 Dozer Dollars\n", shows[1]);
		Assert.Contains("dialogs: \n", shows[2]);
		Assert.Equal(HostRun.number_after(shows[1], "\ndozer dollars: ") - 3, HostRun.number_after(shows[2], "\ndozer dollars: "));
		Assert.Contains("label SpinsCounter: Spins: 5\n", shows[3]);

		// not enough dozer dollars: the cannot-afford dialog over it, no spins
		string poor = Saves.player_with_a_prize_on_the_board(Saves.with(Saves.CASINO_PLAYER, "i:total_dozer_dollars:2"));
		string[] poor_shows = Regex.Split(HostRun.run(poor, Steps.TO_THE_BOARD + "tap SpinButton\nwait 1\ntap BuySpins\nwait 1\nshow\nquit\n"), "> show\n");
		Assert.Contains("dialogs: BuySpinsDialog, CannotAffordDialog\n", poor_shows[1]);
		Assert.Contains("dozer dollars: 2\n", poor_shows[1]);
		Assert.DoesNotContain("i\tMiniGame.SlotMachine.Consumable\t5", Saves.saved_text(poor));
		Directory.Delete(data, true);
		Directory.Delete(poor, true);
	}

	[Fact]
	public void a_chance_chip_opens_the_gamblers_box_whose_reward_showers_coins_when_it_closes()
	{
		string data = Saves.player_with_a_prize_on_the_board(Saves.CASINO_PLAYER);
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "show\nenter Collector CoinGambler(Clone)\nwait 1\nshow\nwait 4\nshow\nwait 3\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");
		int gold = HostRun.number_after(shows[1], "CoinGold x");
		// the box's reel of rewards
		Assert.Contains("label Amount: 10\n", shows[2]);
		Assert.DoesNotContain("CoinGambler", shows[2]);
		// the first chance chip of the machine lands on the jackpot: its popup and its coin shower on the board
		Assert.Contains("label PopupText: Jackpot!\n", shows[3]);
		Assert.DoesNotContain("label Amount: 10\n", shows[3]);
		Assert.True(HostRun.number_after(shows[4], "CoinGold x") >= gold + 20, shows[4]);
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Directory.Delete(data, true);
	}
}
