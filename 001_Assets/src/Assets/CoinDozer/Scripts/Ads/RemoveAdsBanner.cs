/*
 * Self-drawn banner that promotes ad removal, plugged into the ad system as an ad wrapper and an
 * IBanner. Each OnBannerLoadedEvent raises display_count, and once it reaches display_frequency
 * (and both the static and test flags allow), enable succeeds and starts two coroutines. One draws
 * one slice of a texture atlas at the end of every frame while shown, and the other reports the
 * banner as failed after the refresh interval so the system moves on. While shown it sits on the
 * input stack, and a tap released inside it starts the purchase. initialize must run first, since
 * it sizes the rects and finds the callback object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class RemoveAdsBanner : AdWrapperBase, IInputLayer, IBanner
{
    #region Inner Classes

    [System.Serializable]
    public class Banner
    {
        public string m_name;
        public string m_purchase_id;

        /// <summary>
        /// The enabled argument is not stored.
        /// </summary>
        public Banner (string name, string purchase, bool enabled)
        {
            m_name = name;
            m_purchase_id = purchase;
        }
    }

    #endregion

    #region Editor Handled Varaible(s)

    [SerializeField]
    private Banner m_banner;

    [SerializeField]
    private Texture m_banner_atlas;

    /// <summary>
    /// Taken modulo NUM_BANNERS_PER_ATLAS when drawing, so values wrap into 0 to 2.
    /// </summary>
    [SerializeField]
    private int m_atlas_index = 0;

    /// <summary>
    /// Number of OnBannerLoadedEvent raises needed before should_show passes.
    /// </summary>
    [SerializeField]
    private int display_frequency = 25;

    #endregion

    #region Private Constant(s)

    private const float BANNER_HEIGHT = 80f;
    private const float BANNER_WIDTH = 512f;
    private const float ATLAS_HEIGHT = 256f;
    private const float BANNER_SEPARATION = 5f;
    private const int NUM_BANNERS_PER_ATLAS = 3;

    #endregion
    
    #region IBanner Implementation

    bool IBanner.enable (int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
        // Any params_in other than these two strings skips the connectivity check.
        if (params_in == "HasInternet")
        {
            if (!NetworkStateManager.isConnected)
                return false;
        }
        else if (params_in == "NoInternet")
        {
            if (NetworkStateManager.isConnected)
                return false;
        }

        if (!should_show())
            return false;

        // Stored before the early return, but a timer already waiting keeps the interval it
        // started with.
        m_banner_display_time = refresh_frequency_in_sec;

        // Repeated enables return true without starting duplicate coroutines.
        if (m_ads_enabled)
            return true;

        m_ads_enabled = true;
        if (position == AdSystemBannerPosition.Bottom) {
            m_display_rect.y = Screen.height - m_display_rect.height;
        } else {
            m_display_rect.y = 0;
        }

        CoroutineManager.Instance.start_coroutine(this, "remove_ads_banner_display_coroutine", display_banner());
        CoroutineManager.Instance.start_coroutine(this, "remove_ads_banner_update_coroutine", update_banner());

        return true;
    }

    void IBanner.disable ()
    {
        if (!m_ads_enabled)
            return;

        m_ads_enabled = false;
        // The input layer is removed only while showing, mirroring show and hide, so it is never
        // removed twice.
        if (m_is_showing)
        {
            m_is_showing = false;
            InputManager.remove_input_layer(this);
        }

        // These names must match the ones used in enable.
        CoroutineManager.Instance.stop_coroutine(this, "remove_ads_banner_display_coroutine");
        CoroutineManager.Instance.stop_coroutine(this, "remove_ads_banner_update_coroutine");
    }

    void IBanner.show ()
    {
        if (!m_is_showing)
        {
            m_is_showing = true;
            InputManager.add_input_layer(this);
            CoinDozerMetricsHandler.track_remove_ads_event("Displayed", "RemoveAdsBanner" + MultivariativeTestManager.RemoveAdsPrefix);
        }
    }

    void IBanner.hide ()
    {
        if (m_is_showing)
        {
            m_is_showing = false;
            InputManager.remove_input_layer(this);
        }
    }

    void IBanner.next () 
    {
        fail_banner();
    }
    #endregion
    
    #region IInputLayer impmlementation
    
    bool IInputLayer.should_continue_processing (List<TouchResult> touches)
    {
        // Touches outside the rect, or no touches, pass through to lower layers.
        if ((touches.Count < 1) || !m_display_rect.Contains(touches[0].ScreenTouchPosition))
            return true;

        // Only a release acts, so a press or move inside the banner still passes through.
        if (touches[0].Phase != TouchPhase.Ended)
            return true;

        // The banner closes before the connectivity check, so an offline tap is consumed without a
        // purchase.
        close_banner();
        
        if (!NetworkStateManager.isConnected)
            return false;

        SessionManager.set_start_new_session_on_resume(false);
        CoinDozerMetricsHandler.track_remove_ads_event("Pressed", "RemoveAdsBanner" + MultivariativeTestManager.RemoveAdsPrefix);
        MonoBehaviourSingleton<IAPHelper>.Instance.attempt_purchase_by_name(m_banner.m_purchase_id, "RemoveAdsBanner");
        // Reporting failure after the purchase attempt makes the ad system advance past this
        // banner.
        fail_banner();
        return false;
    }
    #endregion

    #region Variable(s)
    
    /// <summary>
    /// Reset to 0 whenever display_banner starts, so each fresh enable needs another full run of
    /// loads.
    /// </summary>
    private int display_count;
    private float m_banner_display_time;
    private float m_banner_interrupt_time = 60f;
    private bool m_ads_enabled = false;
    private bool m_is_showing = false;
    private float m_normalized_banner_height;
    private float m_normalized_true_height;
    private GameObject m_callback_object;
    private Rect m_display_rect;
    private Rect m_source_rect;

    #endregion
    
    #region Properties

    public static bool m_enabled = true;
    public static bool Enabled
    {
        get { return m_enabled; }
        set { m_enabled = value; }
    }
    #endregion
    
    #region Customized Properties/Singleton
    
    private static RemoveAdsBanner s_instance;

   	private static RemoveAdsBanner Instance 
    {
		get { return s_instance; }
		set { s_instance = value; }
	}
	#endregion

    #region AdWrapperBase implementation

    public override string get_identity ()
    {
        return "RemoveAdsBanner";
    }

    public override void initialize(string callback_handler)
    {
        Instance = this;

        // 80/255 is about 0.3137 of the atlas height, and 85/255 (banner plus gap) is about
        // 0.3333.
        m_normalized_banner_height = BANNER_HEIGHT / (ATLAS_HEIGHT - 1f);
        m_normalized_true_height = (BANNER_HEIGHT + BANNER_SEPARATION) / (ATLAS_HEIGHT - 1f);

        m_display_rect.width = Screen.width;
        // Keeps the 512:80 aspect across the full width; a screen 1080 wide gives a rect 168.75
        // pixels tall.
        m_display_rect.height = (BANNER_HEIGHT / BANNER_WIDTH) * Screen.width;
        m_display_rect.x = 0;

        m_source_rect = new Rect();
        m_source_rect.width = 1;
        // With a negative height the source rect runs downward from y by one banner height.
        m_source_rect.height = -m_normalized_banner_height;
        m_source_rect.x = 0;

        m_callback_object = GameObject.Find(callback_handler);

        AdSystem.OnBannerLoadedEvent += other_banner_loaded_listener;
    }

    public override void shutdown() 
    {
        ((IBanner)this).disable();
    }

    public override void enable_test_mode ()
    {
        return;
    }

    public override void create_platform_banner (Hashtable value_table)
    {
        return;
    }

    public override void create_platform_interstitial (Hashtable value_table)
    {
        return;
    }
    #endregion
    
    #region Coroutines

    public IEnumerator display_banner ()
    {
        display_count = 0;

        while (m_ads_enabled)
        {
            // Nothing is drawn while hidden or with no atlas, but the loop keeps running until
            // disabled.
            if (m_is_showing && m_banner_atlas != null)
            {
                GL.PushMatrix();
                GL.LoadPixelMatrix();
                // Example: index 4 wraps to 1, giving y ≈ 0.3333 + 0.3137 ≈ 0.647, so the slice
                // spans about 0.333 to 0.647.
                m_source_rect.y = (m_normalized_true_height * (m_atlas_index % NUM_BANNERS_PER_ATLAS)) + m_normalized_banner_height;
                Graphics.DrawTexture(m_display_rect, m_banner_atlas, m_source_rect, 0, 0, 0, 0);
                GL.PopMatrix();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator update_banner ()
    {
        while (m_ads_enabled)
        {
            // A single wait: the banner shows for one interval, then closes, fails and ends this
            // coroutine.
            yield return new WaitForSeconds(m_banner_display_time);

            // Re-checked because disable may have run during the wait.
            if (!m_ads_enabled)
                break;

            if (m_callback_object != null)
            {
                string closeParam = "RemoveAdsBanner:";
                m_callback_object.SendMessage("closedBanner", closeParam, SendMessageOptions.DontRequireReceiver);
            }

            fail_banner();
            yield break;
        }
    }

    public IEnumerator interrupt_banner ()
    {
        yield return new WaitForSeconds(m_banner_interrupt_time);

        // Runs 60 seconds after a qualifying load elsewhere.
        AdSystem.reset_banner_priority_cycle();
    }
    #endregion
    
    #region Callbacks Listeners
    
    private void other_banner_loaded_listener ()
    {
        display_count++;

        if (should_show())
        {
            CoroutineManager.Instance.start_coroutine(this, "remove_ads_banner_interrupt_coroutine", interrupt_banner());
        }
    }
    #endregion
    
    #region Helper private methods

    private bool should_show ()
    {
        if (!Enabled)
            return false;

        if (!MultivariativeTestManager.RemoveAdsPromoInterval)
            return false;

        // With the default of 25, the 25th load makes the banner eligible.
        if (display_count >= display_frequency) 
            return true;

        return false;
    }

    private void fail_banner ()
    {
        if (m_callback_object != null)
            m_callback_object.SendMessage("failedToLoadBanner", "RemoveAdsBanner:", SendMessageOptions.DontRequireReceiver);         
    }

    private void close_banner ()
    {
        if (m_callback_object != null)
        {
            string closeParam = "RemoveAdsBanner:";
            m_callback_object.SendMessage("closedBanner", closeParam, SendMessageOptions.DontRequireReceiver);
        }
    }
    #endregion
    
    #region Public Helper method

    public static void show_as_next_banner () {
        // Null until initialize has run.
        if (Instance != null)
        {
            // Forcing the count to the threshold lets should_show pass on the next check, if both
            // flags also allow.
            Instance.display_count = Instance.display_frequency;        
            AdSystem.reset_banner_priority_cycle();      
        }
    }
    #endregion
}
