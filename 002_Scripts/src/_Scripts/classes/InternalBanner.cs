/*
 * Shows self-hosted banner ads drawn from texture atlases and opens the advertised app when a
 * banner is tapped. initialize must run first to size the on-screen and source rectangles and find
 * the callback object. IBanner.enable then picks a starting banner, places it at the top or bottom
 * of the screen, and starts two coroutines: display_banner draws the current banner every frame
 * while it is shown, and update_banner advances to the next enabled banner on a timer. The shared
 * m_current_banner and m_ads_enabled fields tie these together, and show/hide register the banner
 * as an input layer so taps reach should_continue_processing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class InternalBanner : AdWrapperBase, IBanner, IInputLayer
{
    /// <summary>
    /// Atlas layout constants in texture pixels: each atlas holds three 80-pixel-tall banner slots
    /// stacked vertically.
    /// </summary>
    const string BANNER_ID = "INTERNAL_AD_BANNER";
    const float BANNER_HEIGHT = 80.0f;
    const float BANNER_WIDTH = 512.0f;
    const float ATLAS_HEIGHT = 256.0f;
    const float BANNER_SEPARATION = 5.0f;
    const int NUM_BANNERS_PER_ATLAS = 3;

    // Banner
    float m_banner_display_time;
    /// <summary>
    /// Gates both coroutine loops; clearing it ends them on their next pass.
    /// </summary>
    bool m_ads_enabled;
    /// <summary>
    /// True only while this object is registered with InputManager, so add and remove stay paired.
    /// </summary>
    bool m_is_showing;

    /// <summary>
    /// Index into m_banner_list; both the atlas slot and the texture drawn are derived from it.
    /// </summary>
    int m_current_banner;
    float m_normalized_banner_height;
    float m_normalized_true_height;
    GameObject m_callback_object;
    Rect m_display_rect;
    Rect m_source_rect;

    [SerializeField]
    List<Banner> m_banner_list = new List<Banner>();

    [SerializeField]
    List<Texture> m_banner_atlas = new List<Texture>();

    [System.Serializable]
    public class Banner
    {
        public string m_name;
        public int m_texture_id;
        public bool m_is_enabled;
        public AppType m_url_type;

        public Banner(string name, int texture_id, AppType type, bool enabled)
        {
            m_name = name;
            m_is_enabled = enabled;
            m_texture_id = texture_id;
            m_url_type = type;
        }
    }

    //
    // Public Exports
    //
    public static event Action<AppType> OnTouchedBannerEvent;

    /// <summary>
    /// A params_in of "HasInternet" or "NoInternet" refuses to enable unless the network state
    /// matches; any other string skips the check.
    /// </summary>
    bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
    {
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

        // The refresh period is updated even when already enabled, so a repeat call only changes
        // the timer used after the next wait.
        m_banner_display_time = refresh_frequency_in_sec;
        if (m_ads_enabled == true)
        {
            return true;
        }

        m_ads_enabled = true;
        System.Random rand = new System.Random();
        // With an empty list Next(0, 0) gives 0, and the loop below is skipped because Find
        // returns null.
        m_current_banner = rand.Next(0, m_banner_list.Count);
        // Steps forward from the random start until an enabled banner is reached; the Find check
        // stops this looping forever when none are enabled.
        while (m_banner_list.Find(x => x.m_is_enabled == true) != null && m_banner_list[m_current_banner].m_is_enabled == false)
        {
            m_current_banner = (m_current_banner + 1) % m_banner_list.Count;
        }

        if (position == AdSystemBannerPosition.Top)
        {
            // GL.LoadPixelMatrix puts y = 0 at the bottom of the screen, so the top position is
            // the screen height minus the banner height.
            m_display_rect.y = Screen.height - m_display_rect.height;
        }
        else
        {
            m_display_rect.y = 0.0f;
        }

        CoroutineManager.Instance.start_coroutine(this, "internal_banner_display_coroutine", display_banner());
        CoroutineManager.Instance.start_coroutine(this, "internal_banner_update_coroutine", update_banner());

        return true;
    }

    void IBanner.disable()
    {
        if (m_ads_enabled == false)
        {   // is already disabled
            return;
        }

        m_ads_enabled = false;

        // Disabling while visible also removes the input layer so taps stop being consumed.
        if (m_is_showing == true)
        {
            m_is_showing = false;
            InputManager.remove_input_layer(this);
        }

        CoroutineManager.Instance.stop_coroutine(this, "internal_banner_display_coroutine");
        CoroutineManager.Instance.stop_coroutine(this, "internal_banner_update_coroutine");
    }

    void IBanner.show()
    {
        if (m_is_showing == false)
        {
            m_is_showing = true;
            InputManager.add_input_layer(this);
        }
    }

    void IBanner.hide()
    {
        if (m_is_showing == true)
        {
            m_is_showing = false;
            InputManager.remove_input_layer(this);
        }
    }

    void IBanner.next()
    {
        // The do-while ends because at least one enabled banner exists, even if it is the current
        // one.
        if (m_banner_list.Find(x => x.m_is_enabled == true) != null)
        {   // return immediately if no elements are enabled
            do
            {
                m_current_banner = (m_current_banner + 1) % m_banner_list.Count;
            }
            while (m_banner_list[m_current_banner].m_is_enabled == false);
        }
    }

    bool IInputLayer.should_continue_processing(List<TouchResult> touches)
    {
        // Returning true lets lower input layers handle the touch; only the first touch, on
        // release inside the banner, is consumed.
        if(touches.Count < 1)
            return true;

        // is ad banner touched?
        if(m_display_rect.Contains(touches[0].ScreenTouchPosition) == false)
            return true;

        if(touches[0].Phase != TouchPhase.Ended)
            return true;

        // determine url to display and open it
        AppType this_type = m_banner_list[m_current_banner].m_url_type;

        // signal banner has been clicked
        if (OnTouchedBannerEvent != null)
        {
            // Listeners and callback messages fire before the network check, so a tap is reported
            // even when offline.
            OnTouchedBannerEvent(this_type);
        }

        m_callback_object.SendMessage("banner_clicked_listener", "InternalBanner", SendMessageOptions.DontRequireReceiver);
        m_callback_object.SendMessage("track_banner_clicked_listener", "InternalBanner", SendMessageOptions.DontRequireReceiver);

        if(NetworkStateManager.isConnected == false)
            return false;

        string target_package = URLData.Instance.get_package_by_app_type(this_type);
        string target_url = URLData.Instance.get_url_by_app_type(this_type);

        if (!string.IsNullOrEmpty(target_package) && !string.IsNullOrEmpty(target_url))
        {
            // Stops the return from the launched app from being treated as a new session.
            SessionManager.set_start_new_session_on_resume(false);
            MarketUtilities.launch_application(target_package, target_url);
        }

        // False consumes the touch whether or not an app was launched.
        return false;
    }

    //
    //
    // AINterface
    //
    //
    public override string get_identity()
    {
        return "InternalBanner";
    }

    public override void initialize(string callback_handler)
    {
        // 80 / 255 is about 0.3137, the banner height as a fraction of the atlas, while each slot
        // spans 1/3.
        m_normalized_banner_height = BANNER_HEIGHT / (ATLAS_HEIGHT - 1.0f);
        m_normalized_true_height = 1.0f / NUM_BANNERS_PER_ATLAS;
        m_display_rect.width = Screen.width;            // needs to be screen width for pixel precision rendering
        // Keeps the 512:80 ratio; for example, a 1080-pixel-wide screen gives a 168.75-pixel-tall
        // banner.
        m_display_rect.height = (BANNER_HEIGHT / BANNER_WIDTH) * Screen.width; // maintain proper aspect ratio
        m_display_rect.x = 0.0f;
        m_source_rect = new Rect();
        m_source_rect.width = 1.0f;
        // The negative height makes DrawTexture sample downward from the y set in display_banner.
        m_source_rect.height = -m_normalized_banner_height; // negate the height so that it is drawn upside-down (b/c unity assumes OpenGL coords)
        m_source_rect.x = 0.0f;

        m_callback_object = GameObject.Find(callback_handler);
    }

    /// <summary>
    /// Disabling first stops the coroutines before the list they index is cleared.
    /// </summary>
    public override void shutdown()
    {
        ((IBanner)this).disable();
        m_banner_list.Clear();
    }

    public override void enable_test_mode() { }
    public override void create_platform_banner(System.Collections.Hashtable value_table) { }
    public override void create_platform_interstitial(System.Collections.Hashtable value_table) { }

    /// <summary>
    /// Draws the first atlas slot of the given texture every frame with no exit condition, so the
    /// caller must stop it.
    /// </summary>
    static public IEnumerator debug_display_placeholder_banner(Texture texture)
    {
        float normalized_banner_height = BANNER_HEIGHT / (ATLAS_HEIGHT - 1.0f);
        Rect source_rect = new Rect();
        source_rect.width = 1.0f;
        source_rect.height = -normalized_banner_height;
        source_rect.x = 0.0f;
        source_rect.y = normalized_banner_height; // start mutant banner list at the right location

        Rect display_rect = new Rect();
        display_rect.width  = Screen.width;
        display_rect.height = (BANNER_HEIGHT / BANNER_WIDTH) * Screen.width;
        display_rect.x = 0.0f;

        while (true)
        {
            GL.PushMatrix();
            GL.LoadPixelMatrix();
            Graphics.DrawTexture(display_rect, texture, source_rect, 0, 0, 0, 0);
            GL.PopMatrix();

            yield return new WaitForEndOfFrame();
        }
    }

    //
    // Co-routines
    //
    public IEnumerator display_banner()
    {
        while (m_ads_enabled)
        {
            if (m_is_showing == true && m_banner_atlas.Count > 0)
            {
                GL.PushMatrix();
                GL.LoadPixelMatrix();
                // For banner 4: 4 % 3 = 1, so y = 0.3333 + 0.3137 = 0.647, and the negative height
                // samples from 0.647 down to 0.3333, the middle slot.
                m_source_rect.y = m_normalized_true_height * (m_current_banner % NUM_BANNERS_PER_ATLAS) + m_normalized_banner_height; // start banner scroller at the right location
                // m_texture_id picks which atlas holds the banner, while the list index picks the
                // slot within it.
                Graphics.DrawTexture(m_display_rect, m_banner_atlas[m_banner_list[m_current_banner].m_texture_id], m_source_rect, 0, 0, 0, 0);
                GL.PopMatrix();
            }

            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator update_banner()
    {
        while (m_ads_enabled)
        {
            yield return new WaitForSeconds(m_banner_display_time);

            // The flag is checked again because disable may have run during the wait.
            if (m_ads_enabled == true)
            {
                if (m_banner_list.Find(x => x.m_is_enabled == true) != null)
                {   // return immediately if no elements are enabled
                    do
                    {
                        m_current_banner = (m_current_banner + 1) % m_banner_list.Count;
                    }
                    while (m_banner_list[m_current_banner].m_is_enabled == false);
                }

                if (m_callback_object != null)
                {
                    // Sent after each rotation so listeners treat every new banner as a fresh
                    // load.
                    m_callback_object.SendMessage("banner_loaded_listener", "InternalBanner", SendMessageOptions.DontRequireReceiver);
                    m_callback_object.SendMessage("track_banner_loaded_listener", "InternalBanner", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
