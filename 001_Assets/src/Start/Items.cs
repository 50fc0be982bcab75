// The board's item prefabs: a coin prefab per coin kind that the machines name (basic gold coin, specials, XP coins),
// each a flat box with a Rigidbody, a mesh collider and a box collider (the "box" variant), the Coin component with its
// ids and shake points, and an ActivatorReward on collection with the reward it gives (the Game Center coin also counts
// for the game-center coin milestones); the prize lines of each machine (a Collection with its four prize prefabs,
// under CollectionsManager) and the new-prize sparkle.
using System.Collections.Generic;
using UnityEngine;

public static class Items
{
	private static readonly Vector3 COIN_SIZE = new Vector3(0.3f, 0.3f, 0.04f);

	// name, group id, item id, Coin type, reward (coins, or XP for the XP group), shake points when guttered
	private static readonly object[][] COINS =
	{
		new object[] { "Gold", "Basic", "", "Gold", 1, 1 },
		new object[] { "Dollar", "Dollar", "", "Dollar", 1, 1 },
		new object[] { "Wall", "Wall", "", "Teal", 1, 1 },
		new object[] { "Silver", "Silver", "", "Silver", 10, 2 },
		new object[] { "SilverBurst", "SilverBurst", "", "SilverBurst", 10, 2 },
		new object[] { "Red", "Red", "", "Red", 5, 2 },
		new object[] { "Blue", "Blue", "", "Blue", 5, 2 },
		new object[] { "Gift", "Gift", "", "Orange", 1, 1 },
		new object[] { "GameCenter", "GameCenter", "", "GameCenter", 1, 1 },
		new object[] { "Giant", "Giant", "", "Giant", 25, 5 },
		new object[] { "Speed", "Speed", "", "Speed", 1, 1 },
		new object[] { "XP15", "XP", "15", "XP15", 15, 1 },
		new object[] { "XP30", "XP", "30", "XP30", 30, 1 },
		new object[] { "XP50", "XP", "50", "XP50", 50, 1 },
		new object[] { "XP75", "XP", "75", "XP75", 75, 1 },
		new object[] { "XP100", "XP", "100", "XP100", 100, 1 },
		new object[] { "XP125", "XP", "125", "XP125", 125, 1 },
		new object[] { "XP150", "XP", "150", "XP150", 150, 1 },
		new object[] { "XP200", "XP", "200", "XP200", 200, 1 },
		// chips and the machines' own coins
		new object[] { "Slots", "Slots", "", "ChipSlots", 1, 1 },
		new object[] { "DollarSlots", "Dollar", "Slots", "Dollar", 1, 1 },
		new object[] { "Gambler", "Gambler", "", "Gambler", 1, 1 },
		new object[] { "GiantRewarder", "GiantRewarder", "", "GiantRewarder", 25, 5 },
		new object[] { "CoinShower", "CoinShower", "", "CoinShower", 1, 1 },
		new object[] { "ChipStack2", "ChipStack", "2", "ChipStack2", 2, 1 },
		new object[] { "ChipStack3", "ChipStack", "3", "ChipStack3", 3, 1 },
		new object[] { "ChipStack4", "ChipStack", "4", "ChipStack4", 4, 1 },
		new object[] { "ChipStackBurst", "ChipStack", "Burst", "ChipStackBurst", 10, 2 },
		new object[] { "Gem10k", "Gem", "10k", "Gem10k", 10, 2 },
		new object[] { "Gold10k", "Gold10k", "", "Gold10k", 10, 2 },
		new object[] { "Moon", "Moon", "", "Moon", 1, 1 },
		new object[] { "Ghost", "Ghost", "", "Ghost", 1, 1 },
		new object[] { "FullMoonSilver", "Silver", "FullMoon", "Silver", 10, 2 },
		new object[] { "FullMoonGhost", "Ghost", "FullMoon", "Ghost", 1, 1 },
	};

	// machine, prize line, its four prizes (the first lines are the ones the machines lay out at the start)
	private static readonly string[][] PRIZE_LINES =
	{
		new[] { "RedBrick", "Bear", "Pink", "Blue", "Green", "Yellow" },
		new[] { "RedBrick", "Watch", "Gold", "Silver", "Black", "White" },
		new[] { "Casino", "FancyBear", "Pink", "Blue", "Green", "Yellow" },
		new[] { "Haunted", "Pumpkin", "Orange", "Green", "White", "Black" },
		new[] { "Jackpot", "Bear", "Pink", "Blue", "Green", "Yellow" },
		new[] { "Pirates", "Bunny", "Red", "Blue", "Green", "Yellow" },
	};
	private const int PRIZE_SELL_VALUE = 10;
	private static readonly Vector3 PRIZE_SIZE = new Vector3(0.2f, 0.2f, 0.2f);

	private static readonly Dictionary<string, Coin> s_coins = new Dictionary<string, Coin>();

	public static void register()
	{
		s_coins.Clear();
		for (int value = 4; value <= 14; value++)
		{
			string name = "Silver" + value;
			s_coins[name] = coin(name, "Silver", value.ToString(), "Silver", value, 2);
		}
		foreach (object[] row in COINS)
		{
			s_coins[(string)row[0]] = coin((string)row[0], (string)row[1], (string)row[2], (string)row[3], (int)row[4], (int)row[5]);
		}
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
			ItemTypePrize[] prizes = new ItemTypePrize[Collection.COLLECTION_SIZE];
			GameObject[] displays = new GameObject[Collection.COLLECTION_SIZE];
			for (int i = 0; i < prizes.Length; i++)
			{
				prizes[i] = prize(line[1], line[2 + i]);
				displays[i] = prizes[i].gameObject;
			}
			display.display_prefabs = displays;
			StartBuilder.set_fields(collection_object.GetComponent<Collection>(), "m_item_prefabs", prizes, "m_machine_name", line[0], "m_prize_line_type", line[1]);
		}
		collections_manager.GetComponent<CollectionsManager>().PREFAB_FX_NEW_PRIZE_SPARKLE = StartBuilder.template("NewPrizeSparkle", typeof(ParticleSystem));
	}

	private static ItemTypePrize prize(string line, string item_id)
	{
		GameObject go = StartBuilder.template(line + item_id);
		go.tag = "Trinket";
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = PRIZE_SIZE;
		ItemTypePrize prize = go.AddComponent<ItemTypePrize>();
		StartBuilder.set_fields(prize, "m_system_id", CollectionsManager.ITEM_SYSTEM_IDENTIFIER, "m_group_id", line, "m_item_id", item_id,
			"m_metrics_id", line + item_id, "m_display_name", item_id + " " + line, "m_sell_value", PRIZE_SELL_VALUE);
		return prize;
	}

	// the coin prefab of that name (a table row)
	public static Coin coin(string name)
	{
		return s_coins[name];
	}

	private static Coin coin(string name, string group_id, string item_id, string type, int reward, int shake_points)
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

		RewardBase reward_component = group_id == "XP" ? (RewardBase)go.AddComponent<RewardXP>() : go.AddComponent<RewardCoin>();
		reward_component.AmountPerLevel = new int[] { reward };
		ActivatorReward activator = go.AddComponent<ActivatorReward>();
		// the Game Center coin also counts towards the game-center coin milestones
		RewardBase[] rewards = group_id == "GameCenter" ? new RewardBase[] { reward_component, go.AddComponent<RewardGameCenter>() } : new RewardBase[] { reward_component };
		StartBuilder.set_fields(activator, "m_trigger_type", Activator.TriggerType.OnCollection, "m_rewards", rewards);
		return coin;
	}
}
