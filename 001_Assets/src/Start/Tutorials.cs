// The first-time flow: TutorialPopup's object in the UI with a ResourceLoader per FTUE section ("FTUE/FTUESection0N",
// Legacy ResourceIds) and per section of its coin shop and chip dozer tutorials, and the section prefabs: a tutorial
// dialog with TutorialSection and its screens (a text, and a button where the player moves on, the game paused until
// it is tapped; the first screen closes when a coin is dropped; the prize screen's: its button opens the Prize screen,
// the next section shows over it and goes back to the board); FTUESpawnManager's scripted drops; the tutorial prompts
// of TutorialPromptManager (the "you have coins" prompt that the back button also answers, the paused-game prompts,
// the coin limit and shake prompts, the daily gift's tutorial), with the "FTUE/PromptYouHaveCoins" and
// "FTUE/DailyGiftTutorial" prefabs.
using UnityEngine;

public static class Tutorials
{
	private static readonly Legacy.ResourceManager.ResourceId[] FTUE_SECTIONS =
	{
		Legacy.ResourceManager.ResourceId.FtueSection01Popup, Legacy.ResourceManager.ResourceId.FtueSection02Popup,
		Legacy.ResourceManager.ResourceId.FtueSection03Popup, Legacy.ResourceManager.ResourceId.FtueSection04Popup,
	};

	// per section: screens of (name, text, button callback or "" when the screen closes on a coin drop, when it shows:
	// "" at once, "coin" after a coin is collected, "prize" after a prize is collected[, when it closes: "Prize" when the
	// screen changes to the Prize screen (its button's callback changes it), "Main" when tapped, then the screen changes
	// back to Main])
	private static readonly string[][][] SECTIONS =
	{
		new[]
		{
			new[] { "TapToDrop", "Tap the board to drop a coin!", "", "" },
			new[] { "CoinsCollected", "Coins pushed off the edge are yours!", "TutorialPopup.ftue_tutorial_screen_complete", "coin" },
		},
		new[] { new[] { "AdSection", "Watch a video for free coins!", "TutorialPopup.ftue_tutorial_screen_complete", "" } },
		new[] { new[] { "PrizeCollected", "You won a prize! Collect all four of a prize line.", "Menus.prizes_FTUE_button_pressed_receiver", "prize", "Prize" } },
		new[] { new[] { "PrizeScreen", "Your prizes are kept here.", "TutorialPopup.ftue_prizes_screen_button_pressed_receiver", "", "Main" } },
	};

	// TutorialPopup's other tutorials: its loader field, the section and the section's screens (as above)
	private static readonly object[][] OTHER_SECTIONS =
	{
		new object[] { "m_coin_shop_tutorials", Legacy.ResourceManager.ResourceId.CoinShopSectionPopup,
			new[] { new[] { "OutOfCoins", "Out of coins? Get more in the coin shop!", "TutorialPopup.coin_shop_tutorial_screen_complete", "" } } },
		new object[] { "m_chip_dozer_tutorial_sections", Legacy.ResourceManager.ResourceId.FTUEChipDozerPopup,
			new[] { new[] { "ChipDozerWelcome", "Welcome to the Chip Dozer! Push chips off the edge to win them.", "TutorialPopup.chip_dozer_tutorial_screen_complete", "" } } },
	};

	private static readonly Legacy.ResourceManager.ResourceId YOU_HAVE_COINS = Legacy.ResourceManager.ResourceId.PromptYouHaveCoins;
	private const string DAILY_GIFT_TUTORIAL = "FTUE/DailyGiftTutorial";

	// FTUESpawnManager's scripted drops per machine: machine, highest player level, the special coins in order, the prize
	// line and its prizes in order (the first machine's complete the prize line whose first prize is laid out at the start)
	private static readonly object[][] FTUE_SPAWNS =
	{
		new object[] { "RedBrick", 5, new[] { "XP50", "Red", "Silver", "Dollar" }, "Bear", new[] { "Blue", "Green", "Yellow" } },
		new object[] { "Casino", 30, new[] { "Slots", "Dollar" }, "FancyBear", new[] { "Pink" } },
	};
	private static readonly Vector3 FTUE_COIN_SPAWN_POINT = new Vector3(0f, 0.17f, -1.3f);

	public static void register()
	{
		GameObject you_have_coins = Dialogs.dialog("PromptYouHaveCoins");
		Dialogs.text(you_have_coins, "Text", "You have coins! Tap the board to drop them.", 100f);
		Dialogs.button(you_have_coins, "OK", "ButtonClicked", -250f, false);
		StartBuilder.register(Legacy.ResourceManager.resource_id_to_path(YOU_HAVE_COINS), you_have_coins);
		GameObject daily_gift = StartBuilder.template("DailyGiftTutorial");
		Dialogs.text(daily_gift, "Text", "A free daily gift! Tap the gift to open it.", 0f);
		StartBuilder.register(DAILY_GIFT_TUTORIAL, daily_gift);

		for (int i = 0; i < FTUE_SECTIONS.Length; i++)
		{
			string path = Legacy.ResourceManager.resource_id_to_path(FTUE_SECTIONS[i]);
			StartBuilder.register(path, section(path.Substring(path.LastIndexOf('/') + 1), SECTIONS[i]));
		}
		foreach (object[] row in OTHER_SECTIONS)
		{
			string path = Legacy.ResourceManager.resource_id_to_path((Legacy.ResourceManager.ResourceId)row[1]);
			StartBuilder.register(path, section(path.Substring(path.LastIndexOf('/') + 1), (string[][])row[2]));
		}
	}

	// TutorialPopup with its section loaders and TutorialPromptManager with its prompts, in the UI (the sections and
	// prompts open under their loaders); the back button's HardwareButtonInputManager (in managers) gets the coin prompt
	public static void build(GameObject ui, GameObject managers)
	{
		GameObject prompts = Ui.panel(ui, "Prompts", 40);
		GameObject coin_count = StartBuilder.child(prompts, "CoinCountPrompt", typeof(CoinCountPromptBinding));
		ResourceLoader you_have_coins = StartBuilder.child<ResourceLoader>(coin_count, YOU_HAVE_COINS + "Loader");
		StartBuilder.set_field(you_have_coins, "m_resource_id", YOU_HAVE_COINS);
		StartBuilder.set_field(coin_count.GetComponent<CoinCountPromptBinding>(), "m_you_have_coins_resource_selector", selector(coin_count, you_have_coins));
		// the daily gift's tutorial: its text, until the gift is tapped (not itself tappable: it covers no button)
		GameObject daily_gift = StartBuilder.child(prompts, "DailyGiftTutorial", typeof(GamePausedPromptBinding));
		daily_gift.SetActive(false);
		ResourceLoader daily_gift_text = StartBuilder.child<ResourceLoader>(daily_gift, "DailyGiftTutorialLoader");
		StartBuilder.set_field(daily_gift_text, "m_or_resource_path", DAILY_GIFT_TUTORIAL);
		StartBuilder.set_fields(prompts.AddComponent<TutorialPromptManager>(), "m_coin_count_prompt_new", coin_count.GetComponent<CoinCountPromptBinding>(),
			"m_shake_parent", StartBuilder.child<ShakePromptParent>(prompts, "ShakePrompt"),
			"m_coin_attack_prompt_new", inactive_prompt<GamePausedPromptBinding>(prompts, "CoinAttackPrompt"),
			"m_try_tapping_prompt_new", inactive_prompt<GamePausedPromptBinding>(prompts, "TryTappingPrompt"),
			"m_why_coin_limit_prompt_new", inactive_prompt<WhyCoinLimitPromptBinding>(prompts, "WhyCoinLimitPrompt"),
			"m_daily_gift_tutorial", selector(daily_gift, daily_gift_text));
		StartBuilder.set_field(managers.transform.Find("HardwareButtonInputManager").GetComponent<HardwareButtonInputManager>(),
			"m_coin_count_popup", coin_count.GetComponent<CoinCountPromptBinding>());

		GameObject tutorials = Ui.panel(ui, "Tutorials", 30);
		TutorialPopup popup = tutorials.AddComponent<TutorialPopup>();
		ResourceLoader[] loaders = new ResourceLoader[FTUE_SECTIONS.Length];
		for (int i = 0; i < loaders.Length; i++)
		{
			loaders[i] = StartBuilder.child<ResourceLoader>(tutorials, FTUE_SECTIONS[i] + "Loader");
			StartBuilder.set_fields(loaders[i], "m_loader_id", FTUE_SECTIONS[i].ToString(), "m_resource_id", FTUE_SECTIONS[i], "m_is_caching", false);
		}
		GameObject overlay_camera = StartBuilder.child(tutorials, "TutorialOverlayCamera", typeof(Camera));
		overlay_camera.SetActive(false);
		StartBuilder.set_fields(popup, "m_FTUE_tutorial_sections", loaders, "m_3d_overlay_camera_object", overlay_camera);
		foreach (object[] row in OTHER_SECTIONS)
		{
			ResourceLoader loader = StartBuilder.child<ResourceLoader>(tutorials, row[1] + "Loader");
			StartBuilder.set_fields(loader, "m_loader_id", row[1].ToString(), "m_resource_id", row[1], "m_is_caching", false);
			StartBuilder.set_field(popup, (string)row[0], new ResourceLoader[] { loader });
		}
		build_ftue_spawns(managers);
	}

	// the scripted drops of the app's machines, on FTUESpawnManager (the prize lines are built under CollectionsManager)
	private static void build_ftue_spawns(GameObject managers)
	{
		System.Type list_type = StartBuilder.element_type(typeof(FTUESpawnManager), "m_spawn_lists");
		System.Collections.Generic.List<object> lists = new System.Collections.Generic.List<object>();
		foreach (object[] row in FTUE_SPAWNS)
		{
			Transform line = managers.transform.Find("CollectionsManager/" + row[3]);
			if (System.Array.IndexOf(Machines.identifiers(), row[0]) < 0 || line == null)
			{
				continue;
			}
			string[] coin_names = (string[])row[2];
			FTUECoinSpawn[] coins = new FTUECoinSpawn[coin_names.Length];
			for (int i = 0; i < coins.Length; i++)
			{
				coins[i] = new FTUECoinSpawn { Coin = Items.coin(coin_names[i]).gameObject, SpawnPoint = FTUE_COIN_SPAWN_POINT };
			}
			Collection collection = line.GetComponent<Collection>();
			ItemTypePrize[] prizes = System.Array.ConvertAll((string[])row[4],
				id => System.Array.Find(collection.ItemPrefabs, prize => prize.ItemId == id));
			lists.Add(StartBuilder.value(list_type, "MachineIdentifier", row[0], "MaxPlayerLevel", row[1], "Coins", coins, "Prizes", prizes));
		}
		StartBuilder.set_list(managers.transform.Find("FTUESpawnManager").GetComponent<FTUESpawnManager>(), "m_spawn_lists", lists.ToArray());
	}

	private static LeanplumResourceSelector selector(GameObject parent, params ResourceLoader[] loaders)
	{
		LeanplumResourceSelector selector = parent.AddComponent<LeanplumResourceSelector>();
		StartBuilder.set_field(selector, "m_resource_loader_list", loaders);
		return selector;
	}

	// a prompt widget, hidden until the game shows it (a tappable sprite)
	private static T inactive_prompt<T>(GameObject parent, string name) where T : Component
	{
		GameObject prompt = Ui.button(parent, name, Dialogs.DIALOG_WIDTH, 200, 5);
		prompt.SetActive(false);
		return prompt.AddComponent<T>();
	}

	private static GameObject section(string name, string[][] screens)
	{
		GameObject dialog = Dialogs.dialog(name, true);
		System.Type description_type = StartBuilder.element_type(typeof(TutorialSection), "m_tutorial_objects");
		object[] descriptions = new object[screens.Length];
		for (int i = 0; i < screens.Length; i++)
		{
			string[] screen = screens[i];
			GameObject screen_object = StartBuilder.child(dialog, screen[0]);
			Dialogs.text(screen_object, "Text", screen[1], 100f);
			if (screen[2].Length > 0)
			{
				Dialogs.button(screen_object, "OK", screen[2], -250f, true);
			}
			screen_object.SetActive(false);
			descriptions[i] = StartBuilder.value(description_type, "m_tutorial_screen_object", screen_object,
				"m_close_after_coin_drop", screen[2].Length == 0, "m_pause_while_active", screen[2].Length > 0,
				"m_activate_after_coin_collected", screen[3] == "coin",
				"m_activate_after_prize_collected", screen[3] == "prize",
				"m_close_after_change_to_screen", screen.Length > 4 && screen[4] == "Prize" ? ScreenType.Prize : ScreenType.None,
				"m_go_to_main_after_dismiss", screen.Length > 4 && screen[4] == "Main",
				"m_additional_objects_to_enable", new string[0], "m_additional_objects_to_disable", new string[0]);
		}
		StartBuilder.set_list(dialog.AddComponent<TutorialSection>(), "m_tutorial_objects", descriptions);
		return dialog;
	}
}
