// The machines: the machine parent of the Main scene (MachineInfo's machine list for the app variant, MachineProxy
// beside one ResourceLoader per machine, its LoaderID the machine's identifier) and a prefab per machine under
// "Machines/...": the machine component with its coin prefabs, out-of-coins dialog and shake meter, the plow, the coin
// drop button over the board, the collector, gutter and coin landing triggers, frictions, the coin walls and the named
// transforms where the initial coins are laid out and where dropped, effect, prize and saved items appear; the machine's
// impulse premium items and toast timer (Impulse.cs) and its puzzle board set (its boards: Puzzles.cs).
using UnityEngine;

public static class Machines
{
	// identifier, machine class, Resources path, machine type (HUD choice)[, the machine's own managers, each on a child],
	// per app variant (the first is the default)
	private static readonly object[][] STANDARD =
	{
		new object[] { "RedBrick", typeof(MachineOriginal), "Machines/OriginalMachine", MachineType.First },
		new object[] { "Casino", typeof(MachineCasino), "Machines/CasinoMachine", MachineType.Second },
	};
	private static readonly object[][] HAUNTED = { new object[] { "Haunted", typeof(MachineHaunted), "Machines/HauntedMachine", MachineType.First,
		new[] { typeof(MiniGameGhostHunt), typeof(FullMoonMode), typeof(Leaderboards), typeof(AchievementsHaunted),
		typeof(HauntedMachineAnimation) } } };
	private static readonly object[][] JACKPOT = { new object[] { "Jackpot", typeof(MachineJackpot), "Machines/JackpotMachine", MachineType.First,
		new[] { typeof(JackpotSlotMachine), typeof(JackpotSlotMachineUI), typeof(JackpotLetterManager), typeof(DiceManager),
			typeof(JackpotMachineAnimation), typeof(JackpotCameraAnimation), typeof(JackpotEffect) } } };
	private static readonly object[][] PIRATES = { new object[] { "Pirates", typeof(MachinePirates), "Machines/PiratesMachine", MachineType.First } };

	// the coin (Items) of each coin field of the machine classes (a class has some of them), and the special coins
	private static readonly string[][] COIN_FIELDS =
	{
		new[] { "m_default_coin_prefab", "Gold" }, new[] { "m_dozer_dollar_coin_prefab", "Dollar" }, new[] { "m_wall_coin_prefab", "Wall" },
		new[] { "m_silver_coin_prefab", "Silver" }, new[] { "m_silver_burst_prefab", "SilverBurst" }, new[] { "m_red_coin_prefab", "Red" },
		new[] { "m_blue_coin_prefab", "Blue" }, new[] { "m_gift_coin_prefab", "Gift" }, new[] { "m_game_center_coin_prefab", "GameCenter" },
		new[] { "m_giant_coin_prefab", "Giant" }, new[] { "m_speed_coin_prefab", "Speed" },
		new[] { "m_xp_15_prefab", "XP15" }, new[] { "m_xp_30_prefab", "XP30" }, new[] { "m_xp_50_prefab", "XP50" }, new[] { "m_xp_75_prefab", "XP75" },
		new[] { "m_xp_100_prefab", "XP100" }, new[] { "m_xp_125_prefab", "XP125" }, new[] { "m_xp_150_prefab", "XP150" }, new[] { "m_xp_200_prefab", "XP200" },
		new[] { "m_slot_chip_prefab", "Slots" }, new[] { "m_dozer_dollar_chip_prefab", "Dollar" }, new[] { "m_dozer_dollar_chip_slots_prefab", "DollarSlots" },
		new[] { "m_wall_chip_prefab", "Wall" }, new[] { "m_gambler_chip_prefab", "Gambler" }, new[] { "m_giant_rewarder_coin_prefab", "GiantRewarder" },
		new[] { "m_coin_shower_prefab", "CoinShower" }, new[] { "m_silver_4_prefab", "Silver4" }, new[] { "m_silver_6_prefab", "Silver6" },
		new[] { "m_silver_7_prefab", "Silver7" }, new[] { "m_silver_8_prefab", "Silver8" }, new[] { "m_silver_9_prefab", "Silver9" },
		new[] { "m_silver_10_prefab", "Silver10" }, new[] { "m_silver_11_prefab", "Silver11" }, new[] { "m_silver_12_prefab", "Silver12" },
		new[] { "m_silver_13_prefab", "Silver13" }, new[] { "m_silver_14_prefab", "Silver14" },
		new[] { "m_chip_stack_2_prefab", "ChipStack2" }, new[] { "m_chip_stack_3_prefab", "ChipStack3" }, new[] { "m_chip_stack_4_prefab", "ChipStack4" },
		new[] { "m_chip_stack_burst_prefab", "ChipStackBurst" }, new[] { "m_gem_10k_prefab", "Gem10k" }, new[] { "m_gold_10k_prefab", "Gold10k" },
		new[] { "m_moon_coin_prefab", "Moon" }, new[] { "m_ghost_coin_prefab", "Ghost" }, new[] { "m_full_moon_silver_coin_prefab", "FullMoonSilver" },
		new[] { "m_full_moon_ghost_coin_prefab", "FullMoonGhost" },
	};
	private static readonly string[] SPECIAL_COINS = { "Red", "Blue", "Wall", "Gift", "Dollar" };
	// the machine classes whose premium currency coin is another coin: class, field, coin
	private static readonly object[][] COIN_FIELDS_OF_MACHINE =
	{
		new object[] { typeof(MachineHaunted), "m_dozer_dollar_coin_prefab", "Gem" },
		new object[] { typeof(MachineJackpot), "m_dozer_dollar_coin_prefab", "Gem" },
		new object[] { typeof(MachineJackpot), "m_slot_chip_prefab", "JackpotSpin" },
		new object[] { typeof(MachinePirates), "m_dozer_dollar_coin_prefab", "Gem" },
	};

	// the named spots where items appear: dropped and effect coins lie flat as they fall (their rotation), effect coins
	// fall from above the middle of the board, prizes and saved items drop where the player drops coins
	private static readonly object[][] SPAWN_TRANSFORMS =
	{
		new object[] { "ItemSpawnTransform", new Vector3(0f, 1.2f, 0.9f) },
		new object[] { "GiantItemSpawnTransform", new Vector3(0f, 1.2f, 0.2f) },
		new object[] { "TrinketSpawnTransform", new Vector3(0f, 1.2f, 0.9f) },
		new object[] { "ImpulseSaveTransform", new Vector3(0f, 1.2f, 0.9f) },
		new object[] { "BoxSpawnTransform", new Vector3(0f, 1.2f, 0.5f) },
	};
	// the collector along the front edge of the board (where a bomb's blast sends the prizes, Items.cs)
	public static readonly Vector3 COLLECTOR_POSITION = new Vector3(0f, 0f, -2.2f);
	// the coin walls along the sides of the board: lowered (inactive) until a wall coin or bonus raises them
	private const float WALL_LOWERED_Y = -0.2f;
	private const float WALL_RAISED_Y = 0.2f;
	private static readonly float[] WALL_SIDES_X = { -0.95f, 0.95f };

	private static object[][] machines_of_app()
	{
		if (Platforms.IsHaunted)
		{
			return HAUNTED;
		}
		if (Platforms.IsJackpot)
		{
			return JACKPOT;
		}
		return Platforms.IsPirates ? PIRATES : STANDARD;
	}

	// the identifiers of the app's machines
	public static string[] identifiers()
	{
		object[][] machines = machines_of_app();
		string[] result = new string[machines.Length];
		for (int i = 0; i < machines.Length; i++)
		{
			result[i] = (string)machines[i][0];
		}
		return result;
	}

	public static void register()
	{
		foreach (object[] machine in machines_of_app())
		{
			GameObject root = build_machine((string)machine[0], (System.Type)machine[1], (MachineType)machine[3]);
			foreach (System.Type part in machine.Length > 4 ? (System.Type[])machine[4] : new System.Type[0])
			{
				StartBuilder.child(root, part.Name, part);
			}
			MiniGames.build(root);
			Impulse.build_machine(root);
			BonusItems.build_machine(root);
			Shaking.build_machine(root);
			StartBuilder.register((string)machine[2], root);
			register_puzzle_board_set((string)machine[0]);
		}
	}

	// the machine parent in the Main scene: MachineInfo, MachineProxy and the machine loaders
	public static void build_parent(GameObject scene_root, GameObject managers)
	{
		object[][] machines = machines_of_app();
		MachineInfo info = StartBuilder.child<MachineInfo>(managers, "MachineInfo");
		object[] info_data = new object[machines.Length];
		for (int i = 0; i < machines.Length; i++)
		{
			info_data[i] = StartBuilder.value(typeof(MachineInfoData), "m_machine_id", machines[i][0]);
		}
		StartBuilder.set_list(info, "m_machine_info_data_objects", info_data);

		GameObject parent = StartBuilder.child(scene_root, "Machines");
		StartBuilder.child(parent, "MachineProxy", typeof(MachineProxy));
		foreach (object[] machine in machines)
		{
			ResourceLoader loader = StartBuilder.child<ResourceLoader>(parent, machine[0] + "Loader");
			StartBuilder.set_fields(loader, "m_loader_id", machine[0], "m_or_resource_path", machine[2]);
			// PuzzleManager loads the machine's puzzle board set through a loader of its own named after the machine
			ResourceLoader puzzle_loader = StartBuilder.child<ResourceLoader>(managers.transform.Find("PuzzleManager").gameObject, machine[0] + "PuzzleBoardSetLoader");
			StartBuilder.set_fields(puzzle_loader, "m_loader_id", machine[0], "m_or_resource_path", PUZZLE_BOARD_SETS + machine[0]);
		}
	}

	private const string PUZZLE_BOARD_SETS = "Puzzle/BoardSets/";

	// a machine's puzzle board set, with its boards (Puzzles.cs)
	private static void register_puzzle_board_set(string identifier)
	{
		GameObject board_set = StartBuilder.template(identifier + "PuzzleBoardSet", typeof(PuzzleBoardSet));
		StartBuilder.set_fields(board_set.GetComponent<PuzzleBoardSet>(), "m_identifier", identifier,
			"m_puzzle_boards", new System.Collections.Generic.List<PuzzleBoard>(), "m_bonus_spawn_boards", new System.Collections.Generic.List<PuzzleBoard>());
		Puzzles.build_boards(board_set, identifier);
		StartBuilder.register(PUZZLE_BOARD_SETS + identifier, board_set);
	}

	private static GameObject trigger(GameObject parent, string name, System.Type detector, Vector3 position, Vector3 size)
	{
		GameObject trigger = StartBuilder.child(parent, name, typeof(BoxCollider), detector);
		trigger.transform.localPosition = position;
		trigger.GetComponent<BoxCollider>().size = size;
		trigger.GetComponent<BoxCollider>().isTrigger = true;
		return trigger;
	}

	private static PhysicMaterial[] friction_materials(string name)
	{
		PhysicMaterial[] materials = new PhysicMaterial[5];
		for (int i = 0; i < materials.Length; i++)
		{
			materials[i] = new PhysicMaterial(name + "Friction" + i);
			materials[i].dynamicFriction = materials[i].staticFriction = 0.6f - 0.1f * i;
		}
		return materials;
	}

	private static GameObject build_machine(string identifier, System.Type machine_class, MachineType machine_type)
	{
		GameObject root = StartBuilder.template(identifier + "Machine");
		StartBuilder.child(root, "Plow", typeof(Plow), typeof(BoxCollider)).transform.localPosition = new Vector3(0f, 0.2f, 1f);
		StartBuilder.child(root, "AutoCoinDropper", typeof(AutoCoinDropper));
		// the board floor and the coins' frictions: a physic material per coin-count level (Friction's five levels)
		GameObject floor = StartBuilder.child(root, "Floor", typeof(BoxCollider), typeof(FloorFriction));
		floor.GetComponent<BoxCollider>().size = new Vector3(2f, 0.1f, 4f);
		floor.transform.localPosition = new Vector3(0f, 0.1f, -0.5f);
		StartBuilder.set_field(floor.GetComponent<FloorFriction>(), "m_gameplay_balance_physic_materials", friction_materials("Floor"));
		StartBuilder.set_field(StartBuilder.child<CoinFriction>(root, "CoinFriction"), "m_gameplay_balance_physic_materials", friction_materials("Coin"));

		// the coin drop button: a touch plane over the back of the board, coins drop between its front and back zones
		GameObject drop_button = StartBuilder.child(root, "CoinDropButton", typeof(BoxCollider));
		drop_button.transform.localPosition = new Vector3(0f, 1f, 0.9f);
		drop_button.GetComponent<BoxCollider>().size = new Vector3(1.4f, 0.05f, 1f);
		GameObject drop_front = StartBuilder.child(root, "DropZoneFront");
		drop_front.transform.localPosition = new Vector3(0f, 1f, 0.6f);
		GameObject drop_back = StartBuilder.child(root, "DropZoneBack");
		drop_back.transform.localPosition = new Vector3(0f, 1f, 1.2f);
		StartBuilder.set_fields(drop_button.AddComponent<CoinDropButton>(), "m_drop_zone_front", drop_front, "m_drop_zone_back", drop_back);

		// the collector along the front edge and the gutters along the sides (triggers the items fall into)
		trigger(root, "Collector", typeof(DetectorCollection), COLLECTOR_POSITION, new Vector3(2f, 0.4f, 0.3f));
		GameObject gutter = trigger(root, "Gutter", typeof(DetectorGutter), new Vector3(0f, -0.3f, -0.5f), new Vector3(3f, 0.2f, 4f));
		gutter.GetComponent<DetectorGutter>().m_on_gutter_particle_prefab = StartBuilder.template("GutterSplash", typeof(ParticleSystem));

		// where Spawner lays out the initial coins: rows of 0.33 towards the plow, from the front left of the board
		GameObject spawn = StartBuilder.child(root, "InitialItemSpawnTransform", typeof(NamedTransform));
		spawn.transform.localPosition = new Vector3(-0.825f, 0.17f, -1.85f);
		spawn.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		StartBuilder.set_field(spawn.GetComponent<NamedTransform>(), "m_name", spawn.name);

		// the named spots where items appear
		foreach (object[] spot in SPAWN_TRANSFORMS)
		{
			GameObject spawn_spot = StartBuilder.child(root, (string)spot[0], typeof(NamedTransform));
			spawn_spot.transform.localPosition = (Vector3)spot[1];
			spawn_spot.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
			StartBuilder.set_field(spawn_spot.GetComponent<NamedTransform>(), "m_name", spawn_spot.name);
		}

		// the landing trigger over the board that a dropped coin falls through, and the coin walls
		trigger(root, "CoinLandingTrigger", typeof(CoinLandingTrigger), new Vector3(0f, 0.3f, -0.5f), new Vector3(2f, 0.1f, 4f));
		for (int i = 0; i < WALL_SIDES_X.Length; i++)
		{
			GameObject wall = StartBuilder.child(root, "CoinWall" + i, typeof(BoxCollider), typeof(CoinWall));
			wall.transform.localPosition = new Vector3(WALL_SIDES_X[i], WALL_LOWERED_Y, -0.5f);
			wall.GetComponent<BoxCollider>().size = new Vector3(0.1f, WALL_RAISED_Y - WALL_LOWERED_Y, 4f);
			StartBuilder.set_fields(wall.GetComponent<CoinWall>(), "m_inactive_position_y", WALL_LOWERED_Y, "m_active_position_y", WALL_RAISED_Y);
		}

		// the level-up bonuses, given in turn: coins, then one more coin of regeneration limit
		GameObject coin_bonus = StartBuilder.child(root, "LevelBonusCoins", typeof(LevelBonus), typeof(RewardCoin));
		coin_bonus.GetComponent<RewardCoin>().AmountPerLevel = new int[] { 25 };
		GameObject regen_bonus = StartBuilder.child(root, "LevelBonusRegenLimit", typeof(LevelBonus), typeof(RewardRegenLimit));
		regen_bonus.GetComponent<RewardRegenLimit>().AmountPerLevel = new int[] { 1 };
		StartBuilder.set_field(coin_bonus.GetComponent<LevelBonus>(), "m_sprite_name", "LevelBonusCoins");
		StartBuilder.set_field(regen_bonus.GetComponent<LevelBonus>(), "m_sprite_name", "PlusOneRegenLimit");

		Machine machine = (Machine)root.AddComponent(machine_class);
		StartBuilder.set_fields(machine, "m_identifier", identifier, "m_machine_type", machine_type,
			"m_out_of_coins_dialog_prefab", CoinLoop.OutOfCoinsDialog, "m_has_shake_meter", true);
		StartBuilder.set_list(machine, "m_ordered_level_up_bonuses", coin_bonus.GetComponent<LevelBonus>(), regen_bonus.GetComponent<LevelBonus>());
		foreach (string[] coin_field in COIN_FIELDS)
		{
			if (StartBuilder.has_field(machine, coin_field[0]))
			{
				StartBuilder.set_field(machine, coin_field[0], Items.coin(coin_field[1]));
			}
		}
		foreach (object[] coin_field in COIN_FIELDS_OF_MACHINE)
		{
			if ((System.Type)coin_field[0] == machine_class)
			{
				StartBuilder.set_field(machine, (string)coin_field[1], Items.coin((string)coin_field[2]));
			}
		}
		if (StartBuilder.has_field(machine, "m_special_coin_types"))
		{
			StartBuilder.set_list(machine, "m_special_coin_types", System.Array.ConvertAll(SPECIAL_COINS, name => (object)Items.coin(name)));
		}
		return root;
	}
}
