/*
 * Drives the jackpot HUD. Start loads the layout, publishes the coin-drop flag and a spin cost of
 * 1, registers three named callbacks on the default registry and raises on_hud_loaded. The spins
 * button either moves the camera to the slot machine or opens the buy dialog together with a
 * resource bar. Buying a spin spends one premium unit, adds one spin and dismisses that bar after
 * a delay. Dismissing the dialog removes the bar and returns the camera.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class HUDJackpot : MonoBehaviour
{
    public static event Action on_hud_loaded;

    [SerializeField]
    private ResourceID m_buy_spins_dialog_resource_id;
    [SerializeField]
    private ResourceID m_cant_afford_spins_dialog_resource_id;
    [SerializeField]
    private ResourceID m_resource_bar_resource_id;
    [SerializeField]
    private LeanplumResourceSelector m_hud_layout_loader;

    [SerializeField]
    private float m_resource_bar_hide_delay = 1.0f;

    private NamedValueBool m_has_coin_indicator;
    private ResourceBar m_resource_bar;

    /// <summary>
    /// Editor and debug-only refresh of the coin-drop flag from the cached layout;
    /// m_has_coin_indicator must already exist from init.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG")]
    public void debug_update_state()
    {
        GameHelper.wait_to_call(this, () =>
        {
            CoinDropIndicatorConfig config = m_hud_layout_loader.Loader.CachedResource.GetComponent<CoinDropIndicatorConfig>();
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
        GameObject hud_layout = m_hud_layout_loader.Loader.load();

        // config'ing dependent on the contents of the HUD layout
        CoinDropIndicatorConfig config = hud_layout.GetComponent<CoinDropIndicatorConfig>();
        m_has_coin_indicator = NamedValueRegistry.Root.set_bool("HUDJackpot.HasCoinDropIndicator", (config != null && config.HasCoinDropLimiter));

        // This matches the 1 checked and spent in on_buy_spin_button_clicked, so both must change
        // together.
        NamedValueRegistry.Root.set_int("HUDJackpot.SpinPremiumCurrencyCost", 1);

        DefaultCallbackRegistry.Instance.register_callback("HUDJackpot.OnSpinsButtonClicked", on_spins_button_clicked);
        DefaultCallbackRegistry.Instance.register_callback("HUDJackpot.OnBuySpinButtonClicked", on_buy_spin_button_clicked);
        DefaultCallbackRegistry.Instance.register_callback("HUDJackpot.OnSpinDialogDismissed", on_spin_dialog_dismissed);

        if (on_hud_loaded != null)
        {
            on_hud_loaded.Invoke();
        }
    }

    private void on_spin_dialog_dismissed(int index, GameObject button)
    {
        if (m_resource_bar != null)
        {
            m_resource_bar.dismiss();
        }

        // The camera returns to the main screen only if it is currently showing the slot machine.
        if (MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.IsViewingSlotMachine)
        {
            MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.play_slot_machine_to_main_screen();
        }
    }

    private void on_spins_button_clicked(int index, GameObject button)
    {
        // Presses are ignored until Menus reports the HUD buttons ready; the press time is then
        // recorded for that gate.
        if (!Menus.IsHUDButtonReady)
        {
            return;
        }
     
        Menus.update_button_press_time();

        if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Spins > 0)
        {
            MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.play_main_screen_to_slot_machine();
        }
        else
        {
            MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_buy_spins_dialog_resource_id);
            // The bar is kept so the buy and dismiss handlers can close it; it is parented to the
            // UI camera transform.
            m_resource_bar = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_resource_bar_resource_id, UICamera.mainCamera.transform).GetComponent<ResourceBar>();
        }
    }

    private void on_buy_spin_button_clicked(int index, GameObject button)
    {
        if (MonoBehaviourSingleton<DozerDollarManager>.Instance.can_spend_dozer_dollars(1))
        {
            MonoBehaviourSingleton<DozerDollarManager>.Instance.spend_dozer_dollars(1, DozerDollarSpendType.MiniGameConsumable, "BuySpin");
            MonoBehaviourSingleton<JackpotSlotMachine>.Instance.add_spins(1);

            if (!MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.IsViewingSlotMachine)
            {
                MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.play_main_screen_to_slot_machine();
            }

            // The bar is dismissed only after m_resource_bar_hide_delay. This relies on
            // on_spins_button_clicked having created m_resource_bar.
            GameHelper.wait_to_call(this, () =>
            {
                m_resource_bar.dismiss();
            }, m_resource_bar_hide_delay);
        }
        else
        {
            MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_cant_afford_spins_dialog_resource_id);
        }
    }
}
