// The prize collections' views: the Prize screen (the "Screens/CollectionsManagerDialogBaked" dialog that
// ScreenResourceLoader opens: CollectionsManagerDialog, scrolled up and down (ScrollingPanel, between its top and bottom
// stops) through a row per prize line of the app with CollectionUI: its name, tier and tier limit, a button per prize
// showing how many the player has ("select_prize" with the prize's number), the tier button ("select_prize" 0) and,
// while a tier unlock is available, the upgrade button; beside each row its "<line>_Marker" (CollectionMarkerSetter),
// that CollectionsManagerDialog seeks for a line that gained a tier; over the rows, the info widget of the selected
// prize or tier: its sell text and sell button, the tier's bonus text and upgrade button, its back button; the screen's
// back button and its button to the Puzzle screen), CollectionsManagerUI's tier-gained popup, the unlock-tier dialog
// (CollectionsManagerUI's: its cost, OnClickUpgradePrizeTier's button, close) and the dialog of not enough dozer
// dollars that the dozer dollar purchases open.
using UnityEngine;

public static class Prizes
{
	private const string SCREEN = "CollectionsManagerDialogBaked";
	private const string TIER_GAINED_POPUP = "Popups/Generic/PrizeLineTierGained";
	private const float POPUP_SECONDS = 3f;

	private const int PRIZE_BUTTON_WIDTH = 120;
	private const int PRIZE_BUTTON_HEIGHT = 60;
	private const float PRIZE_BUTTON_SPACING = 135f;
	private const float FIRST_ROW_Y = 380f;
	private const float ROW_SPACING = 230f;
	private const float INFO_WIDGET_Y = -250f;
	// the screen's design: the UI's height on a 9:16 phone; scrolled to its end, the last row comes this high
	private const float DESIGN_ASPECT_RATIO = 16f / 9f;
	private const float LAST_ROW_Y_ON_SCREEN = -250f;
	// the screen's buttons, above the HUD's rows of buttons
	public const float BOTTOM_BUTTONS_Y = -400f;

	private static GameObject s_not_enough_dozer_dollars_dialog;

	// the dialog telling the player that they lack the dozer dollars (a template opened from the prefab)
	public static GameObject NotEnoughDozerDollarsDialog
	{
		get
		{
			if (s_not_enough_dozer_dollars_dialog == null)
			{
				s_not_enough_dozer_dollars_dialog = Dialogs.dialog("NotEnoughDozerDollarsDialog");
				Dialogs.text(s_not_enough_dozer_dollars_dialog, "Text", "Not enough Dozer Dollars!", 100f);
				Dialogs.button(s_not_enough_dozer_dollars_dialog, "CloseButton", "CloseDialog", -250f, false);
			}
			return s_not_enough_dozer_dollars_dialog;
		}
	}

	public static void register()
	{
		s_not_enough_dozer_dollars_dialog = null;
		StartBuilder.register(Legacy.ResourceManager.resource_id_to_path(Legacy.ResourceManager.ResourceId.CollectionManagerDialog), screen());

		GameObject popup = StartBuilder.template("PrizeLineTierGained");
		popup.layer = Ui.LAYER;
		StartBuilder.set_fields(popup.AddComponent<Popup>(), "m_popup_id", "PrizeLineTierGained", "m_popup_display_time", POPUP_SECONDS);
		Ui.label(popup, "PopupText", "Prize line tier unlocked!", 10).width = Dialogs.DIALOG_WIDTH;
		CoinLoop.animate_popup(popup);
		StartBuilder.register(TIER_GAINED_POPUP, popup);
	}

	// CollectionsManagerUI's unlock-tier dialog (its object among the managers)
	public static void build(GameObject managers)
	{
		GameObject dialog = Dialogs.dialog("UnlockPrizeTierDialog");
		UILabel cost = Dialogs.text(dialog, "Text", "", 150f);
		StartBuilder.set_fields(cost.gameObject.AddComponent<DialogParamTextBinding>(), "m_parameter", DialogParamType.DozerDollarCost,
			"m_prefix", "Raise the tier limit for ", "m_postfix", " Dozer Dollars?");
		GameObject upgrade = Ui.button(dialog, "UnlockTierButton", 240, 90, 3);
		upgrade.transform.localPosition = new Vector3(0f, -100f, 0f);
		Ui.label(upgrade, "Label", "Unlock", 4);
		StartBuilder.set_field(upgrade.AddComponent<OnClickUpgradePrizeTier>(), "m_insufficient_dozer_dollars_dialog_prefab", NotEnoughDozerDollarsDialog);
		Dialogs.button(dialog, "CloseButton", "CloseDialog", -250f, false);
		StartBuilder.set_field(managers.transform.Find("CollectionsManagerUI").GetComponent<CollectionsManagerUI>(), "m_unlock_tier_popup_dialog", dialog);
	}

	private static GameObject screen()
	{
		GameObject screen = Dialogs.dialog(SCREEN);
		Dialogs.text(screen, "Title", "Prizes", 500f);
		GameObject content = StartBuilder.child(screen, "Content");
		string[][] lines = Items.prize_lines(Machines.identifiers());
		for (int i = 0; i < lines.Length; i++)
		{
			prize_line_row(content, lines[i], FIRST_ROW_Y - ROW_SPACING * i);
			StartBuilder.child(content, lines[i][0] + "_Marker", typeof(CollectionMarkerSetter)).transform.localPosition = new Vector3(0f, FIRST_ROW_Y - ROW_SPACING * i, 0f);
		}
		float half_height = Ui.MANUAL_HEIGHT / 2f;
		ScrollingPanelMarker top = scroll_stop(content, "TopStop", ScrollingPanelMarker.MarkerType.FullStopTop, half_height);
		ScrollingPanelMarker bottom = scroll_stop(content, "BottomStop", ScrollingPanelMarker.MarkerType.FullStopBottom,
			Mathf.Min(FIRST_ROW_Y - ROW_SPACING * (lines.Length - 1) - half_height - LAST_ROW_Y_ON_SCREEN, -half_height));

		// the selected prize's or tier's info (CollectionsManagerDialog's values)
		GameObject info = StartBuilder.child(screen, "InfoWidget");
		info.transform.localPosition = new Vector3(0f, INFO_WIDGET_Y, 0f);
		GameObject sell_text = value_label(info, "SellText", "SellText", "", 40f).gameObject;
		GameObject reward_text = value_label(info, "TierRewardText", "TierRewardText", "", 40f).gameObject;
		GameObject sell = button(info, "SellButton", "on_sell_button_clicked", 0, "Sell", -200f, -60f);
		GameObject upgrade = button(info, "UpgradeTierButton", "on_upgrade_button_clicked", 0, "Upgrade", 0f, -60f);
		button(info, "InfoBackButton", "on_info_back_button_clicked", 0, "Back", 200f, -60f);
		shown_while(info, "IsPrizeSelected", sell_text, sell);
		shown_while(info, "IsTierSelected", reward_text);
		shown_while(info, "UpgradeAvailable", upgrade);
		shown_while(screen, "ShowInfoWidget", info);

		Dialogs.button(screen, "PrizesBackButton", "Menus.puzzle_and_prizes_back_button", 0f, true).transform.localPosition = new Vector3(-200f, BOTTOM_BUTTONS_Y, 0f);
		Dialogs.button(screen, "PrizesPuzzlesButton", "Menus.open_puzzles_screen", 0f, true).transform.localPosition = new Vector3(200f, BOTTOM_BUTTONS_Y, 0f);
		ScrollingPanel panel = screen.AddComponent<ScrollingPanel>();
		StartBuilder.set_fields(panel, "m_object_to_scroll", content, "m_x_scrolling_enabled", false, "m_y_scrolling_enabled", true,
			"m_banner_height", 0f, "m_menu_height", 0f, "m_base_height", Ui.MANUAL_HEIGHT, "m_base_aspect_ratio", DESIGN_ASPECT_RATIO,
			"m_cached_position_registry_name", SCREEN);
		StartBuilder.set_list(panel, "m_markers", top, bottom);
		screen.AddComponent<CollectionsManagerDialog>();
		return screen;
	}

	// a stop of the scrolled rows at that height
	private static ScrollingPanelMarker scroll_stop(GameObject content, string name, ScrollingPanelMarker.MarkerType type, float y)
	{
		ScrollingPanelMarker stop = StartBuilder.child<ScrollingPanelMarker>(content, name);
		stop.transform.localPosition = new Vector3(0f, y, 0f);
		stop.Type = type;
		return stop;
	}

	// a prize line's row: line, its four prizes
	private static void prize_line_row(GameObject parent, string[] line, float y)
	{
		GameObject row = StartBuilder.child(parent, line[0] + "Prizes");
		row.transform.localPosition = new Vector3(0f, y, 0f);
		StartBuilder.set_field(row.AddComponent<CollectionUI>(), "m_prize_line_name", line[0]);
		value_label(row, line[0] + "Name", "PrizeCollectionName", "", 0f).transform.localPosition = new Vector3(-200f, 70f, 0f);
		value_label(row, line[0] + "Tier", "TierLevel", "Tier ", 0f).transform.localPosition = new Vector3(100f, 70f, 0f);
		value_label(row, line[0] + "TierLimit", "TierUnlockedLevel", "Tier limit ", 0f).transform.localPosition = new Vector3(250f, 70f, 0f);
		for (int i = 0; i < Collection.COLLECTION_SIZE; i++)
		{
			GameObject prize = button(row, "Prize" + (i + 1), "select_prize", i + 1, "", -270f + PRIZE_BUTTON_SPACING * i, 0f);
			value_label(prize, line[0] + line[1 + i] + "Count", "PrizeCount" + (i + 1), line[1 + i] + " x", 0f);
		}
		button(row, "TierButton", "select_prize", Collection.NO_PRIZE_SELECTED, "Bonus", 270f, 0f);
		shown_while(row, "UpgradeAvailable", button(row, "UpgradeButton", "on_upgrade_button_clicked", 0, "Upgrade", 270f, -70f));
	}

	// a button calling the named callback of the nearest registry above it, with the parameter
	private static GameObject button(GameObject parent, string name, string callback, int parameter, string text, float x, float y)
	{
		GameObject button = Ui.button(parent, name, PRIZE_BUTTON_WIDTH, PRIZE_BUTTON_HEIGHT, 3);
		button.transform.localPosition = new Vector3(x, y, 0f);
		StartBuilder.set_fields(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", callback, "m_callback_parameter", parameter);
		if (text.Length > 0)
		{
			Ui.label(button, "Label", text, 4);
		}
		return button;
	}

	// a label showing a value of the nearest named value registry above it (CollectionUI's, CollectionsManagerDialog's)
	private static UILabel value_label(GameObject parent, string name, string named_value, string prefix, float y)
	{
		UILabel label = Ui.label(parent, name, "", 5);
		label.width = 300;
		label.height = 40;
		label.transform.localPosition = new Vector3(0f, y, 0f);
		StartBuilder.set_fields(label.gameObject.AddComponent<CDValueTextFieldBinding>(), "m_named_value", named_value, "m_prefix", prefix);
		return label;
	}

	// the objects are active while the named value of the nearest registry above the binding's object is true
	private static void shown_while(GameObject binding_object, string named_value, params GameObject[] objects)
	{
		StartBuilder.set_fields(binding_object.AddComponent<CDValueEnableBinding>(), "m_named_value", named_value, "m_behaviors_to_enable", new Behaviour[0],
			"m_game_objects_to_show", new GameObject[0], "m_game_objects_to_activate", objects, "m_game_objects_to_deactivate", new GameObject[0]);
	}
}
