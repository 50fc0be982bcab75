/*
 * Holds reward effects tied to the giant coin. apply may spawn a random prize, then a small group
 * of special coins above the giant-coin spawn point, and attaches a burst effect to each.
 * spawn_coins_after_earthquake drips plain coins in one at a time from a coroutine. Both read
 * their counts and chances from the BonusSystem handed in by set_handlers, so that call must come
 * first. Coroutine names sit in a queue so the machine-close listener can stop them, and each
 * finished coroutine removes the oldest name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// \brief MonoBehaviour holder of certain coin effects.
public class CoinEffectGiant : MonoBehaviourSingleton<CoinEffectGiant>
{
    #region Constants

    private const float GIANT_COIN_SPAWN_OBJECT_INTERVAL_IN_SEC = 0.25f;

    #endregion

    #region Serialized Fields

    /// <summary>
    /// Instantiated as a child of the prize and of each bonus coin that apply spawns.
    /// </summary>
    [SerializeField]
    private GameObject m_fx_for_giant_coin_bonus_coins;    ///< The burst effect that occurs when they spawn.

    #endregion

    #region Properties

    /// <summary>
    /// Indexed by spawn order. x is added to the spawn x and y to the spawn z; a lone coin uses
    /// index 2, so it lands centred.
    /// </summary>
    private static readonly Vector2[] BONUS_COINS_FROM_GIANT_COIN_OFFSETS = new Vector2[] {
        new Vector2(-0.45f, 0.1f),
        new Vector2(0.45f,  0.1f),
        new Vector2(0f,     0.1f)
    };

    /// <summary>
    /// Static, so all instances share one sequence of coroutine names.
    /// </summary>
    private static uint s_coroutine_counter = 0;

    private static uint AutoIncrementCoroutineCounter
    {
        // Post-increment returns the value before increasing it, so the first name ends in 0.
        get { return s_coroutine_counter++; }
    }

    #endregion

    #region Member Variables

    private BonusSystem      m_bonus_system;
    private CollectionsManager m_collections_manager;
    private Sound            m_sound_manager;

    private Queue<string> m_coroutine_queue = new Queue<string>();

    #endregion

    #region Unity Methods

    private void Awake()
    {
        // Registers this component as the singleton that other code reaches through Instance.
        MonoBehaviourSingleton<CoinEffectGiant>.Instance = this;
    }

    #endregion

    #region Publics

    public void set_handlers(BonusSystem bonus_system, CollectionsManager collections_manager, Sound sound_manager)
    {
        m_bonus_system = bonus_system;
        m_collections_manager = collections_manager;
        m_sound_manager = sound_manager;

        MachineProxy.on_machine_close_event += this.on_machine_close_listener;
    }

    /// \brief Applies the effect when hitting certain slots in the combo tube bonus that happens when the giant coin goes in the tube.
    public void apply()
    {
        /// Spawn Prize Item
        if (m_bonus_system.GiantCoinRewardChanceToSpawnPrize.get_random_chance())
        {
            // The prize spawns only when the BonusSystem's giant-coin chance roll succeeds.
            GameObject item_spawned = m_collections_manager.spawn_random_prize(MachineProxy.CurrentMachineIdentifier, CollectionsManager.PrizeSpawnType.GiantCoinPrizeLineBonus);
            Utility.instantiate_child_to_parent(m_fx_for_giant_coin_bonus_coins, item_spawned, false, false, false);
        }

        // Spawn Bonus Coins
        List<GameObject> spawned_coins = new List<GameObject>();

        // The list receives only coins whose spawn did not return null, so only real coins get the
        // burst effect.
        spawn_bonus_special_coins_from_giant_coin(spawned_coins);

        foreach (GameObject coin in spawned_coins)
        {
            Utility.instantiate_child_to_parent(m_fx_for_giant_coin_bonus_coins, coin, false, false, false);
        }
    }

    /// \brief Spawns the bonus coins that when the brush tube happens (for the giant coin).
    private void spawn_bonus_special_coins_from_giant_coin(List<GameObject> spawned_coins_out)
    {
        if (spawned_coins_out == null)
        {
            return;
        }

        // A zero setting skips the gift sound as well as the coins.
        if (m_bonus_system.GiantCoinRewardBonusSpecialCoins.Value == 0)
        {
            return;
        }

        // The sound plays before the count is rolled, so it can play even when the roll yields no
        // coins.
        m_sound_manager.play_sfx(Sound.SoundFX.CoinGift);

        // Random.Range with ints excludes its upper bound, so end runs from 0 to Value minus 1.
        // For example, Value 3 yields 0, 1 or 2 coins.
        for (int index = 0, end = UnityEngine.Random.Range(0, m_bonus_system.GiantCoinRewardBonusSpecialCoins.Value); index < end; ++index)
        {
            GameObject coin_prefab = MachineProxy.CurrentMachine.get_random_special_coin_prefab();

            int            offsetIndex          = index;
            // A single coin uses the centre offset. With two coins, indices 0 and 1 place them
            // 0.45 left and right of the spawn point.
            if (end == 1)
            {
                offsetIndex = 2;
            }
            Vector3        spawn_location       = MachineProxy.CurrentMachine.get_named_transform("GiantItemSpawnTransform").position;
            spawn_location.x += BONUS_COINS_FROM_GIANT_COIN_OFFSETS[offsetIndex].x;
            spawn_location.z += BONUS_COINS_FROM_GIANT_COIN_OFFSETS[offsetIndex].y;

            // Position comes from GiantItemSpawnTransform, but rotation comes from
            // ItemSpawnTransform.
            Coin coin = Coin.spawn(coin_prefab, spawn_location, MachineProxy.CurrentMachine.get_named_transform("ItemSpawnTransform").rotation, Coin.CoinSpawnType.GiantCoinBonus, true);
            if (coin != null)
            {
                spawned_coins_out.Add(coin.gameObject);
            }
        }
    }

    #endregion

    #region Coroutines

    public void spawn_coins_after_earthquake()
    {
        // Does nothing without a current machine, since spawning needs its prefabs and transforms.
        if (!MachineProxy.HasCurrentMachine)
        {
            return;
        }

        int bonus_coins = m_bonus_system.ExtraCoinsAfterGiantBonus.Value;
        // Fixed start point. The coroutine replaces x with a random value per coin, while the
        // Version 1 iPhone and iPad coins use it as given.
        Vector3 spawn_location = new Vector3(-1f, 1.5f, 1.4f);


        // Version 1 makes a few changes
        if (m_bonus_system.Version == 1)
        {
            // Version 1 takes the bonus Level as the count instead of Value, then applies the
            // platform changes.
            bonus_coins = m_bonus_system.ExtraCoinsAfterGiantBonus.Level;
            // spawn_location is a struct passed by copy, so the helper's change of x to 1 does not
            // reach the coroutine's start point.
            bonus_coins = calc_or_spawn_additional_extra_bonus_coins_version_1(bonus_coins, spawn_location);
        }

        string coroutine_name = "spawn_extra_bonus_coins_coroutine" + AutoIncrementCoroutineCounter.ToString();
        m_coroutine_queue.Enqueue(coroutine_name);

        CoroutineManager.Instance.start_coroutine(this, coroutine_name, spawn_extra_bonus_coins_coroutine(bonus_coins, spawn_location));
    }

    private IEnumerator spawn_extra_bonus_coins_coroutine(int bonus_coins, Vector3 spawn_location)
    {
        for (int coin_index = 0; coin_index < bonus_coins; ++coin_index)
        {
            // The wait comes before each coin, so the first appears 0.25 s after the call and n
            // coins take n times 0.25 s.
            yield return new WaitForSeconds(GIANT_COIN_SPAWN_OBJECT_INTERVAL_IN_SEC);

            // Each coin drops at a random x between -1 and 1, with y 1.5 and z 1.4 unchanged.
            spawn_location.x = UnityEngine.Random.Range(-1f, 1f);
            spawn_coin_at_location(spawn_location);
        }

        // Reached only if the coroutine runs to the end; when the close listener stops it, the
        // queue has already been emptied there.
        m_coroutine_queue.Dequeue();
    }

    private void spawn_coin_at_location(Vector3 spawn_location)
    {
        Coin coin = Coin.spawn(MachineProxy.CurrentMachine.get_default_coin_prefab(), spawn_location, MachineProxy.CurrentMachine.get_named_transform("ItemSpawnTransform").rotation, Coin.CoinSpawnType.GiantCoinBonus);

        // A failed spawn is skipped silently and still counts toward the loop.
        if (coin != null)
        {
            coin.arrive_from_shower(false);
        }
    }

    private void on_machine_close_listener()
    {
        // Stops every queued coroutine and leaves the queue empty.
        while (m_coroutine_queue.Count > 0)
        {
            string running_coroutine = m_coroutine_queue.Dequeue();
            CoroutineManager.Instance.stop_coroutine(this, running_coroutine);
        }
    }

    #endregion

    #region Helpers

    //////////////////////////
    // Version 1 Specifics
    //////////////////////////

    private int calc_or_spawn_additional_extra_bonus_coins_version_1(int bonus_coins, Vector3 spawn_location)
    {
        // On Android, one coin is added only when the count is positive, so Level 3 becomes 4
        // while 0 stays 0. iPhone and iPad instead spawn two coins at once, at x -1 and x 1, and
        // leave the count unchanged. Other platforms change nothing.
        switch (Platforms.platform)
        {
            case Platform.ANDROID:
                if (bonus_coins > 0)
                {
                    ++bonus_coins;
                }
                break;
            case Platform.IPHONE:
            case Platform.TOUCH_IPAD:
                spawn_coin_at_location(spawn_location);
                spawn_location.x = 1f;
                spawn_coin_at_location(spawn_location);
                break;
            default: break;
        }

        return bonus_coins;
    }

    #endregion
}
