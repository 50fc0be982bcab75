/*
 * Turns random coins into silver coins one after another through a named coroutine. The count
 * comes from the BonusSystem supplied by set_handlers. Names of running bursts are queued so a
 * machine close can stop them all, and a finished burst removes the oldest name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// \brief An effect that spawns at least one sparkle silver coin; has a chance to spawn up to a maximum of two more.
public class CoinEffectSilverBurst : Singleton<CoinEffectSilverBurst>
{
    #region Constants

    private const int NUM_OF_SPARKLE_SILVER_COINS_FROM_LEVEL_BONUS = 3;
    private const float TIME_BETWEEN_SILVER_COIN_SPAWNS_FROM_SILVER_BURST = 0.2f;

    #endregion

    #region Member Variables

    private BonusSystem m_bonus_system;

    /// <summary>
    /// Incremented before use, so the first coroutine's name ends in 1.
    /// </summary>
    private int m_coroutine_counter = 0;

    private Queue<string> m_coroutine_queue = new Queue<string>();

    #endregion

    #region Public

    public void set_handlers(BonusSystem bonus_system)
    {
        m_bonus_system = bonus_system;
        MachineProxy.on_machine_close_event += this.on_machine_close_listener;
    }

    /// \brief Applies the effect.
    public void apply()
    {
        if (!MachineProxy.HasCurrentMachine)
        {
            return;
        }

        ++m_coroutine_counter;
        string coroutine_name = "silver_burst_spawn_coroutine" + m_coroutine_counter.ToString();
        m_coroutine_queue.Enqueue(coroutine_name);
        CoroutineManager.Instance.start_coroutine(this, coroutine_name, silver_burst_spawn_coroutine());
    }

    #endregion

    #region Private

    private IEnumerator silver_burst_spawn_coroutine()
    {
        // Loops SilverBurst.Value times and reads the value again on each check. The first three
        // conversions pass true and later ones pass false.
        for (int count = 0; count < m_bonus_system.SilverBurst.Value; ++count)
        {
            GameObject silver_coin_prefab = MachineProxy.CurrentMachine.get_coin_prefab_from_type("Silver");

            CoinConverter.convert_random_coin_to_specific_special(silver_coin_prefab, (count < NUM_OF_SPARKLE_SILVER_COINS_FROM_LEVEL_BONUS), Coin.CoinSpawnType.BurstEffect);

            // Stagger coin spawning
            yield return new WaitForSeconds(TIME_BETWEEN_SILVER_COIN_SPAWNS_FROM_SILVER_BURST);
        }

        // Reached 0.2 s after the last conversion, because the wait follows every coin, including
        // the last.
        m_coroutine_queue.Dequeue();
    }

    private void on_machine_close_listener()
    {
        // A stopped burst never reaches its own Dequeue, so the queue is emptied here.
        while (m_coroutine_queue.Count > 0)
        {
            string running_coroutine = m_coroutine_queue.Dequeue();
            CoroutineManager.Instance.stop_coroutine(this, running_coroutine);
        }
    }

    #endregion
}
