/*
 * Runs the slot machine screen: it turns drags on the lever into spins, reacts to the machine
 * animation's spin-finished events, and sequences win effects, double-or-nothing, free-spin
 * auto-spins and payouts with coroutines and timed delays. A normal spin goes lever pull, then
 * on_spin_finished_listener_coroutine, then the winning icon sequence, then either the
 * double-or-nothing dialog or a payout, and ends in on_spin_resolved. on_spin_resolved either
 * starts a five-spin free run or returns to the idle lever or the keep-spinning dialog. State
 * reaches UI bindings through named values and name-registered callbacks set up in init, so init
 * must run before anything touches those fields. The lever HUD loads lazily through the Lever
 * property and is unloaded in unload_ui.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JackpotSlotMachineUI : MonoBehaviourSingleton<JackpotSlotMachineUI>
{
	/// <summary>
	/// Fraction of normalized screen height that maps to a lever rotation of 1, e.g. a 0.15 drag
	/// gives rotation 0.5.
	/// </summary>
	private const float PERCENT_DRAG_TO_ROTATE_LEVER = 0.3f;
	/// <summary>
	/// Minimum normalized downward drag for a release to count as a pull; the check is strictly
	/// greater than.
	/// </summary>
	private const float MIN_TOUCH_DRAG_TO_ACTIVATE_LEVER = 0.15f;

	/// <summary>
	/// Cast to int and written to the CurrencyWinningsType named value; Premium is also chosen when
	/// both amounts are zero.
	/// </summary>
	private enum CurrencyWinningsType
	{
		Primary,	//Primary currency >0, Premium = 0;
		Premium,	//Primary currency == 0, Premium > 0;
		Both			//Primary currency >0, Premium > 0;
	}
		

	/// <summary>
	/// Collectables on the field at or above this count make a resolved spin open the
	/// too-many-items dialog instead of showing the lever.
	/// </summary>
	[SerializeField] private int m_too_many_items_threshold = 75;

	/// <summary>
	/// Win popup timing: displayed values update after the counting delay, the popup stays for the
	/// duration, then slides out and closes after the dismiss delay.
	/// </summary>
	[SerializeField] private float m_win_popup_counting_delay = 1.0f;
	[SerializeField] private float m_win_popup_duration = 3.0f;
	[SerializeField] private float m_win_popup_dismiss_delay = 0.8f;
    

	[SerializeField] private float m_payout_resolved_delay = 2.0f;
	[SerializeField] private float m_free_spins_started_wait = 3.0f;
	[SerializeField] private float m_free_spins_loss_wait = 0.5f;

	[SerializeField] private float m_free_spins_effect_duration = 2.5f;

	[SerializeField] private float m_keep_spinning_delay = 1.5f;

	[SerializeField] private float m_double_or_nothing_auto_spin_delay = 1.5f;
	[SerializeField] private float m_double_or_nothing_dialog_delay = 1.5f;
	[SerializeField] private float m_double_or_nothing_result_duration = 1.5f;
	
	[SerializeField] private float m_resource_bar_hide_delay = 1.0f;

	[SerializeField] private float m_firework_duration = 3.0f;

	[SerializeField] private float m_winning_icon_glow_wait = 0.5f;
	[SerializeField] private float m_winning_icon_effect_wait = 1.0f;

	[SerializeField] private float m_free_spins_fill_duration = 1.0f;
	[SerializeField] private AnimationCurve m_free_spins_fill_curve;

	/// <summary>
	/// Scanned from last to first in update_currency_winnings; at most one entry is active at a
	/// time.
	/// </summary>
	[SerializeField] private JackpotSlotWinUX[] m_slot_win_ux;	

	[SerializeField] private ResourceID m_slot_machine_hud_resource_id;	
	[SerializeField] private ResourceID m_payout_table_dialog_resource_id;	
	[SerializeField] private ResourceID m_keep_spinning_dialog_resource_id;	
	[SerializeField] private ResourceID m_win_popup_resource_id;
	[SerializeField] private ResourceID m_double_or_nothing_resource_id;
	[SerializeField] private ResourceID m_too_many_items_dialog_resource_id;
	[SerializeField] private ResourceID m_resource_bar_resource_id;
	[SerializeField] private ResourceID m_cant_afford_spins_dialog_resource_id;
	

	/// <summary>
	/// Set when the camera arrives at the slot machine and cleared in close_ui; touch input is
	/// ignored while false.
	/// </summary>
	private bool m_can_pull_lever;
	private Lever m_lever;
	/// <summary>
	/// Object under the touch when it began; drags only move the lever while this is the lever
	/// button.
	/// </summary>
	private GameObject m_down_button;
	private GameObject m_lever_button;
	/// <summary>
	/// Normalized y where the current drag is measured from; moved up to the finger if the drag
	/// reverses.
	/// </summary>
	private float m_touch_start_position;
	private float m_touch_delta_position;
	private GameObject m_double_or_nothing_dialog;
	private GameObject m_keep_spinning_dialog;
	private GameObject m_win_popup;
	private GameObject m_payout_table_dialog;
	private ResourceBar m_resource_bar;

	/// <summary>
	/// Invoked with the primary winnings right after the last free spin of a run is started.
	/// </summary>
	public static System.Action<int> on_spin_bonus_final_result = null;
	/// <summary>
	/// Raised once a spin outside a free-spin run has finished its icon sequence.
	/// </summary>
	public static event System.Action on_spin_finished_event;

	private NamedValueBool m_is_double_or_nothing_active;
	private NamedValueBool m_is_free_spins_sequence_active;

	/// <summary>
	/// Free spins left in the current run; set to 5 when a run starts and decremented as each
	/// auto-spin starts.
	/// </summary>
	private NamedValueInt m_free_spins;
	private NamedValueInt m_currency_winnings_type_named_value;
	/// <summary>
	/// Winnings shown to the player; during a free run these lag the machine's totals until the win
	/// popup updates them, and the difference decides whether win UX shows.
	/// </summary>
	private NamedValueInt m_reward_displayed_primary_currency;
	private NamedValueInt m_reward_displayed_premium_currency;

	/// <summary>
	/// Loads the HUD resource on first access and subscribes to the lever's visibility event;
	/// unload_ui nulls the field so the next access reloads and resubscribes.
	/// </summary>
	private Lever Lever
	{
		get 
		{
			if (m_lever == null)
			{					
				ResourceLoader loader = ResourceLoader.get_loader_from_id(m_slot_machine_hud_resource_id);
				m_lever = loader.load().GetComponentInChildren<Lever>();
				m_lever_button = m_lever.m_lever_button;

				m_lever.on_lever_visible_event += on_lever_visible_listener;
			}
            return m_lever;
		}
	}
    
	/// <summary>
	/// The Conditional attributes drop calls to this from builds without DEBUG or UNITY_EDITOR; it
	/// mirrors a lever pull but grants a free spin instead of charging, and can force the payout
	/// and animation types.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_spin(JackpotSlotMachinePayout winning_payout = null, SlotMachineAnimationEndType end_type = SlotMachineAnimationEndType.Invalid, SlotMachineZoomInType zoom_in_type = SlotMachineZoomInType.Default, SlotMachineZoomOutType zoom_out_type = SlotMachineZoomOutType.Default) 
	{
		if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Spins == 0) 
		{
			MonoBehaviourSingleton<JackpotSlotMachine>.Instance.add_spins(1);
		}			

		MonoBehaviourSingleton<DialogManager>.Instance.close_parent_dialog(m_keep_spinning_dialog);
			
		if (m_resource_bar != null) 
		{ 
			GameHelper.wait_to_call(this, () => 
				{
					m_resource_bar.dismiss();
				}, m_resource_bar_hide_delay); 	
		}

		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.LeverPulled);
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_reel_effects();

		// true tells the lever animation a spin was started.
		reset_lever(true);
			
		MonoBehaviourSingleton<JackpotSlotMachine>.Instance.spin(winning_payout, end_type, zoom_in_type, zoom_out_type);
	}

	/// <summary>
	/// Call once; each call adds another subscription to these static events, and the named value
	/// fields stay null until it has run.
	/// </summary>
	public void init()
	{
		//camera callbacks
        JackpotCameraAnimation.on_main_screen_to_slot_machine_event += on_main_screen_to_slot_machine_listener;
		JackpotCameraAnimation.on_slot_machine_to_main_screen_event += on_slot_machine_to_main_screen_listener;

		//slot machine animation callbacks
		JackpotMachineAnimation.on_spin_finished_event	 			+= on_spin_finished_listener;
		JackpotMachineAnimation.on_spin_double_or_nothing_finished_event += on_spin_double_or_nothing_finished_listener;

		//input
		InputManager.OnTouchResultEvent += on_touched_event_listener;

		//named values
		m_is_double_or_nothing_active 	= NamedValueRegistry.Root.set_bool("JackpotSlotMachine.IsDoubleOrNothingActive", false);
		m_is_free_spins_sequence_active = NamedValueRegistry.Root.set_bool("JackpotSlotMachine.IsFreeSpinsSequenceActive", false);
		m_free_spins 					= NamedValueRegistry.Root.set_int("JackpotSlotMachine.FreeSpins", 0);
		m_currency_winnings_type_named_value = NamedValueRegistry.Root.set_int("JackpotSlotMachine.CurrencyWinningsType", 0);
		m_reward_displayed_primary_currency = NamedValueRegistry.Root.set_int("JackpotSlotMachine.WinningsPrimaryCurrency", 0);
		m_reward_displayed_premium_currency = NamedValueRegistry.Root.set_int("JackpotSlotMachine.WinningsPremiumCurrency", 0);
		// Published for the UI; the purchase coroutine charges this same value.
		NamedValueRegistry.Root.set_int("JackpotSlotMachine.CoinWallCost", ABVariables.PREMIUM_CURRENCY_COST_COIN_WALL.Value);

		//callbacks
        DefaultCallbackRegistry.Instance.register_callback("JackpotSlotMachine.OnPayoutButtonClicked", on_payout_button_clicked);
		DefaultCallbackRegistry.Instance.register_callback("JackpotSlotMachine.OnBackButtonClicked", on_back_button_clicked);        
		DefaultCallbackRegistry.Instance.register_callback("JackpotSlotMachine.OnSinglePayoutClicked", on_single_payout_clicked_reciever);      
		DefaultCallbackRegistry.Instance.register_callback("JackpotSlotMachine.OnDoubleOrNothingClicked", on_spin_double_or_nothing_clicked_reciever);
		DefaultCallbackRegistry.Instance.register_callback("JackpotSlotMachine.OnPurchaseCoinWall", on_purchase_coin_wall_clicked_reciever);
		DefaultCallbackRegistry.Instance.register_callback("JackpotSlotMachine.OnDismissCoinWallDialog", on_dismiss_coin_wall_clicked_reciever);


		for (int i = 0; i < m_slot_win_ux.Length; i++) 
		{
			m_slot_win_ux[i].init();
		}
            
		// Start the free-spin meter at the machine's current fill.
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.set_free_spins_value(MonoBehaviourSingleton<JackpotSlotMachine>.Instance.FreeSpinsPercentComplete); 
	}

	/// <summary>
	/// Going through the property loads the HUD if it isn't loaded yet.
	/// </summary>
	public void hide_ui()
	{			
		Lever.hide_lever();
	}

	public void show_ui()
	{
		// Reset first so the lever appears in its rest pose, not at a leftover drag angle.
		reset_lever(false);
		Lever.show_lever();
	}

	public void on_hardware_back_button_pressed()
	{
		// Acts only while the lever is loaded and visible and no free-spin run is going; otherwise
		// the press is ignored.
		if(m_lever != null && m_lever.IsVisible && !m_is_free_spins_sequence_active.Value)
		{
			if(m_payout_table_dialog != null)
			{
				MonoBehaviourSingleton<DialogManager>.Instance.close(m_payout_table_dialog);
			}
			else 
			{
				// The handler ignores both arguments, so placeholders are passed.
				on_back_button_clicked(0, null);
			}
		}
	}

	/// <summary>
	/// Collect button: closes the double-or-nothing dialog and pays the current winnings.
	/// </summary>
	private void on_single_payout_clicked_reciever(int index, GameObject button)
	{
		MonoBehaviourSingleton<DialogManager>.Instance.close_parent_dialog(m_double_or_nothing_dialog);
		StartCoroutine(on_reward_payout_coroutine());
	}

	private void on_spin_double_or_nothing_clicked_reciever(int index, GameObject button)
	{
		// Set before the spin so the payout or loss path later knows to transition out of
		// double-or-nothing mode.
		m_is_double_or_nothing_active.Value = true;

		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.transition_in_double_or_nothing();	
		GameHelper.wait_to_call(this, MonoBehaviourSingleton<JackpotSlotMachine>.Instance.spin_double_or_nothing, m_double_or_nothing_auto_spin_delay);		
	}

	private void on_payout_button_clicked(int index, GameObject button)
	{
		// Kept so the hardware back button closes this dialog instead of leaving the machine.
		m_payout_table_dialog = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_payout_table_dialog_resource_id);			
	}	

	/// <summary>
	/// Leaves the machine; the camera's slot-machine-to-main-screen event then reaches close_ui
	/// through its listener.
	/// </summary>
	private void on_back_button_clicked(int index, GameObject button)
	{
		MonoBehaviourSingleton<DialogManager>.Instance.close_parent_dialog(m_keep_spinning_dialog);

		if (m_resource_bar != null) 
		{ 						
			m_resource_bar.dismiss(); 
		}

		MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.play_slot_machine_to_main_screen(false);
	}

	private void on_purchase_coin_wall_clicked_reciever(int index, GameObject button)
	{
		StartCoroutine(on_purchase_coin_wall_clicked_reciever_coroutine());
	}

	/// <summary>
	/// Waits for any camera animation to end, then always heads back to the main screen; if the
	/// coin wall cost can be paid it is spent and the walls rise one second later, otherwise the
	/// shop opens.
	/// </summary>
	private IEnumerator on_purchase_coin_wall_clicked_reciever_coroutine()
	{
		//Wait for the camera to stop animating. 
		yield return new WaitUntil(() => !(MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.IsAnimating));

		MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.play_slot_machine_to_main_screen(false);

		//If the player can buy more, we will buy and then proceed with the raising of the walls. Otherwise, give them the shop
		if(MonoBehaviourSingleton<DozerDollarManager>.Instance.can_spend_dozer_dollars(ABVariables.PREMIUM_CURRENCY_COST_COIN_WALL.Value))
		{
			MonoBehaviourSingleton<DozerDollarManager>.Instance.spend_dozer_dollars(ABVariables.PREMIUM_CURRENCY_COST_COIN_WALL.Value, DozerDollarSpendType.MiniGameConsumable, "CoinWallSlots");						
			GameHelper.wait_to_call(this, MachineProxy.CurrentMachine.raise_walls, 1.0f);
		}else
		{
            DialogShop.open_shop(DialogShop.ShopType.DozerDollarShop, "SlotMachine");
		}
	}

	private void on_dismiss_coin_wall_clicked_reciever(int index, GameObject button)
	{
		MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.play_slot_machine_to_main_screen(false);
	}

	/// <summary>
	/// Ends every spin path. With pending free spins it consumes them, starts a five-spin run with
	/// celebration effects and schedules the first auto-spin, and the return keeps the normal
	/// branch from running. Otherwise it closes any run and zooms out, then shows the
	/// too-many-items dialog, shows the lever if spins remain, or after a delay offers the
	/// keep-spinning dialog with a resource bar.
	/// </summary>
	private void on_spin_resolved()
	{
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_reel_effects();

		m_reward_displayed_primary_currency.Value = 0;
		m_reward_displayed_premium_currency.Value = 0;

		if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.HasFreeSpins) 
		{
			MonoBehaviourSingleton<JackpotSlotMachine>.Instance.use_free_spins();

			m_free_spins.Value = 5;
			m_is_free_spins_sequence_active.Value = true;			

			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.set_lights_to_free_spins();
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.display_bonus_letters();
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_fireworks(m_firework_duration);
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.CelebrationLarge, SlotMachineLightsType.Idle);
			show_ui();	

			StartCoroutine(on_auto_spin_free_spins_coroutine(m_free_spins_started_wait));		

			return;
		} 
		else 
		{				
			// Checked before the flag is cleared below, so the letters switch back only when a run
			// is actually ending.
			if (m_is_free_spins_sequence_active.Value) 
			{
				MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.display_jackpot_letters();
			}

			m_is_free_spins_sequence_active.Value = false;

			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.set_lights_to_default();
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.Idle, SlotMachineLightsType.Invalid);
			MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.play_slot_machine_zoom_out(MonoBehaviourSingleton<JackpotSlotMachine>.Instance.CameraZoomOutType);

			// On this branch show_ui is not called, so the lever stays hidden behind the dialog.
			if (MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField.Count >= m_too_many_items_threshold) 
			{
				MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_too_many_items_dialog_resource_id);	
			}
			else if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Spins > 0) 
			{
				show_ui();		
			} 
			else 
			{					
				// With no spins left the lever is still shown; pulling it then buys a spin in
				// on_lever_pulled.
				GameHelper.wait_to_call(this, () => 
					{ 									
						m_keep_spinning_dialog = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_keep_spinning_dialog_resource_id);											
						m_resource_bar = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_resource_bar_resource_id, UICamera.mainCamera.transform, true).GetComponent<ResourceBar>();

						show_ui();		
					}, m_keep_spinning_delay);
			}
		}
	}

	/// <summary>
	/// Starts one free spin after an optional wait and counts it off. A run set to 5 reaches 0 on
	/// the fifth call, which hides the lever and reports the result; later spins are chained from
	/// free_spins_result_coroutine while the count is above zero.
	/// </summary>
	private IEnumerator on_auto_spin_free_spins_coroutine(float delay = 0.0f)
	{
		if(delay > 0.0f)
		{
			yield return new WaitForSeconds(delay);
		}

		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_reel_effects();
		MonoBehaviourSingleton<JackpotSlotMachine>.Instance.spin_free_spins_sequence();

		m_free_spins.Value--;

		if (m_free_spins.Value == 0) 
		{				
			hide_ui();
			if (JackpotSlotMachineUI.on_spin_bonus_final_result != null)
			{
				JackpotSlotMachineUI.on_spin_bonus_final_result(MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPrimaryCurrency);
			}
		}
	}

	/// <summary>
	/// Builds one reward list from generated currency objects plus won items, plays the
	/// celebration, waits for the reward effect and a further delay, leaves double-or-nothing mode
	/// if active, then resolves the spin.
	/// </summary>
	private IEnumerator on_reward_payout_coroutine()
	{
		//generate payouts
        int reward_premium_currency = MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPremiumCurrency;
        int reward_primary_currency = MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPrimaryCurrency;

		List<ItemCollectableID> rewards = new List<ItemCollectableID>();
        // Currency objects are generated only when at least one currency amount is positive.
        if (reward_primary_currency > 0 || reward_premium_currency > 0) 
		{						
			List<ItemCollectableID> currency_rewards = MonoBehaviourSingleton<JackpotEffect>.Instance.generate_reward_objects(reward_premium_currency, reward_primary_currency);
			rewards.AddRange(currency_rewards);
		}

        if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsItems.Count > 0)
        {           
            rewards.AddRange(MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsItems);			
			// Cleared after copying so the same items aren't paid out again.
			MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsItems.Clear();
        }

		//effect stuff
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.CasinoSlotWinning);			
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_fireworks(m_firework_duration);
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.CelebrationLarge, SlotMachineLightsType.Idle);
		//play effect
		yield return StartCoroutine(MonoBehaviourSingleton<JackpotEffect>.Instance.slot_machine_reward_coroutine(rewards));

		yield return new WaitForSeconds(m_payout_resolved_delay);

		if (m_is_double_or_nothing_active.Value) 
		{
			m_is_double_or_nothing_active.Value = false;
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.transition_out_double_or_nothing();		
		}

		on_spin_resolved();
			
		yield break;
	}

	/// <summary>
	/// Sets the winnings type and picks which win UX entry to show. The change check uses the
	/// values displayed before this call; with no change every entry is turned off. Otherwise the
	/// scan from the end activates only the first entry whose ItemThreshold is at most primary plus
	/// premium. E.g. thresholds 10, 50, 200 and a total of 60: entry 2 stays off, entry 1 turns on,
	/// entry 0 is forced off.
	/// </summary>
	private void update_currency_winnings(bool update_display_values)
	{
		int winnings_primary_currency = MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPrimaryCurrency;
		int winnings_premium_currency = MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPremiumCurrency;

		if( winnings_primary_currency > 0 && winnings_premium_currency > 0)
		{
			m_currency_winnings_type_named_value.Value = (int)CurrencyWinningsType.Both;
		}
		else if(winnings_primary_currency > 0)
		{
			m_currency_winnings_type_named_value.Value = (int)CurrencyWinningsType.Primary;
		}
		else
		{
			m_currency_winnings_type_named_value.Value = (int)CurrencyWinningsType.Premium;
		}
			
		bool update_win_ux = (winnings_primary_currency != m_reward_displayed_primary_currency.Value || winnings_premium_currency != m_reward_displayed_premium_currency.Value);

		//update current values
		if(update_display_values)
		{
			// Free-spin spins pass false, so the displayed values keep lagging and the next spin
			// still counts as a change.
			update_currency_display_values();
		}

		bool has_found_active_win_ux = false;

		for (int i = m_slot_win_ux.Length - 1; i >= 0; i--)
		{
			if(has_found_active_win_ux || !update_win_ux)
			{
				m_slot_win_ux[i].IsActive = false;

			} else 
			{
				if(winnings_primary_currency + winnings_premium_currency >= m_slot_win_ux[i].ItemThreshold)
				{
					m_slot_win_ux[i].IsActive = true;
                    has_found_active_win_ux = true;
				}else
				{
					m_slot_win_ux[i].IsActive = false;
				}
			}
		} 	
	}

	private void update_currency_display_values()
	{
		m_reward_displayed_primary_currency.Value = MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPrimaryCurrency;
		m_reward_displayed_premium_currency.Value = MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPremiumCurrency;
	}

	/// <summary>
	/// If update_currency_winnings left a win UX entry active, it shows the win popup, updates the
	/// displayed values after the counting delay, slides the popup out by playing its TweenPosition
	/// in reverse and closes it. It then chains the next auto-spin if the run has spins left.
	/// </summary>
	private IEnumerator free_spins_result_coroutine()
	{		
		bool has_slot_win_ux = m_slot_win_ux.FirstOrDefault( (x) => x.IsActive ) != null;

		if(has_slot_win_ux)
		{			
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_fireworks(m_firework_duration);

			m_win_popup = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_win_popup_resource_id);

			GameHelper.wait_to_call(this, update_currency_display_values, m_win_popup_counting_delay);

			yield return new WaitForSeconds(m_win_popup_duration);

			TweenPosition tween = m_win_popup.GetComponentInChildren<TweenPosition>();
			tween.PlayReverse();

			yield return new WaitForSeconds(m_win_popup_dismiss_delay);

			MonoBehaviourSingleton<DialogManager>.Instance.close_parent_dialog(m_win_popup);
		}
		if (m_free_spins > 0) 
		{
			StartCoroutine(on_auto_spin_free_spins_coroutine(m_free_spins_loss_wait));
		}
	}

	/// <summary>
	/// Expects three final icons, one per reel. Three of a kind lights every reel and plays the win
	/// effect with an extra wait; otherwise only FreeSpins and GameCircus reels glow. E.g.
	/// FreeSpins, other, GameCircus lights reels 0 and 2 and runs the meter fill with icon effects.
	/// A triple of FreeSpins only pulses the icon.
	/// </summary>
	private IEnumerator winning_icon_sequence_coroutine()
	{
		bool[] is_winning_icon = new bool[3];
		JackpotSlotMachineIconType[] icons = MonoBehaviourSingleton<JackpotSlotMachine>.Instance.FinalIcons;

		bool has_free_spins_icons 	= false;
		bool has_full_matching_icons = false;

		if (icons[0] == icons [1] && icons[0] == icons [2]) 
		{
			is_winning_icon[0] = is_winning_icon[1] = is_winning_icon[2] = true;

			has_full_matching_icons = true;

		} else 
		{
			for (int i = 0; i < icons.Length; i++) 
			{
				if (icons[i] == JackpotSlotMachineIconType.FreeSpins || icons[i] == JackpotSlotMachineIconType.GameCircus) 
				{
					is_winning_icon[i] = true;
				}
			}
		}

		for (int i = 0; i < is_winning_icon.Length; i++) 
		{
			if (is_winning_icon[i]) 
			{
				MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_reel_effect(i);
			}
		}

		if (has_full_matching_icons) 
		{
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_reel_win_effect();
			yield return new WaitForSeconds(m_winning_icon_effect_wait);
		}

		yield return new WaitForSeconds(m_winning_icon_glow_wait);


		for (int i = 0; i < icons.Length; i++) 
		{
			if (icons[i] == JackpotSlotMachineIconType.FreeSpins) 
			{
				has_free_spins_icons = true;
				break;
			}
		}

		if (has_free_spins_icons) 
		{
			if (!has_full_matching_icons) 
			{
				yield return StartCoroutine(free_spin_fill_coroutine(true));
			} else 
			{
				MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.pulse_free_spin_icon(m_free_spins_fill_duration);
			}
		}
	}

	/// <summary>
	/// Moves the free-spin meter from previous points over max to the current percentage, shaped by
	/// the curve. E.g. previous 3, max 10, target 0.5 and a linear curve at halfway gives 0.3 + 0.2
	/// * 0.5 = 0.4. The loop stops before t reaches 1, so the last line sets the exact target; with
	/// a zero duration only that line runs.
	/// </summary>
	private IEnumerator free_spin_fill_coroutine(bool play_icon_effects)
	{
		if(play_icon_effects)
		{
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_free_spin_icon_effect(m_free_spins_effect_duration);
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.pulse_free_spin_icon(m_free_spins_fill_duration);
		}

		float time_start 				= Time.time;
		while(Time.time - time_start < m_free_spins_fill_duration)
		{
			float t 					= Mathf.Min(1.0f, (Time.time - time_start) / m_free_spins_fill_duration);
			float lerp_t 				= m_free_spins_fill_curve.Evaluate(t);

			float free_spins_value 		= Mathf.Lerp((float)MonoBehaviourSingleton<JackpotSlotMachine>.Instance.FreeSpinsPointsPrevious / (float)MonoBehaviourSingleton<JackpotSlotMachine>.Instance.FreeSpinsPointsMax, MonoBehaviourSingleton<JackpotSlotMachine>.Instance.FreeSpinsPercentComplete, lerp_t);
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.set_free_spins_value(free_spins_value);

			yield return new WaitForEndOfFrame();			
		}

		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.set_free_spins_value(MonoBehaviourSingleton<JackpotSlotMachine>.Instance.FreeSpinsPercentComplete);
	}

	/// <summary>
	/// Event handlers can't yield, so the sequence runs as a coroutine.
	/// </summary>
	private void on_spin_finished_listener()
	{
		StartCoroutine(on_spin_finished_listener_coroutine());
	}

	/// <summary>
	/// Updates winnings and plays the icon sequence. Inside a run, the result popup runs alongside
	/// and, if spins remain, it chains the next spin, so this coroutine stops. After the final
	/// spin, the meter fills and the winnings handling below runs. Outside a run it raises
	/// on_spin_finished_event. Currency winnings outside a run offer double-or-nothing, other
	/// winnings pay out directly, and no winnings play the letdown and resolve.
	/// </summary>
	private IEnumerator on_spin_finished_listener_coroutine()
	{		
		update_currency_winnings(!m_is_free_spins_sequence_active.Value);

		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_lights();

		yield return StartCoroutine(winning_icon_sequence_coroutine());

		if (m_is_free_spins_sequence_active.Value) 
		{
			StartCoroutine(free_spins_result_coroutine());

			// The count drops when a spin starts, so zero here means this was the run's final
			// spin.
			if (m_free_spins > 0) 
			{					
				yield break;
			}

			yield return StartCoroutine(free_spin_fill_coroutine(false));
		} 
		else if (on_spin_finished_event != null)
		{			
			on_spin_finished_event();
		}


		if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.HasWinnings) 
		{										
			if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.HasCurrencyWinnings && !m_is_free_spins_sequence_active.Value) 
			{
				yield return new WaitForSeconds(m_double_or_nothing_dialog_delay);

				MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_reel_effects();
				m_double_or_nothing_dialog = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_double_or_nothing_resource_id);
			}else
			{					
				StartCoroutine(on_reward_payout_coroutine());
			}
			yield break;
		}
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.JackpotSlotLetdown);
		on_spin_resolved();
	}

	private void on_spin_double_or_nothing_finished_listener(bool won)
	{
		StartCoroutine(on_spin_double_or_nothing_finished_coroutine(won));
	}

	/// <summary>
	/// A win doubles both currencies on the machine, e.g. 40 primary and 3 premium become 80 and 6,
	/// and refreshes the display. A loss zeroes them. After the result duration the dialog closes;
	/// remaining winnings go to the payout coroutine, which leaves double-or-nothing mode itself.
	/// Otherwise the mode is left here and the spin resolves.
	/// </summary>
	private IEnumerator on_spin_double_or_nothing_finished_coroutine(bool won)
	{
		if (won) 
		{
			MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPremiumCurrency *= 2;
			MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPrimaryCurrency *= 2;

			update_currency_winnings(true);

			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.CelebrationLarge, SlotMachineLightsType.Idle);
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_reel_win_effect();

			yield return new WaitForSeconds(m_winning_icon_effect_wait);

		}else
		{			
			MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPremiumCurrency = 0;
			MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningsPrimaryCurrency = 0;			

			m_reward_displayed_primary_currency.Value = 0;
			m_reward_displayed_premium_currency.Value = 0;
		}

		yield return new WaitForSeconds (m_double_or_nothing_result_duration);

		MonoBehaviourSingleton<DialogManager>.Instance.close_parent_dialog(m_double_or_nothing_dialog);

		if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.HasWinnings) 
		{												
			StartCoroutine(on_reward_payout_coroutine());
		} 
		else 
		{
			m_is_double_or_nothing_active.Value = false;
			MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.transition_out_double_or_nothing();
			on_spin_resolved();
		}
	}

	private void on_main_screen_to_slot_machine_listener()
	{
		show_ui();
		// Touch input on the lever is accepted from here until close_ui.
		m_can_pull_lever = true;
	}

	/// <summary>
	/// hide_ui goes through the Lever property, so m_lever is loaded by the time unload_ui reads it
	/// directly.
	/// </summary>
	public void close_ui()
	{
		hide_ui();
		m_can_pull_lever = false;
		unload_ui();
	}

	private void on_slot_machine_to_main_screen_listener()
	{
		close_ui();
	}

	private void unload_ui()
	{
		// Unsubscribe before dropping the reference so the unloaded lever stops calling back into
		// this object.
		m_lever.on_lever_visible_event -= on_lever_visible_listener;				

		m_lever = null;
		m_lever_button = null;

		ResourceLoader loader = ResourceLoader.get_loader_from_id(m_slot_machine_hud_resource_id);
		loader.unload();
	}

	/// <summary>
	/// Only the first touch result is read, so the list must hold at least one. Began records the
	/// pressed object and start y only on the lever button. Ended on a lever press pulls if the
	/// drag passed the minimum and resets the lever either way. Other phases move the lever, and
	/// sliding off the button is treated like a release.
	/// </summary>
	private void on_touched_event_listener(List<TouchResult> touch_results)
	{
		if(!m_can_pull_lever || MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.IsAnimating)
		{
			return;
		}

		if (touch_results[0].Phase == TouchPhase.Began) 
		{
			m_down_button = touch_results[0].TouchedObject;

			if(m_down_button != m_lever_button)
			{
				return;
			}

			m_touch_start_position = NormalizedScreenCoordinates.from_pixel (touch_results[0].ScreenTouchPosition).y;

		} else if(touch_results[0].Phase == TouchPhase.Ended)
		{
			if(m_down_button == m_lever_button)
			{
				bool activate = m_touch_delta_position > JackpotSlotMachineUI.MIN_TOUCH_DRAG_TO_ACTIVATE_LEVER;

				if(activate)
				{ 
					on_lever_pulled();
				}
				reset_lever(activate);
			}

		}else
		{			
			if(m_down_button != m_lever_button)
			{
				return;
			}
				
			if(touch_results[0].TouchedObject != m_down_button)
			{
				bool activate = m_touch_delta_position > JackpotSlotMachineUI.MIN_TOUCH_DRAG_TO_ACTIVATE_LEVER;

				if(activate)
				{ 
					on_lever_pulled();
				}

				reset_lever(activate);				

				return;
			}

			// Positive when the finger is below its start; e.g. start 0.6 and current 0.45 give
			// 0.15, rotation 0.5, and releasing there is not a pull because 0.15 is not greater
			// than 0.15.
			m_touch_delta_position = m_touch_start_position - NormalizedScreenCoordinates.from_pixel(touch_results[0].ScreenTouchPosition).y;				//normalize to 0.0 -> 1.0
			if(m_touch_delta_position <= 0.0f)
			{
				//prevent the user from rotating the lever back up
				m_touch_start_position = NormalizedScreenCoordinates.from_pixel(touch_results[0].ScreenTouchPosition).y;				//normalize to 0.0 -> 1.0
			}

			Lever.set_lever_rotation(m_touch_delta_position / JackpotSlotMachineUI.PERCENT_DRAG_TO_ROTATE_LEVER);
		}
	}

	/// <summary>
	/// Spins if any are left; otherwise it closes the keep-spinning dialog, hides the resource bar
	/// after a delay, and buys one spin for a single dozer dollar or opens the can't-afford dialog.
	/// </summary>
	private void on_lever_pulled()
	{			
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.LeverPulled);
		MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_reel_effects();

		if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Spins > 0) 
		{
			MonoBehaviourSingleton<JackpotSlotMachine>.Instance.spin();		
		} else 
		{					
			MonoBehaviourSingleton<DialogManager>.Instance.close_parent_dialog(m_keep_spinning_dialog);

			if (m_resource_bar != null) 
			{ 
				GameHelper.wait_to_call(this, () => 
					{
						m_resource_bar.dismiss();
					}, m_resource_bar_hide_delay); 	
			}

			if(MonoBehaviourSingleton<DozerDollarManager>.Instance.can_spend_dozer_dollars(1))
			{
				MonoBehaviourSingleton<DozerDollarManager>.Instance.spend_dozer_dollars(1, DozerDollarSpendType.MiniGameConsumable, "KeepSpinning");
				MonoBehaviourSingleton<JackpotSlotMachine>.Instance.add_spins(1);
				MonoBehaviourSingleton<JackpotSlotMachine>.Instance.spin();		
			}else 
			{
				MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_cant_afford_spins_dialog_resource_id);
			}
		}
	}

	/// <summary>
	/// Clears the touch state so the next gesture starts from zero; the flag is forwarded to the
	/// lever animation.
	/// </summary>
	public void reset_lever(bool initiated_spin)
	{
		Lever.reset_lever_animation(initiated_spin);

		m_down_button = null;

		m_touch_start_position = 0;
		m_touch_delta_position = 0;			
	}

	private void on_lever_visible_listener(bool showing_lever)
	{
		// With autodrop on, showing the lever backs out one second later through the hardware back
		// path, which still applies its own checks.
		if(showing_lever && MachineProxy.CurrentMachine.IsAutodropOn)
		{							
			GameHelper.wait_to_call(this, on_hardware_back_button_pressed, 1.0f);
		}
	}

    private void Awake()
    {
        // Registers this component as the singleton instance used by the rest of the code.
        MonoBehaviourSingleton<JackpotSlotMachineUI>.Instance = this;
    }
}
