/// <summary>
/// Class which contains all the rules required for the
/// Spin Wheel toast to show. It also holds those values,
/// everything is read from AB variables.
/// </summary>
public class BonusTestSpinWheel : BonusTest
{
	/// <summary>
	/// Tests whether all the conditions are met for the
	/// toast to be valid:
	/// 
	/// 	- The menu screen is enabled (always true on the haunted platform)
	/// 	- The cooldown has expired
	/// 	- The system is unlocked
	/// 	- Spins in wallet or video incentive availability
	/// 
	/// </summary>
	public override bool conditions_are_met()
	{
		bool menu_screens_enabled = MonoBehaviourSingleton<HUDManager>.Instance.IsMenuScreenEnabled
										 || Platforms.IsHaunted;

		if (menu_screens_enabled &&
			IsCooldownExpired &&
			MonoBehaviourSingleton<SpinWheelManager>.Instance.IsUnlocked)
		{
			return MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.SpinWheelSpins, 1)
				|| MonoBehaviourSingleton<SpinWheelManager>.Instance.CanWatchVideoForSpins;
		}

        return false;
	}

	/// <summary>
	/// Setup the values from the AB Variables.
	/// </summary>
	protected override void Awake()
	{
		Duration = ABVariables.TOAST_SPIN_WHEEL_DURATION.Value;
		DisplayCooldown = ABVariables.TOAST_SPIN_WHEEL_DISPLAY_COOLDOWN.Value;
		Priority = ABVariables.TOAST_SPIN_WHEEL_PRIORITY.Value;
		
		// Set a presentation time that ensures that a toast is presented on the first session.
		LastDisplayCountValue = -DisplayCooldown;
	}
}
