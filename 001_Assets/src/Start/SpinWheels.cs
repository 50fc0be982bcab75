// The spin wheel and the seasonal prizes: the player resources (PlayerResourceManager: coins, dozer dollars, the wheel's
// spins and prizes), SpinWheelManager with the wheel's rewards (their kind, amount and weight come from ABVariables),
// the spins sold in the store (an IAPOffer of IAPManager), the spin wheel screen (SpinWheel: the wheel, its spin
// animation and tweens, the player resources' widgets, the spin, video, buy and close buttons), the loaders of its
// tutorial prompts, the flyoffs of the won resources (FlyoffManager's panels and the flyoff prefabs); the seasonal
// content (SeasonalPrizeManager with a reward hunt per theme: its seasonal prize item and the reward hunt dialog, whose
// replay, short of dozer dollars, opens NotEnoughCurrencyDialogManager's dialog).
using UnityEngine;

public static class SpinWheels
{
	private const string SCREEN = "Dialogs/SpinWheelScreen";
	private const string SPINS_OFFER = "WheelTokens5";
	private const int SPINS_BOUGHT = 5;
	private const int REWARDS = 8;
	private const float SPIN_SECONDS = 2f;
	private const float FLYOFF_SECONDS = 0.5f;
	private const string TEXT_FLYOFF = "Flyoffs/ResourceText";

	// the player resources: identifier, class, type, names
	private static readonly object[][] RESOURCES =
	{
		new object[] { "PrimaryCurrency", typeof(PlayerResourcePrimaryCurrency), PlayerResourceType.PrimaryCurrency, "Coin", "Coins" },
		new object[] { "PremiumCurrency", typeof(PlayerResourcePremiumCurrency), PlayerResourceType.PremiumCurrency, "Dozer Dollar", "Dozer Dollars" },
		new object[] { "WheelTokens", typeof(PlayerResource), PlayerResourceType.SpinWheelSpins, "Spin", "Spins" },
		new object[] { "WheelPrizes", typeof(PlayerResource), PlayerResourceType.SpinWheelPrizes, "Prize", "Prizes" },
	};

	// the tutorial prompts of SpinWheelManager: field, Resources path, text
	private static readonly string[][] TUTORIALS =
	{
		new[] { "m_spin_wheel_screen_button_tutorial_resource_id", "Tutorials/SpinWheelScreenButton", "Spin the wheel for prizes!" },
		new[] { "m_spin_button_tutorial_resource_id", "Tutorials/SpinWheelSpinButton", "Tap SPIN to spin the wheel!" },
		new[] { "m_watch_video_tutorial_resource_id", "Tutorials/SpinWheelWatchVideo", "Watch a video for a free spin!" },
	};

	// the spin wheel screen's widgets and flyoffs: widget field, resource type, flyoff field, flyoff path
	private static readonly object[][] WIDGETS =
	{
		new object[] { "m_widget_primary_currency", PlayerResourceType.PrimaryCurrency, "m_flyoff_primary_currency_reward", "Flyoffs/PrimaryCurrency" },
		new object[] { "m_widget_premium_currency", PlayerResourceType.PremiumCurrency, "m_flyoff_premium_currency_reward", "Flyoffs/PremiumCurrency" },
		new object[] { "m_widget_spin_wheel_spins_currency", PlayerResourceType.SpinWheelSpins, "m_flyoff_prize_reward", "Flyoffs/WheelTokens" },
	};
	private const string OUT_OF_SPINS_FLYOFF = "Flyoffs/OutOfSpins";

	// the spin wheel screen's buttons: name, callback (of DefaultCallbackRegistry), x, y
	private static readonly object[][] BUTTONS =
	{
		new object[] { "WheelSpinButton", "SpinWheel.spin", 0f, -150f },
		new object[] { "WheelVideoButton", "SpinWheel.on_watch_video_receiver", -160f, -280f },
		new object[] { "WheelBuyButton", "SpinWheel.on_buy_spins_receiver", 160f, -280f },
		new object[] { "WheelCloseButton", "SpinWheel.on_hide_screen_receiver", 0f, -380f },
	};

	// the seasonal themes: theme, holiday name, the reward hunt's rewards (classes) and their names
	private static readonly object[][] SEASONS =
	{
		new object[] { SeasonalContentThemeType.Theme01, "Holiday Hunt", new[] { typeof(RewardCoin), typeof(RewardDozerDollar), typeof(RewardGiftCoin) },
			new[] { "Coins", "Dozer Dollars", "Gift Coins" } },
	};
	private const string REWARD_HUNT_DIALOG = "Dialogs/SeasonalRewardHuntDialog";
	private const string NOT_ENOUGH_CURRENCY_DIALOG = "Dialogs/NotEnoughCurrencyDialog";
	private static readonly Vector3 SEASONAL_PRIZE_SIZE = new Vector3(0.2f, 0.2f, 0.2f);

	public static void register()
	{
		StartBuilder.register(SCREEN, screen());
		foreach (string[] tutorial in TUTORIALS)
		{
			GameObject prompt = Dialogs.dialog(tutorial[1].Substring(tutorial[1].LastIndexOf('/') + 1));
			Dialogs.text(prompt, "Text", tutorial[2], 0f);
			StartBuilder.register(tutorial[1], prompt);
		}
		foreach (object[] widget in WIDGETS)
		{
			StartBuilder.register((string)widget[3], flyoff((string)widget[3], false));
		}
		StartBuilder.register(OUT_OF_SPINS_FLYOFF, flyoff(OUT_OF_SPINS_FLYOFF, false));
		StartBuilder.register(TEXT_FLYOFF, flyoff(TEXT_FLYOFF, true));

		// the spins sold in the store
		Shop.offer((GameObject)Resources.Load(IAPManager.IAP_ASSET_NAME), SPINS_OFFER, "wheel_tokens_5", "0.99", typeof(IAPOfferActionSpinWheelSpins), SPINS_BOUGHT);

		StartBuilder.register(REWARD_HUNT_DIALOG, reward_hunt_dialog());
		GameObject not_enough = Dialogs.dialog("NotEnoughCurrencyDialog");
		Dialogs.text(not_enough, "Text", "Not enough Dozer Dollars!", 150f);
		Dialogs.button(not_enough, "CloseButton", "CloseDialog", -300f, false);
		StartBuilder.register(NOT_ENOUGH_CURRENCY_DIALOG, not_enough);
	}

	// the player resources, the spin wheel's manager and rewards, the seasonal content (under the scene's managers)
	public static void build(GameObject managers)
	{
		GameObject resources = StartBuilder.child(managers, "PlayerResourceManager", typeof(PlayerResourceManager));
		foreach (object[] row in RESOURCES)
		{
			PlayerResource resource = (PlayerResource)StartBuilder.child(resources, (string)row[0], (System.Type)row[1]).GetComponent(typeof(PlayerResource));
			StartBuilder.set_fields(resource, "m_identifier", row[0], "m_player_resource_type", row[2], "m_name_singular", row[3], "m_name_plural", row[4]);
		}

		SpinWheelManager manager = StartBuilder.child<SpinWheelManager>(managers, "SpinWheelManager");
		for (int i = 0; i < REWARDS; i++)
		{
			SpinWheelReward reward = StartBuilder.child<SpinWheelReward>(manager.gameObject, "Reward" + (i + 1));
			StartBuilder.set_fields(reward, "m_leanplum_id", "Reward" + (i + 1), "m_named_value_key", "SpinWheel.Reward" + (i + 1),
				"m_rotation_adjustment_target", 360f / REWARDS * i);
		}
		StartBuilder.set_fields(manager, "m_spins_iap_offer_name", SPINS_OFFER, "m_spin_wheel_screen_resource_id", StartBuilder.resource_id(SCREEN),
			"m_ftue_rewards", new SpinWheelReward[0]);
		foreach (string[] tutorial in TUTORIALS)
		{
			StartBuilder.set_field(manager, tutorial[0], StartBuilder.resource_id(tutorial[1]));
		}

		StartBuilder.child<SeasonalContentManager>(managers, "SeasonalContentManager");
		GameObject prizes = StartBuilder.child(managers, "SeasonalPrizeManager", typeof(SeasonalPrizeManager));
		foreach (object[] season in SEASONS)
		{
			GameObject content = StartBuilder.child(prizes, season[0].ToString(), typeof(SeasonalContentRewardHunt));
			foreach (System.Type reward in (System.Type[])season[2])
			{
				RewardBase given = (RewardBase)content.AddComponent(reward);
				given.AmountPerLevel = new int[] { 1 };
				if (given is RewardDozerDollar)
				{
					// earned as from a collected item, as the coins (the default, Debug, is given in debug builds only)
					((RewardDozerDollar)given).DozerDollarEarnType = DozerDollarEarnType.SpecialCoin;
				}
			}
			string prize_path = "SeasonalPrizes/" + season[0];
			StartBuilder.register(prize_path, seasonal_prize((SeasonalContentThemeType)season[0]));
			StartBuilder.set_fields(content.GetComponent<SeasonalContentRewardHunt>(), "m_holiday_name", season[1], "m_theme_type", season[0],
				"m_resource_id", StartBuilder.resource_id(prize_path), "m_screen_seasonal_content_reward_hunt", StartBuilder.resource_id(REWARD_HUNT_DIALOG));
		}
		StartBuilder.set_field(managers.transform.Find("NotEnoughCurrencyDialogManager").GetComponent<NotEnoughCurrencyDialogManager>(),
			"m_not_enough_currency_dialog_id", StartBuilder.resource_id(NOT_ENOUGH_CURRENCY_DIALOG));
	}

	// in the UI: the flyoffs' panels (FlyoffManager) and the loaders of the spin wheel's tutorial prompts
	public static void build_ui(GameObject ui)
	{
		GameObject popups = Ui.panel(ui, "FlyoffPopups", 60);
		GameObject screens = Ui.panel(ui, "FlyoffScreens", 40);
		FlyoffManager flyoffs = ui.transform.root.Find("Managers/FlyoffManager").GetComponent<FlyoffManager>();
		StartBuilder.set_fields(flyoffs, "m_panel_transform_popups", popups.transform, "m_panel_transform_screens", screens.transform,
			"m_spawn_delay", 0.1f, "m_count_exponent", 0.5f, "m_count_max", 5, "m_count_linear_cap", 3, "m_total_resource_max", 10, "m_global_max", 20,
			"m_resource_text_flyoff_resource_id", StartBuilder.resource_id(TEXT_FLYOFF));
		GameObject tutorials = Ui.panel(ui, "SpinWheelTutorials", 70);
		foreach (string[] tutorial in TUTORIALS)
		{
			ResourceLoader loader = StartBuilder.child<ResourceLoader>(tutorials, tutorial[1].Substring(tutorial[1].LastIndexOf('/') + 1) + "Loader");
			StartBuilder.set_field(loader, "m_resource_id_new", StartBuilder.resource_id(tutorial[1]));
		}
	}

	// the HUD's spin wheel button, shown while SpinWheelManager makes it visible
	public static void build_hud(GameObject layout)
	{
		Transform button = layout.transform.Find("SpinWheelButton");
		if (button != null)
		{
			StartBuilder.set_fields(layout.AddComponent<ValueEnableBinding>(), "m_named_value", "SpinWheel.SpinWheelScreenButtonVisible",
				"m_game_objects_to_activate", new[] { button.gameObject });
		}
	}

	// the spin wheel screen
	private static GameObject screen()
	{
		GameObject dialog = Dialogs.dialog("SpinWheelScreen");
		SpinWheel wheel = dialog.AddComponent<SpinWheel>();
		Dialogs.text(dialog, "Title", "Spin the Wheel!", 330f);
		GameObject wheel_object = StartBuilder.child(dialog, "Wheel");
		wheel_object.transform.localPosition = new Vector3(0f, 100f, 0f);
		TweenRotation spin_start = wheel_object.AddComponent<TweenRotation>();
		spin_start.to = new Vector3(0f, 0f, -30f);
		spin_start.duration = FLYOFF_SECONDS;
		spin_start.enabled = false;
		Animation spin = dialog.AddComponent<Animation>();
		spin.playAutomatically = false;
		spin.clip = AnimationClip.create_blank("SpinWheelSpin", SPIN_SECONDS);

		GameObject out_of_spins = Dialogs.text(dialog, "OutOfSpins", "Out of spins!", -60f).gameObject;
		TweenScale out_of_spins_tween = out_of_spins.AddComponent<TweenScale>();
		out_of_spins_tween.from = Vector3.one;
		out_of_spins_tween.to = new Vector3(1.1f, 1.1f, 1f);
		out_of_spins_tween.style = UITweener.Style.PingPong;
		out_of_spins_tween.enabled = false;

		StartBuilder.set_fields(wheel, "m_spin_animation", spin, "m_rotation_adjustment_transform", wheel_object.transform,
			"m_rotation_adjustment_curve", AnimationCurve.Linear(0f, 0f, 1f, 1f), "m_flyoff_start_position", wheel_object.transform,
			"m_spin_start_particle_system", StartBuilder.child<ParticleSystem>(dialog, "SpinStartParticles"), "m_spin_start_tween", spin_start,
			"m_spin_button_idle_particle_system", StartBuilder.child<ParticleSystem>(dialog, "SpinButtonIdleParticles"),
			"m_stars_particle_system", StartBuilder.child<ParticleSystem>(dialog, "StarsParticles"),
			"m_fireworks_particle_system", StartBuilder.child<ParticleSystem>(dialog, "FireworksParticles"),
			"m_out_of_spins_tweens", new[] { out_of_spins_tween }, "m_out_of_spins_objects", new[] { out_of_spins },
			"m_flyoff_out_of_spins", StartBuilder.resource_id(OUT_OF_SPINS_FLYOFF));
		for (int i = 0; i < WIDGETS.Length; i++)
		{
			UILabel label = Ui.label(dialog, ((PlayerResourceType)WIDGETS[i][1]).ToString() + "Amount", "", 3);
			label.transform.localPosition = new Vector3(-200f + 200f * i, 260f, 0f);
			TweenColor tween_color = label.gameObject.AddComponent<TweenColor>();
			tween_color.to = Color.red;
			tween_color.enabled = false;
			WidgetPlayerResource widget = label.gameObject.AddComponent<WidgetPlayerResource>();
			StartBuilder.set_fields(widget, "m_resource_type", WIDGETS[i][1], "m_label", label, "m_tween_text_color", tween_color,
				"m_flyoff_destination", label.transform, "m_flyoff_text_origin", label.transform, "m_impact_particles", new ParticleSystem[0]);
			StartBuilder.set_fields(wheel, (string)WIDGETS[i][0], widget, (string)WIDGETS[i][2], StartBuilder.resource_id((string)WIDGETS[i][3]));
		}
		foreach (object[] row in BUTTONS)
		{
			GameObject button = Dialogs.button(dialog, (string)row[0], (string)row[1], (float)row[3], true);
			button.transform.localPosition = new Vector3((float)row[2], (float)row[3], 0f);
		}
		// the video button answers while the player may watch a video for a spin (SpinWheelManager's daily limit)
		GameObject video = dialog.transform.Find("WheelVideoButton").gameObject;
		StartBuilder.set_fields(video.AddComponent<ValueEnableBinding>(), "m_named_value", "SpinWheel.CanWatchVideoForSpins",
			"m_behaviors_to_enable", new Behaviour[] { video.GetComponent<OnClickUseCallbackRegistry>() });
		return dialog;
	}

	// a flyoff: an icon (or the amount's text) moved along a short bezier path, on the popups' panel
	private static GameObject flyoff(string path, bool text)
	{
		GameObject go = StartBuilder.template(path.Substring(path.LastIndexOf('/') + 1));
		go.layer = Ui.LAYER;
		GameObject target = text ? Ui.label(go, "Text", "", 6).gameObject : Ui.sprite(go, "Icon", 40, 40, 6).gameObject;
		BezierPath bezier = go.AddComponent<BezierPath>();
		StartBuilder.set_fields(bezier, "m_target", target.transform, "m_duration", FLYOFF_SECONDS, "m_points", new Vector3[3],
			"m_transforms", new System.Collections.Generic.List<Transform>());
		FlyoffBase flyoff = go.AddComponent<FlyoffBase>();
		StartBuilder.set_fields(flyoff, "m_depth", FlyoffDepth.Popups, "m_bezier", bezier, "m_screen_space", true,
			"m_label", text ? target.GetComponent<UILabel>() : null);
		return go;
	}

	// a seasonal theme's prize on the board: an item of the SeasonalPrize system, its group the theme
	private static GameObject seasonal_prize(SeasonalContentThemeType theme)
	{
		GameObject go = StartBuilder.template("SeasonalPrize" + theme);
		go.tag = "Trinket";
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = SEASONAL_PRIZE_SIZE;
		StartBuilder.set_fields(go.AddComponent<ItemCollectable>(), "m_system_id", SeasonalPrizeManager.ITEM_SYSTEM_IDENTIFIER, "m_group_id", theme.ToString(),
			"m_item_id", "Prize", "m_metrics_id", "SeasonalPrize" + theme, "m_display_name", "Seasonal Prize");
		return go;
	}

	// the reward hunt of a collected seasonal prize: its title (the holiday), the theme's objects, the hidden items, the
	// claim and replay buttons (the dialog's own callbacks)
	private static GameObject reward_hunt_dialog()
	{
		GameObject dialog = Dialogs.dialog("SeasonalRewardHuntDialog");
		StartBuilder.set_field(Dialogs.text(dialog, "Title", "", 330f).gameObject.AddComponent<DialogParamTextBinding>(), "m_parameter", DialogParamType.Title);
		DialogSeasonalContentRewardHunt hunt = dialog.AddComponent<DialogSeasonalContentRewardHunt>();
		System.Type theme_type = StartBuilder.element_type(typeof(DialogSeasonalContentRewardHunt), "m_theme_objects");
		object[] themes = new object[SEASONS.Length];
		for (int i = 0; i < SEASONS.Length; i++)
		{
			GameObject theme_object = Dialogs.text(dialog, "Theme" + SEASONS[i][0], SEASONS[i][1] + ": find the hidden rewards!", 150f).gameObject;
			themes[i] = StartBuilder.value(theme_type, "ThemeType", SEASONS[i][0], "Objects", new[] { theme_object });
		}
		StartBuilder.set_list(hunt, "m_theme_objects", themes);
		string[] names = (string[])SEASONS[0][3];
		for (int i = 0; i < names.Length; i++)
		{
			hunt_item(dialog, i, names);
		}
		StartBuilder.set_fields(hunt, "m_claim_button", Dialogs.button(dialog, "ClaimButton", "claim", -150f, false),
			"m_replay_button", Dialogs.button(dialog, "ReplayButton", "replay", -300f, false));
		return dialog;
	}

	// a hidden item of the hunt, a button that reveals it; revealed, the name and amount of the reward its index picks
	private static void hunt_item(GameObject dialog, int index, string[] names)
	{
		string item_value = "SeasonalContentRewardHunt.Item" + index;
		GameObject item = StartBuilder.child(dialog, "Item" + index);
		item.transform.localPosition = new Vector3(-180f + 180f * index, 0f, 0f);
		GameObject hidden = Ui.button(item, "HiddenItem" + index, 150, 150, 3);
		StartBuilder.set_fields(hidden.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", "reveal_item", "m_callback_parameter", index);
		GameObject revealed = StartBuilder.child(item, "RevealedItem" + index);
		shown_while(item, item_value + ".RewardDisplayed", 0, revealed, hidden);
		for (int reward = 0; reward < names.Length; reward++)
		{
			UILabel label = Ui.label(revealed, "Item" + index + "Reward", "", 4);
			StartBuilder.set_fields(label.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", "SeasonalContentRewardHunt.Reward" + reward + ".Amount",
				"m_prefix", names[reward] + ": ", "m_enable_count_up", false, "m_enable_count_down", false);
			shown_while(item, item_value + ".RewardIndex", reward, label.gameObject, null);
		}
	}

	// the object is active (the other not) while the named value is true, or equal to the reference
	private static void shown_while(GameObject binding_object, string named_value, float reference, GameObject shown, GameObject hidden)
	{
		StartBuilder.set_fields(binding_object.AddComponent<ValueEnableBinding>(), "m_named_value", named_value, "m_reference_value", reference,
			"m_behaviors_to_enable", new Behaviour[0], "m_game_objects_to_show", new GameObject[0], "m_game_objects_to_activate", new[] { shown },
			"m_game_objects_to_deactivate", hidden != null ? new[] { hidden } : new GameObject[0]);
	}
}
