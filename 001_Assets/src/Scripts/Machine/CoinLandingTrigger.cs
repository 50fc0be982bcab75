/*
 * Reacts to a collider entering the trigger: anything without a Coin component, or a coin already
 * marked as landed, is ignored. Giant coins start the shared earthquake effect and their own
 * landing effects, while basic coins get a brief friction cut on Android and go through the
 * current machine's landing conversion. Every coin that gets past the checks then fires its
 * OnLanding activators, is marked landed and raises the static landed event. init has to run
 * before a giant coin lands, since the earthquake system is only reached through the static field.
 */
using UnityEngine;
using System;  // Action.

/// <summary>
/// Trigger area to detect when a coin has landed.
/// </summary>
public class CoinLandingTrigger : MonoBehaviour
{
    private const float SECONDS_TO_DECREASE_FRICTION = 1.0f;
    private static EarthquakeSystem s_earthquake_system = null;

    public static event Action on_coin_landed_event;

    public static void init(EarthquakeSystem earthquake_system)
    {
        s_earthquake_system = earthquake_system;
    }

    void OnTriggerEnter(Collider other_collider)
    {
        Coin coin = other_collider.GetComponent<Coin>();
        if (coin == null)
        {
            return;
        }

        // Check that coin is not already landed.
        if (coin.HasLanded)
        {
            return;
        }

        if (coin.CoinType == "Giant")
        {
            s_earthquake_system.do_earthquake_effect();
            coin.do_giant_coin_landing_effects();
        }
        else if (coin.IsCategoryBasicCoin)
        {
            if (Platforms.platform == Platform.Android)
            {
                coin.temporarily_decrease_friction(SECONDS_TO_DECREASE_FRICTION);
            }

            if (MachineProxy.HasCurrentMachine)
            {
                MachineProxy.CurrentMachine.handle_basic_coin_landing_conversion(coin);
            }
        }

        Activator.activate_all_activators(coin, Activator.TriggerType.OnLanding);
        // Set after the activators run, so any later trigger entry by the same coin returns early
        // at the HasLanded check.
        coin.HasLanded = true;

        // Event Listeners: Do things when any coin has landed.
        if (on_coin_landed_event != null)
        {
            on_coin_landed_event();
        }
    }
}
