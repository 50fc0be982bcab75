/*
 * Routes button callbacks and the hardware back and menu keys into screen changes, dialogs, shops
 * and ad calls, all gated by shared static state. Screen changes go through static set_screen,
 * which closes dialogs and queues the target; LateUpdate then applies it and raises the before and
 * after events around the write to CurrentScreen. CurrentScreen lives in a registry value that
 * Awake creates, and set_screen uses the dialog manager handed to init, so both must run before
 * any screen request. Most HUD receivers share one cooldown through IsHUDButtonReady and
 * update_button_press_time. While the quitting flow runs, the back and menu keys are ignored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections;
using UnityEngine;

public class Menus : MonoBehaviourSingleton<Menus>
{
	//////////////////////////////////
	// Constants
	//////////////////////////////////
	private const float COOLDOWN_HUD_BUTTON_LIMIT                   = 0.3f;	// In seconds
	/// <summary>
	/// Seconds that the quitting coroutine waits before calling Main.quit_game, whatever the ad
	/// system has done by then.
	/// </summary>
	private const float QUITTING_INTERSTITIAL_FAILURE_INTERVAL      = 7.0f;
    private const int NUM_QUITTING_TIMEOUT_CHECKS                   = 5;

	// Puzzle and treasure have the same back button, so fudge the render queue so it renders on top of
	// the main screen. 9000 is the highest render queue you will find in a default setting, so we'll just
	// go with that.
	private const int PUZZLE_SCREEN_BACK_RENDER_QUEUE				= 9000;			
	private const int PRIZE_SCREEN_BACK_RENDER_QUEUE				= 9000;

	//////////////////////////////////
	// Vars
	//////////////////////////////////
	[SerializeField] private UnityEngine.GameObject 	m_puzzle_screen_locked_dialog;
	[SerializeField] private ResourceLoader 			m_shop_screen_loader;
	[SerializeField] private ResourceID 				m_bonus_item_dialog_resource_id;
	[SerializeField] private ResourceID 				m_screen_menu_resource_id;

	[Conditional ( "UNITY_EDITOR" )]
    private void validity_checks ()
    {
        if ( m_puzzle_screen_locked_dialog == null )
        {
            UnityEngine.Debug.LogError("m_puzzle_screen_locked_dialog not hooked up!", this);
        }
    }

	private PuzzleManager				m_puzzle_manager;
    private static DialogManager		s_dialog_manager;
	private GameSpeed					m_game_speed;
	private TutorialPopup				m_tutorial_popup;
	private MiniGameManager				m_mini_game_manager;
	private AdSystemCoinDozer			m_ad_system;

    public static event Action<ScreenType, ScreenType, bool> 	on_before_screen_change_event;
	public static event Action<ScreenType, ScreenType, bool> 	on_after_screen_change_event;
	public static event Action 									on_puzzle_and_prizes_back_button_clicked_event;
	public static event Action									on_free_coins_button_clicked_event;

	/// <summary>
	/// Registry flag that is true from when the menu dialog opens until its destroy event fires.
	/// </summary>
	private NamedValueBool m_is_menu_open;

    /// <summary>
    /// Pending screen change written by set_screen and consumed by LateUpdate. s_next_screen_type
    /// stays non-Invalid until it is consumed, and IsScreenChanging reads that.
    /// </summary>
    private static bool			s_should_update_screen;
    private static ScreenType	s_next_screen_type;
	private static bool			s_next_screen_was_forced_to_changed;
	/// <summary>
	/// Static and shared by every gated receiver. It starts at 0, so presses pass once game time
	/// exceeds the cooldown.
	/// </summary>
	private static float		m_last_button_press_time;
	private static int			m_screen_locked_counter;
	public  static	bool 		IsCurrentlyQuitting 	{ get; private set; }
	public	static	DateTime	QuitTime 				{ get; private set; }
	public static bool FreeCoinsButtonClickedThisSession { get; private set; }
	
	//////////////////////////////////
    // Interface
    //////////////////////////////////
	public static bool ScreenLocked
	{
		get
		{
			return ( m_screen_locked_counter > 0 );
		}

		set
		{
			if( value )
			{
				m_screen_locked_counter++;
			}
			else if ( m_screen_locked_counter > 0 )
			{
				m_screen_locked_counter--;
			}
		}
	}
	
	/// <summary>
	/// Reads the tutorial popup through the singleton instance, so init must have been called
	/// before any HUD button is checked.
	/// </summary>
	public static bool IsHUDButtonReady
	{
		get
		{
			// No button presses while the tutorial popup is active or while the screen is locked,
			// and time needs to be accumulated before determining which button has been pressed
			if( MonoBehaviourSingleton<Menus>.Instance.m_tutorial_popup.FTUETutorialActive ||
				Menus.ScreenLocked )
			{
				return false;
			}

			return ( ( UnityEngine.Time.time - m_last_button_press_time ) > Menus.COOLDOWN_HUD_BUTTON_LIMIT );
		}
	}
	
	/// <summary>
	/// True from the frame set_screen queues a change until LateUpdate resets s_next_screen_type to
	/// Invalid. Calls that set_screen rejects never make this true.
	/// </summary>
	public static bool IsScreenChanging
	{
		get { return ( s_next_screen_type != ScreenType.Invalid ); }
	}

    /// <summary>
    /// Stored as an int in the registry entry "Menus.CurrentScreen". Only set_screen_delayed writes
    /// it, so it changes one frame stage after the request.
    /// </summary>
    public static ScreenType CurrentScreen
    {
        get { return (ScreenType)s_current_screen.Value; }
        private set { s_current_screen.Value = (int)value; }
    }
    private static NamedValueInt s_current_screen;

	/// <summary>
	/// Screen the dozer dollar shop back button returns to. It is Main and is not reassigned
	/// anywhere in this class.
	/// </summary>
	private static ScreenType s_dozer_shop_return_screen = ScreenType.Main;

	private NamedValueBool m_dark_shade;
    public bool DarkShade
    {
        get { return m_dark_shade.Value; }
        private set { m_dark_shade.Value = value; }
    }

	// hides the sparkle effects of the HUD while set
	private NamedValueBool m_disable_hud_sparkles;
    public bool DisableHUDSparkles
    {
        set { m_disable_hud_sparkles.Value = value; }
    }

	public ResourceLoader ShopScreenLoader
	{
		get { return m_shop_screen_loader; }
	}

	/// <summary>
	/// Every gated receiver calls this right after passing IsHUDButtonReady, which starts the next
	/// cooldown window.
	/// </summary>
	public static void update_button_press_time()
	{
		m_last_button_press_time = UnityEngine.Time.time;
	}

	//////////////////////////////////
	// Init
	//////////////////////////////////
	private void Awake()
	{
		// Set before anything else, so that IsHUDButtonReady's Instance lookup resolves to this
		// object.
		MonoBehaviourSingleton<Menus>.Instance = this;
		
		// Each receiver is registered by a string name with the (int, GameObject) signature, so UI
		// elements can invoke it by name.
		DefaultCallbackRegistry.Instance.register_callback( "Menus.prizes_button_pressed", prizes_button_pressed );
		DefaultCallbackRegistry.Instance.register_callback( "Menus.prizes_FTUE_button_pressed_receiver", prizes_FTUE_button_pressed_receiver );
		DefaultCallbackRegistry.Instance.register_callback( "Menus.load_machine_select", load_machine_select );
		DefaultCallbackRegistry.Instance.register_callback( "Menus.change_machine", change_machine );
		DefaultCallbackRegistry.Instance.register_callback( "Menus.coin_counter_button_pressed_receiver", coin_counter_button_pressed_receiver );
		DefaultCallbackRegistry.Instance.register_callback( "Menus.dozer_dollar_shop_button_pressed_receiver", dozer_dollar_shop_button_pressed_receiver );
		DefaultCallbackRegistry.Instance.register_callback( "Menus.free_coins_button_pressed_receiver", free_coins_button_pressed_receiver );
		DefaultCallbackRegistry.Instance.register_callback( "Menus.bonus_items_button_pressed", bonus_items_button_pressed );
		DefaultCallbackRegistry.Instance.register_callback( "Menus.coin_shop_button_pressed_receiver", coin_shop_button_pressed_receiver );
		DefaultCallbackRegistry.Instance.register_callback( "Menus.settings_button_pressed_receiver", settings_button_pressed_receiver );
        DefaultCallbackRegistry.Instance.register_callback("Menus.menu_button_pressed_reciever", menu_button_pressed_reciever);
		DefaultCallbackRegistry.Instance.register_callback( "Menus.free_dozer_dollars_button_pressed_receiver", free_dozer_dollars_button_pressed_receiver);
		DefaultCallbackRegistry.Instance.register_callback( "Menus.user_is_quitting", user_is_quitting );
        DefaultCallbackRegistry.Instance.register_callback("Menus.puzzle_and_prizes_back_button", puzzle_and_prizes_back_button);
        DefaultCallbackRegistry.Instance.register_callback("Menus.open_puzzles_screen", open_puzzles_screen);
        DefaultCallbackRegistry.Instance.register_callback("Menus.open_prizes_screen", open_prizes_screen);
		DefaultCallbackRegistry.Instance.register_callback("Menus.more_games_options_menu_button_pressed_receiver", more_games_options_menu_button_pressed_receiver);
		DefaultCallbackRegistry.Instance.register_callback("Menus.more_games_exit_dialog_button_pressed_receiver", more_games_exit_dialog_button_pressed_receiver);
		DefaultCallbackRegistry.Instance.register_callback("Menus.open_treasures_screen", this.open_treasures_screen);

        // CurrentScreen starts as Invalid, so the first set_screen call with any real screen
        // passes the same-screen check.
        s_current_screen = NamedValueRegistry.Root.set_int("Menus.CurrentScreen", (int)ScreenType.Invalid);
		m_is_menu_open = NamedValueRegistry.Root.set_bool("Menus.IsMenuOpen", false);
        m_dark_shade = NamedValueRegistry.Root.set_bool("Menus.DarkShade", false);
        m_disable_hud_sparkles = NamedValueRegistry.Root.set_bool("Menus.DisableHUDSparkles", false);
        
	}

	/// <summary>
	/// Supplies the collaborators used by the button and back handlers. The dialog manager is kept
	/// in a static field because the static set_screen closes dialogs through it.
	/// </summary>
	public void init(PuzzleManager puzzle_manager, DialogManager dialog_manager, GameSpeed game_speed, TutorialPopup tutorial_popup, MiniGameManager mini_game_manager)
	{
		m_puzzle_manager = puzzle_manager;
        s_dialog_manager = dialog_manager;
		m_game_speed	 = game_speed;
		m_tutorial_popup = tutorial_popup;
		m_mini_game_manager = mini_game_manager;
	}

	/// <summary>
	/// The ad system is set apart from init. Quitting, free dozer dollars and the more-games
	/// buttons call into it.
	/// </summary>
	public void set_ad_system(AdSystemCoinDozer ad_system)
	{
		m_ad_system = ad_system;
	}
	
	/// <summary>
	/// Loads the last played machine and then requests Main. Requesting Main also advances the A/B
	/// state to that machine's identifier.
	/// </summary>
	public void show_first_player_interaction()
	{
		MonoBehaviourSingleton<MachineProxy>.Instance.load_machine(MonoBehaviourSingleton<MachineInfo>.Instance.LastMachinePlayed, "Load");
        set_screen(ScreenType.Main, false);
	}
	
	//////////////////////////////////
	// Back Buttons
	//////////////////////////////////
	public void on_dozer_dollar_shop_back_button_click()
	{
		set_screen(s_dozer_shop_return_screen, false);
	}
	
	/// <summary>
	/// Closes dialogs up to the next back stop. When the close reports Other the current screen
	/// stays; any other result, including None, goes on to request Main.
	/// </summary>
	private void back_out_dialogs_to_main()
	{
		if ( ( s_dialog_manager.close_up_to_next_back_stop() == DialogManager.ClosedDialog.Other ) )
		{
			return;
		}
		
        set_screen(ScreenType.Main, false);
	}
	
	private void back_out_dialogs_to_menu()
	{
		if ( ( s_dialog_manager.close_up_to_next_back_stop() == DialogManager.ClosedDialog.Other ) )
		{
			return;
		}
		
        set_screen(ScreenType.Settings, false);
	}

	public void change_machine( int index_in, UnityEngine.GameObject object_in )
	{
		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();
		
		MonoBehaviourSingleton<MachineProxy>.Instance.change_machine();
	} 
	
	/// <summary>
	/// Closes the current machine before requesting the machine select screen.
	/// </summary>
	public void load_machine_select( int index_in, UnityEngine.GameObject object_in )
	{
		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();
		
		MonoBehaviourSingleton<MachineProxy>.Instance.close_machine();
		set_screen(ScreenType.MachineSelect, false);
	}
	
	//////////////////////////////////
	// Android Hardware Back Button
	//////////////////////////////////
	public void hardware_back_button()
	{
		int previous_number_of_dialogs 					= 0;
		DialogManager.ClosedDialog closed_dialog_result	= DialogManager.ClosedDialog.None;

		// Disable back button from canceling out of quitting flow
		if ( Menus.IsCurrentlyQuitting )
		{
			return;
		}


        // The Settings, Main and MachineSelect cases detect whether the press consumed a dialog by
        // comparing NumDialogs before and after close_up_to_next_back_stop and by checking for a
        // None result. Only when nothing closed does the press act on the screen itself.
        switch (CurrentScreen)
        {
            case ScreenType.Info:
                set_screen(ScreenType.Settings, false);
                break;

            case ScreenType.Settings:
                previous_number_of_dialogs = s_dialog_manager.NumDialogs;

                closed_dialog_result = s_dialog_manager.close_up_to_next_back_stop();
                if (previous_number_of_dialogs == s_dialog_manager.NumDialogs && closed_dialog_result == DialogManager.ClosedDialog.None)
                {
                    back_out_dialogs_to_main();
                }
                break;

            case ScreenType.Main:
                previous_number_of_dialogs = s_dialog_manager.NumDialogs;

                closed_dialog_result = s_dialog_manager.close_up_to_next_back_stop();
                // On Main, an active new tutorial counts as nothing closed as long as the dialog
                // count is unchanged, even when the result is not None. The mini game is then
                // hidden first; otherwise the exit dialog is toggled.
                if (previous_number_of_dialogs == s_dialog_manager.NumDialogs && (m_tutorial_popup.IsNewTutorialActive || closed_dialog_result == DialogManager.ClosedDialog.None))
                {
                    if (m_mini_game_manager.IsMiniGameShowing)
                    {
                        m_mini_game_manager.hide_game();
                    }
                    else
                    {
                        open_exit_dialog();
                    }
                }
                break;

            case ScreenType.MachineSelect:
                previous_number_of_dialogs = s_dialog_manager.NumDialogs;

                // We don't want the back stop dialogs to close when we are on Machine Select Scene.
                if (previous_number_of_dialogs > 1)
                {
                    // With one dialog or none open this close is skipped, and closed_dialog_result
                    // stays None. For example, with NumDialogs at 1 the counts match and the exit
                    // dialog opens.
                    closed_dialog_result = s_dialog_manager.close_up_to_next_back_stop();
                }

                // If we were able to close dialogs then previous number of dialogs would be greater than current NumDialogs
                if (previous_number_of_dialogs == s_dialog_manager.NumDialogs && closed_dialog_result == DialogManager.ClosedDialog.None)
                {
                    open_exit_dialog();
                }
                break;

            default:
                // Was causing the FTUE popup to close.
                if (m_tutorial_popup.IsNewTutorialActiveAndShowing)
                {
                    return;
                }


                // All other screens back out to main
                back_out_dialogs_to_main();
                break;
        }
    }
	
	/// <summary>
	/// Settings goes to Main, Info goes to Settings, and Welcome and MachineSelect do nothing. Any
	/// other screen backs out to Settings unless a new tutorial or the mini game is showing.
	/// </summary>
	public void hardware_menu_button()
	{
		// Disable back button from canceling out of quitting flow
		if ( Menus.IsCurrentlyQuitting )
		{
			return;
		}
		
		if ( m_tutorial_popup.FTUETutorialActive )
		{
			return;
		}
		
        switch (CurrentScreen)
        {
            case ScreenType.Settings:
                set_screen(ScreenType.Main, false);
                break;

            case ScreenType.Info:
                set_screen(ScreenType.Settings, false);
                break;

            case ScreenType.Welcome:
                // nothing do to
                break;

            case ScreenType.MachineSelect:
				break;

            default:
				if ( m_tutorial_popup.IsNewTutorialActiveAndShowing || m_mini_game_manager.IsMiniGameShowing )
				{
					return;
				}
			
                back_out_dialogs_to_menu();
                break;
        }
    }

    /// <summary>
    /// Acts as a toggle: a second back press while ExitDialog is open closes up to the back stop
    /// instead of opening another copy.
    /// </summary>
    private void open_exit_dialog()
    {
        if (s_dialog_manager.is_dialog_open("ExitDialog"))
        {
            s_dialog_manager.close_up_to_next_back_stop();
        }
        // We don't check for other modal dialogs before continuing, which in this case 
        // is probably the right thing to do to prevent flooding the screen with dialogs
        else
        {
            s_dialog_manager.open_from_id(Legacy.ResourceManager.ResourceId.ExitScreen);
        }
    }

	//////////////////////////////////
    // Exiting
    //////////////////////////////////
    
	public void user_is_quitting(int index_in, UnityEngine.GameObject object_in)
	{
		// Repeat quit requests are ignored once the interstitial flow has started.
		if( IsCurrentlyQuitting )
		{
			return;
		}

		m_game_speed.resume_default_game_speed();
		
		// Recorded before the early exit below, so QuitTime is set on both quitting paths.
		QuitTime			= DateTime.Now;

		// If we are not connected to the internet no point in waiting around for the interstitial to load
		if( !NetworkStateManager.isConnected ||
			IAPOfferActionRemoveAds.HasPurchased )
		{
			// Quits at once when offline or when ads have been removed. IsCurrentlyQuitting is
			// never set on this path.
			Main.quit_game();
			return;
		}
		
		// Buffer out all interactions. This is set to false once we're completely done with the quitting flow.
		IsCurrentlyQuitting = true;
        DarkShade = true;

        // Started before asking the ad system to quit, so the game still quits after the interval
        // if the interstitial never completes.
        StartCoroutine(force_quit_if_interstitial_times_out_coroutine());
		m_ad_system.quit_game();
	}

	private IEnumerator force_quit_if_interstitial_times_out_coroutine()
	{
		yield return new WaitForSeconds(QUITTING_INTERSTITIAL_FAILURE_INTERVAL);
		Main.quit_game();
	}

	//////////////////////////////////
	// Screen Updating
	//////////////////////////////////
	public void puzzle_and_prizes_back_button( int index_in, UnityEngine.GameObject object_in )
	{
		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();

		// Raised before the screen request, so listeners hear it even when set_screen then drops
		// the request because of a lock, autodrop or Main already being current.
		if ( on_puzzle_and_prizes_back_button_clicked_event != null )
		{
			on_puzzle_and_prizes_back_button_clicked_event();
		}

        set_screen(ScreenType.Main, false);
	}
	
	/// <summary>
	/// The default arguments let code call this with no arguments, while the registered callback
	/// passes its own.
	/// </summary>
	public void open_prizes_screen( int index_in = 0, UnityEngine.GameObject object_in = null )
	{
		open_prizes_screen_internal(false);
	}
	
	public void open_puzzles_screen( int index_in, UnityEngine.GameObject object_in )
	{
        try_to_open_puzzle_screen();
	}
	
	/// <summary>
	/// The forced flag travels through the queue to the before and after events, so listeners can
	/// tell a forced change from a chosen one.
	/// </summary>
	private void open_prizes_screen_internal(bool forced_screen_change)
	{
        set_screen(ScreenType.Prize, forced_screen_change);
	}
	
	public void force_open_prizes_screen()
	{
		open_prizes_screen_internal(true);
	}

	/// <summary>
	/// While the puzzle system is locked, the locked dialog appears only from the Prize or Treasure
	/// screen. From any other screen the request does nothing.
	/// </summary>
	public void try_to_open_puzzle_screen()
	{
		if ( m_puzzle_manager.IsPuzzleSystemLocked )
		{
            // Only show the puzzle screen locked dialog if you're on the prize or treasure screen.
			if ( CurrentScreen == ScreenType.Prize || CurrentScreen == ScreenType.Treasure )
			{
				s_dialog_manager.open_from_prefab( m_puzzle_screen_locked_dialog, null );
			}
		}
		else
		{
			set_screen(ScreenType.Puzzle, false);
		}
	}
	
	public void open_treasures_screen( int index_in = 0, UnityEngine.GameObject object_in = null )
	{
        set_screen(ScreenType.Treasure, false);
	}

    /// <summary>
    /// Ignored during autodrop, for the current screen, for Invalid, and while locked. Dialogs
    /// close and the A/B state advances at request time, but the screen itself changes in
    /// LateUpdate. Two requests in one frame, such as Prize then Puzzle, both pass the check
    /// against the old CurrentScreen; only Puzzle is applied, yet the A/B state advances for both.
    /// </summary>
    public static void set_screen(ScreenType new_screen, bool screen_was_forced_to_changed = false)
    {
        if (MachineProxy.IsAutodropOn)
            return;

        if (CurrentScreen == new_screen || new_screen == ScreenType.Invalid || ScreenLocked)
            return;
        
        // Close any open dialogs
        s_dialog_manager.close_all_dialogs();

		// Queue screen change to allow any dialogs to close that were opened via back button
        s_should_update_screen = true;
        s_next_screen_type = new_screen;
		s_next_screen_was_forced_to_changed = screen_was_forced_to_changed;

		// Advance the A/B test state. The Main screen reports the identifier of the current machine instead of the screen name.
		if(new_screen == ScreenType.Main)
		{
			Singleton<ABTestManager>.Instance.advance_to_state(MachineProxy.CurrentMachineIdentifier); 
			return;
		}
		Singleton<ABTestManager>.Instance.advance_to_state(new_screen.ToString());
    }

    /// <summary>
    /// Pending state is copied and cleared before set_screen_delayed runs. That way a set_screen
    /// call made from inside a screen change event queues fresh for the next LateUpdate instead of
    /// being wiped.
    /// </summary>
    private void LateUpdate ()
	{
		if ( s_should_update_screen )
		{
            s_should_update_screen      = false;

			ScreenType next_screen_type = s_next_screen_type;
			bool next_screen_was_forced_to_changed = s_next_screen_was_forced_to_changed;
			s_next_screen_type = ScreenType.Invalid;
			s_next_screen_was_forced_to_changed = false;

			set_screen_delayed(next_screen_type, next_screen_was_forced_to_changed);
		}
	}

    /// <summary>
    /// Listeners of the before event still see the old CurrentScreen, and listeners of the after
    /// event see the new one. Both receive the previous and new screens as arguments.
    /// </summary>
    private static void set_screen_delayed(ScreenType new_screen, bool screen_was_forced_to_changed)
	{
        ScreenType previous_screen = CurrentScreen;

		if ( on_before_screen_change_event != null )
		{
			on_before_screen_change_event(previous_screen, new_screen, screen_was_forced_to_changed);
		}

        CurrentScreen = new_screen;
		
		if ( on_after_screen_change_event != null )
		{
			on_after_screen_change_event(previous_screen, new_screen, screen_was_forced_to_changed);
		}
	}

	//////////////////////////////////
    // Receivers
    //////////////////////////////////
    public void coin_shop_button_pressed_receiver( int index_in, UnityEngine.GameObject object_in )
	{
		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();

		DialogShop.open_shop(DialogShop.ShopType.CoinShop, "CoinShopButton");
	}

	public void coin_counter_button_pressed_receiver( int index_in, UnityEngine.GameObject object_in )
	{
		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();
		
		DialogShop.open_shop(DialogShop.ShopType.CoinShop, "CoinCounterButton");
	}
	
	public void dozer_dollar_shop_button_pressed_receiver( int index_in, UnityEngine.GameObject object_in )
	{
		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();

		DialogShop.open_shop(DialogShop.ShopType.DozerDollarShop, "DozerDollarShopButton");
	}
	
	/// <summary>
	/// The ad checks come before the cooldown check, so a press blocked by an interstitial does not
	/// start a cooldown. The incentive is cleared to Invalid before the offerwall opens, and the
	/// session flag is never reset in this class.
	/// </summary>
	public void free_coins_button_pressed_receiver( int index_in, UnityEngine.GameObject object_in )
	{
		if( AdSystemCoinDozer.IsInterstitialActive || AdSystemCoinDozer.IsWaitingForMoreGamesContent )
		{
			return;
		}

		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();

		FreeCoinsButtonClickedThisSession = true;

		MonoBehaviourSingleton<IncentiveManager>.Instance.set_current_incentive( IncentiveRewardType.Invalid );

		MonoBehaviourSingleton<OfferWallManagerCoinDozer>.Instance.show_offerwall( false );
        
		if( on_free_coins_button_clicked_event != null )
		{
			on_free_coins_button_clicked_event();
		}
	}
	
	/// <summary>
	/// The incentive type is set to DozerDollars before the incentivized ad is shown.
	/// </summary>
	public void free_dozer_dollars_button_pressed_receiver( int index_in, UnityEngine.GameObject object_in )
	{
		if( AdSystemCoinDozer.IsInterstitialActive || AdSystemCoinDozer.IsWaitingForMoreGamesContent )
		{
			return;
		}

		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();

		MonoBehaviourSingleton<IncentiveManager>.Instance.set_current_incentive( IncentiveRewardType.DozerDollars );
		m_ad_system.show_incentivized( "FreeDozerDollars" );
	}

	public void more_games_left_side_button_pressed_receiver()
	{
		show_more_games(AdSystemCoinDozer.MoreGamesPlacement.MainLeftSide);
	}

	public void more_games_right_side_button_pressed_receiver()
	{
		show_more_games(AdSystemCoinDozer.MoreGamesPlacement.MainRightSide);
	}

    public void more_games_exit_dialog_button_pressed_receiver(int index_in, GameObject object_in)
    {
		show_more_games(AdSystemCoinDozer.MoreGamesPlacement.Exit);
	}

    public void more_games_options_menu_button_pressed_receiver(int index_in, GameObject object_in)
    {
		show_more_games(AdSystemCoinDozer.MoreGamesPlacement.Menu);
	}

	/// <summary>
	/// When offline, a short status message is shown and the ad system is never called.
	/// </summary>
	private void show_more_games(AdSystemCoinDozer.MoreGamesPlacement more_games_placement)
	{
		// Show toasty message when there is no internet
		if ( !NetworkStateManager.isConnected )
		{
			StatusMessage.show_message( MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME, false, false );
			return;
		}

		m_ad_system.show_more_games(more_games_placement);
	}

	public void prizes_button_pressed( int index_in, UnityEngine.GameObject object_in )
	{
		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();
		open_prizes_screen( 0, null );
	}
	
	/// <summary>
	/// Skips the cooldown gate. IsHUDButtonReady is false while the FTUE tutorial is active, so the
	/// gated prizes button would reject this press.
	/// </summary>
	public void prizes_FTUE_button_pressed_receiver( int index_in, UnityEngine.GameObject object_in )
	{
		open_prizes_screen( 0, null );
	}

	public void bonus_items_button_pressed( int index_in, UnityEngine.GameObject object_in )
	{
		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();

		s_dialog_manager.open_from_id( m_bonus_item_dialog_resource_id );
	}
	
	public void settings_button_pressed_receiver( int index_in, UnityEngine.GameObject object_in )
	{
		if ( !IsHUDButtonReady )
		{
			return;
		}
		
		update_button_press_time();
		
        set_screen(ScreenType.Settings, false);
    }

    /// <summary>
    /// Opens the menu through the DialogManager singleton and subscribes to the dialog's destroy
    /// event, so m_is_menu_open clears whenever the menu closes.
    /// </summary>
    public void menu_button_pressed_reciever(int index_in, GameObject object_in)
    {
        if (!IsHUDButtonReady)
        {
            return;
        }

        update_button_press_time();

        UnityEngine.GameObject menu_dialog_game_object = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_screen_menu_resource_id);
		menu_dialog_game_object.GetComponent<DialogBase>().on_destroy_event += on_menu_dialog_destroyed_receiver;
		m_is_menu_open.Value = true;
    }

	/// <summary>
	/// Unsubscribes so the handler no longer references the destroyed dialog, then clears the
	/// menu-open flag.
	/// </summary>
	private void on_menu_dialog_destroyed_receiver(DialogBase dialog)
	{
		dialog.GetComponent<DialogBase>().on_destroy_event -= on_menu_dialog_destroyed_receiver;
		m_is_menu_open.Value = false;
	}
}
