// Bonus items, the premium items bought with dozer dollars, and their slide-in offers: the machines' premium items
// (BonusItemsManager gets them as a machine starts), the bonus items dialog that the HUD's button (Hud.cs) opens
// through Menus (a BonusItemButton per item of the app's machines, its cost shown), the confirmation dialog that loads
// the item's buy button ("BonusItems/DialogButtons/<item>ConfirmationButton"), the cannot-afford dialog
// (OnClickBuyDozerDollars to the dozer dollar shop), the prize box and ghost coin box effects with their box animation
// and the spot the box drops its items from, the giant coin bonus sparkle; the machine's BonusTestTimer with the offers
// it picks from (BonusTest per offer, the trackers of the items near the front edge) and the HUD's slide-in buttons
// (BonusItemSlideInButton with its BonusButtonToast sliding in), the ones that are not premium items calling where
// their offer leads; the cross promotion's offers (BonusTestCrossPromo, BonusItemSlideInButtonCrossPromo) of the other
// Coin Dozer apps, whose tap opens the app's store address.
// MainScene.cs calls build, Machines.cs build_machine per machine prefab, Hud.cs build_hud per HUD prefab.
using System.Collections.Generic;
using UnityEngine;

public static class BonusItems
{
	private const string DIALOG = "BonusItems/BonusItemsDialog";
	private const string CONFIRMATION_DIALOG = "BonusItems/BonusItemConfirmationDialog";
	private const string CONFIRMATION_BUTTONS = "BonusItems/DialogButtons/";
	public const string CANNOT_AFFORD_DIALOG = "BonusItems/CannotAffordDialog";
	private const string DIALOG_SOURCE = "BonusItemsDialog";
	private const string TOAST_SOURCE = "Toast";
	// the offers slide in from the right to the top of the screen: above the dialogs' buttons and the board's touch
	// point, below the HUD's machines button
	private const float TOAST_SLIDE_SECONDS = 0.5f;
	private const float TOAST_HIDDEN_X = 600f;
	private static readonly Vector3 TOAST_POSITION = new Vector3(0f, 490f, 0f);

	// identifier, premium item class, its name, the confirmation's header[, the one machine type that has it (the chance
	// chips feed the Casino's gamblers box): the other machine's dialog removes its button (RemoveMeBehavior)]
	private static readonly object[][] ITEMS =
	{
		new object[] { "CoinShower", typeof(CoinShowerPremiumItem), "Coin Shower", "Make it rain coins!" },
		new object[] { "CoinWalls", typeof(CoinWallsPremiumItem), "Coin Walls", "Raise the walls along the sides!" },
		new object[] { "GiantCoin", typeof(GiantCoinPremiumItem), "Giant Coin", "Drop a giant coin on the board!" },
		new object[] { "GiftCoins", typeof(GiftCoinsPremiumItem), "Gift Coins", "Get 5 gift coins!" },
		new object[] { "SpeedCoin", typeof(SpeedCoinPremiumItem), "Speed Coin", "Speed up the plow!" },
		new object[] { "PrizeBox", typeof(PrizeBoxPremiumItem), "Prize Box", "Drop a box of prizes!" },
		new object[] { "GhostCoinBox", typeof(GhostCoinBoxPremiumItem), "Ghost Coin Box", "Drop a box of ghost coins!" },
		new object[] { "ChanceChip", typeof(ChanceChipPremiumItem), "Chance Chip", "Get a chance chip!", MachineType.Second },
		new object[] { "SlotSpin", typeof(SlotSpinPremiumItem), "Slot Spin", "Get a slot spin!" },
		new object[] { "MoonCoin", typeof(MoonCoinPremiumItem), "Moon Coin", "Get a moon coin!" },
	};

	// the items of each app's machines (the standard app's two machines share the one dialog, so the same items, but the
	// Casino's own chance chip)
	private static readonly string[] STANDARD_ITEMS = { "CoinShower", "CoinWalls", "GiantCoin", "GiftCoins", "SpeedCoin", "PrizeBox", "ChanceChip" };
	private static readonly string[] HAUNTED_ITEMS = { "CoinShower", "CoinWalls", "GiantCoin", "GiftCoins", "PrizeBox", "GhostCoinBox", "MoonCoin" };
	private static readonly string[] JACKPOT_ITEMS = { "CoinShower", "CoinWalls", "GiantCoin", "GiftCoins", "PrizeBox" };
	private static readonly string[] PIRATES_ITEMS = { "CoinShower", "CoinWalls", "GiantCoin", "GiftCoins", "PrizeBox", "SlotSpin" };

	// the slide-in offers: identifier, BonusTest class, premium item ("" for none), default weight (the higher shows
	// first among offers of no set priority), whether it watches the items at the front edge, its text, the callback
	// (default registry) where an offer that is not a premium item leads
	private static readonly object[][] OFFERS =
	{
		new object[] { "CoinShower", typeof(BonusTestCoinShower), "CoinShower", 25, true, "Coin Shower! Push those prizes off!", "" },
		new object[] { "CoinWalls", typeof(BonusTestCoinWall), "CoinWalls", 24, true, "Coin Walls! Keep the prizes on the board!", "" },
		new object[] { "CoinWallsExtension", typeof(BonusTest), "CoinWalls", 0, false, "Keep the walls up!", "" },
		new object[] { "GiantCoin", typeof(BonusTestGiantCoin), "GiantCoin", 22, false, "Giant Coin! Shake up the board!", "" },
		new object[] { "PrizeBox", typeof(BonusTestPrizeBox), "PrizeBox", 21, false, "Prize Box! More prizes on the board!", "" },
		new object[] { "GiftCoins", typeof(BonusTestGiftCoin), "GiftCoins", 20, false, "Gift Coins! More special coins!", "" },
		new object[] { "SpeedCoin", typeof(BonusTestSpeedCoin), "SpeedCoin", 20, false, "Speed Coin! Speed up the plow!", "" },
		new object[] { "FreeCoins", typeof(BonusTestFreeCoins), "", 0, false, "Low on coins? Get free coins!", "Menus.free_coins_button_pressed_receiver" },
		new object[] { "DailyGift", typeof(BonusTestDailyGift), "", 0, false, "Your daily gift is ready!", "DailyGiftSystem.OpenDailyGiftDialog" },
		new object[] { "SpecialOffer", typeof(BonusTestSpecialOffer), "", 0, false, "Special offer!", "OfferPackManager.on_open_starter_pack_dialog" },
		new object[] { "ChipDozerUnlock", typeof(BonusTestChipDozerUnlock), "", 0, false, "The Chip Dozer is unlocked!", "Menus.load_machine_select" },
		new object[] { "SpinWheel", typeof(BonusTestSpinWheel), "", 0, false, "Spin the wheel for prizes!", "SpinWheel.on_show_spin_wheel_screen_receiver" },
	};

	// the cross promotion's offers, one per other Coin Dozer app: its key (the URL key, the A/B variables' and the save
	// keys' identifier: "Toast.KEY.Enabled"...), its app, its text
	private static readonly object[][] CROSS_PROMOS =
	{
		new object[] { "CoinDozerVanilla", AppType.STANDARD, "Play Coin Dozer! Free in the store!" },
		new object[] { "CoinDozerHaunted", AppType.HAUNTED, "Play Coin Dozer: Haunted! Free in the store!" },
		new object[] { "CoinDozerJackpot", AppType.JACKPOT, "Play Coin Dozer: Jackpot! Free in the store!" },
		new object[] { "CoinDozerPirates", AppType.PIRATES, "Play Coin Dozer: Pirates! Free in the store!" },
	};

	// the prize box drops three prizes, the ghost coin box its ghost coins (the A/B reward amount), each pushed its way
	private static readonly Vector3[] PRIZE_BOX_FORCES = { new Vector3(-20f, 40f, -30f), new Vector3(0f, 40f, -40f), new Vector3(20f, 40f, -30f) };
	private static readonly Vector3[] GHOST_COIN_BOX_FORCES =
	{
		new Vector3(-30f, 40f, -30f), new Vector3(-15f, 40f, -35f), new Vector3(0f, 40f, -40f), new Vector3(15f, 40f, -35f), new Vector3(30f, 40f, -30f),
	};
	private const float BOX_ANIMATION_SECONDS = 0.5f;

	// the tracker of the items near the front edge of the board (in front of the collector)
	private static readonly Vector3 EDGE_TRACKER_POSITION = new Vector3(0f, 0.2f, -1.9f);
	private static readonly Vector3 EDGE_TRACKER_SIZE = new Vector3(2f, 0.4f, 0.4f);

	public static string[] items_of_app()
	{
		if (Platforms.IsHaunted)
		{
			return HAUNTED_ITEMS;
		}
		if (Platforms.IsJackpot)
		{
			return JACKPOT_ITEMS;
		}
		return Platforms.IsPirates ? PIRATES_ITEMS : STANDARD_ITEMS;
	}

	private static object[] item_row(string identifier)
	{
		return System.Array.Find(ITEMS, row => (string)row[0] == identifier);
	}

	// a ResourceID of a Resources path, named after it (its loaders are named after the prefab)
	private static ResourceID resource_id(string path)
	{
		ResourceID id = StartBuilder.resource_id(path);
		StartBuilder.set_field(id, "m_backup_recovery_path", path.Substring(path.LastIndexOf('/') + 1));
		return id;
	}

	public static void register()
	{
		StartBuilder.register(DIALOG, bonus_items_dialog());
		StartBuilder.register(CONFIRMATION_DIALOG, confirmation_dialog());
		foreach (string identifier in items_of_app())
		{
			StartBuilder.register(CONFIRMATION_BUTTONS + identifier + "ConfirmationButton", confirmation_button(identifier));
		}
		GameObject cannot_afford = Dialogs.dialog("CannotAffordDialog");
		Dialogs.text(cannot_afford, "Text", "You need more Dozer Dollars!", 150f);
		GameObject get_more = Ui.button(cannot_afford, "GetDozerDollars", 240, 90, 3);
		get_more.transform.localPosition = new Vector3(0f, -100f, 0f);
		Ui.label(get_more, "Label", "Get Dozer Dollars", 4);
		StartBuilder.set_field(get_more.AddComponent<OnClickBuyDozerDollars>(), "m_source", "BonusItems");
		Dialogs.button(cannot_afford, "CloseButton", "CloseDialog", -250f, false);
		StartBuilder.register(CANNOT_AFFORD_DIALOG, cannot_afford);
	}

	// Menus' bonus items dialog, the box effects (the ghost coin box in the app that has ghost coins) and the giant
	// coin's bonus sparkle, among the scene's managers
	public static void build(GameObject managers)
	{
		StartBuilder.set_field(managers.transform.Find("Menus").GetComponent<Menus>(), "m_bonus_item_dialog_resource_id", resource_id(DIALOG));
		box_effect(managers.transform.Find("CoinEffectPrizeBox").gameObject, PRIZE_BOX_FORCES);
		StartBuilder.set_field(managers.transform.Find("CoinEffectPrizeBox").GetComponent<CoinEffectPrizeBox>(), "m_particle_system_prefab",
			StartBuilder.template("PrizeBoxSparkle", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
		if (Platforms.IsHaunted)
		{
			box_effect(StartBuilder.child(managers, "CoinEffectGhostCoinBox", typeof(CoinEffectGhostCoinBox)), GHOST_COIN_BOX_FORCES);
		}
		StartBuilder.set_field(managers.transform.Find("CoinEffectGiant").GetComponent<CoinEffectGiant>(), "m_fx_for_giant_coin_bonus_coins",
			StartBuilder.template("GiantCoinBonusSparkle", typeof(ParticleSystem)));
	}

	// a box effect: the box's opening and closing animation and the push of each item it drops
	private static void box_effect(GameObject effect, Vector3[] forces)
	{
		Animation box = StartBuilder.child<Animation>(effect, "Box");
		box.playAutomatically = false;
		box.AddClip(AnimationClip.create_blank("Intro", BOX_ANIMATION_SECONDS), "Intro");
		box.AddClip(AnimationClip.create_blank("Exit", BOX_ANIMATION_SECONDS), "Exit");
		StartBuilder.set_fields(effect.GetComponent<CoinEffectBox>(), "m_box_animation", box, "m_item_count_spawn_force", forces);
	}

	// a machine's premium items (children of the machine, after any it has) and its offers (a BonusTest per offer under
	// the machine's BonusTestTimer, the one it has or a new one; only an item's offer waits for its purchase)
	public static void build_machine(GameObject machine_root)
	{
		Machine machine = machine_root.GetComponent<Machine>();
		GameObject items = StartBuilder.child(machine_root, "PremiumItems");
		Dictionary<string, PremiumItem> premium_items = new Dictionary<string, PremiumItem>();
		List<PremiumItem> available = new List<PremiumItem>((PremiumItem[])StartBuilder.get_field(machine, "m_available_premium_powers") ?? new PremiumItem[0]);
		foreach (string item in items_of_app())
		{
			if (item_row(item).Length > 4 && (MachineType)item_row(item)[4] != machine.MachineType)
			{
				continue;
			}
			PremiumItem premium_item = StartBuilder.child(items, item + "Item", (System.Type)item_row(item)[1]).GetComponent<PremiumItem>();
			StartBuilder.set_fields(premium_item, "m_identifier", item, "m_confirmation_dialog_resource_id", resource_id(CONFIRMATION_DIALOG));
			premium_items[item] = premium_item;
			available.Add(premium_item);
		}
		StartBuilder.set_field(machine, "m_available_premium_powers", available.ToArray());

		GameObject edge = StartBuilder.child(machine_root, "FrontEdgeTracker", typeof(BoxCollider), typeof(ItemCollisionTracker));
		edge.transform.localPosition = EDGE_TRACKER_POSITION;
		edge.GetComponent<BoxCollider>().size = EDGE_TRACKER_SIZE;
		edge.GetComponent<BoxCollider>().isTrigger = true;

		BonusTestTimer existing_timer = machine_root.GetComponentInChildren<BonusTestTimer>(true);
		GameObject timer = existing_timer != null ? existing_timer.gameObject : StartBuilder.child(machine_root, "BonusTestTimer", typeof(BonusTestTimer));
		foreach (object[] offer in OFFERS)
		{
			string premium = (string)offer[2];
			if (premium.Length > 0 && !premium_items.ContainsKey(premium))
			{
				continue;
			}
			BonusTest test = StartBuilder.child(timer, offer[0] + "Test", (System.Type)offer[1]).GetComponent<BonusTest>();
			StartBuilder.set_fields(test, "m_identifier", offer[0], "m_default_weight", offer[3],
				"m_premiumItem", premium.Length > 0 ? premium_items[premium] : null, "m_waitForPurchased", premium.Length > 0);
			if ((bool)offer[4])
			{
				StartBuilder.set_field(test, "m_item_colliders", new ItemCollisionTracker[] { edge.GetComponent<ItemCollisionTracker>() });
			}
		}
		foreach (object[] promo in cross_promos())
		{
			string package = URLData.Instance.get_package_by_app_type((AppType)promo[1]);
			StartBuilder.set_fields(StartBuilder.child(timer, promo[0] + "Test", typeof(BonusTestCrossPromo)).GetComponent<BonusTestCrossPromo>(),
				"m_identifier", promo[0], "m_variable_identifier", promo[0], "m_save_identifier", promo[0], "m_waitForPurchased", false,
				"m_bundle_identifier_google", package, "m_bundle_identifier_amazon", package);
		}
	}

	// the cross promotion's offers of the other apps
	private static List<object[]> cross_promos()
	{
		AppType own = (AppType)System.Enum.Parse(typeof(AppType), Platforms.App.ToUpperInvariant());
		return new List<object[]>(System.Array.FindAll(CROSS_PROMOS, row => (AppType)row[1] != own));
	}

	// a HUD's slide-in offers, from the right
	public static void build_hud(GameObject hud)
	{
		GameObject slide_ins = StartBuilder.child(hud, "SlideIns");
		string[] items = items_of_app();
		foreach (object[] offer in OFFERS)
		{
			string premium = (string)offer[2];
			if (premium.Length > 0 && System.Array.IndexOf(items, premium) < 0)
			{
				continue;
			}
			slide_in(slide_ins, (string)offer[0], premium, (string)offer[5], (string)offer[6], typeof(BonusItemSlideInButton));
		}
		foreach (object[] promo in cross_promos())
		{
			BonusItemSlideInButton offer = slide_in(slide_ins, (string)promo[0], "", (string)promo[2], "", typeof(BonusItemSlideInButtonCrossPromo));
			System.Type url_type = offer.GetType().GetField("m_url_type", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).FieldType;
			StartBuilder.set_field(offer, "m_url_type", System.Enum.Parse(url_type, (string)promo[0]));
		}
	}

	// a slide-in offer: a BonusItemSlideInButton of the type given (its callbacks for the button below it) over the toast
	// that slides in, the toast's button and its text (with the item's cost)
	private static BonusItemSlideInButton slide_in(GameObject parent, string identifier, string premium, string text, string callback, System.Type type)
	{
		GameObject slide_in = StartBuilder.child(parent, identifier + "SlideIn");
		slide_in.transform.localPosition = TOAST_POSITION;
		GameObject toast = StartBuilder.child(slide_in, identifier + "Toast");
		TweenPosition slide = toast.AddComponent<TweenPosition>();
		slide.from = new Vector3(TOAST_HIDDEN_X, 0f, 0f);
		slide.to = Vector3.zero;
		slide.duration = TOAST_SLIDE_SECONDS;
		slide.enabled = false;
		StartBuilder.set_field(toast.AddComponent<BonusButtonToast>(), "m_tweens", new UITweener[] { slide });

		GameObject button = Dialogs.button(toast, identifier + "Offer", "ButtonClicked", 0f, false);
		button.GetComponent<UISprite>().width = Dialogs.DIALOG_WIDTH;
		button.GetComponent<UISprite>().ResizeCollider();
		UILabel label = button.transform.Find("Label").GetComponent<UILabel>();
		label.name = identifier + "OfferText";
		label.text = text;
		if (callback.Length > 0)
		{
			StartBuilder.set_fields(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", callback, "m_use_default_registry", true);
		}
		if (premium.Length > 0)
		{
			cost_label(button, identifier + "OfferCost", premium, -40f);
		}

		BonusItemSlideInButton offer = (BonusItemSlideInButton)slide_in.AddComponent(type);
		StartBuilder.set_fields(offer, "m_button", toast.GetComponent<BonusButtonToast>(), "m_send_display_event_to_metrics", true);
		item_button(offer, identifier, premium, TOAST_SOURCE, premium.Length > 0);
		return offer;
	}

	// a BonusItemButton's item, source, confirmation (the item's buy button and header) and cannot-afford dialog (an
	// offer that is not an item has neither)
	private static void item_button(BonusItemButton button, string identifier, string premium, string source, bool confirm)
	{
		BonusItemConfirmationInfo info = new BonusItemConfirmationInfo();
		ResourceID cannot_afford = new ResourceID();
		if (premium.Length > 0)
		{
			info.button_resource_id = resource_id(CONFIRMATION_BUTTONS + premium + "ConfirmationButton");
			info.header_text = (string)item_row(premium)[3];
			cannot_afford = resource_id(CANNOT_AFFORD_DIALOG);
		}
		StartBuilder.set_fields(button, "m_premium_item_identifier", premium, "m_identifier", identifier, "m_purchase_source", source,
			"m_show_confirmation", confirm, "m_confirmation_dialog_info", info, "m_cannot_afford_dialog_resource_id", cannot_afford);
	}

	// a label showing an item's cost in dozer dollars (the named value of its BonusItemButton)
	private static void cost_label(GameObject parent, string name, string premium, float y)
	{
		UILabel cost = Ui.label(parent, name, "", 5);
		cost.transform.localPosition = new Vector3(0f, y, 0f);
		StartBuilder.set_fields(cost.gameObject.AddComponent<CDValueTextFieldBinding>(), "m_named_value", "Toast." + premium + ".CostText",
			"m_postfix", " Dozer Dollars");
	}

	// the dialog: a button per item (its name and cost; a tap opens its confirmation) and a close button
	private static GameObject bonus_items_dialog()
	{
		GameObject dialog = Dialogs.dialog("BonusItemsDialog");
		Dialogs.text(dialog, "Title", "Bonus Items", 350f);
		string[] items = items_of_app();
		for (int i = 0; i < items.Length; i++)
		{
			GameObject button = Dialogs.button(dialog, items[i] + "Button", "ButtonClicked", 260f - i * 85f, false);
			button.transform.Find("Label").GetComponent<UILabel>().text = (string)item_row(items[i])[2];
			cost_label(button, items[i] + "Cost", items[i], -30f);
			item_button(button.AddComponent<BonusItemButton>(), items[i], items[i], DIALOG_SOURCE, true);
			if (item_row(items[i]).Length > 4)
			{
				StartBuilder.set_fields(button.AddComponent<RemoveMeBehavior>(), "m_machine_type_first", (MachineType)item_row(items[i])[4] != MachineType.First,
					"m_machine_type_second", (MachineType)item_row(items[i])[4] != MachineType.Second);
			}
		}
		Dialogs.button(dialog, "CloseButton", "CloseDialog", -350f, false);
		return dialog;
	}

	// the confirmation: the header, the loader of the item's buy button and a cancel button
	private static GameObject confirmation_dialog()
	{
		GameObject dialog = Dialogs.dialog("BonusItemConfirmationDialog");
		UILabel header = Dialogs.text(dialog, "HeaderText", "", 200f);
		StartBuilder.set_field(header.gameObject.AddComponent<CDValueTextFieldBinding>(), "m_named_value", "HeaderText");
		ResourceLoader loader = StartBuilder.child<ResourceLoader>(dialog, "BuyButtonLoader");
		loader.transform.localPosition = new Vector3(0f, -50f, 0f);
		StartBuilder.set_field(dialog.AddComponent<BonusItemConfirmationDialog>(), "m_button_loader", loader);
		Dialogs.button(dialog, "CancelButton", "CloseDialog", -250f, false);
		return dialog;
	}

	// an item's buy button: buys at once (no confirmation), or opens the cannot-afford dialog
	private static GameObject confirmation_button(string identifier)
	{
		GameObject button = StartBuilder.template(identifier + "ConfirmationButton", typeof(UISprite), typeof(BoxCollider));
		button.layer = Ui.LAYER;
		UISprite sprite = button.GetComponent<UISprite>();
		sprite.width = 240;
		sprite.height = 90;
		sprite.depth = 3;
		sprite.ResizeCollider();
		StartBuilder.set_field(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", "ButtonClicked");
		Ui.label(button, "BuyLabel", "Buy", 4);
		cost_label(button, identifier + "BuyCost", identifier, -60f);
		item_button(button.AddComponent<BonusItemButton>(), identifier + "Confirmation", identifier, DIALOG_SOURCE, false);
		return button;
	}
}
