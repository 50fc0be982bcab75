/*
 * Holds one interstitial placement's settings and decides whether it may be shown. Awake reads
 * cooldowns, coin thresholds and global-limit switches from A/B values, restores the last display
 * time and two persisted coin-cooldown flags, and sets those flags for a new player or a new game
 * version. It then registers the placement with InterstitialInfo. can_show_interstitial runs a
 * chain of gates and returns false at the first that fails: enabled, time since install, time
 * since update, coins dropped, its own cooldown, the global cooldown and the global frequency cap.
 * shown records the display time and clears both coin flags, so the coin gates apply only until
 * the first display after they were set.
 */
using System;
using UnityEngine;

public class Interstitial : MonoBehaviour
{
    /// <summary>
    /// Format string filled with the A/B variable name through string.Format wherever the flag is
    /// loaded or saved.
    /// </summary>
    private const string SHOULD_CHECK_NEW_PLAYER_COIN_COOLDOWN_SAVE_KEY = "Interstitial::{0}::" + "ShouldCheckNewPlayerCoinCooldown";
    private const string SHOULD_CHECK_UPDATING_PLAYER_COIN_COOLDOWN_SAVE_KEY = "Interstitial::{0}::" + "ShouldCheckUpdatingPlayerCoinCooldown";

    [SerializeField]
    protected string m_placement_name = string.Empty;
    [SerializeField]
    protected string m_placement_alias = string.Empty;
    [SerializeField]
    protected string m_ab_variable_name = string.Empty;

    /////////////////////////////////////////////////////////////////////////////////
    ////////////////ad specific////////////////
    /////////////////////////////////////////////////////////////////////////////////

    public bool Enabled { get; set; }
    public bool GlobalCooldownEnabled { get; set; }
    public bool GlobalFrequencyCapEnabled { get; set; }
    /////////////////////////////////////////////////////////////////////////////////
    public DateTime LastShownDate { get; private set; }

    public TimeSpan CooldownTimeSpan { get; private set; }

    public TimeSpan NewUserCooldownTimeSpan { get; private set; }

    public TimeSpan UpdatingUserCooldownTimeSpan { get; private set; }

    public int NewUserCooldownCoins { get; private set; }

    public int UpdatingUserCooldownCoins { get; private set; }
    /////////////////////////////////////////////////////////////////////////////////

    public string Status { get; private set; }

    public bool ShouldCheckNewPlayerCoinCooldown { get; private set; }

    public bool ShouldCheckUpdatingPlayerCoinCooldown { get; private set; }


    public string Name
    {
        get
        {
            return m_placement_name;
        }
    }

    public string PlacementID
    {
        get
        {
            return m_placement_alias;
        }
    }

    public string VariableID
    {
        get
        {
            return m_ab_variable_name;
        }
    }

    /// <summary>
    /// Calls to this method are removed from builds that define neither UNITY_EDITOR nor DEBUG, so
    /// Status changes through it only in editor or debug builds; Awake still sets it directly.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void set_status(string s)
    {
        if (Status != null && Status.Equals(s))
        {
            return;
        }
        Status = s;
    }

    protected virtual void Awake()
    {
        this.CooldownTimeSpan = TimeSpan.FromMinutes(get_interstitial_value(this.VariableID, "Cooldown"));
        this.NewUserCooldownTimeSpan = TimeSpan.FromMinutes(Interstitial.get_interstitial_value(this.VariableID, "NewUserCooldown"));
        this.UpdatingUserCooldownTimeSpan = TimeSpan.FromMinutes(Interstitial.get_interstitial_value(this.VariableID, "UpdatingUserCooldown"));
        this.NewUserCooldownCoins = (int)Interstitial.get_interstitial_value(this.VariableID, "NewUserCooldownCoins");
        this.UpdatingUserCooldownCoins = (int)Interstitial.get_interstitial_value(this.VariableID, "UpdatingUserCooldownCoins");
        this.GlobalCooldownEnabled = Interstitial.get_interstitial_value(this.VariableID, "GlobalCoolDownEnabled") > 0;
        this.GlobalFrequencyCapEnabled = Interstitial.get_interstitial_value(this.VariableID, "GlobalFrequencyCapEnabled") > 0;
        this.Enabled = true;
        this.Status = "Waiting";
        // With no saved time the default is now minus the cooldown, so the placement's own
        // cooldown gate passes as soon as any time has passed since Awake.
        this.LastShownDate = TimeUtility.get_date_from_key("AdSystem::" + this.m_ab_variable_name + "LastDisplayTime", DateTime.Now.Subtract(this.CooldownTimeSpan));
        this.ShouldCheckNewPlayerCoinCooldown = PlayerPrefHelper.load_bool(string.Format(Interstitial.SHOULD_CHECK_NEW_PLAYER_COIN_COOLDOWN_SAVE_KEY, this.m_ab_variable_name), false);
        this.ShouldCheckUpdatingPlayerCoinCooldown = PlayerPrefHelper.load_bool(string.Format(Interstitial.SHOULD_CHECK_UPDATING_PLAYER_COIN_COOLDOWN_SAVE_KEY, this.m_ab_variable_name), false);

        // These flags are set to true only here and are persisted, so they survive restarts until
        // shown clears them.
        if (StateScript.IsNewPlayer)
        {
            this.ShouldCheckNewPlayerCoinCooldown = true;
            PlayerPrefHelper.save_bool(string.Format(Interstitial.SHOULD_CHECK_NEW_PLAYER_COIN_COOLDOWN_SAVE_KEY, this.m_ab_variable_name), true);
        }

        if (sGame.IsNewVersion)
        {
            this.ShouldCheckUpdatingPlayerCoinCooldown = true;
            PlayerPrefHelper.save_bool(string.Format(Interstitial.SHOULD_CHECK_UPDATING_PLAYER_COIN_COOLDOWN_SAVE_KEY, this.m_ab_variable_name), true);
        }

        InterstitialInfo.add_placement(this);
    }

    /// <summary>
    /// Builds the key "InterstitialValues.&lt;variable_id&gt;.&lt;variable&gt;". Callers treat time
    /// values as minutes, cast coin counts to int and treat switches as on when above zero.
    /// </summary>
    public static float get_interstitial_value(string variable_id, string variable)
    {

        return ABVariables.get_float("InterstitialValues." + variable_id + "." + variable);
    }


    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    protected virtual void validity_checks()
    {
        if (string.IsNullOrEmpty(m_placement_name))
        {
        }

        if (string.IsNullOrEmpty(m_placement_alias))
        {
        }

        if (string.IsNullOrEmpty(this.VariableID))
        {
        }
    }

    public virtual bool can_show_interstitial()
    {
        if(!this.Enabled)
        {
            return false;
        }

        // With no saved install time the default is now, so elapsed time is about zero and any
        // positive new-user cooldown blocks the ad.
        DateTime install_time_minus_empty_coin_cool_down = TimeUtility.get_date_from_key("install_time", DateTime.Now);

        if (DateTime.Now.Subtract(install_time_minus_empty_coin_cool_down) < this.NewUserCooldownTimeSpan)
        {
            return false;
        }

        // Falls back to the install time when no update time is saved, so a fresh install measures
        // the updating-user cooldown from install.
        DateTime install_time_minus_empty_coin_cool_down_update = TimeUtility.get_date_from_key("Game::UpdateTime", install_time_minus_empty_coin_cool_down);

        // Uses <= where the check above uses <, so a zero updating cooldown still blocks when the
        // elapsed time is exactly zero.
        if (DateTime.Now.Subtract(install_time_minus_empty_coin_cool_down_update) <= this.UpdatingUserCooldownTimeSpan)
        {
            return false;
        }

        // With NewUserCooldownCoins at 50, a flagged player needs 51 lifetime coins dropped;
        // exactly 50 still blocks.
        if (this.ShouldCheckNewPlayerCoinCooldown && Statistics.CoinsDroppedLifetime <= this.NewUserCooldownCoins)
        {
            return false;
        }

        if (this.ShouldCheckUpdatingPlayerCoinCooldown && Statistics.CoinsDroppedThisVersion <= this.UpdatingUserCooldownCoins)
        {
            return false;
        }

        // With a 3-minute cooldown, a display exactly 3 minutes ago still blocks; 3 minutes and 1
        // second passes.
        if (DateTime.Now.Subtract(this.LastShownDate) <= this.CooldownTimeSpan)
        {
            return false;
        }

        if(this.GlobalCooldownEnabled)
        {
            // The default of now minus the global cooldown makes a missing record count as already
            // expired.
            DateTime last_global_interstitial_date = TimeUtility.get_date_from_key(GameSaveKeys.get_save_key(GameSaveKeys.Ids.GlobalLastDisplayTime), DateTime.Now.Subtract(InterstitialInfo.GlobalCooldown));
            if (DateTime.Now.Subtract(last_global_interstitial_date) <= InterstitialInfo.GlobalCooldown)
            {
                return false;        
            }
        }

        // A negative cap skips the check. Because > is used, a cap of 3 blocks only once the count
        // reaches 4, so four displays fit in one block.
        if (this.GlobalFrequencyCapEnabled && InterstitialInfo.GlobalFrequencyCap >= 0)
        {
            if (InterstitialInfo.GlobalFrequencyCapTimesShown > InterstitialInfo.GlobalFrequencyCap)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Called by InterstitialInfo after the display event. It saves the time under the same key
    /// that Awake reads.
    /// </summary>
    public void shown()
    {

        this.LastShownDate = DateTime.Now;
        TimeUtility.save_date_with_key("AdSystem::" + this.m_ab_variable_name + "LastDisplayTime", this.LastShownDate);

        if (this.ShouldCheckNewPlayerCoinCooldown)
        {
            this.ShouldCheckNewPlayerCoinCooldown = false;
            PlayerPrefHelper.save_bool(string.Format(Interstitial.SHOULD_CHECK_NEW_PLAYER_COIN_COOLDOWN_SAVE_KEY, this.m_ab_variable_name), false);
        }

        if (this.ShouldCheckUpdatingPlayerCoinCooldown)
        {
            this.ShouldCheckUpdatingPlayerCoinCooldown = false;
            PlayerPrefHelper.save_bool(string.Format(Interstitial.SHOULD_CHECK_UPDATING_PLAYER_COIN_COOLDOWN_SAVE_KEY, this.m_ab_variable_name), false);
        }
    }
    /// <summary>
    /// enable and disable set the flag that can_show_interstitial checks first and that
    /// IdleInterstitial's Update also reads.
    /// </summary>
    public virtual void enable()
    {
        this.Enabled = true;
    }
    public virtual void disable()
    {
        this.Enabled = false;
    }

}
