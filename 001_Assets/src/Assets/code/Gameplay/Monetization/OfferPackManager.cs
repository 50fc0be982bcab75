/*
 * Chooses which offer pack is current and mirrors its texts, prices and countdown into named
 * values for the offer dialog. init gathers the child packs, registers those named values and the
 * dialog callbacks, initializes each pack and makes a saved active pack current; otherwise it
 * displays the default shop pack. A pack becomes current through show (used by both placement
 * methods) or update_current_pack. It stops through deactivate_current_pack on expiry, on
 * purchase, or at a new session with an expired offer. Each value update restarts a single
 * countdown coroutine, and static events tell listeners such as ShopManager when an offer starts
 * or ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfferPackManager : MonoBehaviourSingleton<OfferPackManager>
{
    // ******** SERIALIZED MEMBERS ********
    [SerializeField]
    private ResourceID m_starter_pack_dialog;
    [SerializeField]
    private OfferPackBase m_default_shop_pack;
    [SerializeField]
    private float m_time_remaining_update_frequency = 0.9f;

    // ******** INVISIBLE MEMBERS ********
    private NamedValueBool m_offer_is_active;
    private NamedValueBool m_offer_use_larger_icons;
    private NamedValueString m_offer_title;
    private NamedValueInt m_offer_primary_currency;
    private NamedValueInt m_offer_premium_currency;
    private NamedValueString m_offer_strike_through_price;
    private NamedValueString m_offer_price;
    private NamedValueString m_offer_value;
    private NamedValueString m_offer_text;
    private NamedValueString m_offer_time_remaining;
    /// <summary>
    /// Dialog opened most recently by show or the open-dialog callback; it is closed after a
    /// matching purchase.
    /// </summary>
    private GameObject m_offer_pack_dialog_instance;

    // ******** C# PROPERTIES ********
    public OfferPackBase ActivatedOfferThisSession { get; private set; }
    /// <summary>
    /// Filled by init from child components. It is null before that, which
    /// find_offer_pack_by_leanplum_id and update_current_pack check for.
    /// </summary>
    public OfferPackBase[] Packs { get; private set; }
    /// <summary>
    /// Pack whose offer is running; null while only the default shop pack is displayed.
    /// </summary>
    public OfferPackBase CurrentPack { get; private set; }

    // ******** SERIALIZED PROPERTIES ********
    public OfferPackBase DefaultShopPack { get { return m_default_shop_pack; } }
    /// <summary>
    /// Usable only after init, which creates the named value.
    /// </summary>
    public bool IsOfferActive { get { return m_offer_is_active.Value; } }

    // ******** C# EVENTS ********
    public static event Action on_offer_activated_event;
    public static event Action on_offer_deactivated_event;

    public void init()
    {
        // Child order sets priority, because the placements take the first pack that qualifies.
        Packs = GetComponentsInChildren<OfferPackBase>();
        // These named values are what update_offer_values and the countdown coroutine write to.
        m_offer_is_active = NamedValueRegistry.Root.set_bool("OfferPackManager.IsOfferActive", false);
        m_offer_use_larger_icons = NamedValueRegistry.Root.set_bool("OfferPackManager.UseLargerIcons", false);
        m_offer_title = NamedValueRegistry.Root.set_string("OfferPackManager.OfferTitle", string.Empty);
        m_offer_primary_currency = NamedValueRegistry.Root.set_int("OfferPackManager.PrimaryCurrencyAmount", 0);
        m_offer_premium_currency = NamedValueRegistry.Root.set_int("OfferPackManager.PremiumCurrencyAmount", 0);
        m_offer_strike_through_price = NamedValueRegistry.Root.set_string("OfferPackManager.StrikeThroughPrice", string.Empty);
        m_offer_price = NamedValueRegistry.Root.set_string("OfferPackManager.Price", string.Empty);
        m_offer_value = NamedValueRegistry.Root.set_string("OfferPackManager.OfferValue", string.Empty);
        m_offer_text = NamedValueRegistry.Root.set_string("OfferPackManager.OfferText", string.Empty);
        m_offer_time_remaining = NamedValueRegistry.Root.set_string("OfferPackManager.TimeRemaining", string.Empty);
        
        DefaultCallbackRegistry.Instance.register_callback("OfferPackManager.on_purchase_starter_pack", on_purchase_starter_pack);
        DefaultCallbackRegistry.Instance.register_callback("OfferPackManager.on_open_starter_pack_dialog", on_open_starter_pack_dialog);

        IAPManager.Instance.on_purchase_successful_event += on_purchase_successful_listener;
        Main.on_before_save_event += on_before_save_listener;
        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
        // If IAP is not ready yet, prices are fetched later by
        // on_iap_manager_initialized_listener.
        if (!IAPManager.Instance.Initialized)
        {
            IAPManager.Instance.on_initialized_event += on_iap_manager_initialized_listener;
        }
        
        foreach (OfferPackBase pack in Packs)
        {
            pack.init();
            // Each active pack is made current in turn, so with several active packs the last one
            // in child order ends up current.
            if (pack.IsOfferActive)
            {
                update_offer_values(pack, true);
            }
        }
        // With no active pack, the default shop pack's values are displayed, but it is not made
        // current and IsOfferActive stays false.
        if (CurrentPack == null)
        {
            update_offer_values(m_default_shop_pack);
        }
    }
    // The pack whose offer name is the value of the given Leanplum variable
    public OfferPackBase find_offer_pack_by_leanplum_id(string offer_name_leanplum_id)
    {
        // A missing or empty variable yields null before any pack is compared.
        string offer_name = ABVariables.get_string(offer_name_leanplum_id, null);
        if (Packs == null || string.IsNullOrEmpty(offer_name))
        {
            return null;
        }

        foreach (OfferPackBase pack in Packs)
        {
            if (pack.OfferName == offer_name)
            {
                return pack;
            }
        }
        return null;
    }
    // Brings the current pack in line with the packs' state: an expired current pack ends, an active pack becomes current
    public void update_current_pack()
    {
        if (Packs == null)
        {
            return;
        }

        // Example: a current pack whose duration has run out is ended first, which displays the
        // default pack. The loop below can then promote another pack that is still active and
        // unexpired.
        if (CurrentPack != null && CurrentPack.IsTimerExpired)
        {
            deactivate_current_pack();
        }

        if (CurrentPack != null)
        {
            return;
        }

        foreach (OfferPackBase pack in Packs)
        {
            if (pack.IsOfferActive && !pack.IsTimerExpired)
            {
                update_offer_values(pack, true);
                return;
            }
        }
    }
    public void show(OfferPackBase offer)
    {
        m_offer_pack_dialog_instance = DialogManager.Instance.open_from_id(m_starter_pack_dialog);
        // StartDate is set only at the first showing, so later showings keep counting from the
        // original start.
        if (offer.IsWaitingForActivation)
        {
            offer.StartDate = DateTime.Now;
        }
        offer.IsOfferActive = true;
        // Recording this pack blocks every other pack's activation requirement for the rest of the
        // session.
        ActivatedOfferThisSession = offer;

        update_offer_values(offer, true);
    }
    public bool show_placement_post_welcome_screen()
    {
        // Packs are tried in child order, and only the first that qualifies is shown.
        foreach (OfferPackBase pack in Packs)
        {
            if (pack.CanShowPlacementPostWelcomeScreen)
            {
                show(pack);
                return true;
            }
        }

        return false;
    }
    public bool show_placement_out_of_coins()
    {
        foreach (OfferPackBase pack in Packs)
        {
            if (pack.CanShowPlacementOutOfCoins)
            {
                show(pack);
                // Set after show, so this pack's out-of-coins placement is not offered again until
                // a new session.
                pack.HasShownPlacementOutOfCoin = true;
                return true;
            }
        }

        return false;
    }

    private void update_offer_values(OfferPackBase offer, bool has_offer_activated_activate = false)
    {
        // Stops the running countdown so that only one coroutine writes the time text; it is
        // restarted at the end.
        StopAllCoroutines();

        m_offer_use_larger_icons.Value = offer.UseLargerIcons;

        m_offer_title.Value = offer.Title;
        m_offer_primary_currency.Value = offer.PrimaryCurrency;
        m_offer_premium_currency.Value = offer.PremiumCurrency;
        m_offer_strike_through_price.Value = offer.StrikeThroughPriceText;
        // An empty price (offer not fetched yet) shows the word Buy instead.
        m_offer_price.Value = string.IsNullOrEmpty(offer.PriceText) ? "Buy" : offer.PriceText;
        m_offer_value.Value = offer.OfferValueText;
        m_offer_text.Value = offer.OfferText;

        // Without the flag only the displayed values change, and CurrentPack and the active flag
        // keep their values. This is the case when the default shop pack is shown.
        if (has_offer_activated_activate)
        {
            m_offer_is_active.Value = true;
            CurrentPack = offer;
            if (on_offer_activated_event != null)
            {
                on_offer_activated_event();
            }
        }

        StartCoroutine(countdown_update_coroutine());
    }
    private void on_before_save_listener()
    {
        foreach (OfferPackBase pack in Packs)
        {
            pack.save();
        }
    }
    private void on_purchase_successful_listener(IAPOffer offer)
    {
        foreach (OfferPackBase pack in Packs)
        {
            // Because of the break, only the first pack with a matching offer name is awarded.
            if (offer.Name == pack.OfferName)
            {
                pack.award_product();
                // A bought pack that is current ends at once, switching the display back to the
                // default shop pack.
                if (pack == CurrentPack)
                {
                    deactivate_current_pack();
                }

                if (m_offer_pack_dialog_instance != null)
                {
                    DialogManager.Instance.close(m_offer_pack_dialog_instance);
                }
                break;
            }
        }
    }
    private void on_application_resume_listener(bool new_session)
    {
        if (new_session)
        {
            // Only at a new session: an activated offer whose time has run out is forgotten, which
            // lets another pack activate this session, and the current pack is ended.
            if (ActivatedOfferThisSession != null && ActivatedOfferThisSession.IsTimerExpired)
            {
                ActivatedOfferThisSession = null;

                deactivate_current_pack();
            }
        }
    }

    private void on_iap_manager_initialized_listener()
    {
        foreach (OfferPackBase pack in Packs)
        {
            pack.update_iap_offers();
        }
        // Redisplays the current or default pack with fresh prices, without raising the activation
        // event again.
        update_offer_values(CurrentPack == null ? m_default_shop_pack : CurrentPack);
    }
    public void deactivate_current_pack()
    {
        // The shared active flag drops even when no pack was current. The default display and the
        // deactivation event still follow in that case.
        m_offer_is_active.Value = false;
        if (CurrentPack != null)
        {
            CurrentPack.IsOfferActive = false;
            CurrentPack = null;
        }
        else
        {
            Log.logger.Assert(false, "CurrentPack is null");
        }

        update_offer_values(m_default_shop_pack);
        if (on_offer_deactivated_event != null)
        {
            on_offer_deactivated_event();
        }
    }
    private void on_open_starter_pack_dialog(int index_in, GameObject object_in)
    {
        m_offer_pack_dialog_instance = DialogManager.Instance.open_from_id(m_starter_pack_dialog);
    }
    private void on_purchase_starter_pack(int index_in, GameObject object_in)
    {
        // With no current pack, the buy callback purchases the default shop pack.
        if (CurrentPack == null)
        {
            m_default_shop_pack.purchase();
            return;
        }
        CurrentPack.purchase();
    }
    private IEnumerator countdown_update_coroutine()
    {
        while (true)
        {
            // The time text changes only while a pack is current; with the default pack shown it
            // keeps its last value.
            if (CurrentPack != null)
            {
                m_offer_time_remaining.Value = CurrentPack.TimeRemainingText;
            }
            // Refreshes every m_time_remaining_update_frequency seconds (0.9 by default) until the
            // next StopAllCoroutines.
            yield return new WaitForSeconds(m_time_remaining_update_frequency);
        }
    }

    // ******** UNITY MESSAGES ********
    private void Awake()
    {
        // Instance is set in Awake, but init must still run before any values or Packs are used.
        Instance = this;
    }
}
