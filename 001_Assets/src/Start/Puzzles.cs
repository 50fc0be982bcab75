// The puzzles: each machine's puzzle boards in its board set ("Puzzle/BoardSets/<machine>", Machines.cs registers it):
// a board (PuzzleBoard with its pieces, a PuzzlePiece each naming its piece prefab, the rewards of a full board) with
// its FeatureLock (its saved lock state) unlocked by its prerequisites (the puzzle system unlocked, or the parent board
// solved) or bought with dozer dollars (FeatureUnlockWithDozerDollars), and its piece spawner (PuzzleBoardSpawnCounter
// on the prize drops, or PuzzleBoardSpawnTimer); the piece prefabs (ItemTypePuzzle); the Puzzle screen per machine (the
// dialog that ScreenResourceLoader opens: a button per top board opening its board dialog, the Prize screen's and
// back buttons); a board dialog per board (PuzzleBoardUI: its name, completion and rewards, a button per piece
// ("OnPieceClicked"), per sub board ("OnPuzzleClicked"), close ("OnClosedClicked")) and the dialogs it opens (a piece
// collected or not, a board locked until another is solved or unlocked with dozer dollars (OnClickPayToUnlockPuzzle),
// a piece spawned with dozer dollars (OnClickPayToSpawnPuzzlePiece, the spawn timer), the next piece spawned on impulse
// (DialogImpulseSpawnPrize)); PuzzleManager's first board and piece, PuzzleManagerUI's dialog, Menus' dialog of the
// puzzles still locked, and the popups of a full board and of the puzzles unlocked.
using UnityEngine;

public static class Puzzles
{
	// machine, board, its name, FeatureLock's save key, its parent board ("" for a top board), how it unlocks ("level":
	// the puzzle system's level, "solved": the parent board complete, "dollars": the parent board complete or bought),
	// its spawner ("counter", or the timer's save key), its pieces, its rewards (coins, XP, dozer dollars), whether the
	// next piece can be bought on impulse
	private static readonly object[][] BOARDS =
	{
		new object[] { "RedBrick", "carnivala", "Carnival", GameSaveKeys.Ids.CarnivalAPuzzleBoardFeatureLock, "", "level", "counter",
			new[] { "Ticket", "Balloon", "Popcorn", "Carousel" }, 100, 50, 0, true },
		new object[] { "RedBrick", "horsefrenzy", "Horse Frenzy", GameSaveKeys.Ids.HorseFrenzyPuzzleBoardFeatureLock, "carnivala", "dollars",
			GameSaveKeys.Ids.HorseFrenzyPuzzleBoardTimer, new[] { "Horse", "Saddle" }, 50, 25, 5, false },
		new object[] { "Casino", "slots", "Slots", GameSaveKeys.Ids.SlotsPuzzleBoardFeatureLock, "", "level", "counter",
			new[] { "Cherry", "Bell", "Seven", "Bar" }, 100, 50, 0, true },
		new object[] { "Casino", "blackjack", "Blackjack", GameSaveKeys.Ids.BlackjackPuzzleBoardFeatureLock, "slots", "solved", "counter",
			new[] { "Ace", "King" }, 50, 25, 5, false },
		new object[] { "Haunted", "hauntedhouse", "Haunted House", GameSaveKeys.Ids.Invalid, "", "level", "counter",
			new[] { "Candle", "Skull", "Cauldron", "Broom" }, 100, 50, 0, true },
		new object[] { "Jackpot", "vegas", "Vegas", GameSaveKeys.Ids.Invalid, "", "level", "counter",
			new[] { "Dice", "Chip", "Card", "Crown" }, 100, 50, 0, true },
		new object[] { "Pirates", "treasureisland", "Treasure Island", GameSaveKeys.Ids.Invalid, "", "level", "counter",
			new[] { "Map", "Compass", "Anchor", "Chest" }, 100, 50, 0, true },
	};
	private const int MACHINE = 0, BOARD = 1, NAME = 2, LOCK = 3, PARENT = 4, UNLOCK = 5, SPAWNER = 6, PIECES = 7, COINS = 8, XP = 9,
		DOZER_DOLLARS = 10, IMPULSE = 11;

	// the A/B variables of the dozer dollar costs: a board's unlock and a piece spawned before its timer is done
	private const string UNLOCK_COST_VARIABLE = "PREMIUM_CURRENCY_COST_PUZZLE_PIECE_BASE";
	private const string SPAWN_COST_VARIABLE = "PREMIUM_CURRENCY_COST_PUZZLE_PIECE_BASE";

	private const string IMPULSE_SPAWN_DIALOG = "Dialogs/ImpulseSpawnPuzzlePieceDialog";
	private static readonly string[][] POPUPS =
	{
		new[] { "PuzzleCompleted", "Puzzle complete!" },
		new[] { "PuzzlesUnlocked", "Puzzles unlocked!" },
	};
	private const float POPUP_SECONDS = 3f;
	private static readonly Vector3 PIECE_SIZE = new Vector3(0.25f, 0.25f, 0.1f);
	private const int BUTTON_WIDTH = 160;
	private const int BUTTON_HEIGHT = 70;

	// the board dialogs' dialogs: piece collected or not, board locked until solved, board unlocked or not with dozer dollars
	private static GameObject s_piece_collected_dialog;
	private static GameObject s_piece_uncollected_dialog;
	private static GameObject s_locked_by_completion_dialog;
	private static GameObject s_locked_by_dozer_dollars_dialog;
	private static GameObject s_spawn_with_dozer_dollars_dialog;

	public static void register()
	{
		s_piece_collected_dialog = text_dialog("PuzzlePieceCollectedDialog");
		s_piece_uncollected_dialog = text_dialog("PuzzlePieceUncollectedDialog");
		s_locked_by_completion_dialog = text_dialog("PuzzleLockedDialog");
		s_locked_by_dozer_dollars_dialog = locked_by_dozer_dollars_dialog();
		s_spawn_with_dozer_dollars_dialog = spawn_with_dozer_dollars_dialog();
		StartBuilder.register(IMPULSE_SPAWN_DIALOG, impulse_spawn_dialog());
		StartBuilder.register(Legacy.ResourceManager.resource_id_to_path(Legacy.ResourceManager.ResourceId.PuzzleNoDozerDollarsWithBox),
			Prizes.NotEnoughDozerDollarsDialog);
		foreach (string[] popup in POPUPS)
		{
			GameObject prefab = StartBuilder.template(popup[0]);
			prefab.layer = Ui.LAYER;
			StartBuilder.set_fields(prefab.AddComponent<Popup>(), "m_popup_id", popup[0], "m_popup_display_time", POPUP_SECONDS);
			Ui.label(prefab, "PopupText", popup[1], 10).width = Dialogs.DIALOG_WIDTH;
			CoinLoop.animate_popup(prefab);
			StartBuilder.register("Popups/Generic/" + popup[0], prefab);
		}
		foreach (string machine in Machines.identifiers())
		{
			StartBuilder.register(Legacy.ResourceManager.resource_id_to_path(screen_id(machine)), screen(machine));
			foreach (object[] row in boards_of(machine))
			{
				StartBuilder.register(board_dialog_path(row), board_dialog(row));
				foreach (string piece in (string[])row[PIECES])
				{
					StartBuilder.register(piece_path(row, piece), piece_prefab(row, piece));
				}
			}
		}
	}

	// a machine's boards, in its board set (an empty template with PuzzleBoardSet)
	public static void build_boards(GameObject board_set, string machine)
	{
		PuzzleBoardSet set = board_set.GetComponent<PuzzleBoardSet>();
		System.Collections.Generic.List<PuzzleBoard> boards = (System.Collections.Generic.List<PuzzleBoard>)StartBuilder.get_field(set, "m_puzzle_boards");
		foreach (object[] row in boards_of(machine))
		{
			boards.Add(board(board_set, row, boards));
		}
	}

	// the Puzzle screen's rows of ScreenResourceLoader, a machine each, after its other rows
	public static void add_screen_rows(ScreenResourceLoader loader)
	{
		System.Type data_type = StartBuilder.element_type(typeof(ScreenResourceLoader), "m_screen_resource_data");
		System.Collections.Generic.List<object> rows = new System.Collections.Generic.List<object>();
		foreach (object row in (System.Collections.IEnumerable)StartBuilder.get_field(loader, "m_screen_resource_data"))
		{
			rows.Add(row);
		}
		foreach (string machine in Machines.identifiers())
		{
			rows.Add(StartBuilder.value(data_type, "m_screen", ScreenType.Puzzle, "m_resource_id", screen_id(machine), "m_machine_id", machine,
				"m_is_dialog", true));
		}
		StartBuilder.set_list(loader, "m_screen_resource_data", rows.ToArray());
	}

	// PuzzleManager's first board and piece (the first machine's), PuzzleManagerUI's dialog
	public static void build(GameObject managers, PuzzleManagerUI puzzle_manager_ui)
	{
		object[] first = boards_of(Machines.identifiers()[0])[0];
		StartBuilder.set_fields(managers.transform.Find("PuzzleManager").GetComponent<PuzzleManager>(), "m_first_puzzle_board", first[BOARD],
			"m_first_puzzle_item", ((string[])first[PIECES])[0]);
		StartBuilder.set_field(puzzle_manager_ui, "m_dialog_unlocked_puzzle_spawn_with_dozer_dollars", s_spawn_with_dozer_dollars_dialog);

		// Menus' dialog of the puzzles still locked (the player's level below the puzzle system's)
		GameObject locked = Dialogs.dialog("PuzzlesLockedDialog");
		UILabel level = Dialogs.text(locked, "Text", "", 100f);
		StartBuilder.set_fields(level.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", "PuzzleSystemUnlockLevel",
			"m_prefix", "Puzzles unlock at level ", "m_enable_count_up", false, "m_enable_count_down", false);
		Dialogs.button(locked, "CloseButton", "CloseDialog", -250f, false);
		StartBuilder.set_field(managers.transform.Find("Menus").GetComponent<Menus>(), "m_puzzle_screen_locked_dialog", locked);
	}

	private static object[][] boards_of(string machine)
	{
		return System.Array.FindAll(BOARDS, row => (string)row[MACHINE] == machine);
	}

	private static Legacy.ResourceManager.ResourceId screen_id(string machine)
	{
		return machine == "Casino" ? Legacy.ResourceManager.ResourceId.UIPuzzleCasinoScrollBase : Legacy.ResourceManager.ResourceId.UIPuzzleCarnivalScrollBase;
	}

	private static string board_dialog_path(object[] row)
	{
		return "Puzzle/" + row[MACHINE] + "/Board/" + dialog_name(row);
	}

	private static string dialog_name(object[] row)
	{
		return ((string)row[NAME]).Replace(" ", "") + "Puzzle";
	}

	private static string piece_path(object[] row, string piece)
	{
		return "Puzzle/" + row[MACHINE] + "/Item/" + row[BOARD] + "/Puzzle" + piece;
	}

	// a board with its pieces, lock, prerequisites, spawner and rewards
	private static PuzzleBoard board(GameObject board_set, object[] row, System.Collections.Generic.List<PuzzleBoard> boards_before)
	{
		string id = (string)row[BOARD];
		string[] pieces = (string[])row[PIECES];
		GameObject go = StartBuilder.child(board_set, id);
		StartBuilder.set_fields(go.AddComponent<FeatureLock>(), "m_save_key_id", row[LOCK]);
		PuzzlePiece[] piece_components = new PuzzlePiece[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
		{
			piece_components[i] = StartBuilder.child<PuzzlePiece>(go, pieces[i]);
			StartBuilder.set_fields(piece_components[i], "m_identifier", pieces[i], "m_metrics_id", pieces[i], "m_max_collected", 1,
				"m_resource_id", StartBuilder.resource_id(piece_path(row, pieces[i])));
		}
		PuzzleBoard board = go.AddComponent<PuzzleBoard>();
		StartBuilder.set_fields(board, "m_identifier", id, "m_display_name", row[NAME], "m_metrics_id", id, "m_puzzle_pieces", piece_components,
			"m_puzzle_board_ui_resource_id", StartBuilder.resource_id(board_dialog_path(row)), "m_is_impulse_spawn_enabled", row[IMPULSE],
			"m_show_locked_dialog_reward_info", true, "m_unlock_callbacks", new PuzzleUnlockCallback[0]);

		string unlock = (string)row[UNLOCK];
		if (unlock == "level")
		{
			go.AddComponent<FeaturePrerequisitePuzzleSystemUnlocked>();
		}
		else
		{
			PuzzleBoard parent = boards_before.Find(other => other.Identifier == (string)row[PARENT]);
			StartBuilder.set_fields(go.AddComponent<FeaturePrerequisitePuzzleSolved>(), "m_puzzle_board_set", board_set.GetComponent<PuzzleBoardSet>(),
				"m_puzzle_boards", new[] { parent });
		}
		if (unlock == "dollars")
		{
			StartBuilder.set_fields(go.AddComponent<FeatureUnlockWithDozerDollars>(), "m_cost_leanplum_id", UNLOCK_COST_VARIABLE,
				"m_unlock_message", "You unlocked " + row[NAME] + "!", "m_is_locked_header_text", row[NAME],
				"m_is_locked_main_text", "Unlock the " + row[NAME] + " puzzle now, or solve the puzzle before it.");
		}

		if (row[SPAWNER] is GameSaveKeys.Ids)
		{
			StartBuilder.set_fields(go.AddComponent<PuzzleBoardSpawnTimer>(), "m_save_key_id", row[SPAWNER], "m_dozer_dollar_cost_leanplum_id", SPAWN_COST_VARIABLE);
		}
		else
		{
			go.AddComponent<PuzzleBoardSpawnCounter>();
		}

		go.AddComponent<RewardCoin>().AmountPerLevel = new[] { (int)row[COINS] };
		StartBuilder.set_field(go.GetComponent<RewardCoin>(), "m_change_source", PlayerResourceChangeSource.Puzzle);
		go.AddComponent<RewardXP>().AmountPerLevel = new[] { (int)row[XP] };
		if ((int)row[DOZER_DOLLARS] > 0)
		{
			go.AddComponent<RewardDozerDollar>().AmountPerLevel = new[] { (int)row[DOZER_DOLLARS] };
			StartBuilder.set_field(go.GetComponent<RewardDozerDollar>(), "m_dozer_dollar_earn_type", DozerDollarEarnType.PuzzleBoardReward);
		}
		return board;
	}

	// a piece as it drops on the board: a box with a Rigidbody and ItemTypePuzzle (its board and piece ids are set as it
	// is created)
	private static GameObject piece_prefab(object[] row, string piece)
	{
		GameObject go = StartBuilder.template("Puzzle" + piece);
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = PIECE_SIZE;
		StartBuilder.set_fields(go.AddComponent<ItemTypePuzzle>(), "m_system_id", PuzzleManager.ITEM_SYSTEM_IDENTIFIER, "m_group_id", row[BOARD],
			"m_item_id", piece, "m_metrics_id", piece, "m_display_name", piece);
		return go;
	}

	// the Puzzle screen of a machine: a button per top board opening its board dialog
	private static GameObject screen(string machine)
	{
		string path = Legacy.ResourceManager.resource_id_to_path(screen_id(machine));
		GameObject screen = Dialogs.dialog(path.Substring(path.LastIndexOf('/') + 1));
		Dialogs.text(screen, "Title", "Puzzles", 500f);
		GameObject content = StartBuilder.child(screen, "Content");
		object[][] tops = System.Array.FindAll(boards_of(machine), row => (string)row[PARENT] == "");
		for (int i = 0; i < tops.Length; i++)
		{
			GameObject open = button(content, ((string)tops[i][NAME]).Replace(" ", "") + "Button", (string)tops[i][NAME], 0f, 300f - 120f * i);
			StartBuilder.set_field(open.AddComponent<OnClickOpenDialog>(), "m_on_click_resource_id", StartBuilder.resource_id(board_dialog_path(tops[i])));
		}
		Dialogs.button(screen, "PuzzlesPrizesButton", "Menus.open_prizes_screen", 0f, true).transform.localPosition = new Vector3(200f, Prizes.BOTTOM_BUTTONS_Y, 0f);
		Dialogs.button(screen, "PuzzlesBackButton", "Menus.puzzle_and_prizes_back_button", 0f, true).transform.localPosition = new Vector3(-200f, Prizes.BOTTOM_BUTTONS_Y, 0f);
		StartBuilder.set_fields(screen.AddComponent<ScrollingPanel>(), "m_object_to_scroll", content, "m_x_scrolling_enabled", false,
			"m_y_scrolling_enabled", false, "m_banner_height", 0f, "m_menu_height", 0f);
		screen.AddComponent<PuzzleScrollPanelUI>();
		return screen;
	}

	// a board's dialog: its name, completion, rewards, pieces, sub boards, close
	private static GameObject board_dialog(object[] row)
	{
		string name = ((string)row[NAME]).Replace(" ", "");
		GameObject dialog = Dialogs.dialog(dialog_name(row));
		value_label(dialog, name + "Name", "BoardName", "", "", 450f);
		value_label(dialog, name + "Complete", "PercentComplete", "", "% complete", 400f);
		value_label(dialog, name + "RewardCoins", "RewardCoins", "Reward: ", " coins", 350f);
		value_label(dialog, name + "RewardXp", "RewardXp", "Reward: ", " XP", 300f);
		value_label(dialog, name + "RewardDozerDollars", "RewardDozerDollars", "Reward: ", " Dozer Dollars", 250f);

		string[] pieces = (string[])row[PIECES];
		for (int i = 0; i < pieces.Length; i++)
		{
			GameObject piece = button(dialog, pieces[i] + "Piece", pieces[i], -240f + 160f * i, 120f);
			StartBuilder.set_fields(piece.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", "OnPieceClicked", "m_callback_parameter", i);
			GameObject collected = Ui.label(piece, pieces[i] + "Collected", "Collected", 5).gameObject;
			collected.transform.localPosition = new Vector3(0f, -50f, 0f);
			shown_while(piece, "PieceIsCollected" + i, collected);
		}

		object[][] subs = System.Array.FindAll(BOARDS, other => (string)other[MACHINE] == (string)row[MACHINE] && (string)other[PARENT] == (string)row[BOARD]);
		string[] sub_ids = new string[subs.Length];
		for (int i = 0; i < subs.Length; i++)
		{
			sub_ids[i] = (string)subs[i][BOARD];
			string sub_name = ((string)subs[i][NAME]).Replace(" ", "");
			GameObject sub = button(dialog, sub_name + "Button", (string)subs[i][NAME], 0f, -50f - 120f * i);
			StartBuilder.set_fields(sub.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", "OnPuzzleClicked", "m_callback_parameter", i);
			GameObject locked = Ui.label(sub, sub_name + "Locked", "Locked", 5).gameObject;
			locked.transform.localPosition = new Vector3(0f, -50f, 0f);
			shown_while(sub, "IsBoardLocked_" + subs[i][BOARD], locked);
		}

		GameObject close = button(dialog, name + "CloseButton", "Close", 0f, -330f);
		StartBuilder.set_field(close.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", "OnClosedClicked");
		StartBuilder.set_fields(dialog.AddComponent<PuzzleBoardUI>(), "m_board_name", row[BOARD], "m_contains_puzzle_boards", subs.Length > 0,
			"m_sub_board_identifiers", sub_ids,
			"m_dialog_locked_puzzle_unlocked_by_dozer_dollars", s_locked_by_dozer_dollars_dialog,
			"m_dialog_locked_puzzle_unlocked_by_dozer_dollars_no_reward", s_locked_by_dozer_dollars_dialog,
			"m_dialog_locked_puzzle_unlocked_by_completion", s_locked_by_completion_dialog,
			"m_dialog_unlocked_puzzle_spawn_with_dozer_dollars", s_spawn_with_dozer_dollars_dialog,
			"m_dialog_piece_collected", s_piece_collected_dialog, "m_dialog_piece_uncollected", s_piece_uncollected_dialog,
			"m_dialog_multi_piece_collected", s_piece_collected_dialog, "m_dialog_multi_piece_uncollected", s_piece_uncollected_dialog,
			"m_impulse_spawn_dialog_with_premium_currency_resource_id", StartBuilder.resource_id(IMPULSE_SPAWN_DIALOG));
		return dialog;
	}

	// a dialog showing its main text parameter, with a close button
	private static GameObject text_dialog(string name)
	{
		GameObject dialog = Dialogs.dialog(name);
		param_label(dialog, "Text", DialogParamType.TextMain, "", "", 100f);
		Dialogs.button(dialog, "CloseButton", "CloseDialog", -250f, false);
		return dialog;
	}

	// a board locked until its parent board is solved, or unlocked now for dozer dollars
	private static GameObject locked_by_dozer_dollars_dialog()
	{
		GameObject dialog = Dialogs.dialog("PuzzleUnlockDialog");
		param_label(dialog, "Header", DialogParamType.PuzzleBoardPayToUnlockHeaderText, "", "", 300f);
		param_label(dialog, "Text", DialogParamType.PuzzleBoardPayToUnlockMainText, "", "", 200f);
		param_label(dialog, "Cost", DialogParamType.DozerDollarCost, "Unlock for ", " Dozer Dollars", 100f);
		param_label(dialog, "RewardDozerDollars", DialogParamType.DozerDollarReward, "Reward: ", " Dozer Dollars", 50f);
		GameObject unlock = Ui.button(dialog, "UnlockPuzzleButton", 240, 90, 3);
		unlock.transform.localPosition = new Vector3(0f, -100f, 0f);
		Ui.label(unlock, "Label", "Unlock", 4);
		StartBuilder.set_field(unlock.AddComponent<OnClickPayToUnlockPuzzle>(), "m_insufficient_dozer_dollars_dialog_prefab", Prizes.NotEnoughDozerDollarsDialog);
		Dialogs.button(dialog, "CloseButton", "CloseDialog", -250f, false);
		return dialog;
	}

	// an unlocked board's next piece spawned now for dozer dollars, before its timer is done
	private static GameObject spawn_with_dozer_dollars_dialog()
	{
		GameObject dialog = Dialogs.dialog("PuzzleSpawnPieceDialog");
		param_label(dialog, "Header", DialogParamType.PuzzleBoardPayToUnlockHeaderText, "", "", 300f);
		UILabel timer = Ui.label(dialog, "SpawnTimer", "", 2);
		timer.transform.localPosition = new Vector3(0f, 200f, 0f);
		timer.gameObject.AddComponent<TimerWidget>();
		param_label(dialog, "Cost", DialogParamType.DozerDollarCost, "Spawn the next piece now for ", " Dozer Dollars", 100f);
		GameObject spawn = Ui.button(dialog, "SpawnPieceButton", 240, 90, 3);
		spawn.transform.localPosition = new Vector3(0f, -100f, 0f);
		Ui.label(spawn, "Label", "Spawn", 4);
		StartBuilder.set_field(spawn.AddComponent<OnClickPayToSpawnPuzzlePiece>(), "m_insufficient_dozer_dollars_dialog_prefab", Prizes.NotEnoughDozerDollarsDialog);
		Dialogs.button(dialog, "CloseButton", "CloseDialog", -250f, false);
		return dialog;
	}

	// the next piece bought on impulse: the piece shown, its name and cost, buy or close
	private static GameObject impulse_spawn_dialog()
	{
		GameObject dialog = Dialogs.dialog("ImpulseSpawnPuzzlePieceDialog");
		param_label(dialog, "PieceName", DialogParamType.TextMain, "Get the ", " piece now!", 200f);
		UILabel cost = Ui.label(dialog, "ImpulseSpawnCost", "", 2);
		cost.transform.localPosition = new Vector3(0f, 100f, 0f);
		StartBuilder.set_fields(cost.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", "ImpulseSpawnPrize.PremiumCurrencyCost",
			"m_prefix", "For ", "m_postfix", " Dozer Dollars", "m_enable_count_up", false, "m_enable_count_down", false);
		StartBuilder.set_field(dialog.AddComponent<DialogImpulseSpawnPrize>(), "m_rotating_object_component", StartBuilder.child<RotatingObject>(dialog, "DisplayObject"));
		Dialogs.button(dialog, "BuyPieceButton", "ImpulseSpawn.on_purchase_spawn_receiver", -100f, true);
		Dialogs.button(dialog, "NoThanksButton", "CloseDialog", -250f, false);
		return dialog;
	}

	private static GameObject button(GameObject parent, string name, string text, float x, float y)
	{
		GameObject button = Ui.button(parent, name, BUTTON_WIDTH, BUTTON_HEIGHT, 3);
		button.transform.localPosition = new Vector3(x, y, 0f);
		Ui.label(button, "Label", text, 4);
		return button;
	}

	// a label showing a value of the nearest named value registry above it (PuzzleBoardUI's)
	private static void value_label(GameObject parent, string name, string named_value, string prefix, string postfix, float y)
	{
		UILabel label = Ui.label(parent, name, "", 2);
		label.width = Dialogs.DIALOG_WIDTH - 40;
		label.transform.localPosition = new Vector3(0f, y, 0f);
		StartBuilder.set_fields(label.gameObject.AddComponent<CDValueTextFieldBinding>(), "m_named_value", named_value, "m_prefix", prefix, "m_postfix", postfix);
	}

	// a label showing a parameter the dialog is opened with
	private static void param_label(GameObject parent, string name, DialogParamType parameter, string prefix, string postfix, float y)
	{
		UILabel label = Ui.label(parent, name, "", 2);
		label.width = Dialogs.DIALOG_WIDTH - 40;
		label.transform.localPosition = new Vector3(0f, y, 0f);
		StartBuilder.set_fields(label.gameObject.AddComponent<DialogParamTextBinding>(), "m_parameter", parameter, "m_prefix", prefix, "m_postfix", postfix);
	}

	// the objects are active while the named value of the nearest registry above the binding's object is true
	private static void shown_while(GameObject binding_object, string named_value, params GameObject[] objects)
	{
		StartBuilder.set_fields(binding_object.AddComponent<CDValueEnableBinding>(), "m_named_value", named_value, "m_behaviors_to_enable", new Behaviour[0],
			"m_game_objects_to_show", new GameObject[0], "m_game_objects_to_activate", objects, "m_game_objects_to_deactivate", new GameObject[0]);
	}
}
