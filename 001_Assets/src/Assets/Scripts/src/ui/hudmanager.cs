/*
 * Singleton that owns the machine-specific HUD. Awake registers the instance and caches the tween
 * used for visibility. init must be called after Awake; it hooks machine startup, shutdown and
 * screen changes and creates the HUD's named bools. On startup the HUD prefab that matches the
 * machine type is created under this object and becomes the tween target, and on shutdown it is
 * destroyed. Visibility is reference counted, so nested hide requests need matching shows.
 */
using System;
using System.Linq;
using UnityEngine;

public class HUDManager : MonoBehaviourSingleton<HUDManager>
{
    [Serializable]
    private class HUDReference
    {
        [SerializeField]
        private MachineType m_machine_type;
        [SerializeField]
        private ResourceID m_resource_id;

        public MachineType MachineType
        {
            get { return m_machine_type; }
        }

        public ResourceID ResourceID
        {
            get { return m_resource_id; }
        }
    }

    [SerializeField]
    private HUDReference[] m_hud_references;

    private Transform m_transform;
    private GameObject m_current_hud;
    private UIPlayTweenGC m_hud_visibility_controller;
    private int m_hide_hud_requests;

    private NamedValueBool m_free_premium_currency_button_active;

    private NamedValueBool m_coin_shop_button_position_01_active;
    private NamedValueBool m_coin_shop_button_position_02_active;

    public GameObject CurrentHUD
    {
        get { return m_current_hud; }
    }

    // the HUD layout with the menu screen (A/B test)
    public bool IsMenuScreenEnabled
    {
        get { return ABVariables.HUD_MENU_ENABLED.Value; }
    }

    public void init()
    {
        Machine.on_machine_startup_event += on_machine_startup_listener;
        Machine.on_machine_shutdown_event += on_machine_shutdown_listener;
        Menus.on_after_screen_change_event += on_after_screen_change_listener;

        m_free_premium_currency_button_active = NamedValueRegistry.Root.set_bool("HUD.FreePremiumCurrencyButtonEnabled", false);
        m_coin_shop_button_position_01_active = NamedValueRegistry.Root.set_bool("HUD.CoinShopButtonPosition01Active", false);
        m_coin_shop_button_position_02_active = NamedValueRegistry.Root.set_bool("HUD.CoinShopButtonPosition02Active", false);

        NamedValueRegistry.Root.set_bool("HUD.HUDMenuEnabled", ABVariables.HUD_MENU_ENABLED.Value);

        // With daily gifts disabled the free premium currency flag is set true; otherwise it stays
        // false.
        if (!ABVariables.DAILY_GIFT_ENABLED.Value)
        {
            m_free_premium_currency_button_active.Value = true;
        }

        MonoBehaviourSingleton<DailyGiftSystem>.Instance.IsLocked.on_changed_event += on_is_daily_gift_locked_changed_listener;

        refresh_buttons();
    }

    /// <summary>
    /// Each hide_hud must be paired with a show_hud. The HUD reappears only when the count falls to
    /// zero, and extra shows clamp the count at zero. Example: hide, hide, show leaves the count at
    /// 1 and the HUD hidden; a second show brings it to 0 and plays the tween forward.
    /// </summary>
    public void show_hud()
    {
        m_hide_hud_requests--;
        if (m_hide_hud_requests <= 0)
        {
            m_hide_hud_requests = 0;
            m_hud_visibility_controller.Play(true);
        }
    }

    public void hide_hud()
    {
        m_hide_hud_requests++;

        m_hud_visibility_controller.Play(false);
    }

    private void on_machine_startup_listener(Machine machine)
    {
        // The first entry whose machine type matches is used. A machine type with no entry gets no
        // HUD and leaves m_current_hud unchanged.
        HUDReference hud_reference = m_hud_references.FirstOrDefault(x => x.MachineType == machine.MachineType);

        if (hud_reference == null)
        {
            return;
        }
        
        m_current_hud = MonoBehaviourSingleton<ResourceManager>.Instance.create(hud_reference.ResourceID, m_transform);
        m_hud_visibility_controller.tweenTarget = m_current_hud;
    }

    public void refresh_buttons()
    {
        // determine which button should show, C03 vs C04
        m_coin_shop_button_position_01_active.Value = ABVariables.DAILY_GIFT_ENABLED.Value && MonoBehaviourSingleton<DailyGiftSystem>.Instance.IsLocked.Value;
        // The two flags are complements. Position 01 is true only when daily gifts are enabled and
        // locked; position 02 is true in every other case, so exactly one of them is set.
        m_coin_shop_button_position_02_active.Value = !ABVariables.DAILY_GIFT_ENABLED.Value || !MonoBehaviourSingleton<DailyGiftSystem>.Instance.IsLocked.Value;
    }

    private void on_is_daily_gift_locked_changed_listener(NamedValueBase named_value)
    {
        refresh_buttons();
    }

    private void on_machine_shutdown_listener(Machine machine)
    {
        GameObject.Destroy(m_current_hud);
    }

    private void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_change_was_forced)
    {
        // Main, Welcome, Settings and Info use layer 9; every other screen uses layer 14.
        if (new_screen != ScreenType.Main &&
            new_screen != ScreenType.Welcome &&
            new_screen != ScreenType.Settings &&
            new_screen != ScreenType.Info)
        {
            NGUITools.SetLayer(gameObject, 14);
        }
        else
        {
            NGUITools.SetLayer(gameObject, 9);
        }
    }

    private void Awake()
    {
        Instance = this;
        m_transform = transform;
        m_hud_visibility_controller = GetComponent<UIPlayTweenGC>();
    }
}
