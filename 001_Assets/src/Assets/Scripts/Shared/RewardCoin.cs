/*
 * Grants coins to the player. get_reward_amount picks a base amount, either from the base class's
 * per-level values or from an AB variable. give_reward adds one optional configured bonus from the
 * shared bonus system and hands any positive total to the coin manager. The coin manager and bonus
 * system are static and shared by every instance, so init must run before any coin reward is
 * given.
 */
using System;
using UnityEngine;

public class RewardCoin : RewardBase
{
    public enum CoinBonusType
    {
        BonusNone,
        BonusRewardBlue,
        BonusRewardRed,
        BonusRewardLightBlue,
        BonusRewardSilver,
        BonusRewardSilverBurst,
        BonusRewardGameCenter,
        BonusRewardXp,
        BonusRewardGiant,
    }

    /// <summary>
    /// Passed to the coin manager with every grant; ChangeSource lets other code overwrite the
    /// inspector value.
    /// </summary>
    [SerializeField] PlayerResourceChangeSource m_change_source = PlayerResourceChangeSource.ItemCoin;
    /// <summary>
    /// When non-empty, names the AB variable that get_reward_amount reads in place of the base
    /// per-level amount.
    /// </summary>
    [SerializeField] string m_leanplum_id;
    [SerializeField] CoinBonusType m_additional_bonus_coins;

    public PlayerResourceChangeSource ChangeSource
    { set { m_change_source = value; } }
    
    public override string NameSingular
    { get { return "Coin"; } }

    public override string NamePlural
    { get { return "Coins"; } }

    private static CoinManager s_coin_manager = null;
    private static BonusSystem s_bonus_system;

    /// <summary>
    /// Stores the shared dependencies for all instances; give_reward dereferences both, so this
    /// must be called first.
    /// </summary>
    public static void init(CoinManager coin_manager, BonusSystem bonus_system)
    {
        s_coin_manager = coin_manager;
        s_bonus_system = bonus_system;
    }

    public override void give_reward(int reward_level = 0)
    {
        int reward_amount = get_reward_amount(reward_level);
        
        // Adds at most one bonus value on top of the base amount, and BonusNone adds nothing. For
        // example, a base of 10 with BonusRewardRed and a red bonus of 5 gives 15.
        switch (m_additional_bonus_coins)
        {
            case CoinBonusType.BonusNone: 
            default: break;
            case CoinBonusType.BonusRewardBlue: reward_amount += s_bonus_system.SpecialCoinRewardBlue.Value; break;
            case CoinBonusType.BonusRewardRed: reward_amount += s_bonus_system.SpecialCoinRewardRed.Value; break;
            case CoinBonusType.BonusRewardLightBlue: reward_amount += s_bonus_system.SpecialCoinRewardLightBlue.Value; break;
            case CoinBonusType.BonusRewardSilver: reward_amount += s_bonus_system.SpecialCoinRewardSilver.Value; break;
            case CoinBonusType.BonusRewardSilverBurst: reward_amount += s_bonus_system.SpecialCoinRewardSilverBurst.Value; break;
            case CoinBonusType.BonusRewardGameCenter: reward_amount += s_bonus_system.SpecialCoinRewardGameCenter.Value; break;
            case CoinBonusType.BonusRewardXp: reward_amount += s_bonus_system.SpecialCoinRewardXp.Value; break;
            case CoinBonusType.BonusRewardGiant: reward_amount += s_bonus_system.SpecialCoinRewardGiant.Value; break;
        }
        
        // Totals of zero or less are dropped without calling the coin manager.
        if (reward_amount > 0)
        {
            s_coin_manager.add_coin_to_player(reward_amount, m_change_source);
        }
    }

    public override int get_reward_amount(int reward_level = 0)
    {
        if (string.IsNullOrEmpty(m_leanplum_id))
        {
            return base.get_reward_amount(reward_level);
        }
        int val = 1;

        // If reading the variable throws, the base per-level amount is used instead. Otherwise the
        // value is floored at zero, so a negative variable yields 0 and give_reward grants
        // nothing. The reward level is ignored on the AB path.
        try
        {
            val = Math.Max(0, ABVariables.get_int(m_leanplum_id));
        }
        catch (Exception)
        {
            return base.get_reward_amount(reward_level);
        }

        return val;
    }
}
