/*
 * Counts coins collected while the main screen is showing and groups coins that arrive within one
 * second of each other into a burst. Each collection grows the burst and requests a popup that
 * matches its size so far. Update closes a burst after a quiet second, adds a weighted amount to a
 * running counter and raises the special-spawn event once that counter reaches a
 * platform-dependent requirement. init must run first, because it wires the listeners and stores
 * the manager references that this logic reads.
 */
using UnityEngine;
using System;

public class CoinBonusSystem : MonoBehaviour
{
  private const int COIN_BONUS_REQUIREMENT_AFTER_HAS_SPAWNED_PRIZE_MAX_IPAD = 90;
  private const int COIN_BONUS_REQUIREMENT_AFTER_GOT_PRIZE_ONCE = 90;
  private const int COIN_BONUS_REQUIREMENT_IPAD = 48;
  private const int COIN_BONUS_REQUIREMENT = 40;
  
  private const int MULTICOIN_BONUS_SILVER_THRESHOLD = 3;
  private const float MAX_DELAY_BETWEEN_COIN_BONUSES = 1f;
  
  private const string SINGLE_COIN_POPUP = "SingleCoin";
  private const string DOUBLE_COIN_POPUP = "DoubleCoin";
  private const string TRIPLE_COIN_POPUP = "TripleCoin";
  private const string COIN_ATTACK_POPUP = "CoinAttack";

  /// <summary>
  /// Indexed by burst size after clamping to 0..6, and the amounts grow faster than the size: a
  /// burst of 3 adds 36, while three separate single coins add 33. The ride-piece table gives
  /// smaller amounts.
  /// </summary>
  private static readonly int[] MULTICOIN_BONUS_INCREMENTS = new int[] { 0, 11, 23, 36, 50, 65, 81 };
  private static readonly int[] RIDE_PIECE_MULTICOIN_BONUS_INCREMENTS = new int[] { 0, 7, 16, 25, 35, 45, 56 };
  
  private int m_bonus_counter;
  private float m_time_of_last_coin_bonus;
  private int m_coins_dropped_since_last_bonus;
  /// <summary>
  /// Holds 90 until init runs; platforms other than Ipad, IosTablet and Iphone keep this value.
  /// </summary>
  private int m_bonus_counter_requirement = COIN_BONUS_REQUIREMENT_AFTER_GOT_PRIZE_ONCE;
  private BonusSystem m_bonus_system = null;
  private CollectionsManager m_collections_manager = null;
  private PopupManager m_popup_manager = null;

  public static event System.Action on_spawn_special_event = null;
  public static event System.Action on_silver_bonus_event = null;
  public static event System.Action<int> on_multicoin_bonus_event = null;

  public void init(
    BonusSystem bonus_system,
    CollectionsManager collections_manager,
    PopupManager popup_manager)
  {
    m_bonus_system = bonus_system;
    m_collections_manager = collections_manager;
    m_popup_manager = popup_manager;
    CollectionsManager.on_prize_spawned_event += this.on_prize_spawned_listener;
    CoinManager.on_coin_collected_event += on_coin_collected_listener;
    set_bonus_counter_requirement();
  }

  private void on_coin_collected_listener(Coin coin, int coins_earned, bool rescued_from_gutter)
  {
    if (Menus.CurrentScreen == ScreenType.Main)
    {
      track_coin_drop_for_bonus(coin);
    }
  }

  private void Update()
  {
    if (!MachineProxy.HasCurrentMachine)
    {
      return;
    }

    // The timestamp is refreshed on every coin, so a steady stream of coins keeps extending the
    // same burst.
    if (m_coins_dropped_since_last_bonus > 0 && Time.time - m_time_of_last_coin_bonus > MAX_DELAY_BETWEEN_COIN_BONUSES)
    {
      increment_bonus_counter(m_coins_dropped_since_last_bonus);
      m_coins_dropped_since_last_bonus = 0;
    }
  }

  private void increment_bonus_counter(int count)
  {
    // A burst of 9 coins counts as 6 and adds 81, or 56 while a ride piece is on the board.
    count = Mathf.Clamp(count, 0, MULTICOIN_BONUS_INCREMENTS.Length - 1);
    if (MonoBehaviourSingleton<ItemStorage>.Instance.IsRidePieceOnBoard)
    {
      m_bonus_counter += RIDE_PIECE_MULTICOIN_BONUS_INCREMENTS[count];
    }
    else
    {
      m_bonus_counter += MULTICOIN_BONUS_INCREMENTS[count];
    }
    
    // Clamping caps count at 6, so only bursts of 4 to 6 after clamping raise this.
    if (count > MULTICOIN_BONUS_SILVER_THRESHOLD)
    {
      if (on_silver_bonus_event != null)
        on_silver_bonus_event();
    }
   
    // The modifier lowers the threshold: a requirement of 40 with a modifier of 5 spawns at 35.
    // The counter then resets to 0, so any excess over the threshold is dropped.
    if (m_bonus_counter >= m_bonus_counter_requirement - m_bonus_system.SpecialDropFrequencyModifier.Value)
    {
      m_bonus_counter = 0;

      if (on_spawn_special_event != null)
        on_spawn_special_event();
    }
  }
  
  private void set_bonus_counter_requirement()
  {
    // Ipad needs 48 before any prize has spawned and 90 after. Iphone and IosTablet need 40, then
    // 90.
    if (Platforms.platform == Platform.Ipad)
    {
      if (m_collections_manager.HasSpawnedBefore == true)
      {
        m_bonus_counter_requirement = COIN_BONUS_REQUIREMENT_AFTER_HAS_SPAWNED_PRIZE_MAX_IPAD;
      }
      else
      {
        m_bonus_counter_requirement = COIN_BONUS_REQUIREMENT_IPAD;
      }
    }
    else if (Platforms.platform == Platform.IosTablet || Platforms.platform == Platform.Iphone)
    {
      if (m_collections_manager.HasSpawnedBefore == true)
      {
        m_bonus_counter_requirement = COIN_BONUS_REQUIREMENT_AFTER_GOT_PRIZE_ONCE;
      }
      else
      {
        m_bonus_counter_requirement = COIN_BONUS_REQUIREMENT;
      }
    }
  }
  
  public void on_prize_spawned_listener(string prize_name, CollectionsManager.PrizeSpawnType spawn_type, int ftue_index)
  {
    set_bonus_counter_requirement();
  }
  
  private void track_coin_drop_for_bonus(Coin coin)
  {
    m_time_of_last_coin_bonus = Time.time;
    m_coins_dropped_since_last_bonus++;
    
    // Passes the running count, so every extra coin in a burst requests another popup.
    play_coin_bonus(m_coins_dropped_since_last_bonus, coin);
  }
  
  private void play_coin_bonus(int count, Coin coin)
  {
    if (Menus.CurrentScreen != ScreenType.Main)
    {
      return;
    }

    if (count > 0)
    {
      if (count == 1)
      {
        // A lone coin shows a popup only when it belongs to the basic category.
        if (coin.IsCategoryBasicCoin)
        {
          m_popup_manager.request_popup(true, PopupManager.PopupLocations.BottomRight, SINGLE_COIN_POPUP, "OriginalMachine");
        }
      }
      else if (count == 2)
      {
        m_popup_manager.request_popup(true, PopupManager.PopupLocations.BottomRight, DOUBLE_COIN_POPUP, "OriginalMachine");
      }
      else if (count == 3)
      {
        m_popup_manager.request_popup(true, PopupManager.PopupLocations.BottomRight, TRIPLE_COIN_POPUP, "OriginalMachine");
      }
      else
      {
        m_popup_manager.request_popup(true, PopupManager.PopupLocations.BottomRight, COIN_ATTACK_POPUP, "OriginalMachine");
      }

      // Raised again for each coin after the first in a burst, carrying the size so far.
      if (count > 1)
      {
        if (on_multicoin_bonus_event != null)
        {
          on_multicoin_bonus_event(count);
        }
      }
    }
  }
}
