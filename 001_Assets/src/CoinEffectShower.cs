/*
 * Spawns a shower of default coins one at a time over a three-by-three grid that skips its centre.
 * A default call then adds bonus coins at random spots in the same area. apply starts the shower
 * as a named coroutine wrapped by run_coin_shower, which removes that exact name from the queue
 * when the shower ends, so the close listener stops only showers still running. An optional
 * callback fires once, when the number of grid coins left drops to a chosen threshold.
 * set_handlers must supply the BonusSystem before a default shower reaches its bonus round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// \brief An effect that spawns a shower of eight coins around the centre of a three by three grid on the Y plane. This effect has a chance to spawn bonus coins.
public class CoinEffectShower : Singleton<CoinEffectShower>
{
    #region Constants
    private const int COIN_ROWS_PER_SHOWER                            = 3;
    private const int COINS_PER_SHOWER_ROW                            = 3;
    /// <summary>
    /// Eight is the grid minus its centre, so the default count fills exactly one pass.
    /// </summary>
    private const int BONUS_COIN_SHOWER_BASE_COUNT                    = 8;
    private const float COIN_SHOWER_SPAWN_OFFSET_X_ANDROID            = 0.31f;
    private const float COIN_SHOWER_SPAWN_OFFSET_X_IPAD               = 0.45f;
    private const float COIN_SHOWER_SPAWN_OFFSET_X_IPHONE             = 0.36f;
    private const float COIN_SHOWER_SPAWN_STAGGER_X                   = 0.25f;
    private const float COIN_SHOWER_INTERVAL                          = 0.1f;
    private const float COIN_SHOWER_BONUS_INTERVAL                    = 0.2f;

    #endregion

    #region Properties

    /// <summary>
    /// Only y and z are added to the spawn point; x comes from the platform constants instead.
    /// </summary>
    private static readonly Vector3 COIN_SHOWER_SPAWN_OFFSET            = new Vector3(0f, 1.4f, 2.6f);
    /// <summary>
    /// Sets column spacing in x and row spacing in z; y is not used.
    /// </summary>
    private static readonly Vector3 COIN_SHOWER_SPAWN_STRIDE            = new Vector3(0.46f, 0f, 0.25f);
    private static readonly Vector3 COIN_SHOWER_VELOCITY_MODIFIER       = new Vector3(0f, 0f, 0.1f);
    /// <summary>
    /// Bonus coins land at random within this box, which matches the grid span: 2 times 0.46 across
    /// and 2 times 0.25 deep.
    /// </summary>
    private static readonly Vector3 COIN_SHOWER_BONUS_OFFSET_MODIFIER_MAX = new Vector3(0.92f, 0f, 0.5f);

    #endregion

    #region Member Variables

    private BonusSystem       m_bonus_system     = null;

    /// <summary>
    /// Incremented before use, so the first name ends in 1.
    /// </summary>
    private uint              m_coroutine_counter = 0;

    private Queue<string> m_coroutine_queue = new Queue<string>();

    #endregion

    #region Public

    public void set_handlers(BonusSystem bonus_system)
    {
        m_bonus_system = bonus_system;
        MachineProxy.on_machine_close_event += this.on_machine_close_listener;
    }

    /// \brief Applies the coin shower effect with all the bells and whistles attached.
    public void apply(int? specific_num_coins = null, System.Action callback = null, int coins_remaining_or_less_at_which_to_call_it = 0)
    {
        if (!MachineProxy.HasCurrentMachine)
        {
            return;
        }

        ++m_coroutine_counter;
        string coroutine_name = "coin_shower_coroutine" + m_coroutine_counter.ToString();
        m_coroutine_queue.Enqueue(coroutine_name);
        // The name is passed in so the wrapper removes its own entry rather than the oldest one,
        // since showers of different lengths can finish out of order.
        CoroutineManager.Instance.start_coroutine(this, coroutine_name, run_coin_shower(coroutine_name, coin_shower_coroutine(specific_num_coins, callback, coins_remaining_or_less_at_which_to_call_it)));
    }

    #endregion

    #region Private

    private IEnumerator coin_shower_coroutine(int? specific_num_coins, System.Action callback, int coins_remaining_or_less_at_which_to_call_it)
    {
        Transform initial_item_spawn_transform = MachineProxy.CurrentMachine.get_named_transform("InitialItemSpawnTransform");

        Vector3 offset_location = initial_item_spawn_transform.position;

        Coin             coin    = null;

        // Platforms other than these three get no x offset.
        if (Platforms.platform == Platform.ANDROID)
        {
            offset_location.x      += COIN_SHOWER_SPAWN_OFFSET_X_ANDROID;
        }
        else if (Platforms.platform == Platform.TOUCH_IPAD)
        {
            offset_location.x      += COIN_SHOWER_SPAWN_OFFSET_X_IPAD;
        }
        else if (Platforms.platform == Platform.IPHONE)
        {
            offset_location.x      += COIN_SHOWER_SPAWN_OFFSET_X_IPHONE;
        }
        offset_location.y      += COIN_SHOWER_SPAWN_OFFSET.y;
        offset_location.z      += COIN_SHOWER_SPAWN_OFFSET.z;

        bool has_callback_been_called = false;

        // Initial set
        for (int coin_index = 0, num_coins = specific_num_coins.HasValue ? specific_num_coins.Value : BONUS_COIN_SHOWER_BASE_COUNT; coin_index < num_coins;)
        {
            // Passes repeat over the grid until num_coins is reached. For example, 10 coins fill
            // all 8 positions, then the first two of row 0 on a second pass. If num_coins is zero
            // or less, nothing spawns and the callback never runs.
            for (int row = 0; row < COIN_ROWS_PER_SHOWER && coin_index < num_coins; ++row)
            {
                for (int col = 0; col < COINS_PER_SHOWER_ROW && coin_index < num_coins; ++col)
                {
                    // Do not make a unit in the middle
                    if (row == 1 && col == 1)
                    {
                        // Skipped cells neither count nor wait, so the centre costs no time.
                        continue;
                    }

                    Vector3 new_position = offset_location;
                    // Base spacing on column
                    new_position.x += col * COIN_SHOWER_SPAWN_STRIDE.x;

                    // If we're on the middle row, stagger to the outside a bit
                    if (row == 1)
                    {
                        // The middle row's outer coins move inward by 0.25. With a stride of 0.46,
                        // that row sits at x offsets 0.25 and 0.67 instead of 0 and 0.92.
                        if (col == 0)
                        {
                            new_position.x += COIN_SHOWER_SPAWN_STAGGER_X;
                        }
                        else if (col == 2)
                        {
                            new_position.x -= COIN_SHOWER_SPAWN_STAGGER_X;
                        }
                    }

                    new_position.z += row * COIN_SHOWER_SPAWN_STRIDE.z;

                    GameObject coin_prefab = MachineProxy.CurrentMachine.get_default_coin_prefab();
                    coin = Coin.spawn(coin_prefab, new_position, initial_item_spawn_transform.rotation, Coin.CoinSpawnType.ShowerEffect);
                    if (coin != null)
                    {
                        // Push the coin forward a little
                        coin.GetComponent<Rigidbody>().velocity += COIN_SHOWER_VELOCITY_MODIFIER;

                        // Play sound
                        coin.arrive_from_shower(false);
                    }

                    // Counted even when the spawn failed, so a pass still ends after num_coins
                    // attempts.
                    ++coin_index;

                    if (callback != null && !has_callback_been_called)
                    {
                        int coins_remaining = num_coins - coin_index;

                        // Fires at most once. With 8 coins and a threshold of 2, it runs right
                        // after the sixth coin; the default threshold of 0 runs it after the last
                        // coin.
                        if (coins_remaining <= coins_remaining_or_less_at_which_to_call_it)
                        {
                            callback();
                            has_callback_been_called = true;
                        }
                    }

                    // Coins come 0.1 s apart, and a further 0.1 s follows each full pass.
                    yield return new WaitForSeconds(COIN_SHOWER_INTERVAL);
                }
            }

            yield return new WaitForSeconds(COIN_SHOWER_INTERVAL);
        }

        // This boolean is true whenever specific_num_coins has no value
        bool show_bonus_round = !specific_num_coins.HasValue;

        if (show_bonus_round)
        {
            // The extra count is the BonusSystem's CoinShower value minus 8, so a value of 8 or
            // less adds none. The value is read again on each loop check.
            for (int i = 0; i < m_bonus_system.CoinShower.Value - BONUS_COIN_SHOWER_BASE_COUNT; ++i)
            {
                yield return new WaitForSeconds(COIN_SHOWER_BONUS_INTERVAL);
                // Built from the base point without the grid stride, so bonus coins can land
                // anywhere in the grid area, including its empty centre.
                Vector3 new_position = offset_location + new Vector3(UnityEngine.Random.Range(0f, COIN_SHOWER_BONUS_OFFSET_MODIFIER_MAX.x), 0f, UnityEngine.Random.Range(0f, COIN_SHOWER_BONUS_OFFSET_MODIFIER_MAX.z));

                GameObject coin_prefab = MachineProxy.CurrentMachine.get_default_coin_prefab();
                coin = Coin.spawn(coin_prefab, new_position, initial_item_spawn_transform.rotation, Coin.CoinSpawnType.ShowerEffect);
                if (coin != null)
                {
                    coin.arrive_from_shower(true);
                }
            }
        }

    }

    private IEnumerator run_coin_shower(string coroutine_name, IEnumerator shower)
    {
        // Steps the inner shower by hand and yields each of its values, so its waits run under the
        // one named coroutine that CoroutineManager can stop.
        while (shower.MoveNext())
        {
            yield return shower.Current;
        }

        // Rotates once through the queue, dequeuing every name and re-enqueuing all but this one,
        // so the others keep their order. For example, queue A, B, C with B finished leaves A, C.
        for (int i = m_coroutine_queue.Count; i > 0; --i)
        {
            string queued_name = m_coroutine_queue.Dequeue();
            if (queued_name != coroutine_name)
            {
                m_coroutine_queue.Enqueue(queued_name);
            }
        }
    }

    private void on_machine_close_listener()
    {
        // A shower stopped here skips run_coin_shower's removal step, so the queue is emptied
        // directly.
        while (m_coroutine_queue.Count > 0)
        {
            string running_coroutine = m_coroutine_queue.Dequeue();
            CoroutineManager.Instance.stop_coroutine(this, running_coroutine);
        }
    }

    #endregion
}
