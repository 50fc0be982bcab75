using UnityEngine;

public class HardwareButtonInputManager : MonoBehaviourSingleton<HardwareButtonInputManager>
{
    #region serialzed variables
    [SerializeField]
    private CoinCountPromptBinding m_coin_count_popup;
    #endregion

    #region public events
    public static event System.Action on_hardware_button_pressed_event;
    #endregion
	
	#region static initialization
    // Required by C# to implement singletons that enforce schematic initialization.
    static HardwareButtonInputManager() { }
    #endregion

    #region public events
    /// <summary>
    /// An event that allows consumers to intercept the back button listener to stop its normal processing.
    /// </summary>
    public event System.Action on_hardware_back_button_up_event;
    #endregion

    #region public properties
    /// <summary>
    /// For purposes, such as splash screens, this will include the ability to enable/disable the hardware back button.
    /// </summary>
    public bool IsBackButtonEnabled
    {
        get;
        set;
    }
    #endregion

    #region initialization
    private void Awake()
    {
        MonoBehaviourSingleton<HardwareButtonInputManager>.Instance = this;

        IsBackButtonEnabled = true;
    }
    #endregion

    #region debug
    /// <summary>
    /// Triggers a notification that the menu button was pressed for testing purposes.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_hardware_menu_button()
    {
        on_hardware_menu_button_up();
    }

    /// <summary>
    /// Triggers a notification that the back button was pressed for testing purposes.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_hardware_back_button() 
    { 
        on_hardware_back_button_up();
    }
    #endregion

    #region update
    void Update()
    {
#if UNITY_ANDROID || UNITY_EDITOR || UNITY_EDITOR_WIN

        // Escape on any desktop platform triggers the hardware-back button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            on_hardware_back_button_up();
            return;
        }
        // The menu key links directly to the 'hardware' settings button.
        if (Input.GetKeyUp(KeyCode.Menu))
        {
            on_hardware_menu_button_up();
            return;
        }
#endif
    }
    #endregion

    #region custom hardware events
    /// <summary>
    /// Handles the current logic for the standard, global, hardware back button.
    /// </summary>
    private void on_hardware_back_button_up()
    {
        if (on_hardware_button_pressed_event != null) on_hardware_button_pressed_event();
        
        // Exit early if back button is disabled.
        if (!IsBackButtonEnabled)
        {
            return;
        }

        // Exit early if we're in the middle of an interstitial, so that we don't leave the game in the middle of Chartboost processing.
        if (AdSystemCoinDozer.IsInterstitialActive || AdSystemCoinDozer.IsWaitingForMoreGamesContent)
        {
            GCChartboostInterstitial.back_button_pressed();
            MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.on_back_button_pressed();
            return;
        }
        // If the coin count is visible (e.g. on the shop page), have it respond to the back button press first.
        else if (m_coin_count_popup.Visible)
        {
            m_coin_count_popup.hardware_back_button_up();
            return;
        }
        else if (Platforms.IsJackpot && MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.IsViewingSlotMachine)
        {
            MonoBehaviourSingleton<JackpotSlotMachineUI>.Instance.on_hardware_back_button_pressed();
            return;
        }
        else if (Platforms.IsHaunted && MiniGameGhostHunt.Instance.IsGameShowing)
        {
            MiniGameGhostHunt.Instance.on_hardware_back_button_pressed();
            return;
        }
        // Check for any listeners to this back button event.
        else if (on_hardware_back_button_up_event != null)
        {
            on_hardware_back_button_up_event();
            return;
        }

        MonoBehaviourSingleton<Menus>.Instance.hardware_back_button();
    }

    private void on_hardware_menu_button_up()
    {
        if (on_hardware_button_pressed_event != null) on_hardware_button_pressed_event(); 
        
        // Exit early if we're in the middle of an interstitial, so that we don't leave the game in the middle of Chartboost processing.
        if (AdSystemCoinDozer.IsInterstitialActive || AdSystemCoinDozer.IsWaitingForMoreGamesContent)
        {
            return;
        }
        
        MonoBehaviourSingleton<Menus>.Instance.hardware_menu_button();
    }

    #endregion
}
