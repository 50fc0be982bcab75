using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// XP and levels (Progression, ProgressionUI, LevelBonusManager) and coin regeneration (RegenManager, RegenManagerUI,
// LogoffTimeTracking, WelcomeScreenDisplay), run through the host as a player plays.
public class ProgressionTests
{
	[Fact]
	public void a_collected_xp_coin_fills_the_xp_bar_levels_up_shows_the_popup_and_pays_the_level_bonus()
	{
		string data = HostRun.new_data_folder();
		string output = HostRun.run(data, Steps.FTUE + "show\n" + Steps.SPECIAL_DROP + Steps.SPECIAL_DROP +
			"show\nenter Collector CoinXP50(Clone)\nwait 0.5\nshow\nwait 4\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");

		// the prize of the tutorial gave the first XP point
		Assert.Contains("label LevelLabel: Level 1\n", shows[1]);
		Assert.Contains("label XPLabel: XP 2%\n", shows[1]);
		Assert.Contains("xp: 1\n", shows[1]);

		// the XP coin: 50 XP, level 2 (40 XP) with 11 of the next 60, the level-up popup, and the first of the machine's
		// level bonuses (25 coins) paid
		Assert.Matches(new Regex(@"board: .*CoinXP50 x1"), shows[2]);
		int coins_before = HostRun.number_after(shows[2], "\ncoins: ");
		Assert.Contains("level: 2\n", shows[3]);
		Assert.Contains("xp: 51\n", shows[3]);
		Assert.Contains("label LevelLabel: Level 2\n", shows[3]);
		Assert.Contains("label XPLabel: XP 18%\n", shows[3]);
		Assert.Contains("label PopupText: Level Up!\n", shows[3]);
		Assert.Contains("label PopupLevelLabel: Level 2\n", shows[3]);
		Assert.Equal(coins_before + 25, HostRun.number_after(shows[3], "\ncoins: "));

		// the popup goes after its time; the level is saved with the game
		Assert.DoesNotContain("Level Up!", shows[4]);
		Assert.DoesNotContain("Exception:", output.Replace("SocketException", ""));
		Assert.Contains("i\tPlayer.Level\t2", Saves.saved_text(data));
		Directory.Delete(data, true);
	}

	[Fact]
	public void coins_regenerate_while_playing_and_for_the_time_away_shown_on_the_welcome_screen()
	{
		string data = HostRun.new_data_folder();

		// ten coins dropped: below the regeneration limit the HUD counts down to the next coin, one comes each period
		string first = HostRun.run(data, Steps.FTUE + Steps.repeat("touch CoinDropButton\nwait 0.5\n", 10) + "show\nwait 30\nshow\nquit\n");
		string[] shows = Regex.Split(first, "> show\n");
		Assert.Matches(new Regex(@"label RegenCountdownLabel: Next coin in 0:\d\d\n"), shows[1]);
		int coins_at_quit = HostRun.number_after(shows[2], "\ncoins: ");
		Assert.Equal(HostRun.number_after(shows[1], "\ncoins: ") + 1, coins_at_quit);
		Assert.True(coins_at_quit < 30);

		// five minutes away (the saved logoff time): a coin a minute, shown on the welcome screen with the rates and the limit
		Saves.set_saved_values(data, "s:logoff_time:" + DateTime.Now.AddMinutes(-5).ToBinary());
		string second = HostRun.run(data, "wait 3\nshow\ntap ContinueButton\nwait 1\nshow\nquit\n");
		shows = Regex.Split(second, "> show\n");
		Assert.Contains("screen: Welcome\ndialogs: WelcomeDialog(Clone)\n", shows[1]);
		Assert.Contains("label WelcomeText: While you were offline you gained 5 coins.\n", shows[1]);
		Assert.Contains("label RegenRatesText: 60 Seconds 30 Seconds 30 Coins\n", shows[1]);
		Assert.Equal(coins_at_quit + 5, HostRun.number_after(shows[1], "\ncoins: "));
		Assert.Contains("screen: Main\ndialogs: \n", shows[2]);
		Directory.Delete(data, true);
	}

	[Fact]
	public void time_away_fills_the_wallet_only_up_to_the_regen_limit_and_a_full_wallet_gets_none()
	{
		string data = HostRun.new_data_folder();
		string first = HostRun.run(data, Steps.FTUE + Steps.repeat("touch CoinDropButton\nwait 0.5\n", 5) + "show\nquit\n");
		int coins_at_quit = HostRun.number_after(first, "\ncoins: ");
		Assert.InRange(coins_at_quit, 21, 29);

		// an hour away: the coins up to the limit (30) only
		Saves.set_saved_values(data, "s:logoff_time:" + DateTime.Now.AddMinutes(-60).ToBinary());
		string capped = HostRun.run(data, "wait 3\nshow\ntap ContinueButton\nwait 1\nquit\n");
		Assert.Contains("label WelcomeText: While you were offline you gained " + (30 - coins_at_quit) + " coins.\n", capped);
		Assert.Contains("coins: 30\n", capped);
		Assert.DoesNotContain("label RegenCountdownLabel", capped);

		// at the limit: no coins, the over-limit text
		Saves.set_saved_values(data, "s:logoff_time:" + DateTime.Now.AddMinutes(-60).ToBinary());
		string full = HostRun.run(data, "wait 3\nshow\nquit\n");
		Assert.Contains("label WelcomeText: You already have more coins than the Coin Regeneration Limit.\n", full);
		Assert.Contains("coins: 30\n", full);
		Directory.Delete(data, true);
	}

	[Fact]
	public void the_level_bonus_raises_the_regen_limit_with_its_popup_and_the_welcome_screen_shows_the_new_limit()
	{
		// a player at level 2, one XP short of 3: the next level's bonus is the machine's second, +1 regen limit
		string data = Saves.player_with_a_prize_on_the_board("i:Player.Level:2", "i:current_xp:99", "i:Player.PrevLevelXp:40", "i:Player.NextLevelXp:100");
		string output = HostRun.run(data, "wait 3\nshow\ntap ContinueButton\nwait 1\nenter Collector BearBlue(Clone)\nwait 0.5\nshow\nwait 3.5\nshow\nquit\n");
		string[] shows = Regex.Split(output, "> show\n");
		Assert.Contains("label RegenRatesText: 60 Seconds 30 Seconds 30 Coins\n", shows[1]);
		Assert.Contains("level: 3\n", shows[2]);
		Assert.Contains("label PopupText: Level Up!\n", shows[2]);
		Assert.Contains("label PopupText: +1 Coin Regeneration Limit!\n", shows[3]);
		Assert.Contains("i\tLevelBonusManager.RegenLimitBonus\t1", Saves.saved_text(data));

		Saves.set_saved_values(data, "s:logoff_time:" + DateTime.Now.AddMinutes(-5).ToBinary());
		string second = HostRun.run(data, "wait 3\nshow\nquit\n");
		Assert.Contains("label RegenRatesText: 60 Seconds 30 Seconds 31 Coins\n", second);
		Directory.Delete(data, true);
	}
}
