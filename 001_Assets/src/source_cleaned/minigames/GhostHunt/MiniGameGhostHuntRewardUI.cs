/*
 * Drives the Ghost Hunt reward dialog by publishing its state through named values held in a
 * registry and by passing button presses on as static events. Awake registers three button
 * callbacks and creates the named values, including five slots for each reward field. set_values
 * must then run to fill those slots and reset the box to its closed state. Update turns on the
 * "tap to open" prompt after an idle delay while the box is unopened, and the "tap to claim"
 * prompt once it is open. on_open_box_clicked plays a clip chosen by the reward count and marks
 * the box open when that clip's length has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameGhostHuntRewardUI : MonoBehaviour
{
	/// <summary>
	/// set_values reads clip index 4, so the clip array needs at least this many entries; rewards
	/// beyond this count are ignored.
	/// </summary>
	private const int MAX_NUM_POSSIBLE_REWARDS = 5;
	
	[SerializeField] private Animation m_open_animation;
	/// <summary>
	/// Chosen by reward count minus one: a box showing n rewards plays the clip at index n-1.
	/// </summary>
	[SerializeField] private AnimationClip[] m_open_animation_clips;
	
	// named values
	private NamedValueInt m_coin_reward_amount;
	private NamedValueBool m_back_button_enabled;
	private NamedValueBool m_box_opened;
	private NamedValueBool m_tap_to_open_enabled;
	private NamedValueBool m_tap_to_claim_enabled;
	
	// rewards
	private NamedValueObject[] m_reward_objects = new NamedValueObject[MAX_NUM_POSSIBLE_REWARDS];
	private NamedValueString[] m_reward_texts = new NamedValueString[MAX_NUM_POSSIBLE_REWARDS];
	private NamedValueInt[] m_reward_amounts = new NamedValueInt[MAX_NUM_POSSIBLE_REWARDS];
	private NamedValueBool[] m_reward_is_rare_values = new NamedValueBool[MAX_NUM_POSSIBLE_REWARDS];
	
	/// <summary>
	/// Number of slots filled by the last set_values call; on_open_box_clicked uses it to pick the
	/// clip and the wait time.
	/// </summary>
	private int m_current_num_rewards = 0;
	
	// state data
	private bool m_box_open_started;
	
	// tap to label values
	[SerializeField] private float m_tap_to_open_idle_time = 2.0f;
	[SerializeField] private float m_tap_to_claim_idle_time = 2.0f;
	/// <summary>
	/// One idle timer shared by both prompts; it restarts at 0 each time a prompt is set, so the
	/// prompt is set to true again every idle period.
	/// </summary>
	private float m_time_since_display = 0.0f;
	
	// callbacks to let the knocker know user actions
	public static event System.Action on_claim_reward_back_button_clicked_event;
	public static event System.Action on_open_box_clicked_event;
	public static event System.Action on_claim_rewards_clicked_event;
		
	void Awake()
	{
		DefaultCallbackRegistry.Instance.register_callback("MiniGameGhostHuntRewardUI.OnBackButtonClicked", on_back_button_clicked);
		DefaultCallbackRegistry.Instance.register_callback("MiniGameGhostHuntRewardUI.OnOpenBoxButtonClicked", on_open_box_clicked);
		DefaultCallbackRegistry.Instance.register_callback("MiniGameGhostHuntRewardUI.OnClaimRewardsButtonClicked", on_claim_rewards_button_clicked);
		
		// get named values
		m_tap_to_open_enabled = NamedValueRegistry.Root.set_bool("MiniGameGhostHuntRewardUI.TapToOpenEnabled", false);
		m_tap_to_claim_enabled = NamedValueRegistry.Root.set_bool("MiniGameGhostHuntRewardUI.TapToClaimEnabled", false);
		
		m_back_button_enabled = NamedValueRegistry.Root.set_bool("MiniGameGhostHuntRewardUI.BackButtonEnabled", false);
		m_box_opened = NamedValueRegistry.Root.set_bool("MiniGameGhostHuntRewardUI.BoxOpened", false);
		m_coin_reward_amount = NamedValueRegistry.Root.set_int("MiniGameGhostHuntRewardUI.CoinRewardAmount", 0);		
		
		for (int i = 0; i < MAX_NUM_POSSIBLE_REWARDS; i++)
		{
			// Slot names are 1-based, so array index 0 maps to "RewardObject_1".
			m_reward_objects[i] = NamedValueRegistry.Root.set_object("MiniGameGhostHuntRewardUI.RewardObject_" + (i + 1), null);
			m_reward_is_rare_values[i] = NamedValueRegistry.Root.set_bool("MiniGameGhostHuntRewardUI.RewardIsRare_" + (i + 1), false);
			m_reward_amounts[i] = NamedValueRegistry.Root.set_int("MiniGameGhostHuntRewardUI.RewardAmount_" + (i + 1), 0);
			m_reward_texts[i] = NamedValueRegistry.Root.set_string("MiniGameGhostHuntRewardUI.RewardText_" + (i + 1), string.Empty);
		}
	}
	
	public void set_values(int tier, int num_coins, List<MiniGameRewardGhostHuntBox.RewardInfo> rewards)
	{
		// can only get the reward if this is the highest level available... gray out the back button if it's not
		m_back_button_enabled.Value = !(tier == 4); // check for highest index
		
		// there may not have been any animations played because of fast forward, so stop the animation on the first frame
		m_open_animation[m_open_animation_clips[MAX_NUM_POSSIBLE_REWARDS - 1].name].clip.SampleAnimation(gameObject, 0.0f);
		
		// Clearing the flag lets Update run the tap-to-open timer again and lets
		// on_open_box_clicked accept a new tap.
		m_box_open_started = false;
		m_box_opened.Value = false;
		
		m_coin_reward_amount.Value = num_coins;
		
		for (int i = 0; i < MAX_NUM_POSSIBLE_REWARDS; i++)
		{
			// Slots past the end of the list are emptied so values from a previous box do not
			// show.
			if (i >= rewards.Count)
			{
				// neuter this reward
				m_reward_objects[i].Value = null;
				m_reward_amounts[i].Value = 0;
				m_reward_is_rare_values[i].Value = false;
				m_reward_texts[i].Value = string.Empty; // clear to kill the pluralization
				
				continue;
			}
			
			GameObject obj = rewards[i].Reward.gameObject;
			obj.transform.localPosition = MathHelper.VECTOR3_ZERO;
			
			m_reward_objects[i].Value = obj;
			m_reward_amounts[i].Value = rewards[i].NumToSpawn;
			m_reward_is_rare_values[i].Value = rewards[i].IsRare;
			// Only counts above 1 get a number prefix and a plain "s": 3 of "Ghost" gives "3
			// Ghosts", and 1 gives "Ghost".
			m_reward_texts[i].Value = string.Format("{0}{1}{2}", rewards[i].NumToSpawn > 1 ? rewards[i].NumToSpawn + " " : string.Empty, rewards[i].DisplayName, rewards[i].NumToSpawn > 1 ? "s" : string.Empty);
			m_current_num_rewards = i + 1;
		}
	}
	
	/// <summary>
	/// Between the open tap and the end of the clip, neither branch advances the timer, because
	/// m_box_opened only turns true after the clip ends.
	/// </summary>
	private void Update()
	{
		// control the text tap here
	
		if (!m_box_open_started)
		{
			m_time_since_display += Time.deltaTime;
			if (m_time_since_display >= m_tap_to_open_idle_time)
			{
				m_tap_to_open_enabled.Value = true;
				m_time_since_display = 0.0f;
			}
		}
		else if (m_box_opened.Value)
		{
			m_time_since_display += Time.deltaTime;
			if (m_time_since_display >= m_tap_to_claim_idle_time)
			{
				m_tap_to_claim_enabled.Value = true;
				m_time_since_display = 0.0f;
			}
		}
	}
	
	private void on_back_button_clicked(int index, GameObject button)
	{
		if (on_claim_reward_back_button_clicked_event != null)
		{
			on_claim_reward_back_button_clicked_event();
		}
	}
	
	public void on_open_box_clicked(int index, GameObject button)
	{
		// Later taps are ignored, so the open event and the clip run only once per set_values.
		if (m_box_open_started)
		{
			return;
		}
		
		m_box_open_started = true;
		
		// we don't allow the back button at all except before they open
		m_back_button_enabled.Value = false;
		m_tap_to_open_enabled.Value = false;
		
		if (on_open_box_clicked_event != null)
		{
			on_open_box_clicked_event();
		}
		
		// With 3 rewards this plays clip index 2 and waits for that clip's length.
		m_open_animation.Play(m_open_animation_clips[m_current_num_rewards - 1].name, PlayMode.StopAll);
		
		// wait until the chest has played its idle animation to show the rewards
		GameHelper.wait_to_call(this, () =>
		{
			// Once this is true, Update starts timing the tap-to-claim prompt.
			m_box_opened.Value = true;
		}, m_open_animation_clips[m_current_num_rewards - 1].length, false);
	}
	
	private void on_claim_rewards_button_clicked(int index, GameObject button)
	{
		if (on_claim_rewards_clicked_event != null)
		{
			on_claim_rewards_clicked_event();
		}
	}
	
	/// <summary>
	/// Acts only while the back button is enabled, which means before the box is opened and when
	/// the tier is not 4. Unlike the on-screen back button, it closes the dialog itself before
	/// raising the same event.
	/// </summary>
	public void on_hardware_back_button_pressed()
	{
		if (m_back_button_enabled.Value) 
		{
			MonoBehaviourSingleton<DialogManager>.Instance.close(gameObject);
			
			if (on_claim_reward_back_button_clicked_event != null)
			{
				on_claim_reward_back_button_clicked_event();
			}
		}
	}

	/// <summary>
	/// Hides the whole Ghost Hunt minigame through its singleton.
	/// </summary>
	public void on_background_tween_complete_receiver()
	{
		MiniGameGhostHunt.Instance.hide_game();
	}
}
