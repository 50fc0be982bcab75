// The board's item prefabs: a coin prefab per coin kind that the machines name (basic gold coin, specials, XP coins),
// each a flat box with a Rigidbody, a mesh collider and a box collider (the "box" variant), the Coin component with its
// ids and shake points, and an ActivatorReward on collection with the rewards it gives (its coins, XP, dozer dollars,
// a mini-game's consumable, an effect); the prize lines of each machine (a Collection with its four prize prefabs and
// the bonus its tier levels up, under CollectionsManager) and the new-prize sparkle; the prize that carries the bomb
// (ItemBomb) and the target its blast sends the prizes and puzzle pieces to (the collector); a machine's coins and prizes
// that call back as they appear (TimedCallbackRegistry with the item as its object: the Haunted machine's full moon
// checks each new one).
using System.Collections.Generic;
using UnityEngine;

public static class Items
{
	private static readonly Vector3 COIN_SIZE = new Vector3(0.3f, 0.3f, 0.04f);

	// name, group id, item id, Coin type, shake points when guttered, then the rewards its collection gives: each
	// { reward class, amount[, field, value...] } (coins with the bonus the special coin upgrades add, XP, dozer dollars,
	// a mini-game's consumable, an effect)
	private static readonly object[][] COINS =
	{
		new object[] { "Gold", "Basic", "", "Gold", 1, coins(1) },
		new object[] { "Dollar", "Dollar", "DozerDollar", "DozerDollar", 1, dozer_dollars(1) },
		new object[] { "Gem", "Gem", "", "Gem", 1, dozer_dollars(1) },
		new object[] { "Wall", "Wall", "", "Teal", 1, coins(1), effect(typeof(RewardCoinWallEffect)) },
		new object[] { "Silver", "Silver", "", "Silver", 2, coins(10, RewardCoin.CoinBonusType.BonusRewardSilver) },
		new object[] { "SilverBurst", "SilverBurst", "", "SilverBurst", 2, coins(10, RewardCoin.CoinBonusType.BonusRewardSilverBurst), effect(typeof(RewardSilverBurst)) },
		new object[] { "Red", "Red", "", "Red", 2, coins(5, RewardCoin.CoinBonusType.BonusRewardRed) },
		new object[] { "Blue", "Blue", "", "Blue", 2, coins(5, RewardCoin.CoinBonusType.BonusRewardBlue) },
		new object[] { "Gift", "Gift", "", "Gift", 1, coins(1), effect(typeof(RewardEffectGift)) },
		new object[] { "GameCenter", "GameCenter", "", "GameCenter", 1, coins(1, RewardCoin.CoinBonusType.BonusRewardGameCenter), effect(typeof(RewardGameCenter)) },
		new object[] { "Giant", "Giant", "", "Giant", 5, coins(25, RewardCoin.CoinBonusType.BonusRewardGiant), effect(typeof(RewardEffectGiant)) },
		new object[] { "Speed", "Speed", "", "Speed", 1, coins(1), effect(typeof(RewardPlowSpeed)) },
		new object[] { "XP15", "XP", "15", "XP15", 1, xp(15) },
		new object[] { "XP30", "XP", "30", "XP30", 1, xp(30) },
		new object[] { "XP50", "XP", "50", "XP50", 1, xp(50) },
		new object[] { "XP75", "XP", "75", "XP75", 1, xp(75) },
		new object[] { "XP100", "XP", "100", "XP100", 1, xp(100) },
		new object[] { "XP125", "XP", "125", "XP125", 1, xp(125) },
		new object[] { "XP150", "XP", "150", "XP150", 1, xp(150) },
		new object[] { "XP200", "XP", "200", "XP200", 1, xp(200) },
		// chips and the machines' own coins
		new object[] { "Slots", "Slots", "", "ChipSlots", 1, consumable(1, "SlotMachine") },
		new object[] { "JackpotSpin", "Slots", "", "ChipSlots", 1, effect(typeof(RewardJackpotSpin)) },
		new object[] { "DollarSlots", "Dollar", "Slots", "DozerDollar", 1, dozer_dollars(1) },
		new object[] { "Gambler", "Gambler", "", "Gambler", 1, consumable(1, "ChanceChip") },
		new object[] { "GiantRewarder", "GiantRewarder", "", "GiantRewarder", 5, coins(1), effect(typeof(RewardDropGiant)) },
		new object[] { "CoinShower", "CoinShower", "", "CoinShower", 1, coins(1), effect(typeof(RewardCoinShower)) },
		new object[] { "ChipStack2", "ChipStack", "2", "ChipStack2", 1, coins(2) },
		new object[] { "ChipStack3", "ChipStack", "3", "ChipStack3", 1, coins(3) },
		new object[] { "ChipStack4", "ChipStack", "4", "ChipStack4", 1, coins(4) },
		new object[] { "ChipStackBurst", "ChipStack", "Burst", "ChipStackBurst", 2, coins(10), effect(typeof(RewardSilverBurst)) },
		new object[] { "Gem10k", "Gem", "10k", "Gem10k", 2, dozer_dollars(1) },
		new object[] { "Gold10k", "Gold10k", "", "Gold10k", 2, coins(10) },
		new object[] { "Moon", "Moon", "", "Moon", 1, coins(1), effect(typeof(RewardFullMoonEffect)) },
		new object[] { "Ghost", "Ghost", "", "Ghost", 1, consumable(1, "GhostHunt") },
		new object[] { "FullMoonSilver", "Silver", "FullMoon", "Silver", 2, coins(10, RewardCoin.CoinBonusType.BonusRewardSilver) },
		new object[] { "FullMoonGhost", "Ghost", "FullMoon", "Ghost", 1, consumable(1, "GhostHunt") },
	};

	// coins with a component of their own: the full moon's coins, which it turns back when it ends
	private static readonly object[][] COIN_COMPONENTS =
	{
		new object[] { "FullMoonSilver", typeof(HauntedFullMoonCoin) },
		new object[] { "FullMoonGhost", typeof(HauntedFullMoonCoin) },
	};

	// a machine's coins that call back (default registry, the coin as its object) a moment after they appear: machine,
	// coin, callback
	private static readonly string[][] MACHINE_COINS =
	{
		new[] { "Haunted", "Gold", "FullMoonMode.on_new_coin_full_moon_check_receiver" },
	};
	private const float APPEARANCE_CALLBACK_SECONDS = 0.1f;

	private static object[] coins(int amount, RewardCoin.CoinBonusType bonus = RewardCoin.CoinBonusType.BonusNone)
	{
		return new object[] { typeof(RewardCoin), amount, "m_additional_bonus_coins", bonus };
	}

	private static object[] xp(int amount)
	{
		return new object[] { typeof(RewardXP), amount, "m_apply_xp_bonus", true };
	}

	private static object[] dozer_dollars(int amount)
	{
		return new object[] { typeof(RewardDozerDollar), amount, "m_dozer_dollar_earn_type", DozerDollarEarnType.SpecialCoin };
	}

	private static object[] consumable(int amount, string mini_game)
	{
		return new object[] { typeof(RewardMiniGameConsumable), amount, "m_target_mini_game", mini_game };
	}

	private static object[] effect(System.Type reward)
	{
		return new object[] { reward, 1 };
	}

	// machine, prize line, its four prizes (the first lines are the ones the machines lay out at the start), the
	// BonusSystem bonus its tier levels up and the bonus's text on the prize screen: a line for each bonus that the game
	// reads and that follows no other, on the machine that applies it (RedBrick's lines named as Collection's legacy
	// indexes name them, Fish the giant coin's as CollectionsManager's reroll has it)
	private static readonly string[][] PRIZE_LINES =
	{
		new[] { "RedBrick", "Bear", "Pink", "Blue", "Green", "Yellow", "ChanceToChangeBasicToSilverOnLanding", "Landing coins may turn silver." },
		new[] { "RedBrick", "Watch", "Gold", "Silver", "Black", "White", "SpecialDropFrequencyModifier", "Special coins drop more often." },
		new[] { "RedBrick", "Car", "Red", "Blue", "Green", "Yellow", "ExtraCoinsAfterGiantBonus", "A giant coin's earthquake adds coins." },
		new[] { "RedBrick", "Fish", "Red", "Blue", "Green", "Yellow", "GiantCoinReward", "Giant coins may add special coins and prizes." },
		new[] { "RedBrick", "Yoyo", "Red", "Blue", "Green", "Yellow", "CoinRegenRateOne", "Coins regenerate faster." },
		new[] { "RedBrick", "Heart", "Red", "Blue", "Green", "Yellow", "CoinRegenLimitOne", "More coins regenerate." },
		new[] { "RedBrick", "Umbrella", "Red", "Blue", "Green", "Yellow", "BarrierDuration", "Coin walls stay up longer." },
		new[] { "RedBrick", "Dice", "Red", "Blue", "Green", "Yellow", "SpecialCoinReward", "Special coins pay more." },
		new[] { "RedBrick", "Sunglasses", "Red", "Blue", "Green", "Yellow", "XpBonusOne", "XP rewards give more XP." },
		new[] { "RedBrick", "Puppy", "Red", "Blue", "Green", "Yellow", "CoinShower", "Coin showers drop more coins." },
		new[] { "RedBrick", "Gem", "Red", "Blue", "Green", "Yellow", "SilverBurst", "Silver bursts turn more coins silver." },
		new[] { "Casino", "FancyBear", "Pink", "Blue", "Green", "Yellow", "SlotsWinRate", "The slots win more often." },
		new[] { "Casino", "Crown", "Red", "Blue", "Green", "Yellow", "SlotsRewardAmounts", "The slots pay bigger rewards." },
		new[] { "Casino", "Cards", "Red", "Blue", "Green", "Yellow", "ChanceToChangeBasicToChipStackOnLanding", "Landing coins may turn into chip stacks." },
		new[] { "Casino", "PokerChip", "Red", "Blue", "Green", "Yellow", "ChipStackSize", "Chip stacks grow taller." },
		new[] { "Casino", "Roulette", "Red", "Blue", "Green", "Yellow", "ChanceChipReward", "Chance chips pay bigger coin showers." },
		new[] { "Haunted", "Pumpkin", "Orange", "Green", "White", "Black", "FullMoonRareChance", "More rare prizes in the full moon." },
		new[] { "Haunted", "Bat", "Purple", "Green", "White", "Black", "GhostHuntRareChance", "Ghost hunt chests hold more rare prizes." },
		new[] { "Jackpot", "Bear", "Pink", "Blue", "Green", "Yellow", "JackpotLetterSpawnRates", "JACKPOT letters drop more often." },
		new[] { "Jackpot", "Clover", "Green", "Gold", "White", "Red", "JackpotSlotsWinChance", "The jackpot slot machine wins more often." },
		new[] { "Pirates", "Bunny", "Red", "Blue", "Green", "Yellow", "SaveFromGutter", "Coins may be saved from the gutter." },
	};
	private const int PRIZE_LINE_BONUS = 6;
	private const int PRIZE_LINE_BONUS_TEXT = 7;
	private const int PRIZE_SELL_VALUE = 10;
	// a machine's own prize class, its rare prizes (item ids) and the effects its prizes play before they change (the
	// full moon's spawn, transform and reversion), the callback its prizes call a moment after they appear (default
	// registry, the prize as its object): machine, class, rare items, callback
	private static readonly object[][] MACHINE_PRIZES =
	{
		new object[] { "Haunted", typeof(HauntedItemTypePrize), new[] { "Black" }, "FullMoonMode.on_new_prize_full_moon_check_receiver" },
	};
	private const float PRIZE_EFFECT_SECONDS = 0.5f;
	private static readonly Vector3 PRIZE_SIZE = new Vector3(0.2f, 0.2f, 0.2f);
	// the prizes (line + item) that carry the bomb: ItemBomb, its instance data saved under GameSaveKeys' "Item.Bomb"; a
	// spawned one explodes when it first meets the board or an item, a saved one as its saved state says
	private static readonly string[] BOMB_PRIZES = { "WatchBlack" };

	private static readonly Dictionary<string, Coin> s_coins = new Dictionary<string, Coin>();

	public static void register()
	{
		s_coins.Clear();
		for (int value = 4; value <= 14; value++)
		{
			string name = "Silver" + value;
			s_coins[name] = coin(name, "Silver", value.ToString(), "Silver", 2, new object[][] { coins(value) });
		}
		foreach (object[] row in COINS)
		{
			object[][] rewards = new object[row.Length - 5][];
			System.Array.Copy(row, 5, rewards, 0, rewards.Length);
			s_coins[(string)row[0]] = coin((string)row[0], (string)row[1], (string)row[2], (string)row[3], (int)row[4], rewards);
		}
		foreach (string[] row in MACHINE_COINS)
		{
			if (System.Array.IndexOf(Machines.identifiers(), row[0]) >= 0)
			{
				call_back_on_appearance(s_coins[row[1]].gameObject, row[2]);
			}
		}
	}

	// the item calls the callback (default registry, the item as its object) a moment after it appears
	private static void call_back_on_appearance(GameObject item, string callback)
	{
		StartBuilder.set_fields(item.AddComponent<TimedCallbackRegistry>(), "m_callback_name", callback, "m_callback_object", item,
			"m_use_default_registry", true, "m_seconds_until_call", APPEARANCE_CALLBACK_SECONDS);
	}

	// the prize lines of the given machines, as Collections under CollectionsManager, and its new-prize sparkle
	public static void build_prize_lines(GameObject collections_manager, string[] machines)
	{
		foreach (string[] line in PRIZE_LINES)
		{
			if (System.Array.IndexOf(machines, line[0]) < 0)
			{
				continue;
			}
			GameObject collection_object = StartBuilder.child(collections_manager, line[1], typeof(Collection));
			CollectionDisplayInfo display = collection_object.GetComponent<CollectionDisplayInfo>();
			display.collection_name = line[1];
			display.base_bonus_text = line[PRIZE_LINE_BONUS_TEXT];
			ItemTypePrize[] prizes = new ItemTypePrize[Collection.COLLECTION_SIZE];
			GameObject[] displays = new GameObject[Collection.COLLECTION_SIZE];
			for (int i = 0; i < prizes.Length; i++)
			{
				prizes[i] = prize(line[0], line[1], line[2 + i]);
				displays[i] = prizes[i].gameObject;
			}
			display.display_prefabs = displays;
			StartBuilder.set_fields(collection_object.GetComponent<Collection>(), "m_item_prefabs", prizes, "m_machine_name", line[0], "m_prize_line_type", line[1],
				"m_bonus_identifier", line[PRIZE_LINE_BONUS]);
		}
		collections_manager.GetComponent<CollectionsManager>().PREFAB_FX_NEW_PRIZE_SPARKLE = StartBuilder.template("NewPrizeSparkle", typeof(ParticleSystem), typeof(ParticleEmitter));
	}

	private static ItemTypePrize prize(string machine, string line, string item_id)
	{
		GameObject go = StartBuilder.template(line + item_id);
		go.tag = "Trinket";
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = PRIZE_SIZE;
		object[] machine_prizes = System.Array.Find(MACHINE_PRIZES, row => (string)row[0] == machine);
		ItemTypePrize prize = (ItemTypePrize)go.AddComponent(machine_prizes != null ? (System.Type)machine_prizes[1] : typeof(ItemTypePrize));
		StartBuilder.set_fields(prize, "m_system_id", CollectionsManager.ITEM_SYSTEM_IDENTIFIER, "m_group_id", line, "m_item_id", item_id,
			"m_metrics_id", line + item_id, "m_display_name", item_id + " " + line, "m_sell_value", PRIZE_SELL_VALUE);
		if (machine_prizes != null)
		{
			StartBuilder.set_field(prize, "m_is_rare", System.Array.IndexOf((string[])machine_prizes[2], item_id) >= 0);
			System.Type effect_type = StartBuilder.element_type(typeof(ItemTypePrize), "m_prize_event_effects_data");
			StartBuilder.set_list(prize, "m_prize_event_effects_data", System.Array.ConvertAll(
				new[] { PrizeEventEffectType.Spawn, PrizeEventEffectType.Transform, PrizeEventEffectType.Reversion },
				type => StartBuilder.value(effect_type, "m_effect_type", type, "m_particle_effect_data", new ParticleSystem[0],
					"m_sound_effect_data", new Sound.SerializableSoundData[0], "m_activation_delay", PRIZE_EFFECT_SECONDS)));
			call_back_on_appearance(go, (string)machine_prizes[3]);
		}
		if (System.Array.IndexOf(BOMB_PRIZES, line + item_id) >= 0)
		{
			StartBuilder.set_field(go.AddComponent<ItemBomb>(), "m_instance_data_save_key", GameSaveKeys.Ids.ItemBombInstanceData);
		}
		return prize;
	}

	// the target of the bombs' blasts (Main's m_item_bomb_explosion_target): the collector
	public static Transform bomb_explosion_target(GameObject scene_root)
	{
		Transform target = StartBuilder.child(scene_root, "ItemBombExplosionTarget").transform;
		target.localPosition = Machines.COLLECTOR_POSITION;
		return target;
	}

	// the prize lines of the given machines: per line its name and its four prizes
	public static string[][] prize_lines(string[] machines)
	{
		System.Collections.Generic.List<string[]> lines = new System.Collections.Generic.List<string[]>();
		foreach (string[] line in PRIZE_LINES)
		{
			if (System.Array.IndexOf(machines, line[0]) >= 0)
			{
				lines.Add(new[] { line[1], line[2], line[3], line[4], line[5] });
			}
		}
		return lines.ToArray();
	}

	// the coin prefab of that name (a table row)
	public static Coin coin(string name)
	{
		return s_coins[name];
	}

	private static Coin coin(string name, string group_id, string item_id, string type, int shake_points, object[][] rewards)
	{
		GameObject go = StartBuilder.template("Coin" + name);
		go.AddComponent<MeshFilter>().sharedMesh = Mesh.create_box(COIN_SIZE);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<MeshCollider>().sharedMesh = go.GetComponent<MeshFilter>().sharedMesh;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = COIN_SIZE;
		box.enabled = false;
		Coin coin = go.AddComponent<Coin>();
		PlatformInt shake = new PlatformInt();
		StartBuilder.set_field(shake, "m_default", shake_points);
		StartBuilder.set_fields(coin, "m_system_id", "Coin", "m_group_id", group_id, "m_item_id", item_id, "m_metrics_id", name,
			"m_display_name", name, "m_type", type, "m_shake_points", shake);

		RewardBase[] reward_components = new RewardBase[rewards.Length];
		for (int i = 0; i < rewards.Length; i++)
		{
			reward_components[i] = (RewardBase)go.AddComponent((System.Type)rewards[i][0]);
			reward_components[i].AmountPerLevel = new int[] { (int)rewards[i][1] };
			for (int field = 2; field < rewards[i].Length; field += 2)
			{
				StartBuilder.set_field(reward_components[i], (string)rewards[i][field], rewards[i][field + 1]);
			}
		}
		ActivatorReward activator = go.AddComponent<ActivatorReward>();
		StartBuilder.set_fields(activator, "m_trigger_type", Activator.TriggerType.OnCollection, "m_rewards", reward_components);
		foreach (object[] row in COIN_COMPONENTS)
		{
			if ((string)row[0] == name)
			{
				go.AddComponent((System.Type)row[1]);
			}
		}
		return coin;
	}
}
