// The options (settings) screen and the rate-us dialog: the screen prefab that ScreenResourceLoader opens for
// ScreenType.Settings (OptionsMenuUI laying out its buttons, the VolumeSlider, the notifications and vibration check
// boxes, the more-games, Game Center and Google Play Games buttons (with the achievements and leaderboards buttons),
// the privacy and terms links, the button to the Info screen and the back button), its loader under the Screens
// parent, and the rate-us dialog (RateUsDialog's "rate" and "close" buttons) that RateUsSystem opens by its ResourceID.
using UnityEngine;

public static class Options
{
	public const string OPTIONS_SCREEN = "Screens/OptionsMenu";
	private const string RATE_US_DIALOG = "Dialogs/RateUsDialog";

	// OptionsMenuUI's button field, the button's name and label, the callback it calls ("" for none)
	private static readonly string[][] BUTTONS =
	{
		new[] { "m_more_games_button", "MoreGamesButton", "More Games", "Menus.more_games_options_menu_button_pressed_receiver" },
		new[] { "m_game_center_button", "GameCenterButton", "Game Center", "" },
		new[] { "m_google_play_games_button", "GooglePlayGamesButton", "Google Play Games", "GooglePlayGamesManager.gpg_button_pressed_receiver" },
	};

	// the Play Games services' buttons: name, label, callback
	private static readonly string[][] PLAY_GAMES_BUTTONS =
	{
		new[] { "AchievementsButton", "Achievements", "GooglePlayGamesManager.achievements_button_pressed_receiver" },
		new[] { "LeaderboardsButton", "Leaderboards", "GooglePlayGamesManager.leaderboards_button_pressed_receiver" },
	};

	// link name and label, OnClickOpenURL's URLType
	private static readonly string[][] LINKS =
	{
		new[] { "PrivacyPolicyLink", "Privacy Policy", "PrivacyPolicy" },
		new[] { "TermsOfServiceLink", "Terms of Service", "TermsOfService" },
	};

	public static void register()
	{
		StartBuilder.register(OPTIONS_SCREEN, options_screen());

		GameObject rate_us = Dialogs.dialog("RateUsDialog");
		rate_us.AddComponent<RateUsDialog>();
		Dialogs.text(rate_us, "Text", "Enjoying Coin Dozer? Please rate us!", 150f);
		Dialogs.button(rate_us, "Rate", "on_rate_us", -100f, false);
		Dialogs.button(rate_us, "Close", "close_dialog", -250f, false);
		StartBuilder.register(RATE_US_DIALOG, rate_us);
	}

	// RateUsSystem's dialog
	public static void build(GameObject managers)
	{
		StartBuilder.set_field(managers.transform.Find("RateUsSystem").GetComponent<RateUsSystem>(), "m_rate_us_dialog_resource_id",
			StartBuilder.resource_id(RATE_US_DIALOG));
	}

	// the settings screen's loader under the Screens parent (for ScreenResourceLoader's row)
	public static ResourceLoader build_loader(GameObject screens)
	{
		ResourceLoader loader = StartBuilder.child<ResourceLoader>(screens, "OptionsMenuLoader");
		StartBuilder.set_fields(loader, "m_loader_id", "OptionsMenu", "m_or_resource_path", OPTIONS_SCREEN);
		return loader;
	}

	private static GameObject options_screen()
	{
		GameObject screen = StartBuilder.template("OptionsMenu", typeof(UIPanel));
		screen.layer = Ui.LAYER;
		Ui.sprite(screen, "Background", Dialogs.DIALOG_WIDTH, Dialogs.DIALOG_HEIGHT, 0);
		Dialogs.text(screen, "Title", "Options", 330f);

		GameObject volume = Ui.button(screen, "VolumeSlider", 400, 60, 2);
		volume.transform.localPosition = new Vector3(0f, 220f, 0f);
		volume.AddComponent<UISlider>();
		volume.AddComponent<VolumeSlider>();
		Ui.label(volume, "Label", "Volume", 3).transform.localPosition = new Vector3(0f, 50f, 0f);

		OptionsMenuUI menu = screen.AddComponent<OptionsMenuUI>();
		StartBuilder.set_fields(menu, "m_notifications_button", checkbox<NotificationsCheckbox>(screen, "NotificationsCheckbox", "No Notifications"),
			"m_vibration_button", checkbox<VibrationCheckbox>(screen, "VibrationCheckbox", "No Vibration"),
			"m_top_left_button_position", new Vector3(-150f, 100f, 0f), "m_top_center_button_position", new Vector3(0f, 100f, 0f),
			"m_top_right_button_position", new Vector3(150f, 100f, 0f), "m_bottom_left_button_position", new Vector3(-150f, -20f, 0f),
			"m_bottom_center_button_position", new Vector3(0f, -20f, 0f), "m_bottom_right_button_position", new Vector3(150f, -20f, 0f));
		foreach (string[] row in BUTTONS)
		{
			GameObject button = Ui.button(screen, row[1], 260, 90, 2);
			Ui.label(button, "Label", row[2], 3);
			if (row[3].Length > 0)
			{
				StartBuilder.set_fields(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", row[3], "m_use_default_registry", true);
			}
			StartBuilder.set_field(menu, row[0], button);
		}
		// beside the Play Games button (and gone with it where the app has no Play Games): its achievements and leaderboards
		GameObject play_games = (GameObject)StartBuilder.get_field(menu, "m_google_play_games_button");
		for (int i = 0; i < PLAY_GAMES_BUTTONS.Length; i++)
		{
			GameObject button = Ui.button(play_games, PLAY_GAMES_BUTTONS[i][0], 125, 50, 4);
			button.transform.localPosition = new Vector3(-65f + 130f * i, -75f, 0f);
			Ui.label(button, "Label", PLAY_GAMES_BUTTONS[i][1], 5);
			StartBuilder.set_fields(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", PLAY_GAMES_BUTTONS[i][2], "m_use_default_registry", true);
		}

		System.Type url_type = typeof(OnClickOpenURL).GetNestedType("URLType", System.Reflection.BindingFlags.NonPublic);
		for (int i = 0; i < LINKS.Length; i++)
		{
			GameObject link = Ui.button(screen, LINKS[i][0], 260, 60, 2);
			link.transform.localPosition = new Vector3(-150f + 300f * i, -160f, 0f);
			Ui.label(link, "Label", LINKS[i][1], 3);
			StartBuilder.set_field(link.AddComponent<OnClickOpenURL>(), "m_url_type", System.Enum.Parse(url_type, LINKS[i][2]));
		}

		GameObject info = Ui.button(screen, "InfoButton", 260, 56, 2);
		info.transform.localPosition = new Vector3(0f, -225f, 0f);
		Ui.label(info, "Label", "Special Coins", 3);
		StartBuilder.set_field(info.AddComponent<NguiSetScreenOnClick>(), "m_screen", ScreenType.Info);

		GameObject back = Ui.button(screen, "BackButton", 240, 90, 2);
		back.transform.localPosition = new Vector3(0f, -300f, 0f);
		Ui.label(back, "Label", "Back", 3);
		StartBuilder.set_field(back.AddComponent<NguiSetScreenOnClick>(), "m_screen", ScreenType.Main);
		return screen;
	}

	// a check box: a tappable UIToggle with its check mark and label, and the component that binds it to its setting
	private static GameObject checkbox<T>(GameObject parent, string name, string text) where T : Component
	{
		GameObject box = Ui.button(parent, name, 260, 90, 2);
		UIToggle toggle = box.AddComponent<UIToggle>();
		toggle.activeSprite = Ui.sprite(box, "Checkmark", 40, 40, 3);
		Ui.label(box, "Label", text, 3);
		box.AddComponent<T>();
		return box;
	}
}
