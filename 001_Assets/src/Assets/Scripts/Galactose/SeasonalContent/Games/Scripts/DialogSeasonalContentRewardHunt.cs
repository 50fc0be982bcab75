using System;
using UnityEngine;

/// <summary>
/// Dialog of the seasonal reward hunt: once the game has opened it, shows the objects (meshes, particles) of the
/// game's holiday theme, the claim button when the hunt is over or waiting to be claimed and the replay button while
/// it waits and prizes remain. Its buttons call it by name: a hidden item (its index the parameter) is revealed, its
/// coins or dozer dollars given at once; claim ends the hunt (the other revealed rewards drop); replay buys one more
/// reveal. The items' views bind to SeasonalContentRewardHunt.Item{i}.*.
/// </summary>
public class DialogSeasonalContentRewardHunt : MonoBehaviour, ICallbackRegistry
{
	[Serializable]
	private class ThemeObjects
	{
		public SeasonalContentThemeType ThemeType = SeasonalContentThemeType.Invalid;
		public GameObject[] Objects = new GameObject[0];
	}

	[SerializeField] private ThemeObjects[] m_theme_objects = new ThemeObjects[0];
	[SerializeField] private GameObject m_claim_button = null;
	[SerializeField] private GameObject m_replay_button = null;

	private SeasonalContentRewardHunt m_reward_hunt = null;
	private CallbackRegistry m_callback_registry = new CallbackRegistry();

	private void Awake()
	{
		m_callback_registry.register_callback("reveal_item", on_reveal_item);
		m_callback_registry.register_callback("claim", on_claim);
		m_callback_registry.register_callback("replay", on_replay);
	}

	bool ICallbackRegistry.call(string name, int index, GameObject game_object)
	{
		return m_callback_registry.call(name, index, game_object);
	}

	void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
	{
		m_callback_registry.register_callback(name, callback);
	}

	public void setup_game_state(SeasonalContentRewardHunt reward_hunt)
	{
		if (reward_hunt == null)
		{
			return;
		}

		m_reward_hunt = reward_hunt;

		foreach (ThemeObjects theme_objects in m_theme_objects)
		{
			bool is_active_theme = theme_objects.ThemeType == reward_hunt.ThemeType;
			foreach (GameObject theme_object in theme_objects.Objects)
			{
				if (theme_object != null)
				{
					theme_object.SetActive(is_active_theme);
				}
			}
		}

		if (m_claim_button != null)
		{
			m_claim_button.SetActive(reward_hunt.IsAwaitingClaim || !reward_hunt.ArePrizesRemaining);
		}

		if (m_replay_button != null)
		{
			m_replay_button.SetActive(reward_hunt.IsAwaitingClaim && reward_hunt.ArePrizesRemaining);
		}
	}

	private void on_reveal_item(int index, GameObject button)
	{
		if (m_reward_hunt == null || m_reward_hunt.IsAwaitingClaim || m_reward_hunt.get_reward_displayed(index))
		{
			return;
		}

		m_reward_hunt.set_reward_displayed(index, true);
		m_reward_hunt.IsAwaitingClaim = true;

		// Reward coins & dozer dollars are given immediately, the others when the hunt is claimed.
		RewardBase reward = m_reward_hunt.get_revealed_reward(index);
		if (reward is RewardCoin || reward is RewardDozerDollar)
		{
			reward.give_reward();
		}

		setup_game_state(m_reward_hunt);
	}

	private void on_claim(int index, GameObject button)
	{
		if (m_reward_hunt != null)
		{
			m_reward_hunt.close_reward_game();
		}
	}

	private void on_replay(int index, GameObject button)
	{
		if (m_reward_hunt == null || !m_reward_hunt.IsAwaitingClaim || !m_reward_hunt.ArePrizesRemaining)
		{
			return;
		}

		if (m_reward_hunt.attempt_play_on_purchase())
		{
			m_reward_hunt.IsAwaitingClaim = false;
			setup_game_state(m_reward_hunt);
		}
	}
}
