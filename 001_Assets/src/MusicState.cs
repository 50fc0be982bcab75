/// <summary>
/// Stopped is zero, so an unassigned MusicState reads as Stopped.
/// </summary>
public enum MusicState
{
  Stopped,
  Playing,
  Paused,
  FadingIn,
  FadingOut,
  Ducking,
  Ducked,
  Lifting
}
