// The slot mini-game and the gamblers box of the machines that have them (MACHINES: Casino; a machine row builds the
// same slot machine for another machine): on the machine prefab, the mini-games (MiniGameSlots "SlotMachine" with its
// reels, slot camera and its tween, background gradient and rewards; MiniGameGamblers "ChanceChip" with its coin
// shower rewards), the spot the slot rewards drop from and the spins bought with dozer dollars (SlotSpinPremiumItem);
// the HUD loaders of both games in the UI; the slots HUD (MiniGameSlotsHUD: lever, back button, spins left, the won
// reward's icon and name), the gamblers box (GamblersBox: its reel of slots in a clipping panel, the fly-off slot; the
// box's tween calls box_tween_complete_receiver, the fly-off's coin_flyoff_complete_receiver), the buy-spins dialog of
// the spin buttons (HUDCasino, HUDPirates) and the chance chip popups.
using UnityEngine;

public static class MiniGamesSlots
{
	public const string SLOTS_HUD_LOADER = "SlotsHUDLoader";
	public const string GAMBLERS_BOX_LOADER = "GamblersBoxLoader";
	private const string SLOTS_HUD = "MiniGames/SlotsHUD";
	private const string GAMBLERS_BOX = "MiniGames/GamblersBox";
	private const string BUY_SPINS_DIALOG = "Dialogs/BuySpinsDialog";
	private const string REWARD_SPAWN = "SlotMachineItemSpawnTransform";
	private const string SLOT_SPINS_ITEM = "SlotSpins";
	private const int SLOT_SPINS_BOUGHT = 5;
	private const int REELS = 3;
	private const int REEL_SLOTS = 16;
	private const int GAMBLERS_BOX_SLOTS = 5;
	private const float GAMBLERS_BOX_SLOT_SPACING = 120f;
	private const float TWEEN_SECONDS = 0.5f;
	private const float REWARD_ANIMATION_SECONDS = 1f;
	private static readonly string[] LEVER_ANIMATIONS = { "Slots_LeverPull", "LeverReturn", "LeverIdle" };
	private static readonly string[] GAMBLERS_BOX_ANIMATIONS = { "GamblerUI_Intro", "GamblerUI_rewardAnimation" };

	// the machines with a slot machine, a gamblers box: identifier, slot machine, gamblers box
	private static readonly object[][] MACHINES =
	{
		new object[] { "Casino", true, true },
		new object[] { "Pirates", true, false },
	};

	// the slot machine's rewards: identifier, name shown when won, reward class, amount, then its field and value
	// (coins dropped from the slot machine: coin names of Items; a prize dropped there)
	private static readonly object[][] SLOT_REWARDS =
	{
		new object[] { "Coins", "Coins!", typeof(RewardSlotsItems), 10, "m_coin_pool", new[] { "Gold" } },
		new object[] { "SlotChips", "Free Spin!", typeof(RewardSlotsItems), 1, "m_coin_pool", new[] { "Slots" } },
		new object[] { "Prizes", "Prize!", typeof(RewardPrizeSpawn), 1, "m_spawn_named_transform_name", REWARD_SPAWN },
		new object[] { "DozerDollars", "Dozer Dollars!", typeof(RewardSlotsItems), 2, "m_coin_pool", new[] { "Dollar" } },
	};

	// the gamblers box's rewards: identifier, coins of the shower per chance chip reward level, jackpot
	private static readonly object[][] CHANCE_CHIP_REWARDS =
	{
		new object[] { "CoinShowerSmall", new[] { 10, 15, 20 }, false },
		new object[] { "CoinShowerLarge", new[] { 25, 35, 50 }, false },
		new object[] { "CoinShowerJackpot", new[] { 50, 75, 100 }, true },
	};

	// the chance chip popups: popup id, text
	private static readonly string[][] CHANCE_CHIP_POPUPS =
	{
		new[] { "ChanceChipCoinShower", "Coin Shower!" },
		new[] { "ChanceChipJackpot", "Jackpot!" },
	};
	private const string POPUP_STYLE = "CasinoMachine";
	private const float POPUP_SECONDS = 3f;

	public static void register()
	{
		StartBuilder.register(SLOTS_HUD, slots_hud());
		StartBuilder.register(GAMBLERS_BOX, gamblers_box());
		StartBuilder.register(BUY_SPINS_DIALOG, buy_spins_dialog());
		foreach (string[] popup in CHANCE_CHIP_POPUPS)
		{
			StartBuilder.register("Popups/" + POPUP_STYLE + "/" + popup[0], chance_chip_popup(popup[0], popup[1]));
		}
	}

	// the mini-games of a machine prefab (of its MACHINES row)
	public static void build(GameObject machine_root)
	{
		Machine machine = machine_root.GetComponent<Machine>();
		foreach (object[] row in MACHINES)
		{
			if ((string)StartBuilder.get_field(machine, "m_identifier") != (string)row[0])
			{
				continue;
			}
			System.Collections.Generic.List<MiniGame> mini_games = new System.Collections.Generic.List<MiniGame>();
			if ((bool)row[1])
			{
				mini_games.Add(slot_machine(machine_root));
			}
			if ((bool)row[2])
			{
				mini_games.Add(gamblers(machine_root));
			}
			StartBuilder.set_list(machine, "m_mini_games", mini_games.ToArray());
		}
	}

	// the loaders of the mini-games' HUDs, in the UI
	public static void build_ui(GameObject ui)
	{
		GameObject parent = Ui.panel(ui, "MiniGames", 30);
		StartBuilder.set_field(StartBuilder.child<ResourceLoader>(parent, SLOTS_HUD_LOADER), "m_or_resource_path", SLOTS_HUD);
		StartBuilder.set_field(StartBuilder.child<ResourceLoader>(parent, GAMBLERS_BOX_LOADER), "m_or_resource_path", GAMBLERS_BOX);
	}

	// the buy-spins dialog of a HUD's spin button (HUDCasino, HUDPirates)
	public static void build_hud(GameObject hud)
	{
		foreach (MonoBehaviour component in hud.GetComponents<MonoBehaviour>())
		{
			if (component is HUDCasino || component is HUDPirates)
			{
				StartBuilder.set_field(component, "m_purchase_spins_dialog_resource_id", StartBuilder.resource_id(BUY_SPINS_DIALOG));
			}
		}
	}

	private static MiniGame slot_machine(GameObject machine_root)
	{
		GameObject spawn = StartBuilder.child(machine_root, REWARD_SPAWN, typeof(NamedTransform));
		spawn.transform.localPosition = new Vector3(0f, 1.2f, 1.2f);
		spawn.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		StartBuilder.set_field(spawn.GetComponent<NamedTransform>(), "m_name", REWARD_SPAWN);

		// the spins sold for dozer dollars (the buy-spins dialog's item)
		SlotSpinPremiumItem spins = StartBuilder.child<SlotSpinPremiumItem>(machine_root, SLOT_SPINS_ITEM);
		StartBuilder.set_fields(spins, "m_identifier", SLOT_SPINS_ITEM, "m_reward_amount", SLOT_SPINS_BOUGHT);
		Machine machine = machine_root.GetComponent<Machine>();
		PremiumItem[] items = (PremiumItem[])StartBuilder.get_field(machine, "m_available_premium_powers") ?? new PremiumItem[0];
		System.Array.Resize(ref items, items.Length + 1);
		items[items.Length - 1] = spins;
		StartBuilder.set_field(machine, "m_available_premium_powers", items);

		GameObject root = StartBuilder.child(machine_root, "SlotMachine");
		MiniGameSlots slots = root.AddComponent<MiniGameSlots>();
		foreach (object[] row in SLOT_REWARDS)
		{
			GameObject reward_object = StartBuilder.child(root, (string)row[0], typeof(MiniGameReward));
			RewardBase reward = (RewardBase)reward_object.AddComponent((System.Type)row[2]);
			StartBuilder.set_field(reward, "m_identifier", row[0]);
			reward.AmountPerLevel = new int[] { (int)row[3] };
			if (row[5] is string[])
			{
				StartBuilder.set_list(reward, (string)row[4], System.Array.ConvertAll((string[])row[5], name => (object)Items.coin(name)));
			}
			else
			{
				StartBuilder.set_field(reward, (string)row[4], row[5]);
			}
			StartBuilder.set_fields(reward_object.GetComponent<MiniGameReward>(), "m_reward", reward,
				"m_reward_icon_prefab", StartBuilder.template("SlotIcon" + row[0]), "m_metrics_identifier", row[0]);
		}

		// the reels above the board, each of 16 slots around it; their spin and stop effects
		Reel[] reels = new Reel[REELS];
		GameObject[] spin_effects = new GameObject[REELS];
		GameObject[] stop_effects = new GameObject[REELS];
		for (int i = 0; i < REELS; i++)
		{
			reels[i] = StartBuilder.child<Reel>(root, "Reel" + i);
			reels[i].transform.localPosition = new Vector3(0.4f * (i - 1), 1.6f, 1.6f);
			GameObject[] reel_slots = new GameObject[REEL_SLOTS];
			for (int slot = 0; slot < REEL_SLOTS; slot++)
			{
				reel_slots[slot] = StartBuilder.child(reels[i].gameObject, "ReelSlot" + slot);
			}
			StartBuilder.set_field(reels[i], "m_reel_slots", reel_slots);
			spin_effects[i] = StartBuilder.child(root, "ReelSpinEffect" + i);
			spin_effects[i].SetActive(false);
			stop_effects[i] = StartBuilder.child(root, "ReelStopEffect" + i);
			stop_effects[i].SetActive(false);
		}

		// the slot camera moves in while the game shows; its tween back out ends the game (camera_movement_complete)
		GameObject slots_camera = StartBuilder.child(root, "SlotsCamera");
		slots_camera.SetActive(false);
		TweenPosition camera_tween = slots_camera.AddComponent<TweenPosition>();
		camera_tween.to = new Vector3(0f, 1.8f, 0.2f);
		camera_tween.duration = TWEEN_SECONDS;
		camera_tween.onFinished.Add((EventDelegate)StartBuilder.value(typeof(EventDelegate), "m_target", slots, "m_method_name", "camera_movement_complete"));
		GameObject tween_controller = StartBuilder.child(root, "CameraTweenController");
		tween_controller.SetActive(false);
		UIPlayTweenGC play_tween = tween_controller.AddComponent<UIPlayTweenGC>();
		play_tween.tweenTarget = slots_camera;
		play_tween.trigger = AnimationOrTweenGC.Trigger.OnEnable;
		play_tween.toggle_if_disabled = true;

		GameObject gradient = StartBuilder.child(root, "GradientRamp", typeof(MeshRenderer));
		gradient.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));

		StartBuilder.set_fields(slots, "m_game_name", MachineCasino.SLOT_GAME_NAME, "m_metrics_identifier", "Slots", "m_hud_loader_name", SLOTS_HUD_LOADER,
			"m_slots_camera", slots_camera, "m_camera_tween_controller", tween_controller, "m_reels", reels,
			"m_reel_spin_effect", spin_effects, "m_reel_stop_effect", stop_effects, "m_gradient_ramp", gradient,
			"m_purchase_spins_dialog_resource_id", StartBuilder.resource_id(BUY_SPINS_DIALOG));
		return slots;
	}

	private static MiniGame gamblers(GameObject machine_root)
	{
		GameObject root = StartBuilder.child(machine_root, "ChanceChip");
		MiniGameGamblers gamblers = root.AddComponent<MiniGameGamblers>();
		foreach (object[] row in CHANCE_CHIP_REWARDS)
		{
			GameObject reward_object = StartBuilder.child(root, (string)row[0], typeof(MiniGameReward));
			RewardChanceChipCoinShower reward = reward_object.AddComponent<RewardChanceChipCoinShower>();
			StartBuilder.set_fields(reward, "m_identifier", row[0], "m_is_jackpot", row[2]);
			reward.AmountPerLevel = (int[])row[1];
			StartBuilder.set_fields(reward_object.GetComponent<MiniGameReward>(), "m_reward", reward,
				"m_sprite", Ui.sprite(reward_object, "Icon", 90, 90, 1), "m_metrics_identifier", row[0]);
		}
		StartBuilder.set_fields(gamblers, "m_game_name", MachineCasino.CHANCE_CHIP_GAME_NAME, "m_metrics_identifier", "ChanceChip",
			"m_hud_loader_name", GAMBLERS_BOX_LOADER);
		return gamblers;
	}

	// the slots HUD: the lever (dragged down to spin) with its tween controller, the back button, the spins left and the
	// won reward's icon and name
	private static GameObject slots_hud()
	{
		GameObject hud = StartBuilder.template("SlotsHUD", typeof(UIPanel));
		hud.layer = Ui.LAYER;
		MiniGameSlotsHUD slots_hud = hud.AddComponent<MiniGameSlotsHUD>();

		GameObject lever_object = StartBuilder.child(hud, "SlotLever", typeof(Lever));
		lever_object.transform.localPosition = new Vector3(250f, 0f, 0f);
		GameObject lever_button = Ui.button(lever_object, "LeverButton", 120, 600, 4);
		GameObject lever_tween_controller = StartBuilder.child(lever_object, "LeverTweenController");
		lever_tween_controller.SetActive(false);
		StartBuilder.set_fields(lever_object.GetComponent<Lever>(), "m_lever_button", lever_button,
			"m_lever_animation", animation(lever_object, LEVER_ANIMATIONS), "m_tween_controllers", new[] { lever_tween_controller });

		GameObject back = Dialogs.button(hud, "BackButton", "OnBackButtonClicked", -500f, false);
		back.transform.localPosition = new Vector3(-250f, -500f, 0f);
		UILabel spins = Ui.label(hud, "SpinsCounter", "", 4);
		spins.transform.localPosition = new Vector3(0f, 400f, 0f);
		StartBuilder.set_fields(spins.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", MachineCasino.SLOT_GAME_NAME + ".ConsumableCount",
			"m_prefix", "Spins: ", "m_enable_count_up", false, "m_enable_count_down", false);

		UILabel reward_label = Ui.label(hud, "RewardLabel", "", 4);
		reward_label.transform.localPosition = new Vector3(0f, 300f, 0f);
		UILabel reward_amount = Ui.label(hud, "RewardAmount", "", 4);
		reward_amount.transform.localPosition = new Vector3(0f, 250f, 0f);
		StartBuilder.set_field(reward_amount.gameObject.AddComponent<CDValueTextFieldBinding>(), "m_named_value", "RewardAmount");
		System.Type icon_type = StartBuilder.element_type(typeof(MiniGameSlotsHUD), "m_reward_icons");
		object[] icons = new object[SLOT_REWARDS.Length];
		for (int i = 0; i < icons.Length; i++)
		{
			GameObject icon = Ui.sprite(hud, "RewardIcon" + SLOT_REWARDS[i][0], 120, 120, 3).gameObject;
			icons[i] = StartBuilder.value(icon_type, "m_reward_icon_gameobject", icon, "m_reward_identifier", SLOT_REWARDS[i][0], "m_reward_name", SLOT_REWARDS[i][1]);
		}
		Animation reward_animation = hud.AddComponent<Animation>();
		reward_animation.clip = AnimationClip.create_blank("SlotsRewardAnimation", REWARD_ANIMATION_SECONDS);
		StartBuilder.set_fields(slots_hud, "m_reward_animation", reward_animation, "m_reward_label", reward_label);
		StartBuilder.set_list(slots_hud, "m_reward_icons", icons);
		return hud;
	}

	// the gamblers box: its slots in a clipping panel, the fly-off slot of the won reward and the won reward's name
	private static GameObject gamblers_box()
	{
		GameObject box_object = StartBuilder.template("GamblersBox", typeof(UIPanel));
		box_object.layer = Ui.LAYER;
		GamblersBox box = box_object.AddComponent<GamblersBox>();
		Ui.sprite(box_object, "Background", Dialogs.DIALOG_WIDTH, 300, 0);

		// the box shows with a tween, then its reel starts
		TweenScale intro = box_object.AddComponent<TweenScale>();
		intro.from = new Vector3(0.8f, 0.8f, 1f);
		intro.to = Vector3.one;
		intro.duration = TWEEN_SECONDS;
		intro.onFinished.Add((EventDelegate)StartBuilder.value(typeof(EventDelegate), "m_target", box, "m_method_name", "box_tween_complete_receiver"));

		UIPanel clipping = StartBuilder.child<UIPanel>(box_object, "ClippingPanel");
		clipping.gameObject.layer = Ui.LAYER;
		StartBuilder.set_field(clipping, "m_clip_range", new Vector4(0f, 0f, GAMBLERS_BOX_SLOTS * GAMBLERS_BOX_SLOT_SPACING, 150f));
		GamblersBoxSlot[] slots = new GamblersBoxSlot[GAMBLERS_BOX_SLOTS];
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = gamblers_box_slot(clipping.gameObject, "Slot" + i);
			slots[i].transform.localPosition = new Vector3(GAMBLERS_BOX_SLOT_SPACING * (i - GAMBLERS_BOX_SLOTS / 2), 0f, 0f);
		}

		// the won reward flies off, then the game ends
		GamblersBoxSlot flyoff = gamblers_box_slot(box_object, "FlyoffSlot");
		flyoff.gameObject.SetActive(false);
		TweenScale flyoff_tween = flyoff.gameObject.AddComponent<TweenScale>();
		flyoff_tween.from = Vector3.one;
		flyoff_tween.to = new Vector3(1.5f, 1.5f, 1f);
		flyoff_tween.duration = TWEEN_SECONDS;
		flyoff_tween.onFinished.Add((EventDelegate)StartBuilder.value(typeof(EventDelegate), "m_target", box, "m_method_name", "coin_flyoff_complete_receiver"));

		UILabel description = Ui.label(box_object, "RewardDescription", "", 4);
		description.transform.localPosition = new Vector3(0f, 120f, 0f);
		StartBuilder.set_fields(box, "m_gambler_slots", slots, "m_flyoff_slot", flyoff, "m_clipping_panel", clipping,
			"m_reward_description_label", description, "m_animations", animation(box_object, GAMBLERS_BOX_ANIMATIONS));
		return box_object;
	}

	private static GamblersBoxSlot gamblers_box_slot(GameObject parent, string name)
	{
		GamblersBoxSlot slot = StartBuilder.child<GamblersBoxSlot>(parent, name);
		slot.gameObject.layer = Ui.LAYER;
		StartBuilder.set_fields(slot, "m_sprite", Ui.sprite(slot.gameObject, "Sprite", 90, 90, 2), "m_label", Ui.label(slot.gameObject, "Amount", "", 3));
		return slot;
	}

	// an Animation with blank clips of those names
	private static Animation animation(GameObject parent, string[] clips)
	{
		Animation animation = parent.AddComponent<Animation>();
		animation.playAutomatically = false;
		foreach (string clip in clips)
		{
			animation.AddClip(AnimationClip.create_blank(clip, TWEEN_SECONDS), clip);
		}
		return animation;
	}

	// out of spins: spins for dozer dollars (a BonusItemButton of the machine's spins item, its cost shown), or close
	private static GameObject buy_spins_dialog()
	{
		GameObject dialog = Dialogs.dialog("BuySpinsDialog");
		Dialogs.text(dialog, "Text", "You're out of spins! Get " + SLOT_SPINS_BOUGHT + " spins:", 250f);
		BonusItemButton item_button = StartBuilder.child<BonusItemButton>(dialog, "SlotSpinsItem");
		StartBuilder.set_fields(item_button, "m_premium_item_identifier", SLOT_SPINS_ITEM, "m_identifier", SLOT_SPINS_ITEM,
			"m_purchase_source", "BuySpinsDialog", "m_cannot_afford_dialog_resource_id", StartBuilder.resource_id(BonusItems.CANNOT_AFFORD_DIALOG));
		GameObject buy = Dialogs.button(item_button.gameObject, "BuySpins", "ButtonClicked", 0f, false);
		UILabel cost = Ui.label(buy, "Cost", "", 5);
		cost.transform.localPosition = new Vector3(0f, -30f, 0f);
		StartBuilder.set_fields(cost.gameObject.AddComponent<CDValueTextFieldBinding>(), "m_named_value", "Toast." + SLOT_SPINS_ITEM + ".CostText",
			"m_postfix", " Dozer Dollars");
		Dialogs.button(dialog, "CloseButton", "CloseDialog", -300f, false);
		return dialog;
	}

	private static GameObject chance_chip_popup(string popup_id, string text)
	{
		GameObject popup = StartBuilder.template(popup_id, typeof(UIPanel));
		popup.layer = Ui.LAYER;
		PopupChanceChip chance_chip = popup.AddComponent<PopupChanceChip>();
		Ui.label(popup, "PopupText", text, 1);
		StartBuilder.set_fields(chance_chip, "m_popup_id", popup_id, "m_popup_display_time", POPUP_SECONDS,
			"m_reward_amount_label", Ui.label(popup, "RewardAmount", "", 2), "m_reward_amount_label_shadow", Ui.label(popup, "RewardAmountShadow", "", 1));
		return popup;
	}
}
