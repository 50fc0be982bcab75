/*
 * Runs a pick-and-reveal reward game over the RewardBase components the base class collects. Each
 * dialog slot is mapped to a reward through a shuffled index list, and the dialog reveals slots
 * through set_reward_displayed. open_reward_game either reshuffles or restores a saved layout.
 * close_reward_game queues the revealed rewards other than coins and dozer dollars for the base
 * class's timed drop. save_game_state and load_game_state persist the layout while a game is open,
 * with m_use_saved_values and m_saved_values_pending deciding whether the saved strings are
 * applied, rewritten or cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeasonalContentRewardHunt : SeasonalContentBase
{
	private const string SEASONAL_CONTENT_USE_SAVED_VALUES_SAVE_KEY = "SeasonalContentRewardHunt.UseSavedValues";
	private const string SEASONAL_CONTENT_INDEX_LIST_SAVE_KEY = "SeasonalContentRewardHunt.IndexList";
	private const string SEASONAL_CONTENT_REWARDS_REVEALED_LIST_SAVE_KEY = "SeasonalContentRewardHunt.RewardsRevealedList";
	private const string SEASONAL_CONTENT_AWAITING_CLAIM_STATE_SAVE_KEY = "SeasonalContentRewardHunt.AwaitingClaim";

	/// <summary>
	/// Per dialog slot, the index of the reward shown in that slot, published through the registry
	/// so the dialog can bind to it.
	/// </summary>
	private List<NamedValueInt> m_reward_type_active_index;
	private List<NamedValueInt> m_reward_type_amounts;
	/// <summary>
	/// Per-slot reveal flags: slot i is revealed when entry i is true.
	/// </summary>
	private List<NamedValueBool> m_reward_displayed;
	/// <summary>
	/// Slot-to-reward permutation: entry i is the index into m_rewards for slot i. It starts as
	/// 0..n-1 until it is shuffled or loaded.
	/// </summary>
	private List<int> m_randomized_indexes;
	private bool m_use_saved_values = false;
	private string m_saved_index_list = string.Empty;
	private string m_saved_reveal_state = string.Empty;
	/// <summary>
	/// True from load_game_state until the next open_reward_game, while a saved layout exists but
	/// has not been applied yet, so save_game_state writes the loaded strings back unchanged
	/// instead of rebuilding them from the default lists.
	/// </summary>
	private bool m_saved_values_pending = false;

	public bool ArePrizesRemaining
	{
		get
		{
			// True as soon as any slot is unrevealed; with no rewards the loop never runs and the
			// result is false.
			foreach (NamedValueBool is_displayed in m_reward_displayed)
			{
				if (!is_displayed.Value)
				{
					return true;
				}
			}

			return false;
		}
	}

	public bool IsAwaitingClaim { get; set; }

	public override void init()
	{
		base.init();

		m_reward_type_active_index = new List<NamedValueInt>(m_rewards.Length);
		m_reward_type_amounts = new List<NamedValueInt>(m_rewards.Length);
		m_reward_displayed = new List<NamedValueBool>(m_rewards.Length);
		m_randomized_indexes = new List<int>(m_rewards.Length);

		// Set up variables that'll be bound in the dialog
		// and the default (yet to be randomized) data.
		for (int index = 0; index < m_rewards.Length; index++)
		{
			m_randomized_indexes.Add(index);
			// Slots use Item{index} while amounts use Reward{index}: amounts are keyed by reward
			// rather than by slot, so they stay correct after shuffling.
			m_reward_type_active_index.Add(NamedValueRegistry.Root.set_int("SeasonalContentRewardHunt.Item" + index + ".RewardIndex", index));
			m_reward_type_amounts.Add(NamedValueRegistry.Root.set_int("SeasonalContentRewardHunt.Reward" + index + ".Amount", m_rewards[index].get_reward_amount()));
			m_reward_displayed.Add(NamedValueRegistry.Root.set_bool("SeasonalContentRewardHunt.Item" + index + ".RewardDisplayed", false));
		}

		NamedValueRegistry.Root.set_int("SeasonalContentRewardHunt.ReplayPremiumCurrencyCost", ABVariables.SEASONAL_CONTENT_REWARD_HUNT_REPLAY_PREMIUM_CURRENCY_COST.Value);
	}

	public override GameObject open_reward_game()
	{
		// Restores only when a game was open at the last save and a layout string was loaded;
		// otherwise a fresh shuffle is used.
		if (m_use_saved_values && m_saved_index_list != string.Empty)
		{
			setup_saved_game();
		}
		else
		{
			setup_random_game();
		}

		// Marks the game as open so later saves capture the live layout, and clears pending
		// because any loaded layout has now been applied.
		m_use_saved_values = true;
		m_saved_values_pending = false;

		return base.open_reward_game();
	}

	protected override void on_after_reward_game_opened()
	{
		// Hide/show the correct seasonal content objects
		DialogSeasonalContentRewardHunt dialog = m_seasonal_content_dialog.GetComponent<DialogSeasonalContentRewardHunt>();
		if (dialog != null)
		{
			dialog.setup_game_state(this);
		}

		base.on_after_reward_game_opened();
	}

	public override void close_reward_game()
	{
		// Don't use saved game values
		m_use_saved_values = false;
		// Clearing these here means the next save writes empty strings and the next open shuffles
		// again.
		m_saved_index_list = string.Empty;
		m_saved_reveal_state = string.Empty;

		// Cache all new rewards that will be issued on dialog close
		for (int index = 0; index < m_rewards.Length; index++)
		{
			if (m_reward_displayed[index].Value)
			{
				// Maps the revealed slot through the permutation to the actual reward.
				RewardBase reward = m_rewards[m_randomized_indexes[index]];

				// Reward coins & dozer dollars are given immediately.
				if (!(reward is RewardCoin) && !(reward is RewardDozerDollar))
				{
					m_rewards_to_drop.Add(reward);
				}
			}
		}

		// Rewards must be queued before this call, which closes the dialog and starts the
		// coroutine that walks m_rewards_to_drop with a delay before each reward.
		base.close_reward_game();
	}

	private void setup_random_game()
	{
		// After shuffling, copies the permutation into the bound slot values and hides every slot;
		// IsAwaitingClaim is also reset for the new round.
		m_randomized_indexes.shuffle();
		IsAwaitingClaim = false;

		// Since we're doing a fresh setup, each item should not yet be displayed.
		for (int index = 0; index < m_reward_type_active_index.Count; index++)
		{
			m_reward_type_active_index[index].Value = m_randomized_indexes[index];
			m_reward_displayed[index].Value = false;
		}
	}

	private void setup_saved_game()
	{
		// Expects the format save_game_state writes, e.g. "2,0,1," for three rewards. Split yields
		// a trailing empty entry that the loop never reads, and int.Parse throws if fewer numbers
		// than rewards were saved.
		string[] split_list = m_saved_index_list.Split(',');
		for (int index = 0; index < m_randomized_indexes.Count; index++)
		{
			m_randomized_indexes[index] = int.Parse(split_list[index]);
		}

		// One char per slot, e.g. "010" reveals only slot 1; the string must be at least as long
		// as the slot list.
		char[] reveal_states = m_saved_reveal_state.ToCharArray();

		for (int index = 0; index < m_reward_type_active_index.Count; index++)
		{
			m_reward_type_active_index[index].Value = m_randomized_indexes[index];
			m_reward_displayed[index].Value = reveal_states[index] == '1';
		}
	}

	public RewardBase get_revealed_reward(int index)
	{
		// Returns null unless the slot passes is_index_valid and is revealed.
		if (m_reward_displayed.is_index_valid(index) && m_reward_displayed[index].Value)
		{
			return m_rewards[m_randomized_indexes[index]];
		}

		return null;
	}

	public void set_reward_displayed(int index, bool value)
	{
		// Unlike get_revealed_reward, there is no bounds check here, so an index outside the slot
		// list throws.
		m_reward_displayed[index].Value = value;
	}

	public bool get_reward_displayed(int index)
	{
		return m_reward_displayed[index].Value;
	}

	public bool attempt_play_on_purchase()
	{
		// This is the same replay cost published to the dialog in init, read fresh on each call;
		// the method returns true only when the cost was spent.
		int cost = ABVariables.SEASONAL_CONTENT_REWARD_HUNT_REPLAY_PREMIUM_CURRENCY_COST.Value;
		if (MonoBehaviourSingleton<DozerDollarManager>.Instance.can_spend_dozer_dollars(cost))
		{
			MonoBehaviourSingleton<DozerDollarManager>.Instance.spend_dozer_dollars(cost, DozerDollarSpendType.SeasonalMiniGameGiftHunt, "SeasonalMiniGame", null);
			return true;
		}

		// iap_only keeps the currency dialog from offering the daily gift, spin wheel or slot
		// options.
		MonoBehaviourSingleton<NotEnoughCurrencyDialogManager>.Instance.open_not_enough_currency_dialog(NotEnoughCurrencyDialogManager.CurrencyType.Premium, "SeasonalMiniGame", cost, iap_only: true);
		return false;
	}

	public override void load_game_state()
	{
		m_use_saved_values = SaveSystemHelper.load_bool(SEASONAL_CONTENT_USE_SAVED_VALUES_SAVE_KEY);
		IsAwaitingClaim = SaveSystemHelper.load_bool(SEASONAL_CONTENT_AWAITING_CLAIM_STATE_SAVE_KEY);
		m_saved_index_list = SaveSystemHelper.get_string(SEASONAL_CONTENT_INDEX_LIST_SAVE_KEY, string.Empty);
		m_saved_reveal_state = SaveSystemHelper.get_string(SEASONAL_CONTENT_REWARDS_REVEALED_LIST_SAVE_KEY, string.Empty);
		// Uses the same condition open_reward_game checks before restoring a saved layout.
		m_saved_values_pending = m_use_saved_values && m_saved_index_list != string.Empty;
	}

	public override void save_game_state()
	{
		SaveSystemHelper.save_bool(SEASONAL_CONTENT_USE_SAVED_VALUES_SAVE_KEY, m_use_saved_values);
		SaveSystemHelper.save_bool(SEASONAL_CONTENT_AWAITING_CLAIM_STATE_SAVE_KEY, IsAwaitingClaim);

		// Stale strings are dropped unless a loaded layout still awaits applying.
		if (!m_saved_values_pending)
		{
			m_saved_index_list = string.Empty;
			m_saved_reveal_state = string.Empty;
		}

		// Only save this state if the dialog is open.
		if (m_use_saved_values && !m_saved_values_pending)
		{
			// Builds strings such as "2,0,1," and "010" from the live lists; this runs only while
			// a game is open and its layout is live.
			foreach (int index in m_randomized_indexes)
			{
				m_saved_index_list += index + ",";
			}

			foreach (NamedValueBool is_displayed in m_reward_displayed)
			{
				m_saved_reveal_state += is_displayed.Value ? '1' : '0';
			}
		}

		SaveSystemHelper.set_string(SEASONAL_CONTENT_INDEX_LIST_SAVE_KEY, m_saved_index_list);
		SaveSystemHelper.set_string(SEASONAL_CONTENT_REWARDS_REVEALED_LIST_SAVE_KEY, m_saved_reveal_state);
	}
}
