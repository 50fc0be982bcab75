/*
 * Awards premium currency through the dozer dollar manager. The amount comes from the base class's
 * per-level values or, when an AB id is set, from an AB integer array indexed by reward level.
 */
using UnityEngine;

public class RewardDozerDollar : RewardBase
{    
    [SerializeField] string m_leanplum_id;
    
    [SerializeField] DozerDollarEarnType m_dozer_dollar_earn_type = DozerDollarEarnType.Debug;

    public DozerDollarEarnType DozerDollarEarnType
    { set { m_dozer_dollar_earn_type = value; } }

    public override string NameSingular
    { get { return MonoBehaviourSingleton<DozerDollarManager>.Instance.PremiumCurrencyNameSingular; } }

    public override string NamePlural
    { get { return MonoBehaviourSingleton<DozerDollarManager>.Instance.PremiumCurrencyNamePlural; } }

    public override void give_reward(int reward_level = 0)
    {
        int dozer_dollars_to_give = get_reward_amount(reward_level);
        
        // Only positive amounts reach the manager, which also receives the earn type and the AB
        // id.
        if (dozer_dollars_to_give > 0)
        {
            MonoBehaviourSingleton<DozerDollarManager>.Instance.add_dozer_dollars(dozer_dollars_to_give, m_dozer_dollar_earn_type, m_leanplum_id);
        }
    }

    public override int get_reward_amount(int reward_level = 0)
    {
        if (string.IsNullOrEmpty(m_leanplum_id))
        {
            return base.get_reward_amount(reward_level);
        }

        // The variable found under the id is read as an integer array, and a null or empty array
        // yields an amount of 1.
        ABVariableArrayInt arr_var = ABVariables.find(m_leanplum_id) as ABVariableArrayInt;
        int[] array = arr_var.Value;
        if (array == null || array.Length == 0)
        {
            return 1;
        }

        // Out-of-range levels clamp to the nearest end: with a three-entry array, level 7 reads
        // entry 2 and level -1 reads entry 0.
        if (!array.is_index_valid(reward_level))
        {
            reward_level = Mathf.Clamp(reward_level, 0, array.Length - 1);
        }
        
        return array[reward_level];
    }    
}
