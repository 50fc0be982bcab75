using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Core gameplay system that handles the drop of coins into machines.
/// 
/// Managed Coins: Normal coins and Gift coins.
/// </summary>
public class CoinDropSystem : MonoBehaviour
{
    // Statuses.
    private const float OUT_OF_COINS_STATUS_DURATION_IN_SECONDS = 1.0f;
    private const float MINIMUM_SPAWN_POSITION_Z = 0.6f;
    private const float FORCED_SPAWN_GIFT_COIN_Z_SCALE = 1.5f;

    // Vars.
    private static readonly Vector3 COIN_DROP_OFFSET = new Vector3(0.0f, 0.75f, 0.0f);
    private static NamedValueBool s_out_of_drops_effect_active = null;
    private static NamedValueInt s_max_coin_drops = null;
    private static NamedValueInt s_available_coin_drops = null;
    private bool m_show_out_of_coins_dialog_cooldown_period_active = false;

    // Helper classes that need to be cached so they are not found with GameObject.Find() too many times.
    private DialogManager m_dialog_manager = null;
    private CoinManager m_coin_manager = null;
    private ItemHandlerUI m_item_handler_ui = null;
    private Spawner m_spawner = null;
    private ShakeSystem m_shake_system = null;
    private TutorialPopup m_tutorial_popup = null;
    private AdSystemCoinDozer m_ad_system = null;

    // Events.
    public static event Action<int> coin_available_event = null;
    public static event Action<Coin> coin_drop_event = null;
    public static event Action on_out_of_coins_event = null;

    // Coin drop status values held in the named value registry.
    public static bool OutOfDropsEffectActive
    {
        get
        {
            return s_out_of_drops_effect_active.Value;
        }

        private set
        {
            s_out_of_drops_effect_active.Value = value;
        }
    }

    public static int MaxCoinDrops
    {
        get
        {
            return s_max_coin_drops.Value;
        }

        private set
        {
            s_max_coin_drops.Value = value;
        }
    }

    public static int AvailableCoinDrops
    {
        get
        {
            return s_available_coin_drops.Value;
        }

        private set
        {
            s_available_coin_drops.Value = value;

            // This value is convenient for the AddCoins dialog, thus emit an event so that all listeners can update simultaneously.
            if (coin_available_event != null)
                coin_available_event(value);
        }
    }

    // Awake.
    void Awake()
    {
        // These registry values back the static properties, so reading any of those properties
        // before this Awake has run hits a null field.
        s_out_of_drops_effect_active = NamedValueRegistry.Root.set_bool("CoinDropSystem.OutOfDropsEffectActive", false);
        s_max_coin_drops = NamedValueRegistry.Root.set_int("CoinDropSystem.MaxCoinDrops", 0);
        s_available_coin_drops = NamedValueRegistry.Root.set_int("CoinDropSystem.AvailableCoinDrops", 0);
    }

    public void init(DialogManager dialog_manager, CoinManager coin_manager, ItemHandlerUI item_handler_ui,
                     Spawner spawner, ShakeSystem shake_system, TutorialPopup tutorial_popup)
    {
        m_dialog_manager = dialog_manager;
        m_coin_manager = coin_manager;
        m_item_handler_ui = item_handler_ui;
        m_spawner = spawner;
        m_shake_system = shake_system;
        m_tutorial_popup = tutorial_popup;
    }

    public void set_ad_system(AdSystemCoinDozer ad_system)
    {
        m_ad_system = ad_system;
    }

    // Keep the coin drop limits in sync with the coin drop limiter.
    void Update()
    {
        // Max is written only when it differs, but AvailableCoinDrops below is written every
        // frame, so coin_available_event fires once per frame even when the count has not changed.
        if (MaxCoinDrops != MonoBehaviourSingleton<CoinDropLimiter>.Instance.TotalIndicators)
        {
            MaxCoinDrops = MonoBehaviourSingleton<CoinDropLimiter>.Instance.TotalIndicators;
        }
        AvailableCoinDrops = MonoBehaviourSingleton<CoinDropLimiter>.Instance.NumAvailableIndicators;
    }

    /// <summary>
    /// Runs before the affordability check in drop_coin, so the machine is activated and
    /// accelerometer shake is enabled even when the press ends in NoCoins or NoDropIndicators.
    /// </summary>
    void on_before_coin_drop()
    {
        m_shake_system.ShakeViaAccelerometerEnabled = true;

        MachineProxy.CurrentMachine.pause(false, true); // False for pause machine, but true for activate.
    }

    void on_no_coins_left_for_player_to_drop()
    {
        // Activate flash/red effect on bank score region.
        m_item_handler_ui.play_no_coins_effect();

        // Play sound effect.
        MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.CoinSideDrop);

        // Show the out of coins dialog, unless the out of coins dialog cooldown period is active.
        if (!m_show_out_of_coins_dialog_cooldown_period_active &&
             !MonoBehaviourSingleton<OfferPackManager>.Instance.show_placement_out_of_coins())
        {
            m_dialog_manager.open_from_prefab(MachineProxy.CurrentMachine.OutOfCoinsDialogPrefab);
        }

        // Event.
        if (on_out_of_coins_event != null)
        {
            on_out_of_coins_event();
        }
    }

    /// <summary>
    /// Called only when a balance reaches exactly zero, so the one-second dialog cooldown starts
    /// then and not on every failed press.
    /// </summary>
    void on_player_consumed_all_coins()
    {
        // Start the cooldown period for the out of coins dialog.
        StartCoroutine(start_out_of_coins_temporary_status_coroutine());

        // Interstitial
        m_ad_system.out_of_coins_interstitial();
    }

    bool should_drop_gold_coin_w_box()
    {
        // Machine specific percentage chance of dropping the coin with its box collider.
        bool should_drop_coin_w_box = UnityEngine.Random.Range(0, 100) <= MachineProxy.CurrentMachine.BoxColliderDropChance;

        return should_drop_coin_w_box;
    }

    IEnumerator start_out_of_coins_temporary_status_coroutine()
    {
        // Enable cool-down period so that the dialog does not show up three times after player continues to press the coin drop button.
        m_show_out_of_coins_dialog_cooldown_period_active = true;

        yield return new WaitForSeconds(OUT_OF_COINS_STATUS_DURATION_IN_SECONDS);

        m_show_out_of_coins_dialog_cooldown_period_active = false;
    }

    enum CanDropCoinResult
    {
        CanDropNormalCoin,
        CanDropGiftCoin,
        NoCoins,
        NoDropIndicators
    }

    /// <summary>
    /// Gift coins are checked first and return before the indicator check, so a gift drop never
    /// needs or consumes a drop indicator, whatever the player's gold balance.
    /// </summary>
    CanDropCoinResult can_user_drop_coin(Vector3 hit_position_vector3,
                                         int cost_to_drop)
    {
        // Gift coins are used before gold coins.
        GiftManager gift_manager = GiftManager.get_instance();
        if (gift_manager != null && gift_manager.get_gift_count_by_type(GiftManager.GiftType.FriendCoin) > 0)
        {
            return CanDropCoinResult.CanDropGiftCoin;
        }
        else if (m_coin_manager.PlayerCoins < cost_to_drop)
        {
            return CanDropCoinResult.NoCoins;
        }
        else if (MonoBehaviourSingleton<CoinDropLimiter>.Instance.NumAvailableIndicators < 1)
        {
            return CanDropCoinResult.NoDropIndicators;
        }

        return CanDropCoinResult.CanDropNormalCoin;
    }

    /// <summary>
    /// Drop a normal or gift coin into the machine.
    /// 
    /// New method that directly activates instances of the coin prefab (as specified in the machine file).
    /// </summary>
    /// <param name="hit_position_vector"></param>
    public void drop_coin(Vector3 hit_position_vector)
    {
        if (!MachineProxy.HasCurrentMachine)
        {
            return;
        }

        // Receives the used count from before this drop, because any indicator is removed later,
        // in consume_gold_coin.
        m_tutorial_popup.on_coin_dropped(MonoBehaviourSingleton<CoinDropLimiter>.Instance.NumUsedIndicators);

        on_before_coin_drop();

        // Get data for Coin before spawning.
        GameObject coin_prefab = MachineProxy.CurrentMachine.get_default_coin_prefab();
        Coin coin_component = coin_prefab.GetComponent<Coin>();
        Coin coin = null;
        CanDropCoinResult result = can_user_drop_coin(hit_position_vector, coin_component.CostToDrop);
        switch (result)
        {
            case CanDropCoinResult.CanDropNormalCoin:
            {
                // Coins and the indicator are taken before spawning, so the cost is paid even if
                // the spawn below fails.
                consume_gold_coin(coin_component.CostToDrop);

                // Spawn the coin prefab for this machine.
                bool should_drop_coin_w_box = should_drop_gold_coin_w_box();
                coin = Coin.spawn(coin_prefab, hit_position_vector + COIN_DROP_OFFSET,
                                  MachineProxy.CurrentMachine.get_named_transform("ItemSpawnTransform").rotation,
                                  Coin.CoinSpawnType.Normal, false, should_drop_coin_w_box);

                coin.gameObject.transform.Rotate(0.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f);

                coin.enable_box_collider(should_drop_coin_w_box);

                break;
            }
            case CanDropCoinResult.CanDropGiftCoin:
            {
                GiftManager gift_manager = GiftManager.get_instance();
                if (gift_manager != null)
                {
                    coin = Coin.spawn(MachineProxy.CurrentMachine.get_coin_prefab_from_type("Gift"),
                                      hit_position_vector + COIN_DROP_OFFSET, MachineProxy.CurrentMachine.get_named_transform("ItemSpawnTransform").rotation,
                                      Coin.CoinSpawnType.Normal);

                    coin.gameObject.transform.Rotate(0.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f);

                    // Deducted by the spawned gift coin's own CostToDrop, after it exists, not by
                    // the default prefab cost used for the check.
                    gift_manager.consume_gift_by_type(GiftManager.GiftType.FriendCoin, coin.CostToDrop);

                    // Both balances must be exactly zero; remaining gold means the player can
                    // still drop.
                    if (gift_manager.get_gift_count_by_type(GiftManager.GiftType.FriendCoin) == 0 && m_coin_manager.PlayerCoins == 0)
                    {
                        on_player_consumed_all_coins();
                    }
                }
                break;
            }
            case CanDropCoinResult.NoCoins:
            {
                on_no_coins_left_for_player_to_drop();
                return;
            }
            case CanDropCoinResult.NoDropIndicators:
            {
                MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.MaxCoinsPlaced);
                // Only set here; nothing in this class clears it.
                OutOfDropsEffectActive = true;
                return;
            }
            default:
                return;
        }

        // Set scaling for gift coin.
        if (coin.CoinType == "Gift")
        {
            Transform coin_transform = coin.transform;

            Vector3 gift_coin_scaling = coin_transform.localScale;
            float scale_value = m_spawner.SPECIAL_COIN_SCALE_MODIFIER.Value;
            gift_coin_scaling.x *= scale_value;                                          // Use same value for X and Y.
            gift_coin_scaling.y *= scale_value;                                          // Use same value for X and Y.
            // Z is assigned, not multiplied: a scale of (1, 1, 1) with modifier 1.2 becomes (1.2,
            // 1.2, 1.5).
            gift_coin_scaling.z = FORCED_SPAWN_GIFT_COIN_Z_SCALE;

            coin_transform.localScale = gift_coin_scaling;
        }

        // Event: Coin was dropped into machine.
        if (coin_drop_event != null)
        {
            coin_drop_event(coin);
        }
    }

    void consume_gold_coin(int coin_cost)
    {
        // The indicator is removed before the coins, so listeners see the drop slot gone when the
        // balance changes.
        MonoBehaviourSingleton<CoinDropLimiter>.Instance.remove_indicator();

        m_coin_manager.add_coin_to_player(-coin_cost, PlayerResourceChangeSource.CoinDrop);

        if (m_coin_manager.PlayerCoins == 0)
        {
            on_player_consumed_all_coins();
        }
    }
}
