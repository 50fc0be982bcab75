using UnityEngine;

/// <summary>
/// Interstitial designed to be shown when back is pressed on from the prize or puzzle screen
/// </summary>
public class BackOutInterstitial : Interstitial
{
	protected override void Awake()
	{
		base.Awake();
		
		// Starts disabled, so leaving Prize or Puzzle shows nothing until something enables it.
		disable();
		
		Menus.on_before_screen_change_event += on_before_screen_change_listener;
	}
	
	void on_before_screen_change_listener(ScreenType screen_before_change, ScreenType screen_after_change, bool forced_transition)
	{
		// Only changes out of the Prize or Puzzle screen qualify.
		if (Enabled == false || can_show_interstitial() == false || ( (screen_before_change == ScreenType.Prize || screen_before_change == ScreenType.Puzzle) == false ) )
		{
			return;
		}

		if (screen_after_change == ScreenType.Main)
		{
			// It disables itself before showing, so each enable yields at most one interstitial.
			disable();
			MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.show_interstitial(this, true, false);
		}
	}
}
