/*
 * Runs the gamblers mini game: it shows a loaded reward box, picks a reward when the box becomes
 * visible, and grants that reward once the coin fly-off ends. Control passes from enable_game to
 * display_game, then from the box's visible event into initiate_game and from its fly-off event
 * into end_game and hide_game_internal. Forced results are kept in a queue that is read from
 * PlayerPrefs on init and written back on every hide.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MiniGameGamblers : MiniGame
{
	private GamblersBox m_reward_box;

	private string m_winning_reward = string.Empty;

	public override void init(Machine machine, Sound sound_manager, BonusSystem bonus_system)
	{
		base.init(machine, sound_manager, bonus_system);
		load_data();
	}

	public override void shutdown()
	{
		unload_game();
	}

	public override void enable_game()
	{
		// Shows the game only when a play is owed and it is not already on screen, so repeated
		// calls do not load the box again.
		if (ConsumableCount > 0 && !IsGameShowing)
		{
			IsGameShowing = true;
			display_game();
		}
	}

	protected override void display_game()
	{
		ResourceLoader resourceLoader = ResourceLoader.find_loader(m_hud_loader_name);
		if (resourceLoader != null)
		{
			GameObject gameObject = resourceLoader.load();
			m_reward_box = gameObject.GetComponentInChildren<GamblersBox>();
			m_reward_box.init(m_sound_manager);
			m_reward_box.on_box_visible_event += on_box_visible_listener;
			m_reward_box.on_coin_flyoff_complete_event += on_coin_flyoff_complete_listener;
			m_reward_box.show_box();
		}
	}

	protected override void initiate_game()
	{
		if (ConsumableCount > 0)
		{
			m_winning_reward = string.Empty;
			// A queued forced result wins; an empty queue or an empty entry falls back to
			// determine_reward.
			if (m_forced_reward_result_queue.Count > 0)
			{
				m_winning_reward = m_forced_reward_result_queue.Dequeue();
			}
			if (string.IsNullOrEmpty(m_winning_reward))
			{
				m_winning_reward = determine_reward();
			}
			// The play is spent before the reel starts, so a later enable_game sees the reduced
			// count.
			ConsumableCount--;
			start_reward_cycle();
		}
	}

	protected override void end_game()
	{
		hide_game();
	}

	public override void hide_game()
	{
		hide_game_internal();
	}

	protected override void hide_game_internal()
	{
		// The reward is granted and then cleared here, so a second hide without a new
		// initiate_game grants nothing.
		if (!string.IsNullOrEmpty(m_winning_reward))
		{
			activate_reward(m_winning_reward);
			m_winning_reward = string.Empty;
		}
		save_data();
		unload_game();
		IsGameShowing = false;
	}

	/// <summary>
	/// After the base refresh, rewards with an XP level prerequisite are collapsed to one per
	/// reward identifier, keeping the highest minimum level; on a tie the later one in the list
	/// wins. For example, two coin rewards needing levels 5 and 10 leave only the level 10 one. Any
	/// other entry, leveled or not, that shares a kept identifier is removed.
	/// </summary>
	protected override void update_available_rewards()
	{
		base.update_available_rewards();
		IEnumerable<MiniGameReward> leveled_rewards = from item in AvailableRewards
			where item.gameObject.GetComponent<FeaturePrerequisiteXpLevel>() != null
			select item;
		Dictionary<string, MiniGameReward> reward_by_identifier = new Dictionary<string, MiniGameReward>();
		foreach (MiniGameReward reward in leveled_rewards)
		{
			MiniGameReward kept_reward = null;
			if (reward_by_identifier.TryGetValue(reward.Reward.Identifier, out kept_reward))
			{
				FeaturePrerequisiteXpLevel level_prerequisite = reward.GetComponent<FeaturePrerequisiteXpLevel>();
				FeaturePrerequisiteXpLevel kept_level_prerequisite = kept_reward.GetComponent<FeaturePrerequisiteXpLevel>();
				if (level_prerequisite != null && kept_level_prerequisite != null && level_prerequisite.XpMinLevel >= kept_level_prerequisite.XpMinLevel)
				{
					reward_by_identifier[reward.Reward.Identifier] = reward;
				}
			}
			else
			{
				reward_by_identifier.Add(reward.Reward.Identifier, reward);
			}
		}
		// Walking backwards lets RemoveAt run without shifting entries not yet visited.
		for (int index = AvailableRewards.Count - 1; index >= 0; index--)
		{
			MiniGameReward reward = AvailableRewards[index];
			if (reward_by_identifier.ContainsKey(reward.Reward.Identifier) && reward != reward_by_identifier[reward.Reward.Identifier])
			{
				AvailableRewards.RemoveAt(index);
			}
		}
	}

	private void unload_game()
	{
		if (m_reward_box != null)
		{
			m_reward_box.hide_box();
			m_reward_box.on_box_visible_event -= on_box_visible_listener;
			m_reward_box.on_coin_flyoff_complete_event -= on_coin_flyoff_complete_listener;
		}
		ResourceLoader resourceLoader = ResourceLoader.find_loader(m_hud_loader_name);
		if (resourceLoader != null)
		{
			resourceLoader.unload();
		}
	}

	private void on_box_visible_listener()
	{
		initiate_game();
	}

	private void on_coin_flyoff_complete_listener()
	{
		end_game();
	}

	private void start_reward_cycle()
	{
		m_reward_box.start_cycling_reel(AvailableRewards, m_winning_reward);
	}

	private string build_forced_reward_queue_item_save_key(int index)
	{
		// The index is padded to at least two digits, so index 3 gives suffix 03 and index 12
		// gives 12.
		return GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameChanceChipForcedRewardQueueItem) + index.ToString("D2");
	}

	protected override void load_data()
	{
		for (int queue_count = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameChanceChipForcedRewardQueueCount), 0), i = 0; i < queue_count; i++)
		{
			string reward_identifier = PlayerPrefs.GetString(build_forced_reward_queue_item_save_key(i), string.Empty);
			if (!string.IsNullOrEmpty(reward_identifier))
			{
				m_forced_reward_result_queue.Enqueue(reward_identifier);
			}
		}
	}

	protected override void save_data()
	{
		int index = 0;
		foreach (string item in m_forced_reward_result_queue)
		{
			string key = build_forced_reward_queue_item_save_key(index);
			PlayerPrefs.SetString(key, item);
			index++;
		}
		PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameChanceChipForcedRewardQueueCount), index);
	}
}
