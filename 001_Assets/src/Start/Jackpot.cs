// The Jackpot app's machine parts (Machines.cs puts their components on the machine prefab): the jackpot slot machine
// (its icons, its payouts with their icons, the JACKPOT letter payouts that drop the letters, its spin end and free
// spins weights), its animation (the reels' clips whose events end a spin or a double-or-nothing spin, the dice launch
// whose event throws the dice) and the camera's (the clips whose events end the moves to and from the slot machine),
// the slot machine UI's dialogs (double or nothing, keep spinning, payout table, win popup, the coin wall offer, not
// enough dozer dollars) with the lever HUD's loader in the UI, the JACKPOT letters and the die (items with their
// rewards), where payouts and dice appear, and the Jackpot HUD's buy-spins dialog, dozer dollar bar and letter labels.
using UnityEngine;

public static class Jackpot
{
	private const string LEVER_HUD = "Screens/JackpotSlotMachineHUD";
	private const string BUY_SPINS = "MiniGames/Jackpot/BuySpinsDialog";
	private const string CANT_AFFORD_SPINS = "MiniGames/Jackpot/CantAffordSpinsDialog";
	private const string RESOURCE_BAR = "MiniGames/Jackpot/ResourceBar";
	private const string PAYOUT_TABLE = "MiniGames/Jackpot/PayoutTableDialog";
	private const string KEEP_SPINNING = "MiniGames/Jackpot/KeepSpinningDialog";
	private const string WIN_POPUP = "MiniGames/Jackpot/WinPopup";
	private const string DOUBLE_OR_NOTHING = "MiniGames/Jackpot/DoubleOrNothingDialog";
	private const string TOO_MANY_ITEMS = "MiniGames/Jackpot/CoinWallDialog";

	private const float CLIP_SECONDS = 0.5f;
	private const float SPIN_SECONDS = 1f;
	private const int SLOT_ICON_ROW = 2;

	// the reels' icons: type, weight of a random icon (the letters only come from their payouts)
	private static readonly object[][] ICONS =
	{
		new object[] { JackpotSlotMachineIconType.Cherry, 1f }, new object[] { JackpotSlotMachineIconType.Bell, 1f },
		new object[] { JackpotSlotMachineIconType.Seven, 1f }, new object[] { JackpotSlotMachineIconType.GoldBar, 1f },
		new object[] { JackpotSlotMachineIconType.Plum, 1f }, new object[] { JackpotSlotMachineIconType.Clover, 1f },
		new object[] { JackpotSlotMachineIconType.Horseshoe, 1f }, new object[] { JackpotSlotMachineIconType.FreeSpins, 0f },
	};

	// the payouts of three icons: id (of their Leanplum variables "Jackpot.SlotMachine.Payouts.ID.*" and saved weight),
	// icon, value of a win; weights and currencies come from ABVariables
	private static readonly object[][] PAYOUTS =
	{
		new object[] { "Cherries", JackpotSlotMachineIconType.Cherry, 10 },
		new object[] { "Bells", JackpotSlotMachineIconType.Bell, 20 },
		new object[] { "Sevens", JackpotSlotMachineIconType.Seven, 40 },
		new object[] { "GoldBars", JackpotSlotMachineIconType.GoldBar, 30 },
	};

	// the JACKPOT letters, in order: letter, its icon, coins its collection gives (plain)
	private static readonly object[][] LETTERS =
	{
		new object[] { "J", JackpotSlotMachineIconType.LetterJ }, new object[] { "A", JackpotSlotMachineIconType.LetterA },
		new object[] { "C", JackpotSlotMachineIconType.LetterC }, new object[] { "K", JackpotSlotMachineIconType.LetterK },
		new object[] { "P", JackpotSlotMachineIconType.LetterP }, new object[] { "O", JackpotSlotMachineIconType.LetterO },
		new object[] { "T", JackpotSlotMachineIconType.LetterT },
	};
	private const int LETTER_COINS = 10;

	// the animation clips of the slot machine's animation: field, clip, event function and its string parameter (the
	// callback the event receiver calls) at its end, or "" for none
	private static readonly string[][] MACHINE_CLIPS =
	{
		new[] { "m_slot_spin", "SlotSpin", "on_spin_start_finished_receiver" },
		new[] { "m_slot_spin_double_or_nothing_win", "SlotSpinDoubleOrNothingWin", "on_spin_double_or_nothing_win_finished_receiver" },
		new[] { "m_slot_spin_double_or_nothing_loss", "SlotSpinDoubleOrNothingLoss", "on_spin_double_or_nothing_loss_finished_receiver" },
		new[] { "m_dice_launch_animation", "DiceLaunch", "ShakeSystem.OnLaunchDice" },
		new[] { "m_slot_machine_up", "SlotMachineUp", "" },
		new[] { "m_slot_machine_down", "SlotMachineDown", "" },
		new[] { "m_transition_in_double_or_nothing", "TransitionInDoubleOrNothing", "" },
		new[] { "m_transition_out_double_or_nothing", "TransitionOutDoubleOrNothing", "" },
	};
	private const string SLOT_SPIN_END = "SlotSpinEnd";

	// where payouts and dice appear on the board
	private static readonly object[][] SPAWN_SPOTS =
	{
		new object[] { "SlotMachineItemSpawnTransformCenter", new Vector3(0f, 1.2f, 0.9f) },
		new object[] { "SlotMachineItemSpawnTransformLeft", new Vector3(-0.4f, 1.2f, 0.9f) },
		new object[] { "SlotMachineItemSpawnTransformRight", new Vector3(0.4f, 1.2f, 0.9f) },
		new object[] { "MachineJackpotDice01", new Vector3(-0.6f, 1.2f, 0.6f) },
		new object[] { "MachineJackpotDice02", new Vector3(0.6f, 1.2f, 0.6f) },
	};

	private static readonly Vector3 ITEM_SIZE = new Vector3(0.2f, 0.2f, 0.2f);

	public static void register()
	{
		StartBuilder.register(LEVER_HUD, lever_hud());
		GameObject buy_spins = Dialogs.dialog("BuySpinsDialog");
		Dialogs.text(buy_spins, "Text", "Out of spins! Buy a spin for 1 Dozer Dollar?", 250f);
		MiniGames.closing_button(buy_spins, "BuySpinButton", "HUDJackpot.OnBuySpinButtonClicked", 0f);
		MiniGames.closing_button(buy_spins, "CloseButton", "HUDJackpot.OnSpinDialogDismissed", -250f);
		StartBuilder.register(BUY_SPINS, buy_spins);
		StartBuilder.register(CANT_AFFORD_SPINS, MiniGames.cant_afford_dialog("CantAffordSpinsDialog", "SlotMachine"));
		StartBuilder.register(RESOURCE_BAR, MiniGames.resource_bar("JackpotResourceBar"));

		GameObject payout_table = Dialogs.dialog("PayoutTableDialog");
		for (int i = 0; i < PAYOUTS.Length; i++)
		{
			MiniGames.bound_label(payout_table, (string)PAYOUTS[i][0], "Payout." + PAYOUTS[i][0] + ".PrimaryCurrency", "3 " + PAYOUTS[i][0] + ": ", 300f - 100f * i);
			MiniGames.bound_label(payout_table, PAYOUTS[i][0] + "DozerDollars", "Payout." + PAYOUTS[i][0] + ".PremiumCurrency", "and Dozer Dollars: ", 250f - 100f * i);
		}
		Dialogs.button(payout_table, "CloseButton", "CloseDialog", -250f, false);
		StartBuilder.register(PAYOUT_TABLE, payout_table);

		GameObject keep_spinning = Dialogs.dialog("KeepSpinningDialog");
		Dialogs.text(keep_spinning, "Text", "Out of spins! Pull the lever to spin again for 1 Dozer Dollar.", 250f);
		Dialogs.button(keep_spinning, "BackButton", "JackpotSlotMachine.OnBackButtonClicked", -250f, true);
		StartBuilder.register(KEEP_SPINNING, keep_spinning);

		GameObject win_popup = Dialogs.dialog("WinPopup");
		GameObject win = StartBuilder.child(win_popup, "Win", typeof(TweenPosition));
		MiniGames.bound_label(win, "Winnings", "JackpotSlotMachine.WinningsPrimaryCurrency", "Free spins win: ", 0f);
		StartBuilder.register(WIN_POPUP, win_popup);

		GameObject double_or_nothing = Dialogs.dialog("DoubleOrNothingDialog");
		Dialogs.text(double_or_nothing, "Text", "You won! Take it, or double or nothing?", 250f);
		MiniGames.bound_label(double_or_nothing, "Coins", "JackpotSlotMachine.WinningsPrimaryCurrency", "Coins: ", 150f);
		MiniGames.bound_label(double_or_nothing, "DozerDollars", "JackpotSlotMachine.WinningsPremiumCurrency", "Dozer Dollars: ", 90f);
		Dialogs.button(double_or_nothing, "SinglePayoutButton", "JackpotSlotMachine.OnSinglePayoutClicked", -50f, true);
		Dialogs.button(double_or_nothing, "DoubleOrNothingButton", "JackpotSlotMachine.OnDoubleOrNothingClicked", -200f, true);
		StartBuilder.register(DOUBLE_OR_NOTHING, double_or_nothing);

		// the coin wall offer when the board is full of items
		GameObject coin_wall = Dialogs.dialog("CoinWallDialog");
		Dialogs.text(coin_wall, "Text", "The board is full! Raise the coin walls?", 250f);
		MiniGames.bound_label(coin_wall, "Cost", "JackpotSlotMachine.CoinWallCost", "Dozer Dollars: ", 150f);
		MiniGames.closing_button(coin_wall, "PurchaseCoinWallButton", "JackpotSlotMachine.OnPurchaseCoinWall", 0f);
		MiniGames.closing_button(coin_wall, "DismissButton", "JackpotSlotMachine.OnDismissCoinWallDialog", -250f);
		StartBuilder.register(TOO_MANY_ITEMS, coin_wall);
	}

	// the lever HUD of the slot machine: the lever (its button dragged down pulls it), the payout table and back buttons,
	// the spins left
	private static GameObject lever_hud()
	{
		GameObject hud = StartBuilder.template("JackpotSlotMachineHUD", typeof(UIPanel));
		hud.layer = Ui.LAYER;
		GameObject lever_object = StartBuilder.child(hud, "Lever");
		GameObject handle = Ui.button(lever_object, "LeverButton", 120, 600, 5);
		handle.transform.localPosition = new Vector3(280f, 0f, 0f);
		Animation lever_animation = lever_object.AddComponent<Animation>();
		foreach (string clip in new[] { "Slots_LeverPull", "LeverReturn", "LeverIdle" })
		{
			lever_animation.AddClip(AnimationClip.create_blank(clip, CLIP_SECONDS), clip);
		}
		StartBuilder.set_fields(lever_object.AddComponent<Lever>(), "m_lever_button", handle, "m_lever_animation", lever_animation,
			"m_tween_controllers", new[] { handle });
		Dialogs.button(hud, "PayoutButton", "JackpotSlotMachine.OnPayoutButtonClicked", -350f, true).transform.localPosition = new Vector3(-200f, -450f, 0f);
		Dialogs.button(hud, "BackButton", "JackpotSlotMachine.OnBackButtonClicked", -350f, true).transform.localPosition = new Vector3(200f, -450f, 0f);
		MiniGames.bound_label(hud, "Spins", "JackpotSlotMachine.Spins", "Spins: ", -300f);
		return hud;
	}

	// the lever HUD's loader, in the UI
	public static void build_ui(GameObject ui)
	{
		GameObject parent = Ui.panel(ui, "JackpotSlotMachineUI", 12);
		StartBuilder.set_field(StartBuilder.child<ResourceLoader>(parent, "JackpotSlotMachineHUDLoader"), "m_resource_id_new", StartBuilder.resource_id(LEVER_HUD));
	}

	// the HUD's buy-spins dialogs and its JACKPOT letters, each shown once collected
	public static void build_hud(GameObject hud, HUDJackpot component)
	{
		StartBuilder.set_fields(component, "m_buy_spins_dialog_resource_id", StartBuilder.resource_id(BUY_SPINS),
			"m_cant_afford_spins_dialog_resource_id", StartBuilder.resource_id(CANT_AFFORD_SPINS), "m_resource_bar_resource_id", StartBuilder.resource_id(RESOURCE_BAR));
		for (int i = 0; i < LETTERS.Length; i++)
		{
			UILabel letter = Ui.label(hud, "Letter" + LETTERS[i][0], (string)LETTERS[i][0], 5);
			letter.transform.localPosition = new Vector3(-180f + 60f * i, 240f, 0f);
			letter.enabled = false;
			StartBuilder.set_fields(letter.gameObject.AddComponent<ValueEnableBinding>(), "m_named_value", "JackpotLetterManager." + LETTERS[i][0] + "IsCollected",
				"m_behaviors_to_enable", new Behaviour[] { letter }, "m_game_objects_to_show", new GameObject[0],
				"m_game_objects_to_activate", new GameObject[0], "m_game_objects_to_deactivate", new GameObject[0]);
		}
	}

	// fills the Jackpot parts found on a machine prefab
	public static void build(GameObject machine)
	{
		JackpotSlotMachine slot_machine = machine.GetComponentInChildren<JackpotSlotMachine>(true);
		if (slot_machine == null)
		{
			return;
		}
		s_letters.Clear();
		build_slot_machine(slot_machine);
		build_machine_animation(machine.GetComponentInChildren<JackpotMachineAnimation>(true));
		build_camera_animation(machine.GetComponentInChildren<JackpotCameraAnimation>(true));
		StartBuilder.set_fields(machine.GetComponentInChildren<JackpotSlotMachineUI>(true),
			"m_slot_machine_hud_resource_id", StartBuilder.resource_id(LEVER_HUD), "m_payout_table_dialog_resource_id", StartBuilder.resource_id(PAYOUT_TABLE),
			"m_keep_spinning_dialog_resource_id", StartBuilder.resource_id(KEEP_SPINNING), "m_win_popup_resource_id", StartBuilder.resource_id(WIN_POPUP),
			"m_double_or_nothing_resource_id", StartBuilder.resource_id(DOUBLE_OR_NOTHING), "m_too_many_items_dialog_resource_id", StartBuilder.resource_id(TOO_MANY_ITEMS),
			"m_resource_bar_resource_id", StartBuilder.resource_id(RESOURCE_BAR), "m_cant_afford_spins_dialog_resource_id", StartBuilder.resource_id(CANT_AFFORD_SPINS),
			"m_free_spins_fill_curve", AnimationCurve.Linear(0f, 0f, 1f, 1f));

		// the letters and the die
		System.Type letter_type = StartBuilder.element_type(typeof(JackpotLetterManager), "m_letter_data");
		object[] letters = new object[LETTERS.Length];
		for (int i = 0; i < letters.Length; i++)
		{
			string letter = (string)LETTERS[i][0];
			JackpotSlotMachineIconType icon = (JackpotSlotMachineIconType)LETTERS[i][1];
			letters[i] = StartBuilder.value(letter_type, "Icons", new[] { icon, icon, icon }, "Prefab", letter_item(letter), "SaveID", letter,
				"LeanplumID", "Jackpot.Letters." + letter + ".Cooldown");
		}
		StartBuilder.set_list(machine.GetComponentInChildren<JackpotLetterManager>(true), "m_letter_data", letters);
		RewardCoin die_coins = (RewardCoin)item("Die", DiceManager.ITEM_SYSTEM_IDENTIFIER, "Die", "", typeof(RewardCoin));
		StartBuilder.set_field(die_coins, "m_leanplum_id", DiceManager.LEANPLUM_COIN_REWARD_ID);
		StartBuilder.set_field(machine.GetComponentInChildren<DiceManager>(true), "m_die_prefab", die_coins.GetComponent<ItemCollectable>());

		// the coins that payouts drop (JackpotEffect)
		StartBuilder.set_fields(machine.GetComponentInChildren<JackpotEffect>(true), "m_premium_currency_coin_id", coin_id("Gem", ""),
			"m_primary_currency_stack_4_id", coin_id("ChipStack", "4"), "m_primary_currency_stack_3_id", coin_id("ChipStack", "3"),
			"m_primary_currency_stack_2_id", coin_id("ChipStack", "2"), "m_primary_currency_coin_id", coin_id("Basic", ""),
			"m_premium_currency_10k_coin_id", coin_id("Gem", "10k"), "m_primary_currency_10k_coin_id", coin_id("Gold10k", ""));
		foreach (object[] spot in SPAWN_SPOTS)
		{
			GameObject spawn = StartBuilder.child(machine, (string)spot[0], typeof(NamedTransform));
			spawn.transform.localPosition = (Vector3)spot[1];
			StartBuilder.set_field(spawn.GetComponent<NamedTransform>(), "m_name", spot[0]);
		}
	}

	private static ItemCollectableID coin_id(string group_id, string item_id)
	{
		return new ItemCollectableID("Coin", group_id, item_id);
	}

	private static void build_slot_machine(JackpotSlotMachine slot_machine)
	{
		GameObject root = slot_machine.gameObject;
		JackpotSlotMachineIcon[] icons = new JackpotSlotMachineIcon[ICONS.Length + LETTERS.Length];
		for (int i = 0; i < icons.Length; i++)
		{
			bool is_letter = i >= ICONS.Length;
			JackpotSlotMachineIconType type = (JackpotSlotMachineIconType)(is_letter ? LETTERS[i - ICONS.Length][1] : ICONS[i][0]);
			icons[i] = StartBuilder.child<JackpotSlotMachineIcon>(root, "Icon" + type);
			StartBuilder.set_fields(icons[i], "m_icon_type", type, "m_weight", is_letter ? 0f : (float)ICONS[i][1]);
		}
		GameObject payouts = StartBuilder.child(root, "Payouts");
		foreach (object[] row in PAYOUTS)
		{
			JackpotSlotMachineIconType icon = (JackpotSlotMachineIconType)row[1];
			JackpotSlotMachinePayout payout = StartBuilder.child<JackpotSlotMachinePayout>(payouts, (string)row[0]);
			float weight = ABVariables.get_float("Jackpot.SlotMachine.Payouts." + row[0] + ".DefaultWeight");
			StartBuilder.set_fields(payout, "m_winning_icons", new[] { icon, icon, icon }, "m_filler_icons", new JackpotSlotMachineIconType[0],
				"m_leanplum_id", row[0], "m_save_key", row[0], "m_win_value", row[2], "m_weight", weight, "m_default_weight", weight);
		}
		// a letter's payout drops the letter (its spin is queued by JackpotLetterManager; no random weight)
		foreach (object[] row in LETTERS)
		{
			JackpotSlotMachineIconType icon = (JackpotSlotMachineIconType)row[1];
			JackpotSlotMachinePayoutItems payout = StartBuilder.child<JackpotSlotMachinePayoutItems>(payouts, "Letter" + row[0]);
			StartBuilder.set_fields(payout, "m_winning_icons", new[] { icon, icon, icon }, "m_filler_icons", new JackpotSlotMachineIconType[0],
				"m_leanplum_id", "", "m_save_key", "Letter" + row[0], "m_reward_objects", new ItemCollectable[] { letter_item((string)row[0]) });
		}
		StartBuilder.set_list(slot_machine, "m_spin_end_type_weights", StartBuilder.value(StartBuilder.element_type(typeof(JackpotSlotMachine), "m_spin_end_type_weights"),
			"m_end_type", SlotMachineAnimationEndType.Default, "m_final_icon_columns", new[] { 0, 1, 2 },
			"m_final_icon_rows", new[] { SLOT_ICON_ROW, SLOT_ICON_ROW, SLOT_ICON_ROW }, "m_weight", 1f));
		StartBuilder.set_list(slot_machine, "m_free_spins_weights", StartBuilder.value(StartBuilder.element_type(typeof(JackpotSlotMachine), "m_free_spins_weights"),
			"NumIcons", 0, "LeanplumID", "Jackpot.SlotMachine.FreeSpins.None"));
		StartBuilder.set_fields(slot_machine, "m_payout_parent", payouts, "m_slot_default_primary", new[] { icons[0], icons[1], icons[2] },
			"m_slot_default_secondary", new[] { icons[3], icons[4], icons[5] });
	}

	// a clip of the given length with an event at its end: the function (with the string parameter) or none
	private static AnimationClip clip(string name, float length, string function, string parameter)
	{
		AnimationClip clip = AnimationClip.create_blank(name, length);
		if (function.Length > 0)
		{
			clip.AddEvent(new AnimationEvent { functionName = function, stringParameter = parameter, time = length });
		}
		return clip;
	}

	// the machine's animation: the lights' animation on it, the slot machine's clips on a child (their events reach the
	// animation's callbacks through the child's event receiver), its reel icons, effects and the double-or-nothing icons
	private static void build_machine_animation(JackpotMachineAnimation animation)
	{
		GameObject root = animation.gameObject;
		root.AddComponent<Animation>();
		GameObject slot_machine = StartBuilder.child(root, "SlotMachine", typeof(Animation), typeof(CallbackRegistryAnimationEventReceiver));
		Animation clips = slot_machine.GetComponent<Animation>();
		StartBuilder.set_field(slot_machine.GetComponent<CallbackRegistryAnimationEventReceiver>(), "m_use_default_registry", true);
		const string RECEIVER = "on_animation_event_receiver";
		foreach (string[] row in MACHINE_CLIPS)
		{
			AnimationClip machine_clip = clip(row[1], row[0] == "m_slot_spin" ? SPIN_SECONDS : CLIP_SECONDS, row[2].Length > 0 ? RECEIVER : "", row[2]);
			clips.AddClip(machine_clip, machine_clip.name);
			StartBuilder.set_field(animation, row[0], machine_clip);
		}
		AnimationClip spin_end = clip(SLOT_SPIN_END, CLIP_SECONDS, RECEIVER, "on_spin_finished_receiver");
		clips.AddClip(spin_end, spin_end.name);
		StartBuilder.set_list(animation, "m_slot_end_data", StartBuilder.value(StartBuilder.element_type(typeof(JackpotMachineAnimation), "m_slot_end_data"),
			"Clip", spin_end, "EndType", SlotMachineAnimationEndType.Default));
		TweenScale free_spins_icon = StartBuilder.child<TweenScale>(root, "FreeSpinsIcon");
		free_spins_icon.enabled = false;
		StartBuilder.set_fields(animation, "m_primary_reel_icons", reel_icons(root, "Primary"), "m_secondary_reel_icons", reel_icons(root, "Secondary"),
			"m_free_spins_icon_tween", free_spins_icon, "m_double_icon", StartBuilder.child(root, "DoubleIcon").transform,
			"m_nothing_icon", StartBuilder.child(root, "NothingIcon").transform,
			"m_reel_win_effect", StartBuilder.child<ParticleSystem>(root, "ReelWinEffect"),
			"m_free_spins_particle_system", StartBuilder.child<ParticleSystem>(root, "FreeSpinsEffect"));
	}

	// the three icons of a reel row, each scaled by a tween when it wins
	private static SpriteRenderer[] reel_icons(GameObject parent, string row)
	{
		SpriteRenderer[] icons = new SpriteRenderer[3];
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i] = StartBuilder.child<SpriteRenderer>(parent, row + "ReelIcon" + i);
			icons[i].gameObject.AddComponent<TweenScale>().enabled = false;
		}
		return icons;
	}

	// the camera's moves to and from the slot machine and its zooms, each ending in the event that says so
	private static void build_camera_animation(JackpotCameraAnimation camera)
	{
		Animation clips = camera.gameObject.GetComponent<Animation>() ?? camera.gameObject.AddComponent<Animation>();
		AnimationClip to_slot_machine = clip("MainScreenToSlotMachine", CLIP_SECONDS, "on_moved_to_slot_machine_finished_receiver", "");
		AnimationClip to_main_screen = clip("SlotMachineToMainScreen", CLIP_SECONDS, "on_moved_to_main_screen_finished_receiver", "");
		AnimationClip zoom_in = clip("ZoomInToMachine", CLIP_SECONDS, "on_slot_machine_zoom_in_receiver", "");
		AnimationClip zoom_out = clip("ZoomOutOfMachine", CLIP_SECONDS, "on_slot_machine_zoom_out_receiver", "");
		foreach (AnimationClip camera_clip in new[] { to_slot_machine, to_main_screen, zoom_in, zoom_out })
		{
			clips.AddClip(camera_clip, camera_clip.name);
		}
		System.Type zoom_in_type = StartBuilder.element_type(typeof(JackpotCameraAnimation), "m_slot_machine_zoom_in_data");
		System.Type zoom_out_type = StartBuilder.element_type(typeof(JackpotCameraAnimation), "m_slot_machine_zoom_out_data");
		StartBuilder.set_fields(camera, "m_main_screen_to_slot_machine", to_slot_machine, "m_slot_machine_to_main_screen", to_main_screen);
		StartBuilder.set_list(camera, "m_slot_machine_zoom_in_data", StartBuilder.value(zoom_in_type, "Clip", zoom_in, "ZoomType", SlotMachineZoomInType.Default),
			StartBuilder.value(zoom_in_type, "Clip", zoom_in, "ZoomType", SlotMachineZoomInType.Anticipation));
		StartBuilder.set_list(camera, "m_slot_machine_zoom_out_data", StartBuilder.value(zoom_out_type, "Clip", zoom_out, "ZoomType", SlotMachineZoomOutType.Default),
			StartBuilder.value(zoom_out_type, "Clip", zoom_out, "ZoomType", SlotMachineZoomOutType.Snap));
	}

	private static readonly System.Collections.Generic.Dictionary<string, ItemCollectable> s_letters = new System.Collections.Generic.Dictionary<string, ItemCollectable>();

	// a JACKPOT letter (its collection gives coins)
	private static ItemCollectable letter_item(string letter)
	{
		ItemCollectable prefab;
		if (!s_letters.TryGetValue(letter, out prefab) || prefab == null)
		{
			RewardBase coins = item("Letter" + letter, JackpotLetterManager.ITEM_SYSTEM_IDENTIFIER, "Letter", letter, typeof(RewardCoin));
			coins.AmountPerLevel = new int[] { LETTER_COINS };
			prefab = coins.GetComponent<ItemCollectable>();
			s_letters[letter] = prefab;
		}
		return prefab;
	}

	// an item prefab of the board (a box with a Rigidbody) whose collection gives the reward of the given class
	private static RewardBase item(string name, string system_id, string group_id, string item_id, System.Type reward_type)
	{
		GameObject go = StartBuilder.template(name);
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = ITEM_SIZE;
		StartBuilder.set_fields(go.AddComponent<ItemCollectable>(), "m_system_id", system_id, "m_group_id", group_id, "m_item_id", item_id,
			"m_metrics_id", name, "m_display_name", name);
		RewardBase reward = (RewardBase)go.AddComponent(reward_type);
		StartBuilder.set_fields(go.AddComponent<ActivatorReward>(), "m_trigger_type", Activator.TriggerType.OnCollection, "m_rewards", new[] { reward });
		return reward;
	}
}
