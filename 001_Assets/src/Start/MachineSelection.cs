// Machine selection: the MachineSelect screen ("Screens/MachineSelectionScrollBase", opened by ScreenResourceLoader):
// MachineSelectionUI with a column per machine of the app (its progress pips, one a level from its unlock level to the
// next machine's, and its machine button: MachineSelectButton with its unlock level), not scrolled (ScrollingPanel),
// the first pip ending the pips' "unlock" run (MachineSelectionUI.animation_end_callback), the pick-a-dozer dialog's
// loader; the HUD button that opens the screen (an app of more than one machine); MachineUnlockEvents' unlock list
// (a machine unlocked above level 1, its dialog) and the unlock dialogs (new dozers coming, chip dozer unlocked). The
// HUD button and the machine unlocked by level show and answer as MachineUnlockEvents' named values say (the Casino's
// A/B case, the player's level).
using UnityEngine;

public static class MachineSelection
{
	// machine, level it unlocks at, MachineSelectionUI's callback for its button ("" for none)
	private static readonly object[][] MACHINES =
	{
		new object[] { "RedBrick", 1, "OnRedBrickButtonClicked" },
		new object[] { "Casino", 25, "OnCasinoButtonClicked" },
	};

	// unlock dialog, its text, its button (label, callback: of the default registry, but the dialog manager's CloseDialog)
	private static readonly string[][] DIALOGS =
	{
		new[] { "NewMachinesAddedDialog", "New dozers are coming! Keep leveling up to unlock the Chip Dozer.", "OK", "CloseDialog" },
		new[] { "ChipDozerUnlockedDialog", "You unlocked the Chip Dozer!", "Play", "Menus.load_machine_select" },
	};
	private const string PICK_A_DOZER_TEXT = "Pick a dozer! The Chip Dozer unlocks as you level up.";

	private const string SCREEN = "MachineSelectionScrollBase";
	private const string UNLOCK_DIALOG = "ChipDozerUnlockedDialog";
	private const float COLUMN_SPACING = 300f;

	public static void register()
	{
		StartBuilder.register(Legacy.ResourceManager.resource_id_to_path(Legacy.ResourceManager.ResourceId.MachineSelectionScrollBase), screen());
		foreach (string[] row in DIALOGS)
		{
			GameObject dialog = Dialogs.dialog(row[0]);
			Dialogs.text(dialog, "Text", row[1], 100f);
			Dialogs.button(dialog, row[2], row[3], -250f, row[3] != "CloseDialog");
			StartBuilder.register(Legacy.ResourceManager.resource_id_to_path(resource_id(row[0])), dialog);
		}
		// the pick-a-dozer dialog, opened under the screen: its button calls MachineSelectionUI's PickADozerClose
		GameObject pick_a_dozer = Dialogs.dialog("PickADozerDialog");
		Dialogs.text(pick_a_dozer, "Text", PICK_A_DOZER_TEXT, 100f);
		Dialogs.button(pick_a_dozer, "Close", "PickADozerClose", -250f, false);
		StartBuilder.register(Legacy.ResourceManager.resource_id_to_path(Legacy.ResourceManager.ResourceId.PickADozerDialog), pick_a_dozer);
	}

	// the HUD's button to the machine select screen, in an app of more than one machine
	public static void build_hud(GameObject hud)
	{
		if (Machines.identifiers().Length < 2)
		{
			return;
		}
		GameObject button = Dialogs.button(hud, "MachinesButton", "Menus.load_machine_select", 0f, true);
		button.transform.localPosition = new Vector3(220f, 600f, 0f);
		StartBuilder.set_fields(hud.AddComponent<ValueEnableBinding>(), "m_named_value", "MachineUnlockEvents.MachineSelectionButtonActive",
			"m_game_objects_to_activate", new[] { button });
	}

	// MachineUnlockEvents' machines unlocked by level (its object among the managers)
	public static void build(GameObject managers)
	{
		System.Type info_type = StartBuilder.element_type(typeof(MachineUnlockEvents), "m_unlock_info_list");
		System.Collections.Generic.List<object> unlocks = new System.Collections.Generic.List<object>();
		foreach (object[] machine in machines_of_app())
		{
			if ((int)machine[1] > 1)
			{
				unlocks.Add(StartBuilder.value(info_type, "unlock_level", machine[1], "dialog_resource_id", resource_id(UNLOCK_DIALOG),
					"save_key", "MachineUnlock." + machine[0] + ".DialogShown", "activate_these_when_unlocked", new Activator[0]));
			}
		}
		StartBuilder.set_list(managers.transform.Find("MachineUnlockEvents").GetComponent<MachineUnlockEvents>(), "m_unlock_info_list", unlocks.ToArray());
	}

	private static Legacy.ResourceManager.ResourceId resource_id(string name)
	{
		return (Legacy.ResourceManager.ResourceId)System.Enum.Parse(typeof(Legacy.ResourceManager.ResourceId), name);
	}

	// the rows of the app's machines (a machine of another app unlocks at level 1)
	private static object[][] machines_of_app()
	{
		string[] identifiers = Machines.identifiers();
		object[][] result = new object[identifiers.Length][];
		for (int i = 0; i < identifiers.Length; i++)
		{
			result[i] = System.Array.Find(MACHINES, row => (string)row[0] == identifiers[i]) ?? new object[] { identifiers[i], 1, "" };
		}
		return result;
	}

	private static GameObject screen()
	{
		GameObject screen = StartBuilder.template(SCREEN, typeof(UIPanel));
		screen.layer = Ui.LAYER;
		GameObject content = StartBuilder.child(screen, "Content");
		object[][] machines = machines_of_app();
		Transform[] columns = new Transform[machines.Length];
		MachineSelectButton[] buttons = new MachineSelectButton[machines.Length];
		int pip = 0;
		Transform first_pip = null;
		for (int i = 0; i < machines.Length; i++)
		{
			string identifier = (string)machines[i][0];
			int unlock_level = (int)machines[i][1];
			GameObject column = StartBuilder.child(content, identifier + "Column");
			column.transform.localPosition = new Vector3((i - (machines.Length - 1) * 0.5f) * COLUMN_SPACING, 0f, 0f);
			columns[i] = column.transform;

			// a pip a level, up to the level before the next machine's (the last machine has its own level)
			GameObject pips = StartBuilder.child(column, "ProgressPips");
			int last_level = i + 1 < machines.Length ? (int)machines[i + 1][1] - 1 : unlock_level;
			for (int level = unlock_level; level <= last_level; level++)
			{
				GameObject pip_object = StartBuilder.child(pips, "Pip" + (++pip).ToString("00"));
				if (pip == 1)
				{
					first_pip = pip_object.transform;
				}
			}

			GameObject button = Ui.button(column, "Machine", 240, 240, 3);
			StartBuilder.set_fields(button.AddComponent<MachineSelectButton>(), "m_machine_name", identifier, "m_unlock_level", unlock_level);
			buttons[i] = button.GetComponent<MachineSelectButton>();
			StartBuilder.set_field(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", "OnButtonClicked");
			if (((string)machines[i][2]).Length > 0)
			{
				StartBuilder.set_field(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", machines[i][2]);
			}
			Ui.label(button, identifier + "Label", identifier + (unlock_level > 1 ? " (level " + unlock_level + ")" : ""), 4);
			if (unlock_level > 1)
			{
				// a machine unlocked by level (the Casino) shows in the Casino's A/B case only, its button answering once
				// the player can change machines
				StartBuilder.set_fields(content.AddComponent<ValueEnableBinding>(), "m_named_value", "MachineUnlockEvents.CasinoEnabled",
					"m_game_objects_to_activate", new[] { column });
				StartBuilder.set_fields(button.AddComponent<ValueEnableBinding>(), "m_named_value", "MachineUnlockEvents.CanChangeMachines",
					"m_behaviors_to_enable", button.GetComponents<OnClickUseCallbackRegistry>());
			}
		}
		StartBuilder.set_fields(screen.AddComponent<ScrollingPanel>(), "m_object_to_scroll", content, "m_x_scrolling_enabled", false,
			"m_y_scrolling_enabled", false);
		ResourceLoader pick_a_dozer = StartBuilder.child<ResourceLoader>(screen, "PickADozerLoader");
		StartBuilder.set_field(pick_a_dozer, "m_resource_id", Legacy.ResourceManager.ResourceId.PickADozerDialog);
		MachineSelectionUI selection = screen.AddComponent<MachineSelectionUI>();
		StartBuilder.set_fields(selection, "m_machines", columns, "m_machine_buttons", buttons, "m_pick_a_dozer_loader", pick_a_dozer);

		// the "unlock" command broadcast to the first pip ends the pips' run
		System.Type invoke_type = StartBuilder.element_type(typeof(CommandActivatorInvoke), "m_commands");
		StartBuilder.set_list(first_pip.gameObject.AddComponent<CommandActivatorInvoke>(), "m_commands",
			StartBuilder.value(invoke_type, "m_invoke_script", selection, "m_command", "unlock", "m_invoke_method", "animation_end_callback"));
		return screen;
	}
}
