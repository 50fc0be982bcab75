using System;
using UnityEngine;

/// <summary>
/// Records total game seconds when coins first run out, plus the gap since the first coin drop.
/// </summary>
public class FirstTimeOutOfCoinsTracking : GameTimeTrackingData
{
    /// <summary>
    /// Must equal FirstCoinDropTracking's stop key, its BaseSaveKey plus ".Stop". A value set on
    /// the serialized field overrides this default.
    /// </summary>
    [SerializeField] private string m_first_coin_drop_save_key = "GameTime.FirstCoinDrop.Stop";
    public static event Action<float, float> on_first_out_of_coins_event;
    
    // ------------------------------------------------------------------------
    protected override string BaseSaveKey
    {
        get
        {
            return "GameTime.FirstOutOfCoins";
        }
    }

    // ------------------------------------------------------------------------
    private void Start()
    {
        // Only run on new players
        if(StateScript.IsNewPlayer)
        {
            // First time loading in, so mark our start
            PlayerPrefs.SetFloat(StartSaveKey, GameTimeTracking.TotalSecondsInGame);
        }

        load();

        // Only track when we have a start but no stop yet
        // Or: if we already have a stop, or never started, we're done tracking
        if(m_tracking_stop_time.HasValue || !m_tracking_start_time.HasValue)
        {
            on_tracking_stopped();
            return;
        }
        
        // Watch for an out of coins event
        CoinDropSystem.on_out_of_coins_event += on_out_of_coins_listener;
    }
    
    // ------------------------------------------------------------------------
    private void load()
    {
        if(PlayerPrefs.HasKey(StartSaveKey))
        {
            m_tracking_start_time = PlayerPrefs.GetFloat(StartSaveKey, 0.0f);
        }

        if(PlayerPrefs.HasKey(StopSaveKey))
        {
            m_tracking_stop_time = PlayerPrefs.GetFloat(StopSaveKey, 0.0f);
        }
    }

    // ------------------------------------------------------------------------
    private void on_out_of_coins_listener()
    {
        // Get our first coin drop time
        float firstCoinDropTime = PlayerPrefs.GetFloat(m_first_coin_drop_save_key, 0.0f);

        // Mark our end point and save
        m_tracking_stop_time = GameTimeTracking.TotalSecondsInGame;
        // Out of coins at 300 s after a first drop at 120 s gives 180. With no saved drop time the
        // default 0 makes this equal the stop time.
        float timeSinceFirstCoin = m_tracking_stop_time.Value - firstCoinDropTime;

        PlayerPrefs.SetFloat(StopSaveKey, m_tracking_stop_time.Value);
        
        // Send our time to anyone using our tracking
        if(on_first_out_of_coins_event != null)
        {
            // First argument is total seconds at the stop, second is the gap since the first drop.
            on_first_out_of_coins_event(m_tracking_stop_time.Value, timeSinceFirstCoin);
        }

        // Unsubscribe before on_tracking_stopped destroys this object.
        CoinDropSystem.on_out_of_coins_event -= on_out_of_coins_listener;

        on_tracking_stopped();
    }
}
