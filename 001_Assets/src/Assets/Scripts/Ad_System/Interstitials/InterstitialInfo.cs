/*
 * Static registry of interstitial placements that also holds the global cooldown and frequency-cap
 * state. init loads the global limits from A/B values and the stored shown count, then subscribes
 * to the ad system's displayed event. Each Interstitial adds itself by Name in its Awake.
 * interstitial_shown remembers which placement was requested. The displayed listener later records
 * that display against the global time, the frequency-cap window and the placement's own shown(),
 * then clears the remembered name. So a display is counted only if interstitial_shown was called
 * before the event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class InterstitialInfo : MonoBehaviour
{

    private static TimeSpan s_global_cooldown_time_span;

    private static Dictionary<string, Interstitial> s_interstitial_placements = new Dictionary<string, Interstitial>();

    public static TimeSpan GlobalCooldown
    {
        get
        {
            return s_global_cooldown_time_span;
        }
        private set
        {
            s_global_cooldown_time_span = value;
        }
    }

    public static int GlobalFrequencyCapTimesShown { get; private set; }

    public static TimeSpan GlobalFrequencyCapTimeBlock { get; private set; }

    public static int GlobalFrequencyCap { get; private set; }

    public static Dictionary<string, Interstitial> InterstitialPlacements
    {
        get
        {
            return s_interstitial_placements;
        }
    }

    public static void init()
    {
        GlobalCooldown = TimeSpan.FromMinutes(ABVariables.GLOBAL_INTERSTITIAL_COOLDOWN.Value);
        GlobalFrequencyCap = ABVariables.GLOBAL_FREQUENCY_CAP_LIMIT.Value;
        GlobalFrequencyCapTimeBlock = TimeSpan.FromMinutes(ABVariables.GLOBAL_FREQUENCY_CAP_TIME.Value);
        InterstitialInfo.GlobalFrequencyCapTimesShown = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.FrequencyCapTimesShown), 0);
        AdSystem.OnInterstitialDisplayedEvent += on_interstitial_displayed_listener;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a duplicate key, so two placements with the same
    /// Name cannot both register.
    /// </summary>
    public static void add_placement(Interstitial placement)
    {
        s_interstitial_placements.Add(placement.Name, placement);
    }

    public static Interstitial get_placement(string placement_name)
    {
        if (!s_interstitial_placements.ContainsKey(placement_name))
        {
            return null;
        }
        else
        {
            return s_interstitial_placements[placement_name];
        }
    }

    public static string get_placement_alias(string placement_name)
    {
        if (!s_interstitial_placements.ContainsKey(placement_name))
        {
            return string.Empty;
        }
        else
        {
            return s_interstitial_placements[placement_name].PlacementID;
        }
    }

    public static bool placement_available(string placement_name)
    {
        if (!s_interstitial_placements.ContainsKey(placement_name))
        {
            return false;
        }
        else
        {
            return s_interstitial_placements[placement_name].can_show_interstitial();
        }
    }

    public static void interstitial_shown(string placement_name)
    {

        if (!s_interstitial_placements.ContainsKey(placement_name))
        {
            return;
        }
        // Only a registered name is remembered; an unknown name leaves any earlier pending name in
        // place.
        s_last_placement_shown = placement_name;
    }

    private static string s_last_placement_shown = string.Empty;
    /// <summary>
    /// The provider and placement arguments are not read: the display is credited to
    /// s_last_placement_shown, and an event with no pending name is ignored.
    /// </summary>
    private static void on_interstitial_displayed_listener(string provider, string placement)
    {
        if(string.IsNullOrEmpty(s_last_placement_shown))
        {
            return;
        }
        TimeUtility.save_date_with_key(GameSaveKeys.get_save_key(GameSaveKeys.Ids.GlobalLastDisplayTime), DateTime.Now);

        // Example with a 60-minute block: a window started at 12:00 and a display at 12:30
        // increment the count, while a display at 13:05 starts a new window with a count of 1.
        // With no saved start, the default makes the elapsed time equal the block, which counts as
        // inside, so the stored count is incremented.
        DateTime last_interstitial_to_check_date = TimeUtility.get_date_from_key(GameSaveKeys.get_save_key(GameSaveKeys.Ids.FrequencyCapDisplayTime), DateTime.Now.Subtract(GlobalFrequencyCapTimeBlock));

        if (DateTime.Now.Subtract(last_interstitial_to_check_date) <= GlobalFrequencyCapTimeBlock)
        {
            ++GlobalFrequencyCapTimesShown;
        }
        else
        {
            TimeUtility.save_date_with_key(GameSaveKeys.get_save_key(GameSaveKeys.Ids.FrequencyCapDisplayTime), DateTime.Now);
            GlobalFrequencyCapTimesShown = 1;
        }

        PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.FrequencyCapTimesShown), GlobalFrequencyCapTimesShown);

        s_interstitial_placements[s_last_placement_shown].shown();
        s_last_placement_shown = string.Empty;
    } 
}
