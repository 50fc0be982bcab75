// The app variants' own views (Haunted, Jackpot; their machines and mini-game parts are in Machines.cs, MiniGames.cs,
// Jackpot.cs and MiniGamesSlots.cs): the variant's tutorial manager in the UI (HauntedTutorialManager,
// JackpotTutorialManager: their tips open under it) with its tip prefabs (a text and the button that dismisses it, the
// game paused until then), the variant's HUD counters (Haunted's ghost coins and full moon time, Jackpot's spins) and
// the Jackpot app's views (Jackpot.cs: its dialogs, the slot machine's HUD loader, the HUD's buy-spins dialog and letters).
using UnityEngine;

public static class Variants
{
	private const string TIPS = "Tutorials/";

	// per tutorial manager, its tips: field (a ResourceID, or a LeanplumResourceSelector when the name ends in
	// "tutorial"), prefab name, text, the callback of its button ("" for none: something else dismisses it)
	private static readonly object[][] TUTORIALS =
	{
		new object[] { typeof(HauntedTutorialManager), new[]
		{
			new[] { "m_ghost_hunt_coin_box_tutorial_resource_id", "GhostCoinBoxTip", "Get ghost coins from the bonus items!", "" },
			new[] { "m_ghost_hunt_keep_playing_tutorial", "KeepPlayingTip", "Keep playing to open the next chest!", "HauntedTutorialManager.OnGhostHuntKeepPlayingTutorialClicked" },
			new[] { "m_full_moon_coin_collect_tutorial_resource_id", "MoonCoinTip", "A moon coin! The full moon turns coins and prizes rare.", "HauntedTutorialManager.OnMoonCoinCollectTutorialClicked" },
			new[] { "m_full_moon_rare_prize_tutorial_resource_id", "RarePrizeTip", "The full moon turned a prize rare!", "HauntedTutorialManager.OnFullMoonRarePrizeTutorialClicked" },
			new[] { "m_full_moon_more_time_tutorial_resource_id", "MoreTimeTip", "Buy more full moon time with Dozer Dollars!", "HauntedTutorialManager.OnFullMoonTimeTutorialClicked" },
			new[] { "m_daily_gift_tutorial_resource_id", "DailyGiftTip", "Open your daily gift!", "" },
		} },
		new object[] { typeof(JackpotTutorialManager), new[]
		{
			new[] { "m_slot_machine_spin_button_tutorial", "SpinButtonTip", "Won spins? Tap the spins button to play the slot machine!", "JackpotTutorialManager.OnSpinButtonTutorialClicked" },
			new[] { "m_jackpot_letter_tutorial_resource_id", "JackpotLetterTip", "Collect the letters J-A-C-K-P-O-T for the jackpot!", "JackpotTutorialManager.OnJackpotTutorialClicked" },
		} },
	};

	// the variants' HUD counters: HUD component, label, named value (a number), prefix
	private static readonly object[][] HUD_COUNTERS =
	{
		new object[] { typeof(HUDHaunted), "GhostCoinCounter", "GhostHunt.ConsumableCount", "Ghost coins: " },
		new object[] { typeof(HUDJackpot), "SpinCounter", "JackpotSlotMachine.Spins", "Spins: " },
	};
	private const float HUD_COUNTER_Y = 280f;

	// the variant's counters and views on a HUD prefab (by its HUD component)
	public static void build_hud(GameObject hud)
	{
		foreach (object[] counter in HUD_COUNTERS)
		{
			if (hud.GetComponent((System.Type)counter[0]) != null)
			{
				MiniGames.bound_label(hud, (string)counter[1], (string)counter[2], (string)counter[3], HUD_COUNTER_Y).width = 400;
			}
		}
		if (hud.GetComponent<HUDHaunted>() != null)
		{
			MiniGames.full_moon_countdown(hud, HUD_COUNTER_Y - 50f);
		}
		if (hud.GetComponent<HUDJackpot>() != null)
		{
			Jackpot.build_hud(hud, hud.GetComponent<HUDJackpot>());
		}
	}

	private static System.Type tutorial_manager_of_app()
	{
		if (Platforms.IsHaunted)
		{
			return typeof(HauntedTutorialManager);
		}
		return Platforms.IsJackpot ? typeof(JackpotTutorialManager) : null;
	}

	// the tips of the app's tutorial manager and the Jackpot app's views
	public static void register()
	{
		if (Platforms.IsJackpot)
		{
			Jackpot.register();
		}
		foreach (object[] row in TUTORIALS)
		{
			if ((System.Type)row[0] == tutorial_manager_of_app())
			{
				foreach (string[] tip in (string[][])row[1])
				{
					StartBuilder.register(TIPS + ((System.Type)row[0]).Name + "/" + tip[1], tip_prefab(tip));
				}
			}
		}
	}

	// the app's tutorial manager in the UI, with its tips, and the Jackpot slot machine's HUD loader
	public static void build(GameObject ui)
	{
		if (Platforms.IsJackpot)
		{
			Jackpot.build_ui(ui);
		}
		System.Type manager_type = tutorial_manager_of_app();
		if (manager_type == null)
		{
			return;
		}
		GameObject panel = Ui.panel(ui, manager_type.Name, 35);
		Component manager = panel.AddComponent(manager_type);
		foreach (object[] row in TUTORIALS)
		{
			if ((System.Type)row[0] != manager_type)
			{
				continue;
			}
			foreach (string[] tip in (string[][])row[1])
			{
				string path = TIPS + manager_type.Name + "/" + tip[1];
				if (tip[0].EndsWith("tutorial"))
				{
					ResourceLoader loader = StartBuilder.child<ResourceLoader>(panel, tip[1] + "Loader");
					StartBuilder.set_fields(loader, "m_or_resource_path", path, "m_unload_on_machine_switch", false);
					LeanplumResourceSelector selector = loader.gameObject.AddComponent<LeanplumResourceSelector>();
					StartBuilder.set_list(selector, "m_resource_loader_list", loader);
					StartBuilder.set_field(manager, tip[0], selector);
				}
				else
				{
					StartBuilder.set_field(manager, tip[0], StartBuilder.resource_id(path));
				}
			}
		}
	}

	private static GameObject tip_prefab(string[] tip)
	{
		GameObject prefab = StartBuilder.template(tip[1], typeof(UIPanel));
		prefab.layer = Ui.LAYER;
		Ui.sprite(prefab, "Background", Dialogs.DIALOG_WIDTH, 300, 0);
		Dialogs.text(prefab, "Text", tip[2], 50f);
		if (tip[3].Length > 0)
		{
			Dialogs.button(prefab, "OK", tip[3], -80f, true);
		}
		return prefab;
	}
}
