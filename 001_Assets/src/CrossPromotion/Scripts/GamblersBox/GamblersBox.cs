using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scrolls reward slots left behind a clipping panel, wrapping each slot from front to back. After
/// m_max_slots_to_pass wraps it runs on until the winning slot wraps, then slows until that slot
/// rests at local x 0, the needle position.
/// </summary>
public class GamblersBox : MonoBehaviour
{
	////////////
	// Constants
	////////////
	private const string ANIM_INTRO_NAME = "GamblerUI_Intro";
	private const string ANIM_REWARD_NAME = "GamblerUI_rewardAnimation";

	////////////
	// Editor assigned
	////////////
	[SerializeField] private GamblersBoxSlot[] m_gambler_slots = new GamblersBoxSlot[5];
	[SerializeField] private GamblersBoxSlot m_flyoff_slot;
	[SerializeField] private UIPanel m_clipping_panel;
	[SerializeField] private UILabel m_reward_description_label;
	[SerializeField] private Animation m_animations;

	////////////
	// Public
	////////////
	public event Action on_box_visible_event;
	public event Action on_coin_flyoff_complete_event;

	////////////
	// Private
	////////////
	[SerializeField] private int m_max_slots_to_pass				= 15;
	[SerializeField] private float m_x_amount_to_shift_left_per_frame	= 15.0f;
	[SerializeField] private float m_x_distance_between_sprites		= 120.0f;
	[SerializeField] private float m_min_sprite_scaling				= 90.0f;
	[SerializeField] private float m_max_sprite_scaling				= 111.0f;

	private Bounds m_clipping_bounds;

	private bool m_showing_box = false;
	private Sound m_sound_manager;

	private Sound.SoundFX[] m_tick_sounds = new Sound.SoundFX[]
	{
		Sound.SoundFX.CasinoChanceChipTick1,
		Sound.SoundFX.CasinoChanceChipTick2,
		Sound.SoundFX.CasinoChanceChipTick3,
		Sound.SoundFX.CasinoChanceChipTick4,
		Sound.SoundFX.CasinoChanceChipTick5,
	};

	////////////
	// Interface
	////////////
	public GamblersBoxSlot[] Slots { get { return m_gambler_slots; } }

	////////////
	// Init
	////////////
	private void Awake()
	{
		// z and w of the clip region are its width and height, so extents.x is half the visible
		// width. It sets both the fall-off edge and the scaling falloff.
		m_clipping_bounds = new Bounds(m_clipping_panel.cachedTransform.localPosition, new Vector3(m_clipping_panel.baseClipRegion.z, m_clipping_panel.baseClipRegion.w, 1.0f));
	}

	[System.Diagnostics.Conditional ( "UNITY_EDITOR" )]
	private void validity_checks ()
	{
        Utility.serialized_field_null_check(this);
	}

	public void init( Sound sound_manager)
	{
		m_sound_manager = sound_manager;
	}

	////////////
	// Showing
	////////////
	public void show_box()
	{
		// Repeated calls are ignored while showing. hide_box only clears this flag and leaves the
		// object active.
		if ( m_showing_box )
		{
			return;
		}
		m_showing_box = true;

		gameObject.SetActive(true);
		reset_all_slots();
		
		m_animations.Play(ANIM_INTRO_NAME);

		m_sound_manager.play_sfx(Sound.SoundFX.CasinoChanceChipStart);
	}
	
	public void hide_box()
	{
		m_showing_box = false;
	}

	////////////
	// Cycling
	////////////
	private void reset_all_slots()
	{
		m_reward_description_label.text = String.Empty;

		foreach( GamblersBoxSlot slot in Slots )
		{
			slot.gameObject.SetActive(true);
			slot.reset();
		}
		m_flyoff_slot.gameObject.SetActive(false);
	}

	public void start_cycling_reel(List<MiniGameReward> available_rewards, string winning_reward_identifier)
	{
		// Important to have initialized ourselves the menu items created
		// using whichever method is calling into us
		LinkedList<GamblersBoxSlot> box_slot_queue = new LinkedList<GamblersBoxSlot>();
		// available_rewards.Count must not exceed Slots.Length: reward n goes to slot n. It must
		// also be at least one, because handle_slot_falling_off reads the first queue entry.
		for ( int index = 0; index < available_rewards.Count; index++ )
		{
			GamblersBoxSlot slot = Slots[index];
			slot.reset();
			slot.RewardIdentifier = available_rewards[index].Reward.Identifier;

			if ( available_rewards[index].Reward is RewardChanceChipCoinShower )
			{
				RewardChanceChipCoinShower gambler_coin_shower_reward = (RewardChanceChipCoinShower)available_rewards[index].Reward;
				string reward_amount_string = ( gambler_coin_shower_reward.CurrentRewardAmount ).ToString();
				slot.Description = gambler_coin_shower_reward.IsJackpot ? "Jackpot" : reward_amount_string + " Coins";
				slot.RewardAmountLabel.text = gambler_coin_shower_reward.IsJackpot ? String.Empty : reward_amount_string;
			}

			slot.set_sprite_data(available_rewards[index].Graphic);
			box_slot_queue.AddLast(slot);
		}

		// Removed again only when finish_cycling_coroutine brings the reel to rest.
		GamblersBoxNeedleCollision.on_gamblers_box_slot_trigger_event += on_gamblers_box_slot_trigger_listener;
		StartCoroutine(start_cycling_coroutine(box_slot_queue, winning_reward_identifier));
	}

	private IEnumerator start_cycling_coroutine(LinkedList<GamblersBoxSlot> box_slot_queue, string winning_reward_identifier)
	{
		// Scale to whole numbers to avoid rounding issues
		Vector3 sprite_scaling = new Vector3(m_max_sprite_scaling, m_max_sprite_scaling, 1.0f);
		
		int num_slots_to_fall_off	= 0;

		// Reels full speed
		while( num_slots_to_fall_off < m_max_slots_to_pass )
		{
			// Counts wraps, not frames. With spacing 120 and shift 15, each wrap takes 8 frames,
			// so 15 wraps is about 120 frames at full speed.
			bool did_slot_fall_off = cycle_reel_internal(box_slot_queue, sprite_scaling, m_x_amount_to_shift_left_per_frame, false, winning_reward_identifier);
		
			if ( did_slot_fall_off )
			{
				num_slots_to_fall_off++;
			}
		
			yield return new WaitForEndOfFrame();
		}

		// Slow down to land on needle, remain cycling until winning item is pixel perfect on the needle
		StartCoroutine(finish_cycling_coroutine(box_slot_queue, winning_reward_identifier));
	}

	private IEnumerator finish_cycling_coroutine(LinkedList<GamblersBoxSlot> box_slot_queue, string winning_reward_identifier)
	{
		Vector3 sprite_scaling 		= new Vector3(m_max_sprite_scaling, m_max_sprite_scaling, 1.0f);
		bool winning_reward_fell_off = false;

		while( !winning_reward_fell_off)
		{
			// Finish mode ends the loop only on the wrap of the slot matching
			// winning_reward_identifier.
			winning_reward_fell_off = cycle_reel_internal(box_slot_queue, sprite_scaling, m_x_amount_to_shift_left_per_frame, true, winning_reward_identifier);
			yield return new WaitForEndOfFrame();
		}


		// handle_slot_falling_off has just appended the winner, so it is the queue's last node.
		// Its x is the distance still to travel.
		GamblersBoxSlot winning_slot = box_slot_queue.Last.Value;
		float winning_slot_starting_distance = winning_slot.CachedTransform.localPosition.x;

		// Reels slow down over time
		bool stop_spinning = false;
		while(!stop_spinning)
		{
			// Goes from 0 at the start to 1 at the needle, so the shift eases from 15 to 1 per
			// frame. Halfway in, the parameter is 0.5 and the shift is 8.
			float distance_parameter				= 1.0f - (winning_slot.CachedTransform.localPosition.x / winning_slot_starting_distance);
			float decreasing_x_shift_amount			= Mathf.Lerp(m_x_amount_to_shift_left_per_frame, 1.0f, distance_parameter);
			stop_spinning = slowdown_reel(box_slot_queue, sprite_scaling, decreasing_x_shift_amount, winning_slot);
			yield return new WaitForEndOfFrame();
		}

		// Winning item remains pixel perfect on the needle, start show for animation and pass our winning slot for copying
		play_flyoff_animation(winning_slot);

		// Stop reporting needle triggers
		GamblersBoxNeedleCollision.on_gamblers_box_slot_trigger_event -= on_gamblers_box_slot_trigger_listener;
	}

	private bool cycle_reel_internal(LinkedList<GamblersBoxSlot> box_slot_queue, Vector3 sprite_scaling, float x_amount_to_shift_left_per_frame, bool in_finish_mode, string winning_reward_identifier)
	{
		adjust_all_slots(box_slot_queue, sprite_scaling, x_amount_to_shift_left_per_frame);
		
		GamblersBoxSlot fell_off_slot = handle_slot_falling_off(box_slot_queue);
		if(fell_off_slot != null)
		{
			if(!in_finish_mode)
			{
				return true;
			}
			else
			{
				// Need to halt spinning while we cycle through all our slots first
				if ( fell_off_slot.RewardIdentifier == winning_reward_identifier )
				{
					return true;
				}
			}
		}

		return false;
	}

	private bool slowdown_reel(LinkedList<GamblersBoxSlot> box_slot_queue, Vector3 sprite_scaling, float x_amount_to_shift_left_per_frame, GamblersBoxSlot winning_slot)
	{
		adjust_all_slots(box_slot_queue, sprite_scaling, x_amount_to_shift_left_per_frame);

		float winning_slot_distance_from_needle = winning_slot.CachedTransform.localPosition.x;

		// On overshoot past the needle, shift everything back by the overshoot. A negative shift
		// moves right, which leaves the winner exactly at x 0.
		if ( winning_slot_distance_from_needle < 0.0f )
		{
			//  Applies to rotating movement so we want to  move things, 
			//  force winning reward to rest on the needle, and immediately stop cycling
			adjust_all_slots(box_slot_queue, sprite_scaling, -winning_slot_distance_from_needle);
			return true;
		}

		// We don't care when the reels fall off, we just need to adjust them as they do fall off for visual cleanliness
		handle_slot_falling_off(box_slot_queue);
		return false;
	}

	private void adjust_all_slots(LinkedList<GamblersBoxSlot> box_slot_queue, Vector3 sprite_scaling, float x_amount_to_shift_left_per_frame)
	{
		foreach ( GamblersBoxSlot slot in box_slot_queue )
		{
			Vector3 slot_position = slot.CachedTransform.localPosition;
			slot_position.x -= x_amount_to_shift_left_per_frame;

			// Calculate sprite scaling

			// Figure out where we are in the guide, in a 0 to 1 scale.
			// Near the center (ideally a full zoom, at 1) and close to the edges (ideally a shrink, towards 0)
			float distance_parameter = 1.0f - Mathf.Abs(slot.CachedTransform.localPosition.x / m_clipping_bounds.extents.x);

			// Make sure we aren't less than the minimum so that text remains legible at the edges	
			float sprite_scale_val = Mathf.Lerp(m_min_sprite_scaling, m_max_sprite_scaling, distance_parameter);
			// Mathf.Lerp clamps t, so the scale stays between 90 and 111. With extents 300 and x
			// 150, t is 0.5 and the scale is 100.5. Alpha below gets the unclamped value.
			sprite_scaling.Set(sprite_scale_val, sprite_scale_val, 1.0f);
	
			// Update slot UI positioning/appearance
			slot.CachedTransform.localPosition = slot_position;
			slot.Sprite.cachedTransform.localScale = sprite_scaling;
			// Higher fading/lower opacity near the sides (0) than towards the middle(1)
			slot.Sprite.alpha = distance_parameter;
			slot.RewardAmountLabel.alpha = distance_parameter;
		}
	}

	private GamblersBoxSlot handle_slot_falling_off(LinkedList<GamblersBoxSlot> box_slot_queue)
	{
		GamblersBoxSlot current_front = box_slot_queue.First.Value;
		
		float clipping_panel_min_x = m_clipping_bounds.min.x;

		// If the right end of the current front is passed the clipping panel's left end, move it to the end
		if ( current_front.Bounds.max.x < clipping_panel_min_x )
		{
			GamblersBoxSlot current_end = box_slot_queue.Last.Value;

			box_slot_queue.RemoveFirst();

			Vector3 front_new_pos = current_end.CachedTransform.localPosition;
			front_new_pos.x += m_x_distance_between_sprites;

			current_front.CachedTransform.localPosition = front_new_pos;
			box_slot_queue.AddLast(current_front);

			// Tell the caller which one fell off
			return current_front; 
		}

		return null;
	}

	private void play_flyoff_animation(GamblersBoxSlot winning_slot)
	{
		// Copy properties from winning slot to our flyoff slot
		m_flyoff_slot.Sprite.atlas = winning_slot.Sprite.atlas;
		m_flyoff_slot.Sprite.spriteName = winning_slot.Sprite.spriteName;

		m_flyoff_slot.RewardAmountLabel.text = winning_slot.RewardAmountLabel.text;

		m_flyoff_slot.gameObject.SetActive(true);
		winning_slot.gameObject.SetActive(false);

		// Begin our reward animation
		m_animations.Play(ANIM_REWARD_NAME);

		m_sound_manager.play_sfx(Sound.SoundFX.CasinoChanceChipFlyoff);
	}

	////////////
	// Responders
	////////////
	private void on_gamblers_box_slot_trigger_listener(GamblersBoxSlot slot)
	{
		m_reward_description_label.text = slot.Description;
		// We don't want to have our tick sounds repeating turn after turn, if it goes back to the same reel
		m_sound_manager.play_sfx(m_tick_sounds.get_random_entry());
	}
	
	public void box_tween_complete_receiver()
	{
		if( on_box_visible_event != null )
		{
			on_box_visible_event();
		}
	}
	
	public void coin_flyoff_complete_receiver()
	{
		if( on_coin_flyoff_complete_event != null )
		{
			on_coin_flyoff_complete_event();
		}
	}
}
