using System;
using UnityEngine;

/// <summary>
/// The player's coin wallet (primary currency) and the item system of coins: coins collected into the tray give their
/// rewards through their collection activators, guttered coins give shake points (or are saved by the save-from-gutter
/// bonus). The wallet is kept under the PlayerCoins save key.
/// </summary>
public class CoinManager : MonoBehaviourSingleton<CoinManager>
{
	private BonusSystem m_bonus_system = null;
	private ShakeSystem m_shake_system = null;

	private bool m_loaded_player_coins = false;
	private int m_player_coins = 0;
	private bool m_is_free_coins_button_highlighted = false;

	// total coins, change, source of the change
	public static event Action<int, int, PlayerResourceChangeSource> on_coins_added_event;
	// coin, coins earned from it, whether it was saved from the gutter
	public static event Action<Coin, int, bool> on_coin_collected_event;
	// coin, shake points earned from it
	public static event Action<Coin, int> on_coin_guttered_event;
	public static event Action<bool> on_free_coins_button_highlight_updated_event;

	public int PlayerCoins
	{
		get
		{
			if (!m_loaded_player_coins)
			{
				load_player_coins();
			}
			return m_player_coins;
		}
		private set
		{
			m_player_coins = value;
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	public void init(BonusSystem bonus_system)
	{
		m_bonus_system = bonus_system;

		load_player_coins();
		m_is_free_coins_button_highlighted = is_free_coins_button_highlighted();

		Main.on_before_save_event += on_before_save_listener;
	}

	public void register_dependencies(ShakeSystem shake_system)
	{
		m_shake_system = shake_system;
	}

	#region Wallet
	public void add_coin_to_player(int delta, PlayerResourceChangeSource source)
	{
		if (!Debug.isDebugBuild && source == PlayerResourceChangeSource.Debug)
		{
			return;
		}

		int previous_coins = PlayerCoins;
		PlayerCoins = Mathf.Max(0, previous_coins + delta);

		int actual_delta = PlayerCoins - previous_coins;
		if (actual_delta == 0)
		{
			return;
		}

		if (on_coins_added_event != null)
		{
			on_coins_added_event(PlayerCoins, actual_delta, source);
		}

		update_free_coins_button_highlight();
	}

	public void add_gift_coin_to_player(int amount)
	{
		if (amount <= 0)
		{
			return;
		}

		GiftManager gift_manager = GiftManager.get_instance();
		if (gift_manager != null)
		{
			gift_manager.record_gift_received(GiftManager.GiftType.FriendCoin, amount);
		}
	}

	private bool is_free_coins_button_highlighted()
	{
		return PlayerCoins <= ABVariables.FREE_COINS_HIGHLIGHT_THRESHOLD.Value;
	}

	private void update_free_coins_button_highlight()
	{
		bool is_highlighted = is_free_coins_button_highlighted();
		if (is_highlighted == m_is_free_coins_button_highlighted)
		{
			return;
		}

		m_is_free_coins_button_highlighted = is_highlighted;

		if (on_free_coins_button_highlight_updated_event != null)
		{
			on_free_coins_button_highlight_updated_event(is_highlighted);
		}
	}

	private void load_player_coins()
	{
		if (m_loaded_player_coins)
		{
			return;
		}

		m_loaded_player_coins = true;

		// a new player starts with a full wallet: the amount coin regeneration fills up to
		m_player_coins = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerCoins), ABVariables.REGEN_LIMIT_BASE.Value);
	}

	private void save_player_coins()
	{
		if (!m_loaded_player_coins)
		{
			return;
		}

		PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerCoins), m_player_coins);
	}

	private void on_before_save_listener()
	{
		save_player_coins();
	}
	#endregion

	#region Item interface
	public void collect_item(ItemCollectable item)
	{
		Coin coin = item as Coin;
		if (coin == null)
		{
			return;
		}

		process_coin_collected(coin, false);
	}

	public void gutter_item(ItemCollectable item)
	{
		Coin coin = item as Coin;
		if (coin == null)
		{
			return;
		}

		int shake_points = coin.ShakePoints;
		if (m_shake_system != null)
		{
			m_shake_system.add_shake_points(shake_points, ShakeSystem.ShakePointsTransactionType.GutterCoin, coin.MetricsId);
		}

		// the save-from-gutter bonus may rescue the coin as if it had been collected
		if (m_bonus_system != null && m_bonus_system.SaveFromGutter.get_random_chance())
		{
			process_coin_collected(coin, true);
			return;
		}

		Activator.activate_all_activators(coin, Activator.TriggerType.OnGutter);

		if (on_coin_guttered_event != null)
		{
			on_coin_guttered_event(coin, shake_points);
		}

		remove_coin_from_play(coin);
	}

	public void discard_item(ItemCollectable item)
	{
		if (item == null)
		{
			return;
		}

		remove_coin_from_play(item);
	}

	public void delist_item(ItemCollectable item)
	{
		MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable(item);
	}

	// Creates a coin of the current machine by its group and item; the caller adds it to the item storage.
	public ItemCollectable create_item(string group_id, string item_id, bool display_only = false)
	{
		if (!MachineProxy.HasCurrentMachine)
		{
			return null;
		}

		return MachineProxy.CurrentMachine.create_item(group_id, item_id, display_only);
	}

	private void process_coin_collected(Coin coin, bool rescued_from_gutter)
	{
		// the coin's collection activators give its rewards (its coins among them)
		int coins_before = PlayerCoins;
		Activator.activate_all_activators(coin, Activator.TriggerType.OnCollection);
		int coins_earned = Mathf.Max(0, PlayerCoins - coins_before);

		if (on_coin_collected_event != null)
		{
			on_coin_collected_event(coin, coins_earned, rescued_from_gutter);
		}

		remove_coin_from_play(coin);
	}

	private void remove_coin_from_play(ItemCollectable item)
	{
		item.prepare_for_deletion();
		Destroy(item.gameObject);
	}
	#endregion
}
