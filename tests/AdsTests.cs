using System.IO;
using Xunit;

// Rewarded videos, interstitials, the remove-ads offer, the offer wall and the more games page, run through the host
// as a player would, with the ad stand-ins (the players here skip the first-time tutorial: an A/B override in their
// data folder, or a save past it; a development build, so that Chartboost and Tapjoy print what they show).
public class AdsTests
{
	// the interstitial limits of a new player (100 coins dropped after the install, 50 after an update, 3 minutes after
	// any interstitial) lifted for a placement, and its idle time made 3 s
	private static string no_new_player_limits(string placement)
	{
		return string.Format("\"InterstitialValues.{0}.NewUserCooldownCoins\": -1, \"InterstitialValues.{0}.UpdatingUserCooldownCoins\": -1, " +
			"\"InterstitialValues.{0}.GlobalCoolDownEnabled\": 0, \"InterstitialValues.{0}.IdleDisplayTime\": 0.05", placement);
	}

	[Fact]
	public void the_free_dozer_dollars_button_shows_a_video_and_grants_its_reward()
	{
		string data = Saves.new_player_with_ab_overrides(Saves.NO_TUTORIAL_OVERRIDES);
		string output = HostRun.run(data, "wait 3\ntap FreeDozerDollarsButton\nwait 1\nshow\nquit\n");
		Assert.Contains("[AdColony] showing incentivized AdColony_FreeDozerDollars", output);
		Assert.Contains("dozer dollars: 11", output);
		Directory.Delete(data, true);
	}

	[Fact]
	public void an_idle_player_gets_an_interstitial_and_quitting_shows_the_quit_ad_first()
	{
		// on the default settings (no A/B override file): a player past the first-time tutorial who has dropped more
		// coins than a new player's limit; after the welcome screen the starter pack is offered, which the player closes
		string[] player = { "i:ftue_tutorial_section:4", "i:Statistics::CoinsDroppedLifetime:101" };
		string to_the_board = Steps.TO_THE_BOARD + "tap Close\nwait 1\n";

		// idle for the idle time (5 minutes of play): the idle ad; quitting just after it shows no quit ad (the
		// interstitials' global cooldown), the game quits
		string data = Saves.new_save(player);
		string output = HostRun.run(data, to_the_board + "wait 250\nshow\nwait 90\nshow\nkey escape\nwait 0.5\ntap Quit\nwait 1\nshow\nquit\n", "--development");
		string[] parts = output.Split("> show");
		Assert.DoesNotContain("[Chartboost] showing interstitial", parts[0]);
		Assert.Contains("[Chartboost] showing interstitial Chartboost_idle", parts[1]);
		Assert.Equal(3, parts.Length);
		Assert.DoesNotContain("[Chartboost] showing interstitial Chartboost_game_quit", output);
		Directory.Delete(data, true);

		// quitting: the quit ad first, then the game quits
		data = Saves.new_save(player);
		output = HostRun.run(data, to_the_board + "key escape\nwait 0.5\ntap Quit\nwait 1\nshow\nquit\n", "--development");
		Assert.Contains("[Chartboost] showing interstitial Chartboost_game_quit", output);
		Assert.DoesNotContain("> show", output);
		Directory.Delete(data, true);
	}

	[Fact]
	public void the_remove_ads_offer_comes_instead_of_an_interstitial_when_its_count_is_reached()
	{
		// a player in the remove-ads promotion (case IntervalAds of its A/B test) who has seen 24 interstitials
		string data = Saves.new_save("i:AB::RemoveAdsPromo:1", "i:Ads.RemoveAdsInterstitialCount:24");
		Saves.set_ab_overrides(data, Saves.NO_TUTORIAL_OVERRIDES + ", " + no_new_player_limits("Idle"));
		string output = HostRun.run(data, "wait 6\nshow\nkey escape\nwait 0.5\nshow\nquit\n", "--development");
		string[] shows = output.Split("> show");
		Assert.DoesNotContain("[Chartboost] showing interstitial", output);
		Assert.Contains("dialogs: RemoveAdsInterstitial", shows[1]);
		Assert.Contains("label Text: Remove all ads!", shows[1]);
		Assert.Contains("dialogs: \n", shows[2]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void free_coins_open_the_offer_wall_and_more_games_the_more_games_page()
	{
		string data = Saves.new_player_with_ab_overrides(Saves.NO_TUTORIAL_OVERRIDES);
		string output = HostRun.run(data, "wait 3\ntap FreeCoinsButton\nwait 1\nshow\nkey escape\nwait 0.5\nkey escape\nwait 0.5\ntap MoreGames\nwait 1\nshow\nquit\n", "--development");
		string[] shows = output.Split("> show");
		// the offer wall was shown and closed (Tapjoy asks for its next content), no offer completed: no coins
		Assert.Equal(2, shows[0].Split("[Tapjoy] content ready for placement offer_wall").Length - 1);
		Assert.Contains("coins: 30\n", shows[1]);
		Assert.Contains("[Chartboost] showing interstitial Chartboost_more_games_exit", shows[1]);
		Directory.Delete(data, true);
	}
}
