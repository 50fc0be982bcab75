/*
 * Buys an immediate spawn of the next puzzle item through PuzzleManager; ItemToSpawn exposes that
 * next puzzle prefab, fetched from PuzzleManager on every access.
 */
using UnityEngine;

public class ImpulseSpawnPremiumItem : PremiumItem
{
    public const string IDENTIFIER = "ImpulseSpawnPuzzle";

    public override int DozerDollarCost
    {
        get
        {
            return ABVariables.PREMIUM_CURRENCY_COST_IMPULSE_SPAWN.Value;
        }
    }

	public static ItemCollectable ItemToSpawn
    {
        get
        {
            return MonoBehaviourSingleton<PuzzleManager>.Instance.get_next_puzzle_prefab();
        }
    }

    public override void apply_effects()
    {
        MonoBehaviourSingleton<PuzzleManager>.Instance.spawn_next_puzzle_item(PuzzleManager.PuzzleSpawnType.ImpulseSpawn);
    }
}
