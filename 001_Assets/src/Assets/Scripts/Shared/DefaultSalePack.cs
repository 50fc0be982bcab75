/*
 * Offer pack that never meets its activation requirement and shows the sale manager's
 * remaining-time text.
 */
using UnityEngine;

public class DefaultSalePack : OfferPackBase
{
    public override bool IsActivationRequirementMet
    {
        get
        {
            return false;
        }
    }

    public override string TimeRemainingText
    {
        get
        {
            return ProductSaleManager.SaleTimeRemaining;
        }
    }
}
