/*
 * Drives the collections dialog by binding each child CollectionUI to the collection whose prize
 * line type matches, tracking which collection and prize the player has selected, and publishing
 * that state as named values and named button callbacks. Selection events from the UIs, button
 * clicks and Collection events all lead into update_smart_values, which recomputes every published
 * value from m_selected_collection and m_selected_prize_index. set_handlers must supply the shared
 * managers before the dialog is first enabled, because init reads them. A tier gain records a
 * prize line to scroll to, and the next enable centers the scrolling panel on that line's marker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CollectionsManagerDialog : MonoBehaviour, IDialogCallbacks, ICDNamedValueRegistry, ICallbackRegistry
{
    /// <summary>
    /// For example, a prize line named Gems is sought as the target Gems_Marker.
    /// </summary>
    const string PRIZE_SCROLL_MARKER_SUFFIX = "_Marker"; // Note the prefix is the collection name

    /// <summary>
    /// Shared by every instance and set only through set_handlers; init and update_smart_values
    /// dereference them without null checks.
    /// </summary>
    private static CollectionsManager s_collections_manager = null;
    private static CollectionsManagerUI s_collections_manager_ui = null;
    private static DozerDollarManager s_dozer_dollar_manager = null;

    /// <summary>
    /// When this resource ID is not valid, sold prizes show no flyoff text; otherwise each flyoff
    /// is created under m_sell_text_flyoff_parent.
    /// </summary>
    [SerializeField] private ResourceID m_sell_text_flyoff_resource_id = null;
    [SerializeField] private Transform m_sell_text_flyoff_parent = null;

    private CallbackRegistry m_callbacks = new CallbackRegistry();
    private CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();

    /// <summary>
    /// Gathered once in init from the children; on later enables init resets each one's selection,
    /// and every prize selection is broadcast to all of them.
    /// </summary>
    private CollectionUI[] m_collection_uis;
    private Collection m_selected_collection;
    /// <summary>
    /// -1 means the collection's tier row is selected rather than a prize; otherwise it is a
    /// zero-based index into the collection's ItemPrefabs.
    /// </summary>
    private int m_selected_prize_index = -1;
    /// <summary>
    /// Empty means no jump is pending; a tier increase sets it and the jump coroutine clears it
    /// after seeking.
    /// </summary>
    private string m_collection_to_seek = string.Empty; // This is name instead of reference since the collection may not be unlocked on object enable.
    private ScrollingPanel m_scrollingpanel;
    /// <summary>
    /// Guards init so UI binding, event subscription and value registration happen once;
    /// update_smart_values also returns early until this is set.
    /// </summary>
    private bool m_initialized;

    /// <summary>
    /// Created and registered by name in init, so they stay null until the first init;
    /// update_smart_values is the only place that writes them after that.
    /// </summary>
    private SmartValue<string> m_sell_text;
    private SmartValue<bool> m_is_upgrade_available;
    private SmartValue<bool> m_is_tier_selected;
    private SmartValue<bool> m_is_prize_selected;
    private SmartValue<bool> m_show_info_widget;
    private SmartValue<bool> m_selling_will_lock;
    private SmartValue<bool> m_can_sell;
    private SmartValue<string> m_tier_reward_text;
    private SmartValue<CDComparableGameObject> m_selected_prize_prefab;

    /// <summary>
    /// Reusable sell flyoffs; the list grows only when every pooled flyoff is still playing.
    /// </summary>
    private List<SimpleTextFlyoff> m_sell_flyoff_pool;

#region ICallbackRegistry
    /// <summary>
    /// Forwards to m_callbacks, which holds the sell, back and upgrade handlers registered in init.
    /// </summary>
    void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
    {
        m_callbacks.register_callback(name, callback);
    }

    bool ICallbackRegistry.call(string name, int index, GameObject game_object)
    {
        return m_callbacks.call(name, index, game_object);
    }
#endregion

#region ICDNamedValueRegistry
    /// <summary>
    /// Forwards to m_named_values, where init registers the selection state values under their own
    /// names.
    /// </summary>
    void ICDNamedValueRegistry.register_value(string name, CDNamedValue value_in)
    {
        m_named_values.register_value(name, value_in);
    }

    CDNamedValue ICDNamedValueRegistry.get_named_value(string name)
    {
        return m_named_values.get_named_value(name);
    }

    T ICDNamedValueRegistry.get_named_value<T>(string name)
    {
        return m_named_values.get_named_value<T>(name);
    }

    void ICDNamedValueRegistry.output_debug_info()
    {
        m_named_values.output_debug_info();
    }
#endregion

    void IDialogCallbacks.on_create() { }
    void IDialogCallbacks.on_destroy() { }

    /// <summary>
    /// Runs on every enable: the first enable does full setup, later ones reset each CollectionUI's
    /// selection; then the selection is cleared, values are refreshed and any pending scroll jump
    /// is started.
    /// </summary>
    void IDialogCallbacks.on_enable()
    {
        init();
        m_selected_collection = null;
        update_smart_values();
        StartCoroutine(jump_to_prize_line_coroutine());
    }

    void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, object> param_list) { }
    void IDialogCallbacks.on_disable() { }
    void IDialogCallbacks.on_showing() { }
    void IDialogCallbacks.on_shown() { }
    void IDialogCallbacks.on_covering() { }
    void IDialogCallbacks.on_covered() { }
    void IDialogCallbacks.on_uncovering() { }
    void IDialogCallbacks.on_uncovered() { }
    void IDialogCallbacks.on_hiding() { }
    void IDialogCallbacks.on_hidden() { }

    /// <summary>
    /// These subscriptions last until OnDestroy, so tier gains and sales are still recorded while
    /// the dialog is disabled.
    /// </summary>
    void Awake()
    {
        // Expects a ScrollingPanel on the same GameObject; jump_to_prize_line_coroutine uses it.
        m_scrollingpanel = GetComponent<ScrollingPanel>();
        Collection.on_prize_bonus_level_changed_event += on_prize_bonus_level_changed_listener;
        Collection.on_prize_sold_event += on_prize_sold_listener;
    }

    /// <summary>
    /// Must run before the first enable, since init and update_smart_values use these static
    /// references.
    /// </summary>
    public static void set_handlers(CollectionsManager collections_manager, CollectionsManagerUI collections_manager_ui, DozerDollarManager dozer_dollar_manager)
    {
        s_collections_manager = collections_manager;
        s_collections_manager_ui = collections_manager_ui;
        s_dozer_dollar_manager = dozer_dollar_manager;
    }

    /// <summary>
    /// The first call binds UIs, subscribes to events and registers callbacks and values; every
    /// later call only resets selection state and republishes.
    /// </summary>
    public void init()
    {
        // Don't want to do init more than once, but we need access to the collections in a couple of places here.
        if (m_initialized)
        {
            for (int i = 0; i < m_collection_uis.Length; ++i)
            {
                m_collection_uis[i].on_selection_change(null, -1);
            }
            m_selected_collection = null;
            update_smart_values();
            return;
        }
        m_initialized = true;

        m_collection_uis = GetComponentsInChildren<CollectionUI>();
        int uis_size = m_collection_uis.Length;

        int collections_size = s_collections_manager.Collections.Length;
        // Pairs each collection with the first UI whose PrizeLineName equals its PrizeLineType,
        // then stops searching; a UI with no matching collection is never initialized and its
        // selections are not heard, and a collection with no matching UI gets no tier limit
        // listener.
        for (int collection_index = 0; collection_index < collections_size; ++collection_index)
        {
            for (int ui_index = 0; ui_index < uis_size; ++ui_index)
            {
                if (m_collection_uis[ui_index].PrizeLineName == s_collections_manager.Collections[collection_index].PrizeLineType)
                {
                    m_collection_uis[ui_index].init(s_collections_manager.Collections[collection_index], s_collections_manager_ui);
                    m_collection_uis[ui_index].on_prize_selected_event += on_prize_selected_listener;
                    s_collections_manager.Collections[collection_index].on_tier_limit_unlock_event += on_tier_limit_unlock_listener;
                    break;
                }
            }
        }

        // Names under which the dialog's buttons reach these handlers through
        // ICallbackRegistry.call.
        m_callbacks.register_callback("on_sell_button_clicked", on_sell_button_clicked);
        m_callbacks.register_callback("on_info_back_button_clicked", on_info_back_button_clicked);
        m_callbacks.register_callback("on_upgrade_button_clicked", on_upgrade_button_clicked);

        m_sell_text = new SmartValue<string>("SellText");
        m_is_upgrade_available = new SmartValue<bool>("UpgradeAvailable");
        m_is_tier_selected = new SmartValue<bool>("IsTierSelected");
        m_is_prize_selected = new SmartValue<bool>("IsPrizeSelected");
        m_show_info_widget = new SmartValue<bool>("ShowInfoWidget", false);
        m_can_sell = new SmartValue<bool>("CanSell", false);
        m_selling_will_lock = new SmartValue<bool>("SellingWillLock");
        m_selected_prize_prefab = new SmartValue<CDComparableGameObject>("SelectedPrizePrefab");
        m_tier_reward_text = new SmartValue<string>("TierRewardText");

        // Each value is registered under its own Name, so lookups through get_named_value use the
        // same strings passed to the constructors above.
        m_named_values.register_value(m_sell_text.Name, m_sell_text);
        m_named_values.register_value(m_is_upgrade_available.Name, m_is_upgrade_available);
        m_named_values.register_value(m_is_tier_selected.Name, m_is_tier_selected);
        m_named_values.register_value(m_is_prize_selected.Name, m_is_prize_selected);
        m_named_values.register_value(m_can_sell.Name, m_can_sell);
        m_named_values.register_value(m_show_info_widget.Name, m_show_info_widget);
        m_named_values.register_value(m_selling_will_lock.Name, m_selling_will_lock);
        m_named_values.register_value(m_selected_prize_prefab.Name, m_selected_prize_prefab);
        m_named_values.register_value(m_tier_reward_text.Name, m_tier_reward_text);

        m_sell_flyoff_pool = new List<SimpleTextFlyoff>();
        // Publishes the initial nothing-selected state.
        update_smart_values();
    }

    /// <summary>
    /// Recomputes all published values after a collection reports a tier limit unlock; the tier
    /// level itself is not used.
    /// </summary>
    void on_tier_limit_unlock_listener(int tier_level)
    {
        update_smart_values();
    }

    /// <summary>
    /// Tells every UI about the selection, then turns the UI index into a prize index:
    /// selection_index 0 becomes -1, the tier row, and selection_index 3 becomes prize 2.
    /// </summary>
    void on_prize_selected_listener(string collection_name, int selection_index)
    {
        int ui_count = m_collection_uis.Length;
        for (int i = 0; i < ui_count; ++i)
        {
            m_collection_uis[i].on_selection_change(collection_name, selection_index);
        }

        // A null result is treated by update_smart_values as nothing selected.
        m_selected_collection = s_collections_manager.find_collection_by_type(collection_name);
        m_selected_prize_index = selection_index - 1;
        update_smart_values();
    }

    /// <summary>
    /// Recomputes every published value from the current selection; call it after any change to
    /// m_selected_collection, m_selected_prize_index or the selected collection's state.
    /// </summary>
    void update_smart_values()
    {
        // Play it safe (matters for scrolling panel).
        if (!m_initialized)
        {
            return;
        }

        if (m_selected_collection != null)
        {
            // Upgrading is offered only with the tier row selected, the Dozer Dollars feature
            // unlocked and a tier unlock available in the collection.
            m_is_upgrade_available.Value = m_selected_collection.is_tier_unlock_available() && !s_dozer_dollar_manager.DozerDollarsFeatureLocked && m_selected_prize_index == -1;

            string base_bonus = m_selected_collection.CollectionDisplayInfo.base_bonus_text;
            string unlocked_bonus = m_selected_collection.CollectionDisplayInfo.higher_tier_bonus_text;
            // Tier 0 shows only the base bonus text; any higher tier appends the higher tier text
            // after a space, so A and B give "A B".
            m_tier_reward_text.Value = m_selected_collection.Tier == 0 ? base_bonus : base_bonus + " " + unlocked_bonus;

            if (m_selected_prize_index == -1)
            {
                m_is_tier_selected.Value = true;
                m_is_prize_selected.Value = false;
                m_selected_prize_prefab.Value = new CDComparableGameObject(null);
                m_selling_will_lock.Value = false;
                m_can_sell.Value = false;
                // Selecting the tier row may open the unlock tiers popup, subject to the checks
                // and cooldown in CollectionsManagerUI.show_popup_for_bonus_button_hit; this runs
                // on every refresh while the tier row stays selected.
                s_collections_manager_ui.show_popup_for_bonus_button_hit(m_selected_collection);
            }
            else
            {
                m_is_tier_selected.Value = false;
                m_is_prize_selected.Value = true;
                m_selected_prize_prefab.Value = new CDComparableGameObject(m_selected_collection.get_prize_display_prefab(m_selected_prize_index));
                m_selling_will_lock.Value = m_selected_collection.will_selling_lock_bonus(m_selected_prize_index);
                // Selling needs at least one of the prize owned; a count of 0 disables it.
                m_can_sell.Value = m_selected_collection.get_prize_count(m_selected_prize_index) >= 1;

                // Example: a rare prize named Gem with SellValue 50 yields "Sell 1 Rare Gem for 50
                // Coins."; a prize that is not rare leaves out the word Rare.
                string sell_str = string.Format("Sell 1 {0}{1} for {2} Coins.", m_selected_collection.ItemPrefabs[m_selected_prize_index].IsRare ? "Rare " : string.Empty, m_selected_collection.ItemPrefabs[m_selected_prize_index].DisplayName, m_selected_collection.ItemPrefabs[m_selected_prize_index].SellValue.ToString());
                m_sell_text.Value = sell_str;
            }
        }
        else
        {
            // Nothing selected hides both selection views; upgrade availability, tier text and
            // sell text keep their last values.
            m_is_tier_selected.Value = false;
            m_is_prize_selected.Value = false;
            m_selected_prize_prefab.Value = new CDComparableGameObject(null);
            m_selling_will_lock.Value = false;
            m_can_sell.Value = false;
        }

        // The info widget shows whenever either the tier row or a prize is selected.
        m_show_info_widget.Value = m_is_tier_selected.Value || m_is_prize_selected.Value;
    }

    /// <summary>
    /// Sells at the current prize index, then refreshes so the count, sell availability and lock
    /// warning follow the sale.
    /// </summary>
    void on_sell_button_clicked(int index, GameObject game_object)
    {
        if (m_selected_collection != null)
        {
            m_selected_collection.sell_trinket(m_selected_prize_index);
            update_smart_values();
        }
    }

    /// <summary>
    /// Clears the selection and publishes the nothing-selected state, which hides the info widget.
    /// </summary>
    void on_info_back_button_clicked(int index, GameObject game_object)
    {
        m_selected_collection = null;
        update_smart_values();
    }

    /// <summary>
    /// Opens the unlock tiers popup directly, without the cooldown and availability checks of
    /// show_popup_for_bonus_button_hit.
    /// </summary>
    void on_upgrade_button_clicked(int index, GameObject game_object)
    {
        if (m_selected_collection != null)
        {
            s_collections_manager_ui.show_unlock_tiers_popup(m_selected_collection);
            update_smart_values();
        }
    }

    IEnumerator jump_to_prize_line_coroutine()
    {
        yield return null; // Wait a frame for the scrolling panel's Start().
        // Centers the panel on the marker of the prize line whose tier last rose, then clears the
        // request so the next enable does not jump again.
        if (m_collection_to_seek != string.Empty)
        {
            m_scrollingpanel.jump_to_target(m_collection_to_seek + PRIZE_SCROLL_MARKER_SUFFIX, ScrollingPanel.SeekMode.center);
            m_collection_to_seek = string.Empty;
        }
    }

    /// <summary>
    /// Only tier increases request a jump, and a later increase overwrites an earlier pending one.
    /// </summary>
    void on_prize_bonus_level_changed_listener(string prize_line_name, int tier_before, int tier_now)
    {
        if (tier_before < tier_now)
        {
            m_collection_to_seek = prize_line_name;
        }
    }

    void on_prize_sold_listener(int sell_value)
    {
        if (!m_sell_text_flyoff_resource_id.IsValid)
        {
            return;
        }

        // Reuses the first pooled flyoff that is not playing; only when all are busy is a new one
        // created and pooled.
        SimpleTextFlyoff sell_flyoff = m_sell_flyoff_pool.FirstOrDefault(x => !x.IsPlaying);
        if (sell_flyoff == null)
        {
            sell_flyoff = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_sell_text_flyoff_resource_id, m_sell_text_flyoff_parent).GetComponent<SimpleTextFlyoff>();
            m_sell_flyoff_pool.Add(sell_flyoff);
        }

        // Skips showing when the created object has no SimpleTextFlyoff; otherwise the value 50
        // shows as "+50".
        if (sell_flyoff != null)
        {
            sell_flyoff.show("+" + sell_value);
        }
    }

    /// <summary>
    /// Removes the static subscriptions made in Awake, which would otherwise keep this destroyed
    /// dialog's handlers on the Collection events.
    /// </summary>
    void OnDestroy()
    {
        Collection.on_prize_bonus_level_changed_event -= on_prize_bonus_level_changed_listener;
        Collection.on_prize_sold_event -= on_prize_sold_listener;
    }
}
