/*
 * Loads the haunted HUD layout in Start. It publishes, as the root named bool
 * HUDHaunted.HasCoinDropIndicator, whether that layout carries a CoinDropIndicatorConfig with a
 * coin drop limiter, then raises on_hud_loaded.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class HUDHaunted : MonoBehaviour
{
    public static event Action on_hud_loaded;

    [SerializeField]
    private ResourceLoader m_hud_layout_loader;

    private NamedValueBool m_has_coin_indicator;

    /// <summary>
    /// Compiled in only when DEBUG or UNITY_EDITOR is defined. It re-reads the config from the
    /// loader's cached layout, updates the bool created by init and raises on_hud_loaded again, so
    /// init must have run first.
    /// </summary>
    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public void debug_update_state()
    {
        GameHelper.wait_to_call(this, () =>
        {
            CoinDropIndicatorConfig config = m_hud_layout_loader.CachedResource.GetComponent<CoinDropIndicatorConfig>();
            m_has_coin_indicator.Value = config != null && config.HasCoinDropLimiter;

            if (on_hud_loaded != null)
            {
                on_hud_loaded.Invoke();
            }
        });
    }

    private void Start()
    {
        init();
    }

    private void init()
    {
        // load the layout
        GameObject hud_layout = m_hud_layout_loader.load();

        // config'ing dependent on the contents of the HUD layout
        CoinDropIndicatorConfig config = hud_layout.GetComponent<CoinDropIndicatorConfig>();
        m_has_coin_indicator = NamedValueRegistry.Root.set_bool("HUDHaunted.HasCoinDropIndicator", (config != null && config.HasCoinDropLimiter));

        if (on_hud_loaded != null)
        {
            on_hud_loaded.Invoke();
        }
    }
}
