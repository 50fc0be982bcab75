/*
 * Sells a prize box effect; it cannot be activated while an earlier prize box is still in
 * progress.
 */
using UnityEngine;

public class PrizeBoxPremiumItem : PremiumItem 
{
    public override bool can_activate()
    {
        return base.can_activate() && !CoinEffectPrizeBox.Instance.IsInProgress;
    }

	public override void apply_effects()
	{
		CoinEffectPrizeBox.Instance.apply_effects();
	}

    public override int DozerDollarCost { get { return ABVariables.PREMIUM_CURRENCY_COST_PRIZE_BOX.Value; } }
}
