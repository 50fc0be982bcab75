/*
 * Drives an out-of-coins dialog: it publishes offerwall and sale flags as named values, routes its
 * free and buy buttons through a local callback registry, and closes its own dialog once coins are
 * added. Sale tracking runs from on_enable to on_disable and coin tracking from on_shown to
 * on_hidden, so each subscription is paired with its removal. Closing goes through the static
 * DialogManager set by init, which must be called before any close.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogOutOfCoins : MonoBehaviour, IDialogCallbacks, ICallbackRegistry
{
    /// <summary>
    /// Shared by every instance; null until init runs.
    /// </summary>
    private static DialogManager s_dialog_manager = null;

    NamedValueBool m_are_offerwalls_and_sale_both_active;
    NamedValueBool m_are_offerwalls_inactive_but_sale_active;

    private CallbackRegistry m_callbacks = new CallbackRegistry();


    void IDialogCallbacks.on_enable()
    {
        // Applied once with the current sale so the flags are correct before the first change
        // event.
        on_sale_active_listener(null, IAPManager.Instance.CurrentSale);
        IAPManager.Instance.on_active_sale_changed_event += on_sale_active_listener;
    }
    void IDialogCallbacks.on_disable()
    {
        IAPManager.Instance.on_active_sale_changed_event -= on_sale_active_listener;
    }
    void IDialogCallbacks.on_shown()
    {
        CoinManager.on_coins_added_event += on_coins_added_listener;
    }
    void IDialogCallbacks.on_hidden()
    {
        CoinManager.on_coins_added_event -= on_coins_added_listener;
    }
    bool ICallbackRegistry.call(string name, int index, GameObject game_object)
    {
        return m_callbacks.call(name,index,game_object);
    }
    void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
    {
        m_callbacks.register_callback(name,callback);
    }
    void IDialogCallbacks.on_parameters(System.Collections.Generic.Dictionary<DialogParamType, object> param_list) { }

    void IDialogCallbacks.on_create() {}
    void IDialogCallbacks.on_destroy() {}
    void IDialogCallbacks.on_showing() { }
    void IDialogCallbacks.on_covering() { }
    void IDialogCallbacks.on_covered() { }
    void IDialogCallbacks.on_uncovering() { }
    void IDialogCallbacks.on_uncovered() { }
    void IDialogCallbacks.on_hiding() { }

    private void Awake()
    {
        ((ICallbackRegistry)this).register_callback("OnFreeButtonClicked", new CallbackRegistryDelegate(free_button_clicked));
        ((ICallbackRegistry)this).register_callback("OnBuyButtonClicked",  new CallbackRegistryDelegate(buy_button_clicked));

        // AreOfferwallsActive is set true here; the two combined flags start false and are kept as
        // handles for later updates.
        NamedValueRegistry.Root.set_bool("AreOfferwallsActive", true);

        m_are_offerwalls_and_sale_both_active       = NamedValueRegistry.Root.set_bool("AreOfferwallsAndSaleBothActive",    false);
        m_are_offerwalls_inactive_but_sale_active   = NamedValueRegistry.Root.set_bool("AreOfferwallsInactiveButSaleActive", false);
    }

    public static void init(DialogManager dialog_manager)
    {
        s_dialog_manager = dialog_manager;
    }

    private void on_sale_active_listener(IIAPSale old_sale, IIAPSale new_sale)
    {
        // The first flag follows whether a sale exists; the second is reset to false on every
        // change.
        m_are_offerwalls_and_sale_both_active.Value          = (new_sale != null);
        m_are_offerwalls_inactive_but_sale_active.Value      = false;
    }

    private void on_coins_added_listener(int amount, int delta, PlayerResourceChangeSource source)
    {
        // Only a positive amount closes the dialog.
        if (amount > 0)
        {
            close_dialog();
        }
    }

    private void free_button_clicked(int index, GameObject button) // free coins incentive
    {
        MonoBehaviourSingleton<IncentiveManager>.Instance.set_current_incentive(IncentiveRewardType.Coins, null);
        MonoBehaviourSingleton<OfferWallManagerCoinDozer>.Instance.show_offerwall(false);
    }

    private void buy_button_clicked(int index, GameObject button) // buy coins
    {
        // The dialog is closed before the shop opens.
        close_dialog();
        DialogShop.open_shop(DialogShop.ShopType.CoinShop, "OutOfCoinsDialog");
    }

    private void close_dialog()
    {
        // Finds the dialog that owns this component by walking up from its object; nothing happens
        // when none is found.
        DialogBase d = DialogBase.find_dialog_base(this.gameObject);
        if (d != null)
        {
            s_dialog_manager.close(d.gameObject);
        }
    }
}
