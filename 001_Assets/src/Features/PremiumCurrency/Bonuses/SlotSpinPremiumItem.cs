/*
 * Awards m_reward_amount slot-machine spins (default 1) at a price that ABVariables looks up by
 * this item's identifier, then announces the purchase through the static on_spins_purchased_event.
 */
using UnityEngine;

public class SlotSpinPremiumItem : PremiumItem 
{
    public static System.Action<SlotSpinPremiumItem> on_spins_purchased_event = null;

    [SerializeField] private int m_reward_amount = 1;

    public override int DozerDollarCost
    {
        get
        {
            return ABVariables.get_slot_spin_cost(Identifier);
        }
    }

    public int RewardAmount
    {
        get
        {
            return m_reward_amount;
        }
    }

    public override void apply_effects()
    {
        MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("SlotMachine", m_reward_amount);

        if (on_spins_purchased_event != null)
        {
            on_spins_purchased_event(this);
        }
    }
}
