// Dialog and screen prefabs: the helpers that make a dialog (a UI panel with DialogBase), its texts and its buttons
// (OnClickUseCallbackRegistry naming the callback they call), the screens that ScreenResourceLoader opens per
// ScreenType (the Welcome screen: WelcomeScreenDisplay's texts and WelcomeScreenContinueButton; the Settings screen of
// Options.cs), the exit dialog of the back button, the menu dialog of the HUD's menu button (Menus), the Info screen (the
// special coins, per machine) and the Screens parent in the UI.
using UnityEngine;

public static class Dialogs
{
	public const int DIALOG_WIDTH = 600;
	public const int DIALOG_HEIGHT = 800;

	private const string WELCOME = "Screens/WelcomeDialog";
	private const string MENU = "Screens/ScreenMenu";

	// the menu dialog's buttons: name, callback (of DefaultCallbackRegistry, else of the dialog's registry)
	private static readonly object[][] MENU_BUTTONS =
	{
		new object[] { "Settings", "Menus.settings_button_pressed_receiver", true },
		new object[] { "MoreGames", "Menus.more_games_options_menu_button_pressed_receiver", true },
		new object[] { "Close", "CloseDialog", false },
	};

	// the Info screens (the special coins): resource, its title, the machine it belongs to ("" for any)
	private static readonly object[][] INFO_SCREENS =
	{
		new object[] { Legacy.ResourceManager.ResourceId.CasinoInfoScreen, "Special Chips", "Casino" },
		new object[] { Legacy.ResourceManager.ResourceId.InfoScreen, "Special Coins", "" },
	};

	public static void register()
	{
		StartBuilder.register(WELCOME, welcome_dialog());

		// the back button's exit dialog: more games, quit (Menus) or stay (DialogManager closes it)
		GameObject exit = dialog("ExitDialog");
		StartBuilder.set_field(exit.GetComponent<DialogBase>(), "m_is_back_stop", true);
		text(exit, "Text", "Are you sure you want to quit?", 150f);
		button(exit, "MoreGames", "Menus.more_games_exit_dialog_button_pressed_receiver", 50f, true);
		button(exit, "Quit", "Menus.user_is_quitting", -100f, true);
		button(exit, "Stay", "CloseDialog", -250f, false);
		StartBuilder.register(Legacy.ResourceManager.resource_id_to_path(Legacy.ResourceManager.ResourceId.ExitScreen), exit);

		GameObject menu = dialog("ScreenMenu");
		for (int i = 0; i < MENU_BUTTONS.Length; i++)
		{
			button(menu, (string)MENU_BUTTONS[i][0], (string)MENU_BUTTONS[i][1], 200f - 150f * i, (bool)MENU_BUTTONS[i][2]);
		}
		StartBuilder.register(MENU, menu);

		// an Info screen: its title and a back button to the settings screen
		foreach (object[] info in INFO_SCREENS)
		{
			string path = Legacy.ResourceManager.resource_id_to_path((Legacy.ResourceManager.ResourceId)info[0]);
			GameObject screen = StartBuilder.template(path.Substring(path.LastIndexOf('/') + 1), typeof(UIPanel));
			screen.layer = Ui.LAYER;
			text(screen, "Title", (string)info[1], 250f);
			GameObject back = Ui.button(screen, "BackButton", 240, 90, 3);
			back.transform.localPosition = new Vector3(0f, -300f, 0f);
			StartBuilder.set_field(back.AddComponent<NguiSetScreenOnClick>(), "m_screen", ScreenType.Settings);
			StartBuilder.register(path, screen);
		}
	}

	// Menus' own dialogs: the menu dialog of the HUD's menu button
	public static void build_menus(GameObject managers)
	{
		StartBuilder.set_field(managers.transform.Find("Menus").GetComponent<Menus>(), "m_screen_menu_resource_id", StartBuilder.resource_id(MENU));
	}

	// the Screens parent in the UI: ScreenResourceLoader opening each screen's prefab as the screen changes
	public static void build_screens(GameObject ui)
	{
		GameObject screens = Ui.panel(ui, "Screens", 15);
		ScreenResourceLoader loader = screens.AddComponent<ScreenResourceLoader>();
		System.Type data_type = StartBuilder.element_type(typeof(ScreenResourceLoader), "m_screen_resource_data");
		StartBuilder.set_fields(loader, "m_screen_parent", screens.transform);
		StartBuilder.set_list(loader, "m_screen_resource_data",
			StartBuilder.value(data_type, "m_screen", ScreenType.Welcome, "m_resource_id", Legacy.ResourceManager.ResourceId.WelcomeDialog, "m_is_dialog", true),
			StartBuilder.value(data_type, "m_screen", ScreenType.MachineSelect, "m_resource_id", Legacy.ResourceManager.ResourceId.MachineSelectionScrollBase),
			StartBuilder.value(data_type, "m_screen", ScreenType.Info, "m_resource_id", INFO_SCREENS[0][0], "m_machine_id", INFO_SCREENS[0][2]),
			StartBuilder.value(data_type, "m_screen", ScreenType.Info, "m_resource_id", INFO_SCREENS[1][0], "m_machine_id", INFO_SCREENS[1][2]),
			StartBuilder.value(data_type, "m_screen", ScreenType.Treasure, "m_or_resource_loader", Ads.treasure_screen_loader(screens), "m_is_dialog", true),
			StartBuilder.value(data_type, "m_screen", ScreenType.Settings, "m_or_resource_loader", Options.build_loader(screens)),
			StartBuilder.value(data_type, "m_screen", ScreenType.Prize, "m_resource_id", Legacy.ResourceManager.ResourceId.CollectionManagerDialog, "m_is_dialog", true));
		Puzzles.add_screen_rows(loader);
	}

	// a dialog prefab: a panel with DialogBase and a background sprite
	public static GameObject dialog(string name, bool is_tutorial = false)
	{
		GameObject dialog = StartBuilder.template(name, typeof(UIPanel));
		dialog.layer = Ui.LAYER;
		StartBuilder.set_fields(dialog.AddComponent<DialogBase>(), "m_name", name, "m_is_tutorial", is_tutorial);
		Ui.sprite(dialog, "Background", DIALOG_WIDTH, DIALOG_HEIGHT, 0);
		return dialog;
	}

	public static UILabel text(GameObject parent, string name, string text, float y)
	{
		UILabel label = Ui.label(parent, name, text, 2);
		label.width = DIALOG_WIDTH - 40;
		label.height = 200;
		label.transform.localPosition = new Vector3(0f, y, 0f);
		return label;
	}

	// a button calling the named callback: of the nearest registry above it, or of DefaultCallbackRegistry
	public static GameObject button(GameObject parent, string name, string callback, float y, bool use_default_registry)
	{
		GameObject button = Ui.button(parent, name, 240, 90, 3);
		button.transform.localPosition = new Vector3(0f, y, 0f);
		StartBuilder.set_fields(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", callback, "m_use_default_registry", use_default_registry);
		Ui.label(button, "Label", name, 4);
		return button;
	}

	private static GameObject welcome_dialog()
	{
		GameObject dialog = Dialogs.dialog("WelcomeDialog");
		WelcomeScreenDisplay display = dialog.AddComponent<WelcomeScreenDisplay>();
		StartBuilder.set_fields(display, "m_welcome_screen_label", text(dialog, "WelcomeText", "", 250f),
			"m_regen_rates_label", text(dialog, "RegenRatesText", "", 0f));
		GameObject continue_button = button(dialog, "ContinueButton", "close_dialog", -300f, false);
		continue_button.SetActive(false);
		StartBuilder.set_fields(dialog.AddComponent<WelcomeScreenContinueButton>(), "m_continue_button", continue_button,
			"m_loading_text_label", text(dialog, "LoadingText", "", -300f));
		return dialog;
	}
}
