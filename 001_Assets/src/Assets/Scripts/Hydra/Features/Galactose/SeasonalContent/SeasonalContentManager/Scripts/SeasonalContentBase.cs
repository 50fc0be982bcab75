using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base for seasonal reward games. Its rewards are all RewardBase components on the same
/// GameObject.
/// </summary>
public abstract class SeasonalContentBase : MonoBehaviour
{
	[SerializeField] private string m_holiday_name;

	[SerializeField] private SeasonalContentThemeType m_theme_type;
	public SeasonalContentThemeType ThemeType
	{
		get { return m_theme_type; }
	}

	[SerializeField] private ResourceID m_resource_id;
	public ResourceID ResourceID
	{
		get { return m_resource_id; }
	}

	[SerializeField] private ResourceID m_screen_seasonal_content_reward_hunt;

	[SerializeField] private float m_delay_in_seconds_between_reward_drops = 0.5f;

	protected RewardBase[] m_rewards;

	protected GameObject m_seasonal_content_dialog;
	public GameObject SeasonalContentDialog
	{
		get { return m_seasonal_content_dialog; }
	}

	protected List<RewardBase> m_rewards_to_drop;

	public int RewardCount
	{
		get { return m_rewards.Length; }
	}

	public string HolidayName
	{
		get { return m_holiday_name; }
	}

	public virtual void init()
	{
		// Find out which reward variants this holiday game has.
		m_rewards = this.GetComponents<RewardBase>();
		m_rewards_to_drop = new List<RewardBase>();
	}

	public virtual GameObject open_reward_game()
	{
		// Start with an empty drop list. Subclasses fill it in close_reward_game before calling
		// base.
		m_rewards_to_drop.Clear();
		m_seasonal_content_dialog = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_screen_seasonal_content_reward_hunt, new Dictionary<DialogParamType, object>
		{
			{ DialogParamType.Title, HolidayName }
		});

		// Enable meshes and particles (if any) for this holiday
		on_after_reward_game_opened();
		// After the reward game is over, coroutine "drop_rewards_coroutine()" is called
		return m_seasonal_content_dialog;
	}

	protected virtual void on_after_reward_game_opened()
	{
	}

	/// <summary>
	/// Subclasses must fill m_rewards_to_drop before calling this, because the coroutine walks that
	/// list.
	/// </summary>
	public virtual void close_reward_game()
	{
		// Close the revealed rewards dialog.
		MonoBehaviourSingleton<DialogManager>.Instance.close(m_seasonal_content_dialog);

		// Drop all rewards that were revealed in a waterfall effect.
		StartCoroutine(this.drop_rewards_coroutine());
	}

	private IEnumerator drop_rewards_coroutine()
	{
		foreach (RewardBase reward in m_rewards_to_drop)
		{
			// The wait comes before every drop, the first included. Example: 3 rewards at 0.5 s
			// give the last one at 1.5 s.
			yield return new WaitForSeconds(m_delay_in_seconds_between_reward_drops);
			// The coroutine runs on this component, so deactivating or destroying its GameObject
			// stops the remaining drops.
			reward.give_reward(0);
		}
	}

	public abstract void load_game_state();
	public abstract void save_game_state();
}
