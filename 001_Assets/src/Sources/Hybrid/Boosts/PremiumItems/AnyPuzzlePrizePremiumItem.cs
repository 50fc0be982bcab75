/// <summary>
/// Premium item for the "Any Puzzle Prize"  product. A completed puzzle
/// will be spawned onto the machine instead of a puzzle piece.
/// </summary>
public class AnyPuzzlePrizePremiumItem : PremiumItem
{
	/// <summary>
	/// Get the starting cost for this boost.
	/// </summary>
	public override int DozerDollarBaseCost
	{
		get
		{
			return ABVariables.PREMIUM_CURRENCY_COST_ANY_PRIZE_BASE.Value;
		}
	}
	
	/// <summary>
	/// Get whether the video is available.
	/// </summary>
	public override bool IsVideoAvailable
	{
		get
		{
			return MonoBehaviourSingleton<IncentiveManager>.Instance.IsCachedVideoAvailable;
		}
	}
	
	/// <summary>
	/// When activated, this item will first try to spawn a puzzle piece.
	/// If it fails to due debt or an already present, it will spawn
	/// a complete puzzle instead.
	/// </summary>
	public override void apply_effects()
	{
		bool spawned_puzzle_piece = MonoBehaviourSingleton<PuzzleManager>.Instance.try_to_spawn_item_via_counter();
		
		if(!spawned_puzzle_piece)
		{
			MonoBehaviourSingleton<CollectionsManager>.Instance.spawn_random_prize(MachineProxy.CurrentMachine.Identifier,
																				   CollectionsManager.PrizeSpawnType.RewardPrizeSpawn);
			ActivationsLifetime++;
		}
	}
	
	/// <summary>
	/// Initializes the Any Puzzle Prize video incentive which is
	/// decidedly a bit different than the other premium items.
	/// </summary>
	public override void init()
	{
		base.init();
	
		// hook up AP Prize specific events
        IncentiveRewardAnyPuzzlePrize.on_video_complete_event += on_video_complete_listener;
        IncentiveRewardAnyPuzzlePrize.on_video_failed_event += on_video_failed_listener;
	}
}
