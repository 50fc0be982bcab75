using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog for the manage treasure flow.
/// </summary>
public class TreasureManagerDialog : MonoBehaviour, IDialogCallbacks, ICDNamedValueRegistry, ICallbackRegistry
{
    /// <summary>
    /// Callback registry, holding callbacks for GameObjects.
    /// </summary>
    private CallbackRegistry m_callback_registry = new CallbackRegistry();

    /// <summary>
    /// Value registry for named values.
    /// </summary>
    private CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();

    /// <summary>
    /// The number of common treasures you have.
    /// </summary>
    private SmartValue<int> m_common_count_value;

    /// <summary>
    /// The number of uncommon treasures you have.
    /// </summary>
    private SmartValue<int> m_uncommon_count_value;

    /// <summary>
    /// The number of rare treasures you have.
    /// </summary>
    private SmartValue<int> m_rare_count_value;

    /// <summary>
    /// The number of dozer dollars you'll get when you trade in.
    /// </summary>
    private SmartValue<int> m_dozer_dollar_reward_value;

    /// <summary>
    /// Whether or not we can trade in.
    /// </summary>
    private SmartValue<bool> m_can_trade_in_value;

    /// <summary>
    /// Called at creation.
    /// </summary>
    private void Awake()
    {
        ((ICallbackRegistry)this).register_callback("trade_in", this.trade_in);
    }

    /// <summary>
    /// Update the list of named values.
    /// </summary>
    private void update_named_values()
    {
        // The values are created and registered on the first update only, so later calls just
        // refresh them. on_enable is the first caller.
        if (m_common_count_value == null)
        {
            m_common_count_value = new SmartValue<int>("CommonCount");
            m_named_values.register_value(m_common_count_value.Name, m_common_count_value);
        }
        if (m_uncommon_count_value == null)
        {
            m_uncommon_count_value = new SmartValue<int>("UncommonCount");
            m_named_values.register_value(m_uncommon_count_value.Name, m_uncommon_count_value);
        }
        if (m_rare_count_value == null)
        {
            m_rare_count_value = new SmartValue<int>("RareCount");
            m_named_values.register_value(m_rare_count_value.Name, m_rare_count_value);
        }
        if (m_dozer_dollar_reward_value == null)
        {
            m_dozer_dollar_reward_value = new SmartValue<int>("DozerDollarReward");
            m_named_values.register_value(m_dozer_dollar_reward_value.Name, m_dozer_dollar_reward_value);
        }
        if (m_can_trade_in_value == null)
        {
            m_can_trade_in_value = new SmartValue<bool>("CanTradeIn");
            m_named_values.register_value(m_can_trade_in_value.Name, m_can_trade_in_value);
        }

        // The counts are read once, so the shown counts and the trade-in check always agree.
        int common_count = MonoBehaviourSingleton<KompuGacha>.Instance.CommonCount;
        int uncommon_count = MonoBehaviourSingleton<KompuGacha>.Instance.UncommonCount;
        int rare_count = MonoBehaviourSingleton<KompuGacha>.Instance.RareCount;
        m_common_count_value.Value = common_count;
        m_uncommon_count_value.Value = uncommon_count;
        m_rare_count_value.Value = rare_count;
        m_dozer_dollar_reward_value.Value = ABVariables.TAPJOY_DOZER_DOLLAR_REWARD_AMOUNT.Value;
        // A trade-in needs at least one treasure of each tier. For example, 3 common, 2 uncommon
        // and 0 rare gives false.
        m_can_trade_in_value.Value = common_count > 0 && uncommon_count > 0 && rare_count > 0;
    }

    /// <summary>
    /// Called when trading in to the store.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="game_object">Game object.</param>
    void trade_in(int index, GameObject game_object)
    {
        // Refresh after trading in, so the counts and CanTradeIn show the new state at once.
        MonoBehaviourSingleton<KompuGacha>.Instance.trade_in();
        update_named_values();
    }

    /// <summary>
    /// The ICallbackRegistry members forward to the private registry. Awake registers "trade_in"
    /// through the explicit interface.
    /// </summary>
    bool ICallbackRegistry.call(string name, int index, GameObject game_object)
    {
        return m_callback_registry.call(name, index, game_object);
    }

    void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
    {
        m_callback_registry.register_callback(name, callback);
    }

    /// <summary>
    /// The ICDNamedValueRegistry members forward to the private value registry, which holds the
    /// five values registered above.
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

    /// <summary>
    /// Every enable refreshes the counts and reward, so the dialog shows current values each time
    /// it opens.
    /// </summary>
    void IDialogCallbacks.on_enable()
    {
        update_named_values();
    }

    void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, object> param_list)
    {
    }

    void IDialogCallbacks.on_create()
    {
    }

    void IDialogCallbacks.on_destroy()
    {
    }

    void IDialogCallbacks.on_disable()
    {
    }

    void IDialogCallbacks.on_showing()
    {
    }

    void IDialogCallbacks.on_shown()
    {
    }

    void IDialogCallbacks.on_covering()
    {
    }

    void IDialogCallbacks.on_covered()
    {
    }

    void IDialogCallbacks.on_uncovering()
    {
    }

    void IDialogCallbacks.on_uncovered()
    {
    }

    void IDialogCallbacks.on_hiding()
    {
    }

    void IDialogCallbacks.on_hidden()
    {
    }
}
