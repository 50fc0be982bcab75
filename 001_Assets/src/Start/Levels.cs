// Progression and coin regeneration views: the HUD's level label, XP bar and XP label (Progression's named values) and
// its coin regeneration countdown (RegenManagerUI's), added to each HUD prefab; the popups that PopupManager loads from
// "Popups/<style>/<id>": the level-up popup (ProgressionUI) and the regeneration limit bonus popup
// (LevelBonusManagerUI); the lowest player level of each XP coin (FeaturePrerequisiteXpLevel, Progression's levels).
using UnityEngine;

public static class Levels
{
	// popup id, style, text, whether it shows the player's level
	private static readonly object[][] POPUPS =
	{
		new object[] { "LevelUp", "Generic", "Level Up!", true },
		new object[] { "PlusOneRegenLimit", "Generic", "+1 Coin Regeneration Limit!", false },
	};

	// HUD label, named int value, number format (with the text around it), y
	private static readonly object[][] HUD_LABELS =
	{
		new object[] { "LevelLabel", "Progression.CurrentLevel", "Level {0}", 600f },
		new object[] { "XPLabel", "Progression.LevelProgressPercentage", "XP {0}%", 560f },
		// seconds to the next regenerated coin; -1 (at the regeneration limit) hides the text
		new object[] { "RegenCountdownLabel", "RegenManagerUI.CoinRegenSecondsRemaining", "{0:'Next coin in 0:'00;''}", -600f },
	};

	// XP coin (Items), the lowest level at which the machines spawn it
	private static readonly object[][] XP_COIN_LEVELS =
	{
		new object[] { "XP15", Progression.MIN_LEVEL_15_XP_COIN }, new object[] { "XP30", Progression.MIN_LEVEL_30_XP_COIN },
		new object[] { "XP50", Progression.MIN_LEVEL_50_XP_COIN }, new object[] { "XP75", Progression.MIN_LEVEL_75_XP_COIN },
		new object[] { "XP100", Progression.MIN_LEVEL_100_XP_COIN }, new object[] { "XP125", Progression.MIN_LEVEL_125_XP_COIN },
		new object[] { "XP150", Progression.MIN_LEVEL_150_XP_COIN }, new object[] { "XP200", Progression.MIN_LEVEL_200_XP_COIN },
	};

	private const int POPUP_WIDTH = 400;
	private const float POPUP_SECONDS = 3f;

	public static void register()
	{
		foreach (object[] row in POPUPS)
		{
			StartBuilder.register("Popups/" + row[1] + "/" + row[0], popup((string)row[0], (string)row[2], (bool)row[3]));
		}
		foreach (object[] row in XP_COIN_LEVELS)
		{
			Items.coin((string)row[0]).gameObject.AddComponent<FeaturePrerequisiteXpLevel>().XpMinLevel = (int)row[1];
		}
	}

	// the level and regeneration views on a HUD prefab
	public static void build_hud(GameObject hud)
	{
		foreach (object[] row in HUD_LABELS)
		{
			number_label(hud, (string)row[0], (string)row[1], (string)row[2]).transform.localPosition = new Vector3(-200f, (float)row[3], 0f);
		}
		UISprite bar = Ui.sprite(hud, "XPBar", 300, 20, 1);
		bar.transform.localPosition = new Vector3(100f, 560f, 0f);
		StartBuilder.set_fields(bar.gameObject.AddComponent<ValueSpriteFillCountingBinding>(), "m_named_value", "Progression.LevelProgress",
			"m_min_value", 0f, "m_max_value", 1f);
	}

	// a label showing a named int value of the root registry as soon as it changes
	private static UILabel number_label(GameObject parent, string name, string named_value, string format)
	{
		UILabel label = Ui.label(parent, name, "", 2);
		label.width = 400;
		label.height = 40;
		StartBuilder.set_fields(label.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", named_value,
			"m_number_formatting_options", format, "m_enable_count_up", false, "m_enable_count_down", false);
		return label;
	}

	// a popup prefab: Popup with its id, a text and the player's level
	private static GameObject popup(string id, string text, bool with_level)
	{
		GameObject popup = StartBuilder.template(id);
		popup.layer = Ui.LAYER;
		StartBuilder.set_fields(popup.AddComponent<Popup>(), "m_popup_id", id, "m_popup_display_time", POPUP_SECONDS);
		Ui.label(popup, "PopupText", text, 10).width = POPUP_WIDTH;
		CoinLoop.animate_popup(popup);
		if (with_level)
		{
			number_label(popup, "PopupLevelLabel", "Progression.CurrentLevel", "Level {0}").transform.localPosition = new Vector3(0f, -60f, 0f);
		}
		return popup;
	}
}
