/*
 * Puzzle piece reward that takes the next puzzle prefab from the puzzle manager.
 */
using UnityEngine;

public class GhostHuntBoxRewardPuzzlePiece : GhostHuntBoxReward
{
	private string LEANPLUM_VARIABLE_IDENTIFIER = "Puzzle";

	public override string VariableIdentifier
	{
		get
		{
			return LEANPLUM_VARIABLE_IDENTIFIER;
		}
	}

	/// <summary>
	/// Offered only while the puzzle system is unlocked and the manager still has pieces to spawn.
	/// </summary>
	public override bool IsAvailable
	{
		get
		{
			return !MonoBehaviourSingleton<PuzzleManager>.Instance.IsPuzzleSystemLocked && MonoBehaviourSingleton<PuzzleManager>.Instance.HasPiecesToSpawn;
		}
	}

	public override void generate_new_reward()
	{
		m_current_reward_item = MonoBehaviourSingleton<PuzzleManager>.Instance.get_next_puzzle_prefab();
	}
}
