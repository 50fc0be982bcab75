/*
 * Spawns a random collection prize for the current machine and can move it to a named machine
 * transform with some horizontal scatter. The collections manager comes from init.
 */
using UnityEngine;

public class RewardPrizeSpawn : RewardBase
{
    /// <summary>
    /// Half-width of the scatter: x lands within 0.45 on either side of the named transform, so a
    /// transform at x 1.0 gives a value between 0.55 and 1.45.
    /// </summary>
    private const float SPAWN_X_RANGE = 0.45f;

    private static CollectionsManager s_collections_manager = null;

    [SerializeField] string m_spawn_named_transform_name = string.Empty;

    public static void init(CollectionsManager collections_manager)
    {
        s_collections_manager = collections_manager;
    }

    public override void give_reward(int reward_level = 0)
    {
        if (!MachineProxy.HasCurrentMachine)
        {
            return;
        }

        GameObject prize_go = s_collections_manager.spawn_random_prize(MachineProxy.CurrentMachineIdentifier, CollectionsManager.PrizeSpawnType.RewardPrizeSpawn);
        if (prize_go == null)
        {
            return;
        }
        // With no transform name set, the prize stays where the collections manager spawned it.
        if (!string.IsNullOrEmpty(m_spawn_named_transform_name))
        {
            Transform named_transform = MachineProxy.CurrentMachine.get_named_transform(m_spawn_named_transform_name);
            // Moves the prize only when the lookup returns a transform other than the machine's
            // own, so a name that resolves to the machine root leaves the spawn position
            // unchanged.
            if (named_transform != MachineProxy.CurrentMachine.transform)
            {
                Vector3 new_pos = named_transform.position;
                new_pos.x = UnityEngine.Random.Range(new_pos.x - SPAWN_X_RANGE, new_pos.x + SPAWN_X_RANGE);
                prize_go.transform.position = new_pos;
            }
        }
    }
}
