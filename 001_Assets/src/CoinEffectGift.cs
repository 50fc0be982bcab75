/*
 * Drops four coins at once, with no delay, in a row above the giant-coin spawn point. Two randomly
 * chosen positions get silver coins and the rest get random special coins. If the machine has no
 * silver coin prefab, all four become special coins.
 */
using System.Collections.Generic;
using UnityEngine;

/// \brief An effect that drops a gift of four coins: two special coins and two silver ones. The order they land (left-to-right) is random.
public class CoinEffectGift : Singleton<CoinEffectGift>
{
    #region Constants
    
    private const int NUM_OF_COINS_PER_GIFT_COIN_EFFECT = 4;
    
    private const int MIN_NUM_SILVER_COINS_PER_GIFT_COIN_EFFECT = 2;

    #endregion
    
    #region Properties
    
    /// <summary>
    /// One offset per position. x spreads the row from left to right, and y, added to the spawn z,
    /// sets the outer two 0.55 back and the inner two 0.1 back.
    /// </summary>
    private static readonly Vector2[] GIFT_COIN_EFFECT_COIN_OFFSETS = { new Vector2(-1f, 0.55f), new Vector2(-0.35f, 0.1f), new Vector2(0.35f, 0.1f), new Vector2(1f, 0.55f) };
    
    #endregion

    #region Unity Methods

    private void Awake()
    {
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if (GIFT_COIN_EFFECT_COIN_OFFSETS.Length != NUM_OF_COINS_PER_GIFT_COIN_EFFECT)
        {
            Debug.LogError("CoinEffectGift: GIFT_COIN_EFFECT_COIN_OFFSETS.Length != NUM_OF_COINS_PER_GIFT_COIN_EFFECT!");
        }
    }

    #endregion

    #region Public Methods
    
    /// \brief Applies the effect.
    public void apply()
    {
        if (!MachineProxy.HasCurrentMachine)
        {
            return;
        }

        // The sound plays once for the whole gift, before any coin spawns.
        MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.CoinGift);

        // Requests two distinct positions from the range bounded by 0 and 3; those positions
        // become silver.
        List<int> silver_coin_indices = Utility.get_random_unique_numbers_from_range(MIN_NUM_SILVER_COINS_PER_GIFT_COIN_EFFECT, 0, NUM_OF_COINS_PER_GIFT_COIN_EFFECT - 1);

        for (int index = 0; index < NUM_OF_COINS_PER_GIFT_COIN_EFFECT; ++index)
        {
            bool is_silver = false;

            // Check if index is dedicated to silver coins
            foreach (int silver_coin_index in silver_coin_indices)
            {
                if (silver_coin_index == index)
                {
                    is_silver = true;
                    break;
                }
            }

            // Check for monsters
            GameObject silver_coin_prefab = MachineProxy.CurrentMachine.get_coin_prefab_from_type("Silver");
            // A machine without a silver prefab falls back to a special coin at this position.
            if (silver_coin_prefab == null)
            {
                is_silver = false;
            }

            Vector3 spawn_location = MachineProxy.CurrentMachine.get_named_transform("GiantItemSpawnTransform").position;
            spawn_location.x += GIFT_COIN_EFFECT_COIN_OFFSETS[index].x;
            spawn_location.z += GIFT_COIN_EFFECT_COIN_OFFSETS[index].y;

            GameObject coin_prefab = is_silver ? silver_coin_prefab : MachineProxy.CurrentMachine.get_random_special_coin_prefab();
            // The returned coin is not used, so a failed spawn just leaves that position empty.
            Coin.spawn(coin_prefab, spawn_location, MachineProxy.CurrentMachine.get_named_transform("ItemSpawnTransform").rotation, Coin.CoinSpawnType.GiftEffect);
        }
    }

    #endregion
}
