using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

/***
 * Purpose:     Add an IAPSale to your scene.
 * Usage:       Override the activate_internal() and deactivate_internal() methods and implement activation / deactivation functions
 * Required Notes:  IAPSale enables and disables offers during run-time; offers can fail to purchase if the sale objects are improperly removed.
 * Required Notes:  Use names_to_offers to get a list of offers to disable and a list of offers to enable
 * Required Notes:  Use should_activate() to return whether or not the sale is valid
 */
public abstract class IAPSale : MonoBehaviour, IIAPSale
{
    [SerializeField]
    string m_sale_name;

    [SerializeField]
    List<string> m_sales_to_disable = new List<string>();

    [SerializeField]
    List<string> m_sales_to_enable = new List<string>();

    public string SaleName { get { return m_sale_name; } }

    public abstract bool should_activate();

    /// <summary>
    /// Disables first, then enables. If any name is unknown, or a name is in both lists, nothing
    /// changes and activate_internal is not called.
    /// </summary>
    public void activate()
    {
        List<IAPOffer> offers_to_enable = null;
        List<IAPOffer> offers_to_disable = null;
        if (!names_to_offers(out offers_to_disable, out offers_to_enable))
        {
            return;
        }

        // disable other offers
        foreach (IAPOffer offer in offers_to_disable)
        {
            offer.OfferEnabled = false;
        }

        // enable the sale by enabling the prefed offers
        foreach(IAPOffer offer in offers_to_enable)
        {
            offer.OfferEnabled = true;
        }

        activate_internal();
    }

    protected abstract void activate_internal();

    /// <summary>
    /// Mirror of activate: restores the disabled offers and turns the sale offers off, under the
    /// same checks.
    /// </summary>
    public void deactivate()
    {
        List<IAPOffer> offers_to_enable = null;
        List<IAPOffer> offers_to_disable = null;

        // if they are invalid then we can't deactive them
        if (!names_to_offers(out offers_to_disable, out offers_to_enable))
        {
            return;
        }

        // enable others
        foreach (IAPOffer offer in offers_to_disable)
        {
            offer.OfferEnabled = true;
        }

        // deactivate the sale by disabling the sale offers
        foreach (IAPOffer offer in offers_to_enable)
        {
            offer.OfferEnabled = false;
        }

        // let them know that the offers are back on
        deactivate_internal();
    }

    protected abstract void deactivate_internal();

    /// <summary>
    /// On failure both out lists stay null. Empty name lists pass.
    /// </summary>
    private bool names_to_offers(out List<IAPOffer> offers_to_disable, out List<IAPOffer> offers_to_enable)
    {
        offers_to_enable = null;
        offers_to_disable = null;

        List<IAPOffer> offers_to_disable_list = m_sales_to_disable.Select(x => IAPManager.Instance.get_offer_by_name(x)).ToList();

        // offers will be null if they were not found
        if (offers_to_disable_list.Contains(null))
        {
            return false;
        }

        List<IAPOffer> offers_to_enable_list = m_sales_to_enable.Select(x => IAPManager.Instance.get_offer_by_name(x)).ToList();

        // offers will be null if they were not found
        if (offers_to_enable_list.Contains(null))
        {
            return false;
        }

        // if we are going to enable/disable the *same* offer then we need to abort because there will be a race condition or no sale
        IEnumerable<IAPOffer> matches = offers_to_disable_list.Intersect(offers_to_enable_list);
        // Any offer in both lists aborts, since it would end up both enabled and disabled.
        if (matches.Count() > 0)
        {
            return false;
        }

        // success!
        offers_to_disable = offers_to_disable_list;
        offers_to_enable = offers_to_enable_list;
        return true;
    }
}
