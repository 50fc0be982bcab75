/// <summary>
/// States of the full moon mode state machine (FullMoonMode.STATE_CONTAINER, FullMoonState.get_state_name).
/// </summary>
public enum FullMoonStateIDs
{
	Invalid = -1,
	Inactive,
	Starting,
	Active,
	Ending
}
