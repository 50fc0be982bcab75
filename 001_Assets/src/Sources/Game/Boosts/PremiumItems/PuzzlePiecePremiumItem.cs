/// <summary>
/// Premium Item for the puzzle piece product type.
/// The cost goes up by a linear rate with each purchase, carries over
/// across sessions and is capped at a maximum.
/// </summary>
public class PuzzlePiecePremiumItem : PremiumItem
{
    /// <summary>
    /// The identifier of this item.
    /// </summary>
    public const string IDENTIFIER = "PuzzlePiece";
	
	/// <summary>
	/// Save key for the confirmation boost purchase counter for the puzzle.
	/// </summary>
	private const string BOOSTS_PUZZLE_PURCHASE_COUNTER_SAVE_KEY = "Boosts.PuzzlePurchaseCounter";

    /// <summary>
    /// Counter variables for the progression.
    /// </summary>
    private int m_purchase_counter;
	
    /// <summary>
    /// Get the starting cost of this item.
    /// </summary>
    public override int DozerDollarBaseCost
    {
        get
		{
            int cost = ABVariables.PREMIUM_CURRENCY_COST_PUZZLE_PIECE_BASE.Value +
					   m_purchase_counter * ABVariables.PREMIUM_CURRENCY_COST_PUZZLE_PIECE_INCREMENT.Value;
			
			// the cost cannot go over the maximum
			if(cost > ABVariables.PREMIUM_CURRENCY_COST_PUZZLE_PIECE_CAP.Value)
			{
				cost = ABVariables.PREMIUM_CURRENCY_COST_PUZZLE_PIECE_CAP.Value;
			}
			
            return cost;
        }
    }

    /// <summary>
    /// Init hooks up the purchase proces and activates the base logic.
    /// </summary>
    public override void init()
	{
        base.init();
		
		load();
		
		// setup save listener
		Main.on_before_save_event += on_before_save_listener;
		
		update_cost();
    }
	
	/// <summary>
	/// Increment the purchase counter.
	/// </summary>
	public override void purchase_completed()
    {
        m_purchase_counter++;

        update_cost();
    }

    /// <summary>
	/// Override base function so we can spawn a completed puzzle piece.
    /// </summary>
    public override void apply_effects()
    {
		MonoBehaviourSingleton<PuzzleManager>.Instance.spawn_next_puzzle_item(PuzzleManager.PuzzleSpawnType.Reward);
		ActivationsLifetime++;
    }
	
	/// <summary>
	/// Loads any persisted data.
	/// </summary>
	private void load()
	{
		m_purchase_counter = SaveSystemHelper.get_int(BOOSTS_PUZZLE_PURCHASE_COUNTER_SAVE_KEY, 0);
	}
	
	/// <summary>
	/// Persists data.
	/// </summary>
	private void save()
	{
		SaveSystemHelper.set_int(BOOSTS_PUZZLE_PURCHASE_COUNTER_SAVE_KEY, m_purchase_counter);
	}
	
	/// <summary>
	/// Saves data before save state change.
	/// </summary>
	private void on_before_save_listener()
	{
		save();
	}
}
