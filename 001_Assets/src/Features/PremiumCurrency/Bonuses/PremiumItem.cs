/*
 * Base class for items bought with dozer dollars. Each instance subscribes to DozerDollarManager's
 * spent and earned events in Awake and unsubscribes in OnDestroy. Both handlers raise the shared
 * static on_dozer_dollar_updated_event, and a spend whose id matches this item's identifier
 * increments its lifetime count in PlayerPrefs. Subclasses supply the cost and apply_effects, and
 * may add checks to can_activate or set-up work to init.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class PremiumItem : MonoBehaviour
{
    public static event System.Action on_dozer_dollar_updated_event;

    public string Identifier
    {
        get
        {
            return m_identifier;
        }
    }

    public DozerDollarSpendType SpendType
    {
        get
        {
            return m_spend_type;
        }
    }

    /// <summary>
    /// Null unless a subclass supplies dialog parameters.
    /// </summary>
    public virtual Dictionary<DialogParamType, object> DialogDisplayParams
    {
        get
        {
            return null;
        }
    }

	public ResourceID ConfirmationDialogResourceID
    {
        get
        {
            return m_confirmation_dialog_resource_id;
        }
    }

    public abstract int DozerDollarCost { get; }

    // How many times the item was bought, kept in the player prefs.
    public int ActivationsLifetime
    {
        // The key is built from the identifier, so items that share an identifier also share one
        // count.
        get { return PlayerPrefs.GetInt("PremiumItem." + m_identifier + ".ActivationsLifetime", 0); }
        protected set { PlayerPrefs.SetInt("PremiumItem." + m_identifier + ".ActivationsLifetime", value); }
    }

    [SerializeField] protected string m_identifier = string.Empty;
    [SerializeField] private ResourceID m_confirmation_dialog_resource_id;
    [SerializeField] private DozerDollarSpendType m_spend_type = DozerDollarSpendType.ActivateBonusItem;

    protected virtual void Awake()
    {
        DozerDollarManager.on_dozer_dollar_spent_event += on_dozer_dollar_spent_listener;
        DozerDollarManager.on_dozer_dollar_earned_event += on_dozer_dollar_earned_listener;
    }

    protected virtual void OnDestroy()
    {
        DozerDollarManager.on_dozer_dollar_spent_event -= on_dozer_dollar_spent_listener;
        DozerDollarManager.on_dozer_dollar_earned_event -= on_dozer_dollar_earned_listener;
    }

    public virtual bool can_activate()
    {
        return can_afford();
    }

    public virtual bool can_afford()
    {
        int cost = DozerDollarCost;
        // A cost of zero or less counts as affordable without asking the manager.
        return cost <= 0 || MonoBehaviourSingleton<DozerDollarManager>.Instance.can_spend_dozer_dollars(cost);
    }

    public void on_dozer_dollar_earned_listener(int dollars, DozerDollarEarnType type, string metrics_id)
    {
        if (on_dozer_dollar_updated_event != null)
        {
            on_dozer_dollar_updated_event();
        }
    }

    /// <summary>
    /// Every instance hears every spend, so the updated event fires once per live item for each
    /// spend; only the matching item increments its count.
    /// </summary>
    public void on_dozer_dollar_spent_listener(int cost, DozerDollarSpendType type, string id, string source)
    {
        if (id == m_identifier)
        {
            ActivationsLifetime++;
        }

        if (on_dozer_dollar_updated_event != null)
        {
            on_dozer_dollar_updated_event();
        }
    }

    public virtual void init()
    {
    }

    public virtual void apply_effects()
    {
    }
}
