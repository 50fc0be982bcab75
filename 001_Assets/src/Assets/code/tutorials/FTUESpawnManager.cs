using System;
using UnityEngine;

/// <summary>
/// Scripted first-time user experience drops: for the current machine, while the player's level is low enough, the
/// special coins and prizes the machine spawns come from fixed lists, in order, instead of at random. How far the
/// player is in each list is saved per machine. Reports each scripted item's fate (collected, saved, guttered).
/// </summary>
public class FTUESpawnManager : MonoBehaviourSingleton<FTUESpawnManager>
{
	[Serializable]
	private class FTUESpawnList
	{
		public string MachineIdentifier = string.Empty;
		// the list is used while the player's level is at most this
		public int MaxPlayerLevel = int.MaxValue;
		public FTUECoinSpawn[] Coins = new FTUECoinSpawn[0];
		public ItemTypePrize[] Prizes = new ItemTypePrize[0];
	}

	private const string COIN_INDEX_SAVE_KEY = "FTUESpawnManager.{0}.CoinIndex";
	private const string PRIZE_INDEX_SAVE_KEY = "FTUESpawnManager.{0}.PrizeIndex";
	private const string NO_ITEM_NAME = "None";

	[SerializeField] private FTUESpawnList[] m_spawn_lists = new FTUESpawnList[0];

	private FTUESpawnList m_current_list = null;
	private string m_machine_identifier = string.Empty;

	// teriary key (the item's metrics id), event name, type (system and FTUE index)
	public static event Action<string, string, string> on_ftue_item_resolved_event;

	public int CurrentCoinIndex { get; private set; }
	public int CurrentPrizeIndex { get; private set; }

	public string NextCoinName
	{
		get
		{
			FTUECoinSpawn coin_spawn = peek_coin();
			return coin_spawn != null && coin_spawn.Coin != null ? coin_spawn.Coin.name : NO_ITEM_NAME;
		}
	}

	public string NextPrizeName
	{
		get
		{
			ItemTypePrize prize = peek_prize();
			return prize != null ? prize.name : NO_ITEM_NAME;
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	public void init()
	{
		CoinManager.on_coin_collected_event += on_coin_collected_listener;
		CoinManager.on_coin_guttered_event += on_coin_guttered_listener;
		CollectionsManager.on_prize_collected_event += on_prize_collected_listener;
		CollectionsManager.on_prize_guttered_event += on_prize_guttered_listener;
	}

	/// <summary>
	/// Picks the lists of the current machine for the player's level and where the player left off in them.
	/// </summary>
	public void load_ftue_spawn_lists()
	{
		m_current_list = null;
		CurrentCoinIndex = 0;
		CurrentPrizeIndex = 0;

		if (!MachineProxy.HasCurrentMachine)
		{
			return;
		}

		m_machine_identifier = MachineProxy.CurrentMachineIdentifier;
		int player_level = MonoBehaviourSingleton<Progression>.Instance.CurrentLevel;

		foreach (FTUESpawnList spawn_list in m_spawn_lists)
		{
			if (spawn_list.MachineIdentifier == m_machine_identifier && player_level <= spawn_list.MaxPlayerLevel)
			{
				m_current_list = spawn_list;
				break;
			}
		}

		CurrentCoinIndex = PlayerPrefs.GetInt(string.Format(COIN_INDEX_SAVE_KEY, m_machine_identifier), 0);
		CurrentPrizeIndex = PlayerPrefs.GetInt(string.Format(PRIZE_INDEX_SAVE_KEY, m_machine_identifier), 0);
	}

	/// <summary>
	/// The next scripted special coin (null when there is none left); the list moves on.
	/// </summary>
	public FTUECoinSpawn get_next_coin()
	{
		FTUECoinSpawn coin_spawn = peek_coin();
		if (coin_spawn == null)
		{
			return null;
		}

		++CurrentCoinIndex;
		PlayerPrefs.SetInt(string.Format(COIN_INDEX_SAVE_KEY, m_machine_identifier), CurrentCoinIndex);
		return coin_spawn;
	}

	/// <summary>
	/// The next scripted prize (null when there is none left); the list moves on.
	/// </summary>
	public ItemTypePrize get_next_prize()
	{
		ItemTypePrize prize = peek_prize();
		if (prize == null)
		{
			return null;
		}

		++CurrentPrizeIndex;
		PlayerPrefs.SetInt(string.Format(PRIZE_INDEX_SAVE_KEY, m_machine_identifier), CurrentPrizeIndex);
		return prize;
	}

	private FTUECoinSpawn peek_coin()
	{
		if (m_current_list == null || CurrentCoinIndex < 0 || CurrentCoinIndex >= m_current_list.Coins.Length)
		{
			return null;
		}
		return m_current_list.Coins[CurrentCoinIndex];
	}

	private ItemTypePrize peek_prize()
	{
		if (m_current_list == null || CurrentPrizeIndex < 0 || CurrentPrizeIndex >= m_current_list.Prizes.Length)
		{
			return null;
		}
		return m_current_list.Prizes[CurrentPrizeIndex];
	}

	private static void resolve_ftue_item(string metrics_id, string event_name, string system_id, int ftue_index)
	{
		if (ftue_index < 0)
		{
			return;
		}

		if (on_ftue_item_resolved_event != null)
		{
			on_ftue_item_resolved_event(metrics_id, event_name, system_id + ftue_index.ToString());
		}
	}

	private void on_coin_collected_listener(Coin coin, int coins_earned, bool rescued_from_gutter)
	{
		resolve_ftue_item(coin.MetricsId, rescued_from_gutter ? "SaveFromGutter" : "Collected", coin.SystemId, coin.FTUEIndex);
	}

	private void on_coin_guttered_listener(Coin coin, int shake_points)
	{
		resolve_ftue_item(coin.MetricsId, "Guttered", coin.SystemId, coin.FTUEIndex);
	}

	private void on_prize_collected_listener(ItemCollectable prize, int xp_earned, bool rescued_from_gutter)
	{
		resolve_ftue_item(prize.MetricsId, rescued_from_gutter ? "SaveFromGutter" : "Collected", prize.SystemId, prize.FTUEIndex);
	}

	private void on_prize_guttered_listener(string metrics_id, int shake_points, int ftue_index)
	{
		resolve_ftue_item(metrics_id, "Guttered", CollectionsManager.ITEM_SYSTEM_IDENTIFIER, ftue_index);
	}
}
