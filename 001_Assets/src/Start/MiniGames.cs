// The machines' mini-game parts, built on the machine prefab's part objects (Machines.cs): the ghost hunt of Haunted
// (its reward chests Tier0..Tier4 with their icons and what they may hold, the chest and its tier-up animation, the
// windows over the board, the mini-game machine and input blocker, where the chest's coins fall, its start, replay
// (a dozer dollar bar with the play-on, claim and get-more buttons), reward and can't-afford dialogs), Haunted's full
// moon (its more-time dialog and can't-afford dialog), and Jackpot's slot machine (Jackpot.cs); the helpers of these
// views (dozer dollar bar, can't-afford dialog, closing buttons, labels of numbers the game keeps).
using UnityEngine;

public static class MiniGames
{
	// the ghost hunt's chests Tier0..Tier4 (MiniGameGhostHunt.MAX_REWARD_TIER), its windows and the points a ghost may
	// show (one per window, plain)
	private const int GHOST_HUNT_TIERS = MiniGameGhostHunt.MAX_REWARD_TIER + 1;
	private const int GHOST_HUNT_WINDOWS = 6;
	private const float CHEST_ANIMATION_SECONDS = 0.5f;
	private static readonly int[] GHOST_VALUES = { 5, 5, 10, 10, 15, 20 };
	private static readonly string[] GHOST_HUNT_SPAWN_SPOTS =
	{
		"GhostHuntItemSpawnTransformCenter", "GhostHuntItemSpawnTransformLeft", "GhostHuntItemSpawnTransformRight",
	};
	private const string GHOST_HUNT_START = "MiniGames/GhostHunt/StartDialog";
	private const string GHOST_HUNT_RESOURCE_BAR = "MiniGames/GhostHunt/ResourceBar";
	private const string GHOST_HUNT_REWARD = "MiniGames/GhostHunt/RewardDialog";
	private const string GHOST_HUNT_CANT_AFFORD = "MiniGames/GhostHunt/CantAffordDialog";
	private const string FULL_MOON_DIALOG = "MiniGames/FullMoon/FullMoonDialog";
	private const string FULL_MOON_CANT_AFFORD = "MiniGames/FullMoon/CantAffordDialog";

	// fills the mini-game parts found on a machine prefab
	public static void build(GameObject machine)
	{
		MiniGamesSlots.build(machine);
		MiniGameGhostHunt ghost_hunt = machine.GetComponentInChildren<MiniGameGhostHunt>(true);
		if (ghost_hunt != null)
		{
			build_ghost_hunt(ghost_hunt);
		}
		FullMoonMode full_moon = machine.GetComponentInChildren<FullMoonMode>(true);
		if (full_moon != null)
		{
			StartBuilder.set_fields(full_moon, "m_full_moon_dialog_id", register(FULL_MOON_DIALOG, full_moon_dialog()),
				"m_cannot_afford_dialog_id", register(FULL_MOON_CANT_AFFORD, cant_afford_dialog("FullMoonCantAffordDialog", "FullMoon")));
		}
		Jackpot.build(machine);
	}

	private static void build_ghost_hunt(MiniGameGhostHunt ghost_hunt)
	{
		GameObject root = ghost_hunt.gameObject;
		GameObject machine_root = root.transform.parent.gameObject;
		for (int tier = 0; tier < GHOST_HUNT_TIERS; tier++)
		{
			GameObject reward_object = StartBuilder.child(root, "Tier" + tier, typeof(MiniGameRewardGhostHuntBox), typeof(MiniGameReward));
			MiniGameRewardGhostHuntBox box = reward_object.GetComponent<MiniGameRewardGhostHuntBox>();
			// coins in a chest grow with its tier (plain: 10, 20, 30, 40, 50 up to twice that)
			StartBuilder.set_fields(box, "m_identifier", "Tier" + tier, "m_coin_reward_amount_min", 10 * (tier + 1), "m_coin_reward_amount_max", 20 * (tier + 1));
			StartBuilder.set_fields(reward_object.GetComponent<MiniGameReward>(), "m_reward", box,
				"m_reward_icon_prefab", StartBuilder.template("ChestIconTier" + tier), "m_metrics_identifier", "Tier" + tier);
			// what the chest may hold besides its coins: a prize of the machine or special coins
			StartBuilder.set_fields(StartBuilder.child<GhostHuntBoxRewardPrize>(reward_object, "RewardPrize"), "m_weight", 1f,
				"m_prize_type", CollectionsManager.RandomPrizeType.NormalOnly);
			StartBuilder.set_fields(StartBuilder.child<GhostHuntBoxRewardSpecialCoin>(reward_object, "RewardSilverCoins"), "m_weight", 1f,
				"m_coin_group_id", "Silver", "m_spawn_num_range_min", 1, "m_spawn_num_range_max", 3);
		}
		// the building's windows, over the back of the board where the game camera sees them, each touched on its collider
		GhostHuntWindow[] windows = new GhostHuntWindow[GHOST_HUNT_WINDOWS];
		for (int i = 0; i < windows.Length; i++)
		{
			windows[i] = StartBuilder.child<GhostHuntWindow>(root, "Window" + i);
			windows[i].transform.localPosition = new Vector3(-0.5f + 0.5f * (i % 3), 1.2f + 0.25f * (i / 3), 1.7f);
			windows[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.2f, 0.05f);
			StartBuilder.set_fields(windows[i], "m_window_identifier", "Window" + i, "m_window_animation", windows[i].gameObject.AddComponent<Animation>());
			// the ghost's points shown in the window (none while it is 0)
			StartBuilder.set_fields(Ui.label(windows[i].gameObject, "GhostValue", "", 5).gameObject.AddComponent<ValueTextFieldNumberBinding>(),
				"m_named_value", "MiniGameGhostHunt.Window_Window" + i + ".GhostValue", "m_number_formatting_options", "{0:#}", "m_enable_count_up", false, "m_enable_count_down", false);
		}
		GameObject machine = StartBuilder.child(root, "GhostHuntMachine");
		machine.SetActive(false);
		GameObject blocker = StartBuilder.child(root, "InputBlocker");
		blocker.SetActive(false);
		// the chest: going up a tier its animation asks for the new tier's values half-way
		GhostHuntChest chest = StartBuilder.child<GhostHuntChest>(root, "Chest");
		Animation chest_animation = chest.gameObject.AddComponent<Animation>();
		AnimationClip increase_level = AnimationClip.create_blank("ChestIncreaseLevel", CHEST_ANIMATION_SECONDS);
		increase_level.AddEvent(new AnimationEvent { functionName = "on_anim_needs_updated_values", time = CHEST_ANIMATION_SECONDS / 2f });
		chest_animation.AddClip(increase_level, increase_level.name);
		StartBuilder.set_field(chest, "m_chest_animation", chest_animation);
		StartBuilder.set_list(chest, "m_chest_animation_data", StartBuilder.value(StartBuilder.element_type(typeof(GhostHuntChest), "m_chest_animation_data"),
			"AnimationType", GhostHuntChestAnimationType.IncreaseLevel, "Clip", increase_level, "SoundData", new Sound.SerializableSoundData[0], "SpeedMultiplier", 1f));
		System.Type value_type = StartBuilder.element_type(typeof(MiniGameGhostHunt), "m_standard_ghost_values");
		object[] values = new object[GHOST_VALUES.Length];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = StartBuilder.value(value_type, "m_ghost_value", GHOST_VALUES[i], "m_weight", 1f, "m_leanplum_id", "Standard" + i);
		}
		StartBuilder.set_list(ghost_hunt, "m_standard_ghost_values", values);
		StartBuilder.set_list(ghost_hunt, "m_array_value_types", StartBuilder.value(StartBuilder.element_type(typeof(MiniGameGhostHunt), "m_array_value_types"),
			"m_weight", 1f, "m_leanplum_id", "Standard"));
		StartBuilder.set_fields(ghost_hunt, "m_game_name", "GhostHunt", "m_metrics_identifier", "GhostHunt", "m_start_game_on_consumable_award", true,
			"m_game_chest", chest, "m_game_windows", windows, "m_building_animation", root.AddComponent<Animation>(),
			"m_mini_game_machine", machine, "m_input_blocker", blocker, "m_tap_fx_prefab", StartBuilder.template("GhostTapFx", typeof(ParticleSystem)),
			"m_tap_fx_pool_parent", root.transform,
			"m_game_start_dialog_resource_id", register(GHOST_HUNT_START, ghost_hunt_start_dialog()),
			"m_resource_bar_resource_id", register(GHOST_HUNT_RESOURCE_BAR, ghost_hunt_resource_bar()),
			"m_max_tier_reached_dialog_resource_id", register(GHOST_HUNT_REWARD, ghost_hunt_reward_dialog()),
			"m_cant_afford_replay_dialog_resource_id", register(GHOST_HUNT_CANT_AFFORD, cant_afford_dialog("GhostHuntCantAffordDialog", "GhostHunt")));
		// where the chest's coins and items fall onto the board
		foreach (string spot in GHOST_HUNT_SPAWN_SPOTS)
		{
			GameObject spawn = StartBuilder.child(machine_root, spot, typeof(NamedTransform));
			spawn.transform.localPosition = new Vector3(spot.EndsWith("Left") ? -0.4f : spot.EndsWith("Right") ? 0.4f : 0f, 1.2f, 0.9f);
			StartBuilder.set_field(spawn.GetComponent<NamedTransform>(), "m_name", spot);
		}
	}

	private static ResourceID register(string path, GameObject prefab)
	{
		StartBuilder.register(path, prefab);
		return StartBuilder.resource_id(path);
	}

	// a button that closes the dialog it is on, then calls the callback (of DefaultCallbackRegistry)
	public static GameObject closing_button(GameObject dialog, string name, string callback, float y)
	{
		GameObject button = Ui.button(dialog, name, 240, 90, 3);
		button.transform.localPosition = new Vector3(0f, y, 0f);
		StartBuilder.set_field(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", "CloseDialog");
		StartBuilder.set_fields(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", callback, "m_use_default_registry", true);
		Ui.label(button, "Label", name, 4);
		return button;
	}

	// a label showing a number the game keeps as a named value
	public static UILabel bound_label(GameObject parent, string name, string named_value, string prefix, float y)
	{
		UILabel label = Dialogs.text(parent, name, "", y);
		label.height = 60;
		StartBuilder.set_fields(label.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", named_value, "m_prefix", prefix,
			"m_enable_count_up", false, "m_enable_count_down", false);
		return label;
	}

	// a label showing a text the game keeps as a named value
	public static UILabel text_label(GameObject parent, string name, string named_value, string prefix, float y)
	{
		UILabel label = Dialogs.text(parent, name, "", y);
		label.height = 60;
		StartBuilder.set_fields(label.gameObject.AddComponent<ValueTextFieldBinding>(), "m_named_value", named_value, "m_prefix", prefix);
		return label;
	}

	// the objects are active while the named value is true
	private static void shown_while(GameObject binding_object, string named_value, params GameObject[] objects)
	{
		ValueEnableBinding binding = binding_object.AddComponent<ValueEnableBinding>();
		StartBuilder.set_field(binding, "m_named_value", named_value);
		StartBuilder.set_list(binding, "m_game_objects_to_activate", objects);
	}

	// the dialog that opens before a ghost hunt: play, or pay dozer dollars for double points
	private static GameObject ghost_hunt_start_dialog()
	{
		GameObject dialog = Dialogs.dialog("GhostHuntStartDialog");
		Dialogs.text(dialog, "Text", "Find the ghosts! Tap three windows.", 250f);
		bound_label(dialog, "Points", "MiniGameGhostHunt.CurrentPointsEarned", "Points: ", 120f);
		closing_button(dialog, "PlayButton", "MiniGameGhostHunt.OnPlayButtonClicked", 0f);
		shown_while(dialog, "MiniGameGhostHunt.DoublePointsAvailable",
			Dialogs.button(dialog, "DoublePointsButton", "MiniGameGhostHunt.OnBuyDoublePointsButtonClicked", -150f, true),
			bound_label(dialog, "DoublePointsCost", "MiniGameGhostHunt.DoublePointsPremiumCurrencyCost", "Double points: ", -230f).gameObject);
		return dialog;
	}

	// the dozer dollar bar shown with the replay options after a hunt: play on for dozer dollars, claim the chest, or
	// get more dozer dollars in the shop
	private static GameObject ghost_hunt_resource_bar()
	{
		GameObject bar = resource_bar("GhostHuntResourceBar");
		bound_label(bar, "Points", "MiniGameGhostHunt.CurrentPointsEarned", "Points: ", 560f);
		bound_label(bar, "Tier", "MiniGameGhostHunt.CurrentRewardTier", "Chest: ", 510f);
		Dialogs.button(bar, "ReplayButton", "MiniGameGhostHunt.OnReplayBuyButtonClicked", 440f, true).transform.localPosition = new Vector3(-250f, 440f, 0f);
		bound_label(bar, "ReplayCost", "MiniGameGhostHunt.ReplayPremiumCurrencyCost", "Play on: ", 380f);
		Dialogs.button(bar, "ClaimButton", "MiniGameGhostHunt.OnReplayClaimClicked", 440f, true);
		GameObject more = Dialogs.button(bar, "GetMoreGemsButton", "MiniGameGhostHunt.OnGetMoreGemsButtonClicked", 440f, true);
		more.transform.localPosition = new Vector3(250f, 440f, 0f);
		StartBuilder.set_field(more.AddComponent<OnClickBuyDozerDollars>(), "m_source", "GhostHunt");
		return bar;
	}

	// a dozer dollar bar that slides in from the bottom (its tween played back dismisses it), with the fly-off of dozer
	// dollars spent
	public static GameObject resource_bar(string name)
	{
		GameObject bar = StartBuilder.template(name, typeof(UIPanel));
		bar.layer = Ui.LAYER;
		bar.GetComponent<UIPanel>().depth = 25;
		GameObject fly_off = StartBuilder.child(bar, "FlyOff");
		fly_off.SetActive(false);
		TweenPosition tween = bar.AddComponent<TweenPosition>();
		tween.from = new Vector3(0f, -1000f, 0f);
		tween.to = Vector3.zero;
		tween.duration = 0.25f;
		StartBuilder.set_fields(bar.AddComponent<ResourceBar>(), "m_spend_text", Ui.label(fly_off, "SpendText", "", 5),
			"m_premium_currency_fly_off_parent", fly_off, "m_tween_position", tween);
		return bar;
	}

	// the chest reached: open it, then see and claim what it holds, or go back to play on (below the top tier, before
	// it is opened)
	private static GameObject ghost_hunt_reward_dialog()
	{
		GameObject dialog = Dialogs.dialog("GhostHuntRewardDialog");
		Animation open_animation = dialog.AddComponent<Animation>();
		AnimationClip[] clips = new AnimationClip[MiniGameGhostHunt.MAX_NUM_REWARDS];
		for (int i = 0; i < clips.Length; i++)
		{
			clips[i] = AnimationClip.create_blank("OpenChest" + (i + 1), 0.5f);
			open_animation.AddClip(clips[i], clips[i].name);
		}
		StartBuilder.set_fields(dialog.AddComponent<MiniGameGhostHuntRewardUI>(), "m_open_animation", open_animation, "m_open_animation_clips", clips);
		bound_label(dialog, "Coins", "MiniGameGhostHuntRewardUI.CoinRewardAmount", "Coins: ", 300f);
		Dialogs.button(dialog, "OpenBoxButton", "MiniGameGhostHuntRewardUI.OnOpenBoxButtonClicked", -50f, true);
		GameObject[] opened = new GameObject[MiniGameGhostHunt.MAX_NUM_REWARDS + 1];
		opened[0] = closing_button(dialog, "ClaimRewardsButton", "MiniGameGhostHuntRewardUI.OnClaimRewardsButtonClicked", -180f);
		for (int i = 1; i < opened.Length; i++)
		{
			opened[i] = text_label(dialog, "RewardText_" + i, "MiniGameGhostHuntRewardUI.RewardText_" + i, "", 290f - 50f * i).gameObject;
		}
		shown_while(dialog, "MiniGameGhostHuntRewardUI.BoxOpened", opened);
		shown_while(dialog, "MiniGameGhostHuntRewardUI.BackButtonEnabled",
			closing_button(dialog, "BackButton", "MiniGameGhostHuntRewardUI.OnBackButtonClicked", -310f));
		return dialog;
	}

	// the full moon's offer: more full moon time (the time bought and its price shown) for dozer dollars
	private static GameObject full_moon_dialog()
	{
		GameObject dialog = Dialogs.dialog("FullMoonDialog");
		Dialogs.text(dialog, "Text", "Full Moon! Coins and prizes turn rare while it lasts. Buy more time with Dozer Dollars!", 250f);
		Dialogs.button(dialog, "MoreTimeButton", "FullMoonMode.on_click_full_moon_more_time_receiver", 0f, true);
		text_label(dialog, "PurchasedTime", "Haunted.FullMoon.PurchasedFullMoonModeTimeText", "More time: ", -80f);
		StartBuilder.set_field(text_label(dialog, "Price", "FullMoonMode.PurchasePrice", "Price: ", -130f).GetComponent<ValueTextFieldBinding>(), "m_postfix", " Dozer Dollars");
		Dialogs.button(dialog, "CloseButton", "CloseDialog", -250f, false);
		return dialog;
	}

	// the full moon's time left, shown while it is on, and the warning of its last seconds (on the Haunted HUD)
	public static void full_moon_countdown(GameObject parent, float y)
	{
		shown_while(parent, "FullMoonMode.IsModeActive", text_label(parent, "FullMoonTime", "FullMoonMode.TimeRemaining", "Full moon: ", y).gameObject);
		shown_while(parent, "FullMoonMode.IsTimeLowActive", Dialogs.text(parent, "FullMoonTimeLow", "The full moon is ending!", y - 50f).gameObject);
	}

	// not enough dozer dollars: the dozer dollar shop (opened for the given source) or close
	public static GameObject cant_afford_dialog(string name, string source)
	{
		GameObject dialog = Dialogs.dialog(name);
		Dialogs.text(dialog, "Text", "Not enough Dozer Dollars!", 250f);
		GameObject shop = Ui.button(dialog, "GetMoreButton", 240, 90, 3);
		shop.transform.localPosition = new Vector3(0f, -100f, 0f);
		Ui.label(shop, "Label", "GetMoreButton", 4);
		StartBuilder.set_field(shop.AddComponent<OnClickBuyDozerDollars>(), "m_source", source);
		Dialogs.button(dialog, "CloseButton", "CloseDialog", -250f, false);
		return dialog;
	}
}
