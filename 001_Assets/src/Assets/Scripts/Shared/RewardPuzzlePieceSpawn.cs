/*
 * Asks a shared puzzle manager, set by init, to spawn the next puzzle item as a reward spawn,
 * ignoring the reward level.
 */
using UnityEngine;

public class RewardPuzzlePieceSpawn : RewardBase
{
    private static PuzzleManager s_puzzle_manager = null;

    public static void init(PuzzleManager puzzle_manager)
    {
        s_puzzle_manager = puzzle_manager;
    }

    public override void give_reward(int reward_level = 0)
    {
        s_puzzle_manager.spawn_next_puzzle_item(PuzzleManager.PuzzleSpawnType.Reward);
    }
}
