// The core loop's views: the out-of-coins dialog that a machine opens when the player has no coin to drop (its free
// coins and buy buttons call DialogOutOfCoins), the popups of collected coins (CoinBonusSystem's single, double, triple
// and coin attack popups), of the bonus items bought (coin shower, coin walls, giant coin, speed coin) and of earned
// dozer dollars (DozerDollarManager's popup and currency names), and the HUD counters, labels bound to the named
// values the game keeps: coins shown (DisplayValueManager), dozer dollars, gift coins and the coins just won
// (CoinManagerUI), shake points (ShakeSystem), the drop indicators left (CoinDropSystem); and the dropped gift coins'
// size.
// Hud.cs calls build_counters on each HUD prefab.
using UnityEngine;

public static class CoinLoop
{
	private const string MULTI_COIN_POPUP_STYLE = "OriginalMachine";
	private const float POPUP_DISPLAY_SECONDS = 2f;
	private const float POPUP_ANIMATION_SECONDS = 0.5f;
	private const string DOZER_DOLLAR_POPUP = "DozerDollarEarned";
	private const string DOZER_DOLLAR_POPUP_STYLE = "Generic";
	private const float GIFT_COIN_SCALE = 1.5f;

	// popup style, popup id, its text
	private static readonly string[][] POPUPS =
	{
		new[] { MULTI_COIN_POPUP_STYLE, "SingleCoin", "Single Coin!" },
		new[] { MULTI_COIN_POPUP_STYLE, "DoubleCoin", "Double Coin!" },
		new[] { MULTI_COIN_POPUP_STYLE, "TripleCoin", "Triple Coin!" },
		new[] { MULTI_COIN_POPUP_STYLE, "CoinAttack", "Coin Attack!" },
		new[] { MULTI_COIN_POPUP_STYLE, "CoinShower", "Coin Shower!" },
		new[] { MULTI_COIN_POPUP_STYLE, "CoinWalls", "Coin Walls!" },
		new[] { MULTI_COIN_POPUP_STYLE, "GiantCoin", "Giant Coin!" },
		new[] { MULTI_COIN_POPUP_STYLE, "SpeedCoin", "Speed Coin!" },
		new[] { DOZER_DOLLAR_POPUP_STYLE, DOZER_DOLLAR_POPUP, "+ Dozer Dollars!" },
	};

	// label name, named value it shows, prefix, named value that shows it (none: always shown), its y on the HUD
	private static readonly object[][] COUNTERS =
	{
		new object[] { "CoinCounter", "DisplayValueManager.DisplayCoins", "Coins: ", "", 520f },
		new object[] { "DozerDollarCounter", "DozerDollarManager.PlayerDozerDollars", "Dozer Dollars: ", "", 480f },
		new object[] { "CoinIncome", "CoinManagerUI.CoinIncome", "+", "CoinManagerUI.CoinIncomeParticlesActive", 440f },
		new object[] { "GiftCoinCounter", "CoinManagerUI.GiftCoinAmount", "Gift Coins: ", "CoinManagerUI.GiftCoinAmount", 400f },
		new object[] { "ShakePoints", "CurrentShakePoints", "Shake: ", "", 360f },
		new object[] { "CoinDropIndicators", "CoinDropSystem.AvailableCoinDrops", "Coin drops: ", "", 320f },
	};

	public static GameObject OutOfCoinsDialog { get; private set; }

	public static void register()
	{
		foreach (string[] popup in POPUPS)
		{
			StartBuilder.register("Popups/" + popup[0] + "/" + popup[1], popup_prefab(popup[1], popup[2]));
		}
		OutOfCoinsDialog = out_of_coins_dialog();
	}

	// the dozer dollars' names and the popup of earned dozer dollars (DozerDollarManager under the scene's managers), and
	// how much bigger a dropped gift coin is than a coin (Spawner)
	public static void build(GameObject managers)
	{
		PlatformFloat gift_coin_scale = new PlatformFloat();
		StartBuilder.set_field(gift_coin_scale, "m_default", GIFT_COIN_SCALE);
		StartBuilder.set_field(managers.transform.Find("Spawner").GetComponent<Spawner>(), "SPECIAL_COIN_SCALE_MODIFIER", gift_coin_scale);
		StartBuilder.set_fields(managers.transform.Find("DozerDollarManager").GetComponent<DozerDollarManager>(),
			"m_premium_currency_name_singular", "Dozer Dollar", "m_premium_currency_name_plural", "Dozer Dollars",
			"m_popup_name", DOZER_DOLLAR_POPUP, "m_popup_style", DOZER_DOLLAR_POPUP_STYLE);
	}

	// the counters of a HUD prefab
	public static void build_counters(GameObject hud)
	{
		foreach (object[] counter in COUNTERS)
		{
			UILabel label = Ui.label(hud, (string)counter[0], "", 5);
			label.width = 400;
			label.height = 40;
			label.transform.localPosition = new Vector3(0f, (float)counter[4], 0f);
			// the label shows each new value at once (DisplayValueManager counts the coins shown up itself)
			StartBuilder.set_fields(label.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", counter[1], "m_prefix", counter[2],
				"m_enable_count_up", false, "m_enable_count_down", false);
			if ((string)counter[3] != "")
			{
				// shown while its named value is true (or above 0)
				ValueEnableBinding shown = label.gameObject.AddComponent<ValueEnableBinding>();
				object greater_than_reference = System.Enum.ToObject(StartBuilder.get_field(shown, "m_reference_check_type").GetType(), 2);
				StartBuilder.set_fields(shown, "m_named_value", counter[3], "m_reference_check_type", greater_than_reference, "m_behaviors_to_enable", new Behaviour[] { label },
					"m_game_objects_to_show", new GameObject[0], "m_game_objects_to_activate", new GameObject[0], "m_game_objects_to_deactivate", new GameObject[0]);
			}
		}
	}

	private static GameObject popup_prefab(string popup_id, string text)
	{
		GameObject popup = StartBuilder.template(popup_id, typeof(UIPanel));
		popup.layer = Ui.LAYER;
		StartBuilder.set_fields(popup.AddComponent<Popup>(), "m_popup_id", popup_id, "m_popup_display_time", POPUP_DISPLAY_SECONDS);
		Ui.label(popup, "PopupText", text, 1);
		animate_popup(popup);
		return popup;
	}

	// a popup's show animation (a blank clip), at whose end Popup tells PopupManager that the popup has animated in
	public static void animate_popup(GameObject popup)
	{
		popup.AddComponent<Animation>().clip = AnimationClip.create_blank("PopupShow", POPUP_ANIMATION_SECONDS);
	}

	// free coins (the offer wall), the coin shop or close; coins added close it too
	private static GameObject out_of_coins_dialog()
	{
		GameObject dialog = Dialogs.dialog("OutOfCoinsDialog");
		dialog.AddComponent<DialogOutOfCoins>();
		Dialogs.text(dialog, "Text", "You're out of coins!", 250f);
		Dialogs.button(dialog, "FreeButton", "OnFreeButtonClicked", 0f, false);
		Dialogs.button(dialog, "BuyButton", "OnBuyButtonClicked", -150f, false);
		Dialogs.button(dialog, "CloseButton", "CloseDialog", -300f, false);
		return dialog;
	}
}
