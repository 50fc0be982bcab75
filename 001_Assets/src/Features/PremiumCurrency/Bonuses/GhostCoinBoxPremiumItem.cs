/*
 * Sells a ghost coin box effect; activation is refused while an earlier box is still in progress,
 * even if the player can afford it.
 */
using UnityEngine;

public class GhostCoinBoxPremiumItem : PremiumItem 
{
    public override bool can_activate()
    {
        return base.can_activate() && !CoinEffectGhostCoinBox.Instance.IsInProgress;
    }

	public override void apply_effects()
	{
        CoinEffectGhostCoinBox.Instance.apply_effects();
	}

    public override int DozerDollarCost { get { return ABVariables.GHOST_COIN_BOX_COST.Value; } }
}
