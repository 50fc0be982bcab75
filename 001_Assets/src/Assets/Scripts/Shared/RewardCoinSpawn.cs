/*
 * Spawns a configured coin prefab on the current machine once per reward unit, placing every coin
 * at the same position.
 */
using UnityEngine;

public class RewardCoinSpawn : RewardBase
{
    [SerializeField] string m_coin_group_id = string.Empty;
    [SerializeField] string m_coin_item_id = string.Empty;

    public override void give_reward(int reward_level = 0)
    {
        // Returns without spawning when no machine is active, when the count is zero or less, or
        // when the group and item ids resolve to no prefab.
        if (!MachineProxy.HasCurrentMachine)
        {
            return;
        }

        int reward_count = get_reward_amount(reward_level);
        if (reward_count <= 0)
        {
            return;
        }

        GameObject coin_prefab =
            MachineProxy.CurrentMachine.get_coin_prefab_from_type(m_coin_group_id, m_coin_item_id);
        if (coin_prefab == null)
        {
            return;
        }

        // Position and rotation come from two different named transforms of the machine.
        Vector3 spawn_pos = MachineProxy.CurrentMachine.get_named_transform("GiantItemSpawnTransform").position;
        
        Quaternion spawn_rotation = MachineProxy.CurrentMachine.get_named_transform("ItemSpawnTransform").rotation;

        for (int i = 0; i < reward_count; ++i)
        {
            Coin.spawn(coin_prefab, spawn_pos, spawn_rotation, Coin.CoinSpawnType.Reward);
        }
    }
}
