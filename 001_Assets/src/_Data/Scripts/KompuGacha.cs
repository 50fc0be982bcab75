/*
 * Tracks a reward queue and a treasure collection that are fed by ad rewards, and persists every
 * counter to PlayerPrefs. init loads the saved state and subscribes to ad-reward and screen-change
 * events. Each qualifying ad reward queues one treasure, chosen by whether the running point total
 * crossed a threshold multiple. show_treasure_box_screen opens the collection dialog on the main
 * screen, deferring while another dialog is open. collect_treasure moves the highest-priority
 * queued treasure into the collection, and trade_in spends one of each kind for currency.
 */
using UnityEngine;
using System;

public class KompuGacha : MonoBehaviourSingleton<KompuGacha>
{	
	/// <summary>
	/// Members are declared in priority order, and CurrentReward tests them from Rare down.
	/// </summary>
	public enum Treasure
	{
		None,
		Common,
		Uncommon,
		Rare
	}

	/// <summary>
	/// Static, so listeners need no instance: raised with true after a collection and with false
	/// when the Treasure screen is entered.
	/// </summary>
	public static event Action<bool>	on_treasure_highlight_status_updated_event;
	public event Action<Treasure>	on_treasure_collected_event;
	
	/// <summary>
	/// Always queued for the very first ad reward, whatever the point thresholds say.
	/// </summary>
	private Treasure			m_first_treasure						= Treasure.Rare;
	
    [SerializeField]
    private ResourceID          m_screen_treasure_collection_resource_id;
    
	/// <summary>
	/// Running total of ad reward amounts; only ever increases and is compared against multiples of
	/// the threshold values.
	/// </summary>
	private int m_earned_points				= 0;
	/// <summary>
	/// The three *_reward_count fields form the pending queue, while CommonCount, UncommonCount and
	/// RareCount hold collected treasures.
	/// </summary>
	private int m_common_reward_count		= 0;
	private int m_uncommon_reward_count		= 0;
	private int m_rare_reward_count			= 0;
	private bool m_has_given_first_reward	= false;
	private DialogManager m_dialog_manager	= null;

    /// <summary>
    /// Returns the number of common treasures in the collection.
    /// </summary>
    public int CommonCount { get; private set; }
    /// <summary>
    /// Returns the number of uncommon treasures in the collection.
    /// </summary>
    public int UncommonCount { get; private set; }
    /// <summary>
    /// Returns the number of rare treasures in the collection.
    /// </summary>
    public int RareCount { get; private set; }
	
	/// <summary>
	/// Returns the highest priority treasure that can currently
	/// be collected.
	/// </summary>
	public Treasure CurrentReward
	{
		get
		{
			if( m_rare_reward_count > 0 )
			{
				return Treasure.Rare;
			}
			else if( m_uncommon_reward_count > 0 )
			{
				return Treasure.Uncommon;
			}
			else if( m_common_reward_count > 0 )
			{
				return Treasure.Common;
			}
			else
			{
				return Treasure.None;
			}
		}
	}
	
	public int QueuedRewardCount
	{
		get 
		{
			return m_common_reward_count + m_uncommon_reward_count + m_rare_reward_count;
		}
	}
	
    /// <summary>
    /// Returns true if at least one of each type of
    /// treasure are in the collection.
    /// </summary>
    public bool CanTradeIn
    {
        get
        {
            return CommonCount > 0 && UncommonCount > 0 && RareCount > 0;
        }
    }
    
    /// <summary>
    /// Initializes the manager.
    /// </summary>
    public void init(DialogManager dialog_manager)
    {
		m_dialog_manager			= dialog_manager;
		// Every load falls back to 0 or false when no save exists, so a fresh install starts with
		// an empty queue and collection.
		m_earned_points				= PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaPoints), 0);
		
        CommonCount					= PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaCommonCount), 0);
		UncommonCount				= PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaUncommonCount), 0);
		RareCount					= PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaRareCount), 0);
		
		m_common_reward_count		= PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaCommonRewardCount), 0);
		m_uncommon_reward_count		= PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaUncommonRewardCount), 0);
		m_rare_reward_count			= PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaRareRewardCount), 0);
		
		m_has_given_first_reward	= PlayerPrefHelper.load_bool(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaHasGivenFirstReward), false);
		
		// The listener takes its argument by ref, matching the event's delegate signature.
		AdSystem.OnRewardGrantedEvent += on_points_awarded_listener;
		
		Menus.on_after_screen_change_event += on_after_screen_change_listener;
    }
	
	/// <summary>
	/// Returns the next multiple of the frequency above the earned points.
	/// </summary>
	private int points_for_next_reward(int frequency)
	{
		// Integer division floors, so the result is strictly above the current total. Example:
		// frequency 10 and 25 points gives (1 + 2) * 10 = 30, and exactly 30 points gives 40.
		// Frequency must be non-zero or the division throws.
		return (1 + m_earned_points / frequency) * frequency;
	}
	
	/// <summary>
	/// Callback for when points are awarded by Tapjoy.
	/// </summary>
	private void on_points_awarded_listener(ref RewardInfo info)
	{
		// Rewards from any other provider are ignored entirely, so nothing is queued for them.
		if( info.m_provider_name != "Tapjoy" )
		{
			return;
		}
		
		// Thresholds are computed from the total before this reward is added, so the tests below
		// ask whether this reward crossed a multiple. Example: frequency 10, 25 points, reward 7
		// gives 32 >= 30, so the reward qualifies.
		int uncommon_points				= points_for_next_reward(ABVariables.TAPJOY_UNCOMMON_REWARD_THRESHOLD.Value);
		int rare_points					= points_for_next_reward(ABVariables.TAPJOY_RARE_REWARD_THRESHOLD.Value);

		m_earned_points					+= info.m_reward_amount;
		PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaPoints), m_earned_points);

		Treasure reward					= Treasure.Common;

		if( !m_has_given_first_reward )
		{
			reward = m_first_treasure;
			m_has_given_first_reward = true;
			PlayerPrefHelper.save_bool(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaHasGivenFirstReward), m_has_given_first_reward);
		}
		else if( m_earned_points >= rare_points )
		{
			reward = Treasure.Rare;
		}
		else if( m_earned_points >= uncommon_points )
		{
			reward = Treasure.Uncommon;			
		}
		else
		{
			reward = Treasure.Common;			
		}

		switch( reward )
		{
		case Treasure.Rare:
			m_rare_reward_count++;
			PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaRareRewardCount), m_rare_reward_count);
			break;
		case Treasure.Uncommon:
			m_uncommon_reward_count++;
			PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaUncommonRewardCount), m_uncommon_reward_count);
			break;
		case Treasure.Common:
			m_common_reward_count++;
			PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaCommonRewardCount), m_common_reward_count);
			break;
		}

		// Off the main screen nothing opens now; on_after_screen_change_listener retries on the
		// next screen change.
		if( Menus.CurrentScreen == ScreenType.Main  )
		{
			// An open dialog blocks showing the box. The destroy hook goes on the dialog at index
			// 0 only when this is the sole queued reward, so rewards queued on top of it add no
			// further subscriptions.
			if( m_dialog_manager.NumDialogs > 0 )
			{
				if( QueuedRewardCount == 1 )
				{
					DialogBase dialog = m_dialog_manager.get_dialog(0);
					dialog.on_destroy_event += on_last_dialog_closed_listener;
				}
			}
			else
			{
				show_treasure_box_screen();
			}
		}
	}

	private void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_change_was_forced)
	{
		// Skips the initial change out of None, so no box opens during startup.
		if( old_screen == ScreenType.None )
		{
			return;
		}

		if( new_screen == ScreenType.Treasure && on_treasure_highlight_status_updated_event != null )
		{
			on_treasure_highlight_status_updated_event(false);
		}
		
		// show_treasure_box_screen does nothing unless the new screen is Main and a reward is
		// queued.
		show_treasure_box_screen();
	}
	
	private void on_last_dialog_closed_listener(DialogBase dialog)
	{
		// Unsubscribes first so this dialog fires the retry only once. If another dialog is still
		// open, show_treasure_box_screen hooks that one in turn.
		dialog.on_destroy_event -= on_last_dialog_closed_listener;
		
		show_treasure_box_screen();
	}

	/// <summary>
	/// Shows the treasure box screen.
	/// </summary>
	public void show_treasure_box_screen()
	{
		if( Menus.CurrentScreen == ScreenType.Main && CurrentReward != Treasure.None )
		{
			if( m_dialog_manager.NumDialogs > 0 )
			{
				DialogBase dialog = m_dialog_manager.get_dialog(0);
				dialog.on_destroy_event += on_last_dialog_closed_listener;
			}
			else
			{
				m_dialog_manager.open_from_id(m_screen_treasure_collection_resource_id);
			}
		}
	}
	
    /// <summary>
    /// Finalizes the collection process by incrementing
    /// the saved count of the treasure in the queued
    /// rewards list. Also decrements the queued rewards list.
    /// </summary>
    public void collect_treasure()
    {
		// The highest-priority reward is taken, not the oldest. With one Common and one Rare
		// queued, the Rare is collected first.
		Treasure temp = CurrentReward;

        switch( temp )
        {
            case Treasure.Common:
                CommonCount++;
                PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaCommonCount), CommonCount);
			
				m_common_reward_count--;
				PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaCommonRewardCount), m_common_reward_count);
                break;
            case Treasure.Uncommon:
                UncommonCount++;
                PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaUncommonCount), UncommonCount);
			
				m_uncommon_reward_count--;
				PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaUncommonRewardCount), m_uncommon_reward_count);
                break;
            case Treasure.Rare:
                RareCount++;
                PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaRareCount), RareCount);
			
				m_rare_reward_count--;
				PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaRareRewardCount), m_rare_reward_count);
                break;
            // An empty queue returns early, so neither event fires and no screen opens.
            case Treasure.None:
				return;
        }
		
		if( on_treasure_highlight_status_updated_event != null )
		{
			on_treasure_highlight_status_updated_event(true);
		}
		
		if( on_treasure_collected_event != null )
		{
			on_treasure_collected_event(temp);
		}
		
		// Opens the treasures screen as soon as the collection holds at least one of each kind.
		if( CanTradeIn )
		{
			Menus.Instance.open_treasures_screen();
		}
    }

    /// <summary>
    /// Trades in one treasure of each type for a fixed number of Dozer Dollars.
    /// </summary>
    public void trade_in()
    {
        if (!CanTradeIn)
        {
            return;
        }

        // The CanTradeIn guard keeps each count at zero or above.
        CommonCount--;
        UncommonCount--;
        RareCount--;
		DozerDollarManager.Instance.add_dozer_dollars(ABVariables.TAPJOY_DOZER_DOLLAR_REWARD_AMOUNT.Value, DozerDollarEarnType.KompuGacha);
        
        PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaCommonCount), CommonCount);
        PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaUncommonCount), UncommonCount);
        PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.KampuGachaRareCount), RareCount);
    }
	
	/// <summary>
	/// Adds the treasure debug.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	public void add_treasure_debug(Treasure treasure)
	{
		switch( treasure )
		{
		case Treasure.Common:
			// The increment is not saved here. collect_treasure dequeues immediately and saves the
			// resulting count, so if a higher-priority reward was already queued, that one is
			// collected instead.
			m_common_reward_count++;
			break;
		case Treasure.Uncommon:
			m_uncommon_reward_count++;
			break;
		case Treasure.Rare:
			m_rare_reward_count++;
			break;
		case Treasure.None:
			return;
		}
		
		collect_treasure();
	}
	
	private void Awake()
	{
		Instance = this;
	}
}
