using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// GetComponentInChildren in Awake checks this object first, so it finds this required Animation.
/// </summary>
[RequireComponent(typeof(Animation))]
public class JackpotCameraAnimation : MonoBehaviourSingleton<JackpotCameraAnimation>
{
	public static event Action on_main_screen_to_slot_machine_event;
	public static event Action on_slot_machine_to_main_screen_event;
	public static event Action on_slot_machine_to_main_screen_finished_event;

	[SerializeField] private AnimationClip m_main_screen_to_slot_machine;
	[SerializeField] private AnimationClip m_slot_machine_to_main_screen;
	
	[SerializeField] private SlotMachineZoomInAnimationData[] m_slot_machine_zoom_in_data;
	[SerializeField] private SlotMachineZoomOutAnimationData[] m_slot_machine_zoom_out_data;

	private Animation m_animation;

	public bool IsViewingSlotMachine { get; private set; }
	public bool IsAnimating { get; private set; }
	
	[Serializable]
	private class SlotMachineZoomInAnimationData
	{
		public AnimationClip Clip;
		public SlotMachineZoomInType ZoomType = SlotMachineZoomInType.Default;
	}
	
	[Serializable]
	private class SlotMachineZoomOutAnimationData
	{
		public AnimationClip Clip;
		public SlotMachineZoomOutType ZoomType = SlotMachineZoomOutType.Default;
	}
	
	// Awakes this instance.
	private void Awake()
	{
		MonoBehaviourSingleton<JackpotCameraAnimation>.Instance = this;
		
		m_animation = GetComponentInChildren<Animation>();
	}
	
	// Plays the slot machine zoom in animation.
	public void play_slot_machine_zoom_in(SlotMachineZoomInType zoom_in_type)
	{
		// IsAnimating is cleared only by the receiver methods below. Each clip needs its end
		// event, or every later transition is refused.
		if (IsAnimating)
		{
			return;
		}
		
		SlotMachineZoomInAnimationData data = m_slot_machine_zoom_in_data.FirstOrDefault(x => x.ZoomType == zoom_in_type);
		if (data == null)
		{
			return;
		}
		
		IsAnimating = true;

		// Set the spin speed of the animation.
		foreach (AnimationState anim_state in m_animation)
		{
			if (anim_state.name == data.Clip.name)
			{
				// The zoom clips run at the current slot spin speed, so faster spins zoom faster.
				anim_state.speed = MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.SlotSpinSpeed;
			}
		}
		
		// Play zoom in animation.
		m_animation.Play(data.Clip.name);
	}

	// Plays the slot machine zoom out animation.
	public void play_slot_machine_zoom_out(SlotMachineZoomOutType zoom_out_type)
	{
		if (IsAnimating)
		{
			return;
		}
		
		SlotMachineZoomOutAnimationData data = m_slot_machine_zoom_out_data.FirstOrDefault(x => x.ZoomType == zoom_out_type);
		if (data == null)
		{
			return;
		}
		
		IsAnimating = true;

		// Set the spin speed of the animation.
		foreach (AnimationState anim_state in m_animation)
		{
			if (anim_state.name == data.Clip.name)
			{
				anim_state.speed = MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.SlotSpinSpeed;
			}
		}
		
		// Play zoom out animation.
		m_animation.Play(data.Clip.name);
	}
	
	// Plays the main screen to slot machine animation.
	public void play_main_screen_to_slot_machine(bool camera_movement_only = false)
	{
		// While the jackpot effect is active, only the camera-only move is allowed.
		if (MonoBehaviourSingleton<JackpotEffect>.Instance.IsJackpotEffectActive && !camera_movement_only)
		{
			return;
		}
		
		StartCoroutine(play_main_screen_to_slot_machine_coroutine(camera_movement_only));
	}

	// To micro manage the 'experience' of viewing the slot machine, this method splits the order of operations into two halves.
	// Movement first with almost nothing else, then everything else.
	// --------------------------------------------------------------
	// Actions:
	// camera_movement_only - Start the movement, and then stop.
	// otherwise - Wait for the other part of the animation to end before commencing.
	private IEnumerator play_main_screen_to_slot_machine_coroutine(bool camera_movement_only = false)
	{
		// Wait until shaking has stopped.
		yield return new WaitUntil(() => !MonoBehaviourSingleton<ShakeSystem>.Instance.IsShaking);

		// These checks run after the shake wait, because the state may change while waiting.
		if (IsViewingSlotMachine)
		{
			yield break;
		}

		// Do not try to view the slot machine while it is paused.
		if (MachineProxy.CurrentMachine.IsPaused)
		{
			yield break;
		}
		
		if (IsAnimating)
		{
			yield break;
		}
		
		// The screen stays locked until on_moved_to_main_screen_finished_receiver. That includes
		// the camera-only path.
		Menus.ScreenLocked = true;
		
		m_animation.Play(m_main_screen_to_slot_machine.name);

		IsAnimating = true;

		// calls from this method only happen when navigating to the machine, NOT from bonuses
		MonoBehaviourSingleton<RateUsSystem>.Instance.IsEnabled = false;

		// skip all the other stuff if we're just seeing the movement
		if (camera_movement_only)
		{
			// The camera-only path leaves the HUD, shaking, the banner and the tap hint as they
			// were, and it raises no event.
			yield break;
		}

		MonoBehaviourSingleton<HUDManager>.Instance.hide_hud();

		MonoBehaviourSingleton<TapHereIndicator>.Instance.TapHereHidden = true;
		
		MachineProxy.CurrentMachine.activate_flush_surface(true);
		
		// Lights! Camera! Action!
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.MainToSlotMachine, SlotMachineLightsType.Idle);
		
		// pause shaking
		MonoBehaviourSingleton<ShakeSystem>.Instance.ShakeEnabled = false;
		
		// Remove / Hide the banner ads whilst we're in the slot machine.
		MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.disable_banner();
		
		if (on_main_screen_to_slot_machine_event != null)
		{
			on_main_screen_to_slot_machine_event();
		}
	}

	// Plays the slot machine to main screen animation.
	public void play_slot_machine_to_main_screen(bool camera_movement_only = false)
	{
		// Returning is only possible while viewing the machine and while no transition is running.
		if (!IsViewingSlotMachine)
		{
			return;
		}
		
		if (IsAnimating)
		{
			return;
		}

		m_animation.Play(m_slot_machine_to_main_screen.name);
		
		IsAnimating = true;
		
		// calls from this method only happen when navigating to the machine, NOT from bonuses
		MonoBehaviourSingleton<RateUsSystem>.Instance.IsEnabled = true;
		
		// skip all the other stuff if we're just seeing the movement
		if (camera_movement_only)
		{
			// Rate-us is re-enabled even in camera-only mode, to mirror the zoom-in path.
			return;
		}   

		MonoBehaviourSingleton<HUDManager>.Instance.show_hud();
		
		MachineProxy.CurrentMachine.activate_flush_surface(false);

		// Lights! Camera! Action!
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_fireworks();
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_reel_effects();
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.SlotMachineToMain, SlotMachineLightsType.Idle);

		if (on_slot_machine_to_main_screen_event != null)
		{
			on_slot_machine_to_main_screen_event();
		}
	}
	
	// Called when ZoomInToMachine has finished playing.
	public void on_slot_machine_zoom_in_receiver()
	{
		IsAnimating = false;
	}
	
	// Called when ZoomOutOfMachine has finished playing.
	public void on_slot_machine_zoom_out_receiver()
	{
		IsAnimating = false;
	}
	
	// Called when transitioning to slot machine has finished.
	public void on_moved_to_slot_machine_finished_receiver()
	{
		IsViewingSlotMachine = true;
		IsAnimating = false;
	}

	// Called when transitioning to main screen has finished.
	public void on_moved_to_main_screen_finished_receiver()
	{
		IsViewingSlotMachine = false;
		IsAnimating = false;
		
		// These restore what the full zoom-in disabled, and they run even after a camera-only
		// move.
		MonoBehaviourSingleton<TapHereIndicator>.Instance.TapHereHidden = false;

		MonoBehaviourSingleton<ShakeSystem>.Instance.ShakeEnabled = true;
		
		// reenable the banners
		MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.enable_banner(true);

		if (on_slot_machine_to_main_screen_finished_event != null)
		{
			on_slot_machine_to_main_screen_finished_event();
		}
		
		// Unlocking comes last, after the finished event listeners have run.
		Menus.ScreenLocked = false;
	}
}
