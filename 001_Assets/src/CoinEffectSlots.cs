using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// \brief An effect that spawns a burst of coins coming out from one of the slot machines. The coins are spawned from a pool of valid coins passed by the caller.
public class CoinEffectSlots : Singleton<CoinEffectSlots>
{
    #region Constants

    private const float SPAWN_INTERVAL = 0.15f;
    private const float SPAWN_X_RANGE  = 0.45f;
    #endregion

    #region Public Methods

    /// \brief Applies the effect.
    /// \param num_to_spawn The number of coins to spawn; this may return early if valid number is not passed.
    /// \param valid_coins The pool of valid coins to pick from randomly; if this is too small in size, this may return early
    public IEnumerator apply(int num_to_spawn, List<Coin> valid_coins)
    {
        // Iterator method: nothing, including these checks, runs until the caller drives the
        // IEnumerator, e.g. as a coroutine.
        if (!MachineProxy.HasCurrentMachine || valid_coins == null || valid_coins.Count == 0)
        {
            yield break;
        }

        for (int count = 0; count < num_to_spawn; ++count)
        {
            Transform slot_machine_item_spawn_transform = MachineProxy.CurrentMachine.get_named_transform("SlotMachineItemSpawnTransform");

            Vector3   spawn_loc = slot_machine_item_spawn_transform.position;
            // Float Random.Range: x lands anywhere within ±0.45 of the spawn point.
            spawn_loc.x         = UnityEngine.Random.Range(spawn_loc.x - SPAWN_X_RANGE, spawn_loc.x + SPAWN_X_RANGE);

            // pick a valid coin and spawn it
            Coin new_coin = valid_coins[UnityEngine.Random.Range(0, valid_coins.Count)];

            // The chosen coin's gameObject serves as the prefab, so one pool entry may be picked
            // many times.
            Coin.spawn(new_coin.gameObject, spawn_loc, slot_machine_item_spawn_transform.rotation, Coin.CoinSpawnType.Reward);

            // Waits after every coin, including the last: num_to_spawn × 0.15 s in total.
            yield return new WaitForSeconds(SPAWN_INTERVAL);
        }
    }

    #endregion
}
