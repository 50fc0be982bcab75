using System;
using UnityEngine;

/// <summary>
/// Records total game seconds at the first coin drop and raises on_first_coin_dropped_event with
/// that value once. Its stop key, "GameTime.FirstCoinDrop.Stop", matches the default key
/// FirstTimeOutOfCoinsTracking reads.
/// </summary>
public class FirstCoinDropTracking : GameTimeTrackingData
{
    public static event Action<float> on_first_coin_dropped_event;

    protected override string BaseSaveKey
    {
        get
        {
            return "GameTime.FirstCoinDrop";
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

        // load runs after the new-player write, so a start time saved just above is picked up in
        // this same Start.
        load();

        // Only track when we have a start but no stop yet
        // Or: if we already have a stop, or never started, we're done tracking
        if(m_tracking_stop_time.HasValue || !m_tracking_start_time.HasValue)
        {
            // Reporting the stop lets the owner destroy this object. Returning here skips the
            // subscription, so a finished tracker never records twice.
            on_tracking_stopped();
            return;
        }
        
        // Watch for a coin drop event
        CoinDropSystem.coin_drop_event += on_coin_drop_listener;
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
    private void on_coin_drop_listener(Coin coin)
    {
        // Mark our end point and save
        m_tracking_stop_time = GameTimeTracking.TotalSecondsInGame;
        // Saved before the event is raised, so the stop time is already stored when listeners run.
        PlayerPrefs.SetFloat(StopSaveKey, m_tracking_stop_time.Value);

        // Send our time to anyone using our tracking
        if(on_first_coin_dropped_event != null)
        {
            on_first_coin_dropped_event(m_tracking_stop_time.Value);
        }

        // Unsubscribe before on_tracking_stopped destroys this object, or the static event would
        // keep calling into it.
        CoinDropSystem.coin_drop_event -= on_coin_drop_listener;

        on_tracking_stopped();
    }
}
