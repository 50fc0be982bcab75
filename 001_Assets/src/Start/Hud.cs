// The HUD: HUDManager's object in the UI (it loads the machine type's HUD prefab under itself when a machine starts)
// and the HUD prefabs of the app's machines: the HUD's views of the other areas (Levels, MachineSelection, CoinLoop,
// Impulse), the HUD buttons along the bottom edge of the screen (each an OnClickUseCallbackRegistry calling its
// receiver), with the machine's own HUD component (HUDCasino, HUDPirates: their spin button calls them; HUDHaunted,
// HUDJackpot: they load the button layout, with its CoinDropIndicatorConfig, through a loader of their own).
using UnityEngine;

public static class Hud
{
	private const int BUTTON_WIDTH = 90;
	private const int BUTTON_HEIGHT = 80;

	// the buttons of every HUD: name, callback (of DefaultCallbackRegistry), x, y (UI pixels from the screen's centre)
	// (the counters and the machines button are along the top: Levels, CoinLoop, MachineSelection)
	private static readonly object[][] BUTTONS =
	{
		new object[] { "CoinCounterButton", "Menus.coin_counter_button_pressed_receiver", -300, -590 },
		new object[] { "CoinShopButton", "Menus.coin_shop_button_pressed_receiver", -200, -590 },
		new object[] { "DozerDollarShopButton", "Menus.dozer_dollar_shop_button_pressed_receiver", -100, -590 },
		new object[] { "FreeCoinsButton", "Menus.free_coins_button_pressed_receiver", 0, -590 },
		new object[] { "FreeDozerDollarsButton", "Menus.free_dozer_dollars_button_pressed_receiver", 100, -590 },
		new object[] { "MenuButton", "Menus.menu_button_pressed_reciever", 200, -590 },
		new object[] { "SettingsButton", "Menus.settings_button_pressed_receiver", 300, -590 },
		new object[] { "PrizesButton", "Menus.prizes_button_pressed", -300, -490 },
		new object[] { "PuzzlesButton", "Menus.open_puzzles_screen", -200, -490 },
		new object[] { "TreasuresButton", "Menus.open_treasures_screen", -100, -490 },
		new object[] { "BonusItemsButton", "Menus.bonus_items_button_pressed", 0, -490 },
		new object[] { "DailyGiftButton", "DailyGiftSystem.OpenDailyGiftDialog", 100, -490 },
		new object[] { "ShakeButton", "OnShakeButtonClicked", 200, -490 },
		new object[] { "SpinWheelButton", "SpinWheel.on_show_spin_wheel_screen_receiver", -300, -390 },
	};
	private const int OWN_BUTTON_X = 300;
	private const int OWN_BUTTON_Y = -490;
	// a second receiver of a button's tap, if the HUD has that button: button, callback
	private static readonly string[][] BADGES =
	{
		new[] { "MachinesButton", "MachineUnlockEvents.machine_selection_badge_pressed_receiver" },
	};

	// per app variant, its HUDs: machine type, Resources path, HUD component (or null), the machine's own button (name,
	// callback, of DefaultCallbackRegistry (else of the HUD component)) or null
	private static readonly object[][] STANDARD =
	{
		new object[] { MachineType.First, "Screens/OriginalMachineHUDVersion02", null, null },
		new object[] { MachineType.Second, "Screens/CasinoMachineHUDVersion02", typeof(HUDCasino), new object[] { "SpinButton", "OnSpinButtonClicked", false } },
	};
	private static readonly object[][] HAUNTED = { new object[] { MachineType.First, "Screens/HauntedMachineHUD", typeof(HUDHaunted),
		new object[] { "FullMoonButton", "FullMoonMode.on_full_moon_dialog_receiver", true } } };
	private static readonly object[][] JACKPOT = { new object[] { MachineType.First, "Screens/JackpotMachineHUD", typeof(HUDJackpot),
		new object[] { "SpinsButton", "HUDJackpot.OnSpinsButtonClicked", true } } };
	private static readonly object[][] PIRATES = { new object[] { MachineType.First, "Screens/PiratesMachineHUD", typeof(HUDPirates),
		new object[] { "SpinButton", "OnSpinButtonClicked", false } } };

	private static object[][] huds_of_app()
	{
		if (Platforms.IsHaunted)
		{
			return HAUNTED;
		}
		if (Platforms.IsJackpot)
		{
			return JACKPOT;
		}
		return Platforms.IsPirates ? PIRATES : STANDARD;
	}

	public static void register()
	{
		foreach (object[] hud in huds_of_app())
		{
			StartBuilder.register((string)hud[1], build_hud((string)hud[1], (System.Type)hud[2], (object[])hud[3]));
		}
	}

	public static void build(GameObject ui)
	{
		GameObject hud = Ui.panel(ui, "HUD", 10);
		hud.AddComponent<UIPlayTweenGC>();
		HUDManager manager = hud.AddComponent<HUDManager>();
		System.Type reference_type = StartBuilder.element_type(typeof(HUDManager), "m_hud_references");
		object[][] huds = huds_of_app();
		object[] references = new object[huds.Length];
		for (int i = 0; i < huds.Length; i++)
		{
			references[i] = StartBuilder.value(reference_type, "m_machine_type", huds[i][0], "m_resource_id", StartBuilder.resource_id((string)huds[i][1]));
		}
		StartBuilder.set_list(manager, "m_hud_references", references);
	}

	private static GameObject build_hud(string path, System.Type hud_component, object[] own_button)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		GameObject hud = StartBuilder.template(name);
		hud.layer = Ui.LAYER;
		Levels.build_hud(hud);
		MachineSelection.build_hud(hud);
		CoinLoop.build_counters(hud);
		Impulse.build_hud(hud);
		BonusItems.build_hud(hud);
		GameObject layout = hud;
		if (hud_component == typeof(HUDHaunted) || hud_component == typeof(HUDJackpot))
		{
			// the layout prefab, loaded by the HUD component through its loader
			layout = StartBuilder.template(name + "Layout", typeof(CoinDropIndicatorConfig));
			layout.layer = Ui.LAYER;
			StartBuilder.register(path + "Layout", layout);
		}
		foreach (object[] row in BUTTONS)
		{
			button(layout, (string)row[0], (string)row[1], (int)row[2], (int)row[3], true);
		}
		Gifts.build_hud(layout);
		SpinWheels.build_hud(layout);
		foreach (string[] badge in BADGES)
		{
			Transform badge_button = hud.transform.Find(badge[0]);
			if (badge_button != null)
			{
				StartBuilder.set_fields(badge_button.gameObject.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", badge[1], "m_use_default_registry", true);
			}
		}
		if (own_button != null)
		{
			button(layout, (string)own_button[0], (string)own_button[1], OWN_BUTTON_X, OWN_BUTTON_Y, (bool)own_button[2]);
		}
		if (hud_component != null)
		{
			Component component = hud.AddComponent(hud_component);
			if (layout != hud)
			{
				ResourceLoader loader = StartBuilder.child<ResourceLoader>(hud, name + "LayoutLoader");
				StartBuilder.set_fields(loader, "m_or_resource_path", path + "Layout", "m_unload_on_machine_switch", false);
				if (hud_component == typeof(HUDJackpot))
				{
					LeanplumResourceSelector selector = loader.gameObject.AddComponent<LeanplumResourceSelector>();
					StartBuilder.set_list(selector, "m_resource_loader_list", loader);
					StartBuilder.set_field(component, "m_hud_layout_loader", selector);
				}
				else
				{
					StartBuilder.set_field(component, "m_hud_layout_loader", loader);
				}
			}
		}
		MiniGamesSlots.build_hud(hud);
		Variants.build_hud(hud);
		return hud;
	}

	private static GameObject button(GameObject parent, string name, string callback, int x, int y, bool use_default_registry)
	{
		GameObject button = Ui.button(parent, name, BUTTON_WIDTH, BUTTON_HEIGHT, 5);
		button.transform.localPosition = new Vector3(x, y, 0f);
		StartBuilder.set_fields(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", callback, "m_use_default_registry", use_default_registry);
		return button;
	}
}
