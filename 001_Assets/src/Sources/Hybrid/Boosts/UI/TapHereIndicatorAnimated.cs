/// <summary>
/// Animated version of the tutorial indicator that will appear
/// ontop of the machine.
/// </summary>
public class TapHereIndicatorAnimated : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Graphic for the tutorial drawn on top of the machine.
    /// </summary>
    [UnityEngine.SerializeField] private UnityEngine.AnimationClip m_animation_4_taps;
	[UnityEngine.SerializeField] private UnityEngine.AnimationClip m_animation_6_taps;
	
	private UIPanel m_ui_panel;
	private UnityEngine.Animation m_animation;

    public static event System.Action on_show_event;
    public static event System.Action on_dismiss_event;

    /// <summary>
    /// Flag for whether to hide the tutorial.
    /// </summary>
    public bool TapHereHidden
    {
		get
		{
			return !m_ui_panel.enabled;
		}
        set
        {
            if(m_ui_panel.enabled == !value)
			{
				return;
			}
			
			m_ui_panel.enabled = !value;
			
			if(value)
			{
				// no animation while macine is occupied
				m_animation.Stop();
				foreach(UnityEngine.AnimationState animation_state in m_animation)
				{
					animation_state.speed = 0.0f;
					animation_state.time = 0.0f;
				}
				m_animation.Play();
			}
			else
			{
				// resume animation
				foreach(UnityEngine.AnimationState animation_state in m_animation)
				{
					animation_state.speed = 1.0f;
				}
				m_animation.Play();
			}
        }
    }
	
	/// <summary>
	/// Setup script, hook up to screen changes, etc.
	/// </summary>
	private void Awake()
	{
		m_ui_panel = GetComponent<UIPanel>();
		
		m_animation = GetComponentInChildren<UnityEngine.Animation>();
		
		Menus.on_after_screen_change_event += on_screen_change_listener;
        CoinDropSystem.coin_drop_event += coin_drop_listener;
		
		// setup animation
		UnityEngine.AnimationClip animation;
		if(ABVariables.COIN_DROP_TUTORIAL_DISMISS_COIN_DROP_REQUIREMENT.Value == 4)
		{
			animation = m_animation_4_taps;
		}
		else if(ABVariables.COIN_DROP_TUTORIAL_DISMISS_COIN_DROP_REQUIREMENT.Value == 6)
		{
			animation = m_animation_6_taps;
		}
		else
		{
			animation = m_animation_4_taps;
		}
		m_animation.clip = animation;		
		m_animation.Play();

        if (on_show_event != null)
        {
            on_show_event();
        }
	}
	
	/// <summary>
	/// Remove event handlers.
	/// </summary>
	private void OnDestroy()
	{
		Menus.on_after_screen_change_event -= on_screen_change_listener;
        CoinDropSystem.coin_drop_event -= coin_drop_listener;
	}

    /// <summary>
    /// Deactivate the TapHere indicator once the player's coins are at or below the number given in the
    /// instructions, or enough drop indicators have been used. Once off the screen, it will not appear anymore.
    /// </summary>
    /// <param name="coin"></param>
    private void coin_drop_listener(Coin coin)
    {
        if (MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins <= ABVariables.COIN_DROP_TUTORIAL_DISMISS_COIN_DROP_REQUIREMENT.Value
			||MonoBehaviourSingleton<CoinDropLimiter>.Instance.NumUsedIndicators >= ABVariables.COIN_DROP_TUTORIAL_DISMISS_COIN_DROP_REQUIREMENT.Value)
        {
            gameObject.SetActive(false);
            if (on_dismiss_event != null)
            {
                on_dismiss_event();
            }
        }
    }

	/// <summary>
	/// Change the state of when the tap here indicator is shown
	/// using this listener because the boss is forcing a state change
	/// which hides the boosts.
	/// </summary>
	private void on_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
	{
		if(new_screen == ScreenType.Main)
		{
			TapHereHidden = false;
		}
		else
		{
			TapHereHidden = true;
		}
	}
}
