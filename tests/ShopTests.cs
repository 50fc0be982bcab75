using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The shop, the offer packs and the coin sale, run through the host as a player would (the players here skip the
// first-time tutorial: an A/B override in their data folder).
public class ShopTests
{
	[Fact]
	public void the_coin_and_dozer_dollar_shops_list_their_tiers()
	{
		string data = Saves.new_player_with_ab_overrides(Saves.NO_TUTORIAL_OVERRIDES);
		string output = HostRun.run(data, "wait 3\ntap CoinShopButton\nwait 1\nshow\ntap OpenDozerDollarShop\nwait 1\nshow\nquit\n");
		string[] shows = output.Split("> show");
		Assert.Contains("dialogs: ShopDialog", shows[1]);
		Assert.Matches(new Regex("label Label: 60 Coins\nlabel Price: \\$0.99\nlabel Label: 200 Coins\nlabel Price: \\$2.99\n" +
			"label Label: 450 Coins\nlabel Price: \\$4.99\nlabel Label: 1000 Coins\nlabel Price: \\$9.99\n"), shows[1]);
		Assert.DoesNotContain("Sale:", shows[1]);
		Assert.DoesNotContain("SpecialOffer", shows[1]);
		Assert.Matches(new Regex("label Label: 10 Dozer Dollars\nlabel Price: \\$0.99\nlabel Label: 35 Dozer Dollars\nlabel Price: \\$2.99\n" +
			"label Label: 80 Dozer Dollars\nlabel Price: \\$4.99\n"), shows[2]);
		Assert.DoesNotContain("label Label: 60 Coins", shows[2]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void the_starter_pack_opens_after_the_welcome_screen_and_its_purchase_goes_to_the_store()
	{
		// a returning player who has dropped the coins the pack asks for (none, by an A/B override)
		string data = Saves.new_player_with_ab_overrides(Saves.NO_TUTORIAL_OVERRIDES + ", \"OfferPack.StarterPack01.RequirementCoins\": 0");
		HostRun.run(data, "wait 2\nquit\n");

		// the store is set up once the game has seen a connection: the connection test reports it 10 s after the start
		// (it then queries the date); the pack is offered only then. At the time server's default address the lookup
		// and the socket are done in the game's own frame; a name given instead is looked up in real time
		string output = HostRun.run(data, "wait 2\n" + HostRun.UNTIL + "\nwait 11\ntap ContinueButton\nwait 1\nshow\ntap BuyOfferPack\nwait 0.5\nshow\nquit\n",
			until: printed => printed.Contains("NetworkStateManager: Querying date from NTP server"));
		string[] shows = output.Split("> show");
		Assert.Contains("dialogs: OfferPackDialog", shows[1]);
		Assert.Contains("label Coins: 500 Coins", shows[1]);
		Assert.Contains("label DozerDollars: 20 Dozer Dollars", shows[1]);
		Assert.Contains("label Label: $1.99", shows[1]);
		Assert.Contains("label StatusText: Purchase Cancelled", shows[2]);
		Assert.Contains("coins: 30\ndozer dollars: 10", shows[2]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void an_active_coin_sale_opens_the_coin_shop_after_the_welcome_screen()
	{
		// a player whose first coin sale started a day ago (the sale's start is saved on the first day)
		string data = Saves.new_player_with_ab_overrides(Saves.NO_TUTORIAL_OVERRIDES);
		HostRun.run(data, "wait 2\nquit\n");
		Saves.set_saved_values(data, "s:IAP::PrimaryCoinSale::StartDate:" + DateTime.UtcNow.AddDays(-1).ToBinary());

		// the shop opens on the coin page with the sale's amounts and the sale's pack, which the player opens
		string output = HostRun.run(data, "wait 3\ntap ContinueButton\nwait 1\nshow\ntap SpecialOffer\nwait 1\nshow\nquit\n");
		string[] shows = output.Split("> show");
		Assert.Contains("dialogs: ShopDialog\n", shows[1]);
		Assert.Contains("label Label: 60 Coins\nlabel Price: $0.99\nlabel SaleValue: Sale: 72 Coins", shows[1]);
		Assert.Contains("dialogs: ShopDialog, OfferPackDialog", shows[2]);
		Assert.Contains("label Coins: 300 Coins", shows[2]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void a_themed_sale_from_the_ab_variables_shows_its_theme_in_the_shop_while_its_dates_last()
	{
		// the December sale (theme 12), from yesterday to three days on: the shop shows its theme
		string format = "yyyy-MM-ddTHH:mm:ss";
		string sale = ", \"THEMED_SALES_ENABLED\": true, \"THEMED_SALES_THEME\": 12, \"THEMED_SALES_START_DATE\": \"" + DateTime.Now.AddDays(-1).ToString(format) + "\"";
		string data = Saves.new_player_with_ab_overrides(Saves.NO_TUTORIAL_OVERRIDES + sale + ", \"THEMED_SALES_END_DATE\": \"" + DateTime.Now.AddDays(3).ToString(format) + "\"");
		string output = HostRun.run(data, "wait 3\ntap CoinShopButton\nwait 1\nshow\nquit\n");
		Assert.Contains("dialogs: ShopDialog\n", output);
		Assert.Contains("label ThemedSale: Theme 12\n", output);
		Directory.Delete(data, true);

		// once its end has passed, no theme
		data = Saves.new_player_with_ab_overrides(Saves.NO_TUTORIAL_OVERRIDES + sale + ", \"THEMED_SALES_END_DATE\": \"" + DateTime.Now.AddHours(-1).ToString(format) + "\"");
		output = HostRun.run(data, "wait 3\ntap CoinShopButton\nwait 1\nshow\nquit\n");
		Assert.Contains("dialogs: ShopDialog\n", output);
		Assert.DoesNotContain("ThemedSale", output);
		Directory.Delete(data, true);
	}
}
