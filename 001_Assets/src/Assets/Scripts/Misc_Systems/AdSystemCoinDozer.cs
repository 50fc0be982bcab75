/*
 * Sits between the game and AdSystem and decides when banners, interstitials, rewarded videos and
 * "more games" placements are shown. init stores the game systems it pauses, subscribes to ad,
 * session and network events, and outside the editor requests an ad profile, shows the banner and
 * caches interstitials. Each display request goes through gates such as purchases, pro builds,
 * network state and a remove-ads promo counter before reaching AdSystem. AdSystem's displayed
 * events call on_before_pause, which pauses the machine, shake input and the idle placement.
 * Dismissed and failed events call on_after_pause, which undoes that, with m_is_during_pause
 * keeping the two paired. Static flags such as IsInterstitialActive and
 * IsWaitingForMoreGamesContent expose this state to other code.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using System;

/// <summary>
/// Unity adds an AdSystem component to the same GameObject when this one is added, and does not let
/// it be removed while this one is there.
/// </summary>
[RequireComponent(typeof(AdSystem))]
public class AdSystemCoinDozer : MonoBehaviourSingleton<AdSystemCoinDozer>
{
    public const string DEFAULT_BANNER = "default";            
    public const string PLACEMENT_GAME_LAUNCH       = "LaunchInterstitial";
    public const string PLACEMENT_GAME_EXIT         = "ExitInterstitial";
    public const string PLACEMENT_PRIZE_TIER        = "PrizeTierCompleteInterstitial";
    public const string PLACEMENT_PUZZLE_PIECE      = "PuzzlePieceCollectedInterstitial";
    public const string PLACEMENT_IDLE              = "IdleInterstitial";
    public const string PLACEMENT_OUT_OF_COINS      = "OutofCoinsInterstitial";
    private const string PLACEMENT_MORE_GAMES_01    = "mg_on_screen_small_wtih_tj";
    private const string PLACEMENT_MORE_GAMES_02    = "more_games";
    private const string PLACEMENT_MORE_GAMES_03    = "more_games_exit";
    private const string PLACEMENT_MORE_GAMES_04    = "moregames_rightside";
    private const string PLACEMENT_MORE_GAMES_CHARTBOOST_JACKPOT    = "jackpot_mg";
    private const string PLACEMENT_MORE_GAMES_CHARTBOOST_HAUNTED    = "haunted_mg";
    
    /// <summary>
    /// Appended to a placement id to request its cross-promo variant, for example
    /// "LaunchInterstitial" becomes "LaunchInterstitial_cp".
    /// </summary>
    private const string CROSS_PROMO_PLACEMENT_ID_SUFFIX = "_cp";
    
    private const int SHOW_ADS_START_YEAR  = 2012;
    private const int SHOW_ADS_START_MONTH = 3;
    private const int SHOW_ADS_START_DAY   = 14;
    private const int SHOW_ADS_END_YEAR    = 2012;
    private const int SHOW_ADS_END_MONTH   = 4;
    private const int SHOW_ADS_END_DAY     = 30;

    /// <summary>
    /// How long a pending content request counts as waiting before IsWaitingForMoreGamesContent
    /// clears itself.
    /// </summary>
    private const float MORE_GAMES_CONTENT_REQUEST_TIMEOUT = 5.0f; // seconds
    
    public enum MoreGamesPlacement
    {
        MainLeftSide,
        MainRightSide,
        Menu,
        Exit
    }
    
    // Interstitial wait period
    private const float OUT_OF_COINS_INTERSTITIAL_WAIT_PERIOD_IN_SECONDS = 10.0f;
    // Key in playerpref that stores the timestamp of the last interstitial
    private const string OUT_OF_COINS_INTERSTITIAL_DATETIME_KEY = "ooc_last_interstitial_time";

    private static bool s_ads_disabled;
    public static bool IsInterstitialActive
    {
        get;
        private set;
    }
    public static bool AreBannersTempDisabled
    {
        get;
        private set;
    }
    public static int BannerDisabledCounter
    {
        get;
        private set;
    }

    private static bool s_is_waiting_for_more_games_content = false;
    private static float s_more_games_content_request_timestamp = -MORE_GAMES_CONTENT_REQUEST_TIMEOUT;
    /// <summary>
    /// Holds the always_show flag of the latest show_interstitial request, so the displayed
    /// listener can skip saving the optional-interstitial time for forced placements.
    /// </summary>
    private static bool s_force_show_interstitial = false;
    
    public static bool IsWaitingForMoreGamesContent
    {
        get
        {
            // The flag expires on read: a request made at Time.time 100 reads true at 104, but at
            // 106 the elapsed 6 seconds exceed 5, so the flag is cleared and false is returned.
            if (s_is_waiting_for_more_games_content && Time.time - s_more_games_content_request_timestamp > MORE_GAMES_CONTENT_REQUEST_TIMEOUT)
            {
                s_is_waiting_for_more_games_content = false;
            }
            return s_is_waiting_for_more_games_content;
        }
        private set
        {
            s_is_waiting_for_more_games_content = value;
        }
    }

    public static string Status { get; private set; }

    [SerializeField]
    private int m_remove_ads_promo_threshold_minutes = 1;

    /// <summary>
    /// Counts non-forced interstitial requests while the remove-ads promo test is on; it is saved
    /// to PlayerPrefs on every change and restored in init, so it carries over between runs.
    /// </summary>
    private int m_remove_ads_interstitial_count = 0;
    /// <summary>
    /// On the 25th counted request the ad is replaced by the remove-ads dialog.
    /// </summary>
    private int m_remove_ads_interstitial_frequency = 25;
    private GameObject m_remove_ads_interstitial_dialog = null;
    /// <summary>
    /// Number of out-of-coins coroutines that have started waiting; used so that only the latest
    /// overlapping request goes on to show an ad.
    /// </summary>
    private int m_no_coins_coroutine_population = 0;
    
    private ShakeSystem m_shake_system = null;
    private CoinManager m_coin_manager = null;
    private DialogManager m_dialog_manager = null;
    
    private void Awake()
    {
        // Sets the singleton reference, so Instance is usable only after this object has woken.
        Instance = this;
    }

    /// <summary>
    /// The Conditional attributes drop every call to this method from builds that define neither
    /// DEBUG nor UNITY_EDITOR, so Status stays null there.
    /// </summary>
    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    private static void set_status(string s)
    {
        if (Status != null && Status.Equals(s))
        {
            return;
        }
        Status = s;
    }
    
    public void refresh_ad_profile() 
    {
        // The profile name is built from the platform, then an ads suffix; for example, an
        // unlocked Amazon Android build with ads disabled requests
        // "CoinDozer.AmazonUnlocked.NoAds", and a Google Play build after a purchase requests
        // "CoinDozer.GooglePlay.ReducedAds".
        string profile = "CoinDozer";

        if (Platforms.platform == Platform.Android)
        {
            if (Platforms.IsAmazon)
            {
                profile += (".Amazon");
                if (Platforms.IsAmazonUnlocked)
                {
                    profile += ("Unlocked");
                }
            }
            else
            {
                profile += (".GooglePlay");
            }
        }
        else if (Platforms.platform == Platform.iPhone)
        {
            profile += (".iPhone");
        }
        else if (Platforms.platform == Platform.iPad)
        {
            profile += (".iPad");
        }

        if (s_ads_disabled)
        {
            profile += (".NoAds");
        }
        else if (IAPManager.Instance.MadePurchaseEver && !Platforms.IsAmazonUnlocked)
        {
            profile += (".ReducedAds");
        }

        AdSystem.request_profile(profile);
    }
    
    /// <summary>
    /// Every connection event requests the profile again, whatever the connected value, so the
    /// profile is requested again each time the network comes back.
    /// </summary>
    private void on_connection_changed_listener(bool connected)
    {
        refresh_ad_profile();
    }

    /// <summary>
    /// Pre-loads the prize-tier and exit interstitials plus exactly one more-games placement,
    /// picked by the same platform checks that show_more_games uses.
    /// </summary>
    private void cache_all_interstitials()
    {
        AdSystem.cache_interstitial(InterstitialInfo.get_placement_alias(PLACEMENT_PRIZE_TIER));
        AdSystem.cache_interstitial(InterstitialInfo.get_placement_alias(PLACEMENT_GAME_EXIT));
        // Chartboost MoreGames Interstitials
        if (Platforms.IsJackpot)
        {
            AdSystem.cache_interstitial(PLACEMENT_MORE_GAMES_CHARTBOOST_JACKPOT);  
        }
        else if(Platforms.IsHaunted)
        {
            AdSystem.cache_interstitial(PLACEMENT_MORE_GAMES_CHARTBOOST_HAUNTED);
        }
        else
        {
            AdSystem.cache_interstitial(PLACEMENT_MORE_GAMES_01);
        }
    }

    /// <summary>
    /// Must be called once after Awake; the three systems stored here are used later by the pause
    /// handlers, the out-of-coins check and the remove-ads dialog, and stay null until then.
    /// </summary>
    public void init(ShakeSystem shake_system, CoinManager coin_manager, DialogManager dialog_manager)
    {
        m_shake_system = shake_system;
        m_coin_manager = coin_manager;
        m_dialog_manager = dialog_manager;
        
        // The listeners are attached before AdSystem.initialize, so events raised during
        // initialization are already handled.
        AdSystem.OnIncentivizedDismissedEvent              += on_incentivized_dismissed_listener;
        AdSystem.OnIncentivizedFailedEvent                 += on_ad_failed_listener;
        AdSystem.OnIncentivizedDisplayedEvent              += on_incentivized_displayed_listener;

        AdSystem.OnInterstitialDismissedEvent              += on_interstitial_dismissed_listener;
        AdSystem.OnInterstitialFailedEvent                 += on_ad_failed_listener;
        AdSystem.OnInterstitialDisplayedEvent              += on_interstitial_displayed_listener;

        AdSystem.OnBannerClickedEvent                      += on_banner_clicked_listener;
        AdSystem.OnInterstitialQuitCancelledEvent          += on_interstitial_canceled_listener;

        SessionManager.OnApplicationResumeEvent            += on_application_resume_listener;
        NetworkStateManager.OnConnectedEvent               += on_connection_changed_listener;
        InternalBanner.OnTouchedBannerEvent                += on_internal_banner_touched_listener;

        AdSystem.initialize();
        InterstitialInfo.init();

        // Restores the remove-ads counter saved by show_interstitial, defaulting to 0 on first
        // run.
        m_remove_ads_interstitial_count = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.RemoveAdsInterstitialCount), 0);

        // In the editor no profile is requested, no banner is shown and nothing is cached; only
        // the listeners and info are set up.
        if (!Application.isEditor)
        {
            refresh_ad_profile();
            AdSystem.enable_banner(DEFAULT_BANNER);
            show_banner();

            cache_all_interstitials();
        }
    }

    /// <summary>
    /// Used for both interstitial and rewarded failures; on_after_pause does nothing if no display
    /// had begun the pause.
    /// </summary>
    private void on_ad_failed_listener(string provider, string placement)
    {
        on_after_pause();
    }
    
    // Banner ad controls

    public void set_ads_disabled(bool status)
    {
        // Also toggles the remove-ads banner and requests the profile again, so the NoAds suffix
        // applies at once.
        s_ads_disabled = status;
        RemoveAdsBanner.Enabled = !status;
        refresh_ad_profile();
    }

    public void hide_banner()
    {
        AdSystem.hide_banner();
    }
    
    public void show_banner()
    {
        if (should_show_banner_ads())
        {
            AdSystem.show_banner();
        }
    }

    public void next_banner()
    {
        AdSystem.next_banner();
    }

    public void disable_banner()
    {
        // Disables nest: two disable_banner calls need two enable_banner calls before the banner
        // shows again.
        BannerDisabledCounter++;
        AreBannersTempDisabled = true;

        hide_banner();
    }

    public void enable_banner(bool force_enable = false)
    {
        // With a counter of 2, one enable leaves 1 and the banner hidden; the next reaches 0 and
        // shows it. Extra enables that drive the counter below 0 are clamped back to 0, and
        // force_enable resets it whatever its value.
        BannerDisabledCounter--;
        if (BannerDisabledCounter <= 0 || force_enable)
        {
            BannerDisabledCounter = 0;
            AreBannersTempDisabled = false;

            show_banner();
        }
    }

    /// <summary>
    /// Banners need a non-pro build, no remove-ads purchase and no temporary disable; show_banner
    /// checks this on every call.
    /// </summary>
    private static bool should_show_banner_ads()
    {
        if (CoinDozerPlatforms.IsPro)
        {
            return false;
        }
        if (IAPOfferActionRemoveAds.HasPurchased)
        {
            return false;
        }
        if (AreBannersTempDisabled)
        {
            return false;
        }

        return true;
    }
    
    // Interstitial ad controls
    private static bool should_show_interstitials()
    {
        // A remove-ads purchase blocks all interstitials. Non-pro builds always allow them, pro
        // builds on iPad never do, and pro builds on iPhone allow them only when the saved install
        // date passes the range check built from the SHOW_ADS constants, with a missing date read
        // as now. Pro builds on other platforms fall through to true.
        if (IAPOfferActionRemoveAds.HasPurchased)
        {
            return false;
        }

        if (CoinDozerPlatforms.IsPro)
        {
            if (Platforms.platform == Platform.iPad)
            {
                return false;
            }
            else if (Platforms.platform == Platform.iPhone)
            {
                DateTime install_date = TimeUtility.get_date_from_key("install_time", DateTime.Now);
                return install_date.Year.within_inclusive(SHOW_ADS_START_YEAR, SHOW_ADS_END_YEAR)
                    && install_date.Month.within_inclusive(SHOW_ADS_START_MONTH, SHOW_ADS_END_MONTH)
                    && install_date.Day.within_inclusive(SHOW_ADS_START_DAY, SHOW_ADS_END_DAY);
            }
        }

        return true;
    }

    private static void set_more_games_content_request_status(bool content_request_pending)
    {
        // Only a pending request stamps the time the getter's timeout is measured from.
        IsWaitingForMoreGamesContent = content_request_pending;

        if (content_request_pending)
        {
            s_more_games_content_request_timestamp = Time.time;
        }
    }

    /// <summary>
    /// Records the placement as shown only when the string overload actually passed the request on
    /// to AdSystem.
    /// </summary>
    public void show_interstitial(Interstitial placement, bool allow_cross_promo = true, bool always_show = false)
    {
        if (show_interstitial(placement.PlacementID, allow_cross_promo, always_show))
        {
            InterstitialInfo.interstitial_shown(placement.Name);
        }
    }
    
    public bool show_interstitial(string placement_id, bool allow_cross_promo = true, bool always_show = false)
    {
        // Order matters: the cross-promo suffix is added first, then the purchase and pro gate,
        // then either the network check for forced requests or the remove-ads counter for the
        // others, and only then the ad is requested.
        if (string.IsNullOrEmpty(placement_id))
        {
            return false;
        }

        // The suffix is added even for forced requests, unless the caller passes allow_cross_promo
        // as false.
        if (StateScript.get_spending_quota_complete() && allow_cross_promo)
        {
            placement_id += CROSS_PROMO_PLACEMENT_ID_SUFFIX;
        }

        if (!always_show && !should_show_interstitials())
        {
            return false;
        }

        // Stored before display so on_interstitial_displayed_listener knows whether this ad was
        // forced.
        s_force_show_interstitial = always_show;

        if (always_show)
        {
            // Forced requests skip the interstitial gate and the promo counter but need a
            // connection, and show a status message when there is none.
            if (!NetworkStateManager.isConnected)
            {
                StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
                return false;
            }
        }
        else
        {
            if (MultivariativeTestManager.RemoveAdsPromoInterval && !IAPOfferActionRemoveAds.HasPurchased)
            {                
                m_remove_ads_interstitial_count++;
            
                // With a frequency of 25, requests 1 to 24 just save the count; the 25th resets it
                // to 0, opens the remove-ads dialog instead of the ad and returns false.
                if (m_remove_ads_interstitial_count >= m_remove_ads_interstitial_frequency)
                {
                    m_remove_ads_interstitial_count = 0;
                    PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.RemoveAdsInterstitialCount), m_remove_ads_interstitial_count);

                    show_remove_ads_interstitial();
                    return false;
                }
                PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.RemoveAdsInterstitialCount), m_remove_ads_interstitial_count);
            }
        }

        // Marks content as pending right before the request; the getter's timeout or
        // on_after_pause clears it.
        set_more_games_content_request_status(true);

        AdSystem.show_interstitial(placement_id);
        return true;
    }

    /// <summary>
    /// Rewarded videos skip every interstitial gate and need only a non-empty placement and a
    /// connection; a false return means AdSystem was never asked.
    /// </summary>
    public bool show_incentivized(string placement_id)
    {
        if (string.IsNullOrEmpty(placement_id))
        {
            return false;
        }

        if (!NetworkStateManager.isConnected)
        {
            StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
            return false;
        }

        set_more_games_content_request_status(true);

        // The progression snapshot from the metrics handler is passed along with the rewarded
        // request.
        Dictionary<string, string> snapshot = MonoBehaviourSingleton<CoinDozerMetricsHandler>.Instance.build_progression_snapshot();

        AdSystem.show_incentivized(placement_id, snapshot);
        return true;
    }

    public void show_remove_ads_interstitial()
    {
        // Pauses the game as if an ad were on screen and blocks AdSystem interstitials until
        // on_close_remove_ads_interstitial_listener enables them again.
        on_before_pause();
        AdSystem.disable_interstitials();

        m_remove_ads_interstitial_dialog = m_dialog_manager.open_from_id(Legacy.ResourceManager.ResourceId.RemoveAdsInterstitial);
        CoinDozerMetricsHandler.track_remove_ads_event("Displayed", "RemoveAdsInterstitial" + MultivariativeTestManager.RemoveAdsPrefix);
    }

    
    /// <summary>
    /// Undoes show_remove_ads_interstitial: forgets the dialog, re-enables interstitials and ends
    /// the pause.
    /// </summary>
    private void on_close_remove_ads_interstitial_listener()
    {
        m_remove_ads_interstitial_dialog = null;
        AdSystem.enable_interstitials();
        on_after_pause();
    }

    /// <summary>
    /// Pairs the two pause handlers, so repeated displayed or dismissed events pause and resume the
    /// machine and shake input only once each.
    /// </summary>
    private bool m_is_during_pause = false;
    /// <summary>
    /// Stops the machine and shake input, marks an interstitial as active, keeps a resume from
    /// starting a new session, hides the banner and disables the idle placement.
    /// </summary>
    private void on_before_pause()
    {
        if (m_is_during_pause)
        {
            return;
        }

        m_is_during_pause = true;

        if (MachineProxy.HasCurrentMachine)
        {
            MachineProxy.CurrentMachine.pause(true);
        }
        m_shake_system.ShakeViaAccelerometerEnabled = false;

        IsInterstitialActive = true;
        SessionManager.set_start_new_session_on_resume(false);

        hide_banner();
        
        Interstitial idle_placement = InterstitialInfo.get_placement(PLACEMENT_IDLE);
        if (idle_placement != null)
        {
            idle_placement.disable();
        }
    }
    
    private void on_after_pause()
    {
        // While AdSystem still reports an interstitial on screen, the pause is kept and a later
        // event must end it.
        if (AdSystem.is_interstitial_active())
        {
            return;
        }

        if (!m_is_during_pause)
        {
            return;
        }

        m_is_during_pause = false;

        // Resumes in the reverse order of on_before_pause: clears the ad flags, shows the banner,
        // allows new sessions on resume, unpauses the machine and shake input, and enables the
        // idle placement.
        set_more_games_content_request_status(false);

        IsInterstitialActive = false;
        IsWaitingForMoreGamesContent = false;

        show_banner();
        SessionManager.set_start_new_session_on_resume(true);

        if (MachineProxy.HasCurrentMachine)
        {
            MachineProxy.CurrentMachine.pause(false);
        }
        m_shake_system.ShakeViaAccelerometerEnabled = true;

        Interstitial idle_placement = InterstitialInfo.get_placement(PLACEMENT_IDLE);
        if (idle_placement != null)
        {
            idle_placement.enable();
        }
    }

    private void on_application_resume_listener(bool start_new_session)
    {
        // A resume that starts a new session shows the banner and the launch interstitial;
        // otherwise a resume during an ad pause tries to end that pause, which on_after_pause
        // refuses while AdSystem still has an interstitial up.
        if (start_new_session)
        {
            show_banner();
            show_new_session_interstitial();
        }
        else if (m_is_during_pause)
        {
            on_after_pause();
        }
    }

    public void quit_game()
    {
        // When the exit placement is available AdSystem handles the quit; otherwise the game quits
        // directly.
        if (InterstitialInfo.placement_available(PLACEMENT_GAME_EXIT))
        {
            InterstitialInfo.interstitial_shown(PLACEMENT_GAME_EXIT);
            AdSystem.quit_game();
        }
        else
        {
            Main.quit_game();
        }
    }

    public void show_more_games(MoreGamesPlacement more_games_placement)
    {
        // The platform checks override the requested placement; the MainLeftSide placement gets
        // the cross-promo suffix on pro builds, and a placement the switch does not list returns
        // without showing anything.
        string placement = string.Empty;
        if (Platforms.IsJackpot)
        {
            placement = PLACEMENT_MORE_GAMES_CHARTBOOST_JACKPOT;
        }
        else if (Platforms.IsHaunted)
        {
            placement = PLACEMENT_MORE_GAMES_CHARTBOOST_HAUNTED;
        }
        else
        {
            switch (more_games_placement)
            {
                case MoreGamesPlacement.MainLeftSide:
                    placement = PLACEMENT_MORE_GAMES_01;

                    if (CoinDozerPlatforms.IsPro)
                    {
                        placement += CROSS_PROMO_PLACEMENT_ID_SUFFIX;
                    }

                    break;
                case MoreGamesPlacement.MainRightSide:
                    placement = PLACEMENT_MORE_GAMES_04;
                    break;
                case MoreGamesPlacement.Menu:
                    placement = PLACEMENT_MORE_GAMES_02;
                    break;
                case MoreGamesPlacement.Exit:
                    placement = PLACEMENT_MORE_GAMES_03;
                    break;
                default:
                    return;
            }
        }

        // Forced and without the automatic suffix, so only the network check can stop it.
        show_interstitial(placement, false, true);
    }

    public void out_of_coins_interstitial()
    {
        StartCoroutine(out_of_coins_interstitial_coroutine());
    }

    /// <summary>
    /// Gives up at once for new players, when offline, when interstitials are blocked, after any
    /// purchase, or when the placement is unavailable. Only then does it count itself in the
    /// population and wait 10 seconds.
    /// </summary>
    private System.Collections.IEnumerator out_of_coins_interstitial_coroutine()
    {
        if (StateScript.IsNewPlayer)
        {
            yield break;
        }

        if (!NetworkStateManager.isConnected)
        {
            yield break;
        }

        // killswitch for interstitials
        if (!should_show_interstitials())
        {
            yield break;
        }

        if (IAPManager.Instance.MadePurchaseEver)
        {
            yield break;
        }

        if (!InterstitialInfo.placement_available(PLACEMENT_OUT_OF_COINS))
        {
            yield break;
        }
        
        m_no_coins_coroutine_population++;
        yield return new WaitForSeconds(OUT_OF_COINS_INTERSTITIAL_WAIT_PERIOD_IN_SECONDS);
        
        // If a second call arrives during the first one's wait, the population reaches 2; the
        // first to wake drops it to 1 and exits, and the later one sees 1 and goes on.
        if (m_no_coins_coroutine_population > 1)
        {
            // this means is was restarted by 'out of coins' while waiting for the first one
            m_no_coins_coroutine_population -= 1;
            yield break;
        }

        if (Menus.CurrentScreen != ScreenType.Main)
        {
            m_no_coins_coroutine_population -= 1;
            yield break;
        }

        // Coins found during the wait cancel the ad; every exit after the wait decrements the
        // population so it returns to 0.
        if (m_coin_manager.PlayerCoins > 0)
        {
            // this means that the player has found some coins sitting in the coin tray which did not spawn in normal
            m_no_coins_coroutine_population -= 1;
            yield break;
        }

        show_interstitial(InterstitialInfo.get_placement(PLACEMENT_OUT_OF_COINS));
        m_no_coins_coroutine_population--;
    }

    // interstitial for when session resumes
    public void show_new_session_interstitial()
    {
        // The launch interstitial is skipped while the daily gift tutorial is pending and when the
        // placement is unavailable; it is not forced, so all normal gates apply.
        if (MonoBehaviourSingleton<DailyGiftSystem>.Instance.WillShowTutorial)
        {
            return;
        }

        if (!InterstitialInfo.placement_available(PLACEMENT_GAME_LAUNCH))
        {
            return;
        }

        show_interstitial(InterstitialInfo.get_placement(PLACEMENT_GAME_LAUNCH), true, false);
    }

    private void on_banner_clicked_listener()
    {
        // A banner click saves the same timestamp that the dismissed listener compares against, so
        // a click can also lead to the remove-ads dialog.
        TimeUtility.save_date_with_key(GameSaveKeys.get_save_key(GameSaveKeys.Ids.OptionalInterstitialDisplayedTime), DateTime.Now);
    }

    private void on_interstitial_displayed_listener(string provider, string placement)
    {
        on_before_pause();

        // Only non-forced interstitials stamp the time used by the remove-ads promo.
        if (!s_force_show_interstitial)
        {
            TimeUtility.save_date_with_key(GameSaveKeys.get_save_key(GameSaveKeys.Ids.OptionalInterstitialDisplayedTime), DateTime.Now);
        }
    }
    
    private void on_interstitial_dismissed_listener(string provider, string placement)
    {
        on_after_pause();
        
        // If the last stamp is under m_remove_ads_promo_threshold_minutes old, the remove-ads
        // dialog follows: with the default of 1, an ad shown and then dismissed 40 seconds later
        // opens the dialog, while one dismissed after 90 seconds does not.
        if (MultivariativeTestManager.RemoveAdsPromoConditional && TimeUtility.has_date_with_key(GameSaveKeys.get_save_key(GameSaveKeys.Ids.OptionalInterstitialDisplayedTime)))
        {
            DateTime last_ad_click = TimeUtility.get_date_from_key(GameSaveKeys.get_save_key(GameSaveKeys.Ids.OptionalInterstitialDisplayedTime), DateTime.MinValue);
            
            DateTime long_enough_after_ad = last_ad_click.AddMinutes(m_remove_ads_promo_threshold_minutes);
            
            if (DateTime.Now < long_enough_after_ad)
            {
                show_remove_ads_interstitial();
            }
        }
    }

    private void on_incentivized_displayed_listener(string provider, string placement)
    {
        on_before_pause();
    }

    private void on_incentivized_dismissed_listener(string provider, string placement)
    {
        on_after_pause();
    }

    private void on_interstitial_canceled_listener()
    {
        // When the promo test is on, a cancelled quit interstitial makes the remove-ads banner the
        // next banner shown.
        if (MultivariativeTestManager.RemoveAdsPromoConditional)
        {                
            RemoveAdsBanner.show_as_next_banner();
        }
    }

    public void on_back_button_pressed()
    {
        // Only acts while the remove-ads dialog is open: closes it, ends the pause and logs the
        // close.
        if (m_remove_ads_interstitial_dialog != null)
        {
            m_dialog_manager.close(m_remove_ads_interstitial_dialog);

            on_close_remove_ads_interstitial_listener();
            CoinDozerMetricsHandler.track_remove_ads_event("Closed", "RemoveAdsInterstitial");
        }
    }

    private void on_internal_banner_touched_listener(AppType app_type)
    {
        // A touch on the internal banner only shows a message when offline.
        if (!NetworkStateManager.isConnected)
        {
            StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
        }
    }
}
