using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Bonus items through the host: the bonus items dialog of the HUD's button, an item's confirmation and its effect on
// the board for its dozer dollars, the cannot-afford dialog; the slide-in offers on the main screen leading to the
// item's purchase, or the cross promotion's to the store. The players have gone through the first-time tutorial (their
// saved values written before the run).
public class BonusItemsTests
{
	[Fact]
	public void the_bonus_items_dialog_lists_the_items_and_each_bought_after_its_confirmation_spends_dozer_dollars_and_starts_its_effect()
	{
		string data = Saves.returning_player("i:total_dozer_dollars:40");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "tap BonusItemsButton\nwait 0.5\nshow\ntap CoinShowerButton\nwait 0.5\nshow\n"
			+ buy("CoinShower") + "wait 1.5\nshow\n" + buy("GiantCoin") + "wait 1.5\nshow\n" + buy("GiftCoins") + buy("SpeedCoin") + "show\n"
			+ buy("PrizeBox") + "wait 2\nshow\n" + buy("CoinWalls") + "show\ntap CloseButton\nwait 1.5\nquit\n");
		List<string> shows = HostRun.show_blocks(output);

		// the dialog: every item of the machine with its cost
		Assert.Contains("dialogs: BonusItemsDialog\n", shows[0]);
		foreach (string item in new[] { "CoinShower:5", "CoinWalls:5", "GiantCoin:5", "GiftCoins:3", "SpeedCoin:3", "PrizeBox:5" })
		{
			string[] parts = item.Split(':');
			Assert.Contains("label " + parts[0] + "Cost: " + parts[1] + " Dozer Dollars\n", shows[0]);
		}
		Assert.DoesNotContain("ChanceChip", shows[0]);
		// an item's button opens its confirmation; nothing is spent yet
		Assert.Contains("dialogs: BonusItemsDialog, BonusItemConfirmationDialog\n", shows[1]);
		Assert.Contains("label HeaderText: Make it rain coins!\n", shows[1]);
		Assert.Contains("dozer dollars: 40\n", shows[1]);
		// bought: the confirmation closes, coins rain
		Assert.Contains("dialogs: BonusItemsDialog\n", shows[2]);
		Assert.Contains("dozer dollars: 35\n", shows[2]);
		Assert.Contains("CoinGold x53,", shows[2]);
		// a giant coin drops
		Assert.Contains("dozer dollars: 30\n", shows[3]);
		Assert.Contains("CoinGiant x1,", shows[3]);
		// five gift coins, and the plow speeds up
		Assert.Contains("dozer dollars: 24\n", shows[4]);
		Assert.Contains("label GiftCoinCounter: Gift Coins: 5\n", shows[4]);
		Assert.Contains("label PopupText: Speed Coin!\n", shows[4]);
		// the prize box drops its three prizes
		Assert.Contains("dozer dollars: 19\n", shows[5]);
		Assert.Equal(4, prizes_on_the_board(shows[5]));
		// the walls rise once the dialog is closed (their state saved as the player leaves)
		Assert.Contains("dozer dollars: 14\n", shows[6]);
		Assert.Contains("label PopupText: Coin Walls!\n", shows[6]);
		string prefs = Saves.saved_text(data);
		Assert.Contains("i\tRedBrick.CoinWall0.CoinWallState\t2", prefs);
		Assert.Contains("i\tRedBrick.CoinWall1.CoinWallState\t2", prefs);
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Directory.Delete(data, true);

		// the Casino's own item, the chance chip: bought, it opens the gamblers box (its reel of rewards)
		data = Saves.returning_player(Saves.with(Saves.CASINO_PLAYER, "i:total_dozer_dollars:40"));
		shows = HostRun.show_blocks(HostRun.run(data, Steps.TO_THE_BOARD + "tap BonusItemsButton\nwait 0.5\nshow\n" + buy("ChanceChip") + "wait 1\nshow\nquit\n"));
		Assert.Contains("label ChanceChipCost: 3 Dozer Dollars\n", shows[0]);
		Assert.Contains("dozer dollars: 37\n", shows[1]);
		Assert.Contains("label Amount: 10\n", shows[1]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void a_cancelled_confirmation_spends_nothing_and_too_few_dozer_dollars_open_the_cannot_afford_dialog_to_the_shop()
	{
		string data = Saves.returning_player("i:total_dozer_dollars:7");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "tap BonusItemsButton\nwait 0.5\ntap GiantCoinButton\nwait 0.5\ntap CancelButton\nwait 2\nshow\n"
			+ buy("CoinWalls") + buy("GiantCoin") + "wait 2\nshow\ntap GetDozerDollars\nwait 1\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);

		Assert.Contains("dialogs: BonusItemsDialog\n", shows[0]);
		Assert.Contains("dozer dollars: 7\n", shows[0]);
		Assert.DoesNotContain("CoinGiant", shows[0]);
		// 2 dozer dollars left after the walls: the giant coin's purchase opens the cannot-afford dialog over its confirmation
		Assert.Contains("dialogs: BonusItemsDialog, BonusItemConfirmationDialog, CannotAffordDialog\n", shows[1]);
		Assert.Contains("label Text: You need more Dozer Dollars!\n", shows[1]);
		Assert.Contains("dozer dollars: 2\n", shows[1]);
		Assert.DoesNotContain("CoinGiant", shows[1]);
		// whose button leads to the dozer dollar shop
		Assert.Contains("dialogs: BonusItemsDialog, BonusItemConfirmationDialog, ShopDialog\n", shows[2]);
		Assert.Contains("label Label: 10 Dozer Dollars\n", shows[2]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void on_the_board_the_offer_whose_conditions_hold_slides_in_and_leads_to_its_purchase()
	{
		string data = Saves.returning_player();
		// the first offer after the interval: the giant coin (the board is full); then a special coin at the front edge
		// makes the coin shower's offer take its place
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "show\nwait 5\nshow\nenter FrontEdgeTracker CoinRed(Clone)\nwait 6.5\nshow\n"
			+ "tap CoinShowerOffer\nwait 0.5\nshow\ntap CoinShowerConfirmationButton\nwait 1.5\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);

		Assert.DoesNotContain("OfferText", shows[0]);
		Assert.Contains("label GiantCoinOfferText: Giant Coin! Shake up the board!\n", shows[1]);
		Assert.Contains("label GiantCoinOfferCost: 5 Dozer Dollars\n", shows[1]);
		Assert.DoesNotContain("GiantCoinOffer", shows[2]);
		Assert.Contains("label CoinShowerOfferText: Coin Shower! Push those prizes off!\n", shows[2]);
		// its tap: the item's confirmation, then the purchase: the coins rain
		Assert.Contains("dialogs: BonusItemConfirmationDialog\n", shows[3]);
		Assert.Contains("label HeaderText: Make it rain coins!\n", shows[3]);
		Assert.DoesNotContain("OfferText", shows[3]);
		Assert.Contains("dozer dollars: 5\n", shows[4]);
		Assert.Contains("CoinGold x53,", shows[4]);
		// the offer bought weighs more next time
		Assert.Contains("i\tBonusTest.CoinShower\t28", Saves.saved_text(data));
		Directory.Delete(data, true);
	}

	[Fact]
	public void the_cross_promotion_offer_turned_on_slides_in_and_its_tap_opens_the_apps_store_page_then_waits_its_cooldown()
	{
		// the Haunted app's offer, turned on (A/B override) and put before the item offers; a player low on coins, who gets
		// the free coins offer (the offer wall) first. An offer that is no item waits for no purchase: the next ones follow
		string data = Saves.returning_player("i:total_coins:5");
		Saves.set_ab_overrides(data, "\"Toast.CoinDozerHaunted.Enabled\": true, \"Toast.CoinDozerHaunted.PriorityValue\": 100");
		string output = HostRun.run(data, Steps.TO_THE_BOARD + "wait 5\nshow\ntap FreeCoinsOffer\nwait 6\nshow\n" +
			"tap CoinDozerHauntedOffer\nwait 0.5\nshow\nwait 5.5\nshow\nquit\n");
		List<string> shows = HostRun.show_blocks(output);
		Assert.Contains("label FreeCoinsOfferText: Low on coins? Get free coins!\n", shows[0]);
		Assert.Contains("label CoinDozerHauntedOfferText: Play Coin Dozer: Haunted! Free in the store!\n", shows[1]);
		Assert.Contains("OpenURL: market://details?id=com.dalratec.coindozer.haunted\n> tap CoinDozerHauntedOffer", output);
		Assert.DoesNotContain("CoinDozerHauntedOffer", shows[2]);
		Assert.Contains("label GiantCoinOfferText: ", shows[3]);
		// shown within the hour (the A/B cooldown): the next offer instead
		Saves.set_saved_values(data, "i:total_coins:50");
		output = HostRun.run(data, Steps.TO_THE_BOARD + "wait 5\nshow\nquit\n");
		Assert.DoesNotContain("CoinDozerHauntedOffer", output);
		Assert.Contains("label GiantCoinOfferText: ", output);
		Directory.Delete(data, true);
	}

	// an item's button in the open bonus items dialog, then its confirmation's buy button
	private static string buy(string item)
	{
		return "tap " + item + "Button\nwait 0.5\ntap " + item + "ConfirmationButton\nwait 0.5\n";
	}

	// the number of prizes (the items of the machine's prize lines: neither coins nor puzzle pieces) in a show's board list
	private static int prizes_on_the_board(string show)
	{
		int prizes = 0;
		foreach (Match match in Regex.Matches(Regex.Match(show, "board: (.*)\n").Groups[1].Value, @"\b(?!Coin|Puzzle)(\w+) x(\d+)"))
		{
			prizes += int.Parse(match.Groups[2].Value);
		}
		return prizes;
	}
}
