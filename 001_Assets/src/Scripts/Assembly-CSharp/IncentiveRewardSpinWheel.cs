/*
 * Sends the outcome of the spin-wheel rewarded video to static listeners. on_success raises
 * on_video_complete_event and ignores the reward argument, and on_failure raises
 * on_video_failed_event. The debug methods fire the same events, and their calls are stripped
 * unless UNITY_EDITOR or DEBUG is defined.
 */
using System;
using System.Diagnostics;

public class IncentiveRewardSpinWheel : IncentiveReward
{
	public static event Action on_video_complete_event;
	public static event Action on_video_failed_event;

	public override IncentiveRewardType Identifier
	{
		get { return IncentiveRewardType.SpinWheel; }
	}
	
	public override string DefaultReward
	{
		// No default reward; null.
		get { return null; }
	}

	public override void on_success(string reward)
	{
		if (on_video_complete_event != null)
		{
			on_video_complete_event();
		}
	}
	
	public override void on_failure()
	{
		if (on_video_failed_event != null)
		{
			on_video_failed_event();
		}
	}
	
	[Conditional("UNITY_EDITOR")]
	[Conditional("DEBUG")]
	public static void debug_video_complete()
	{
		if (on_video_complete_event != null)
		{
			on_video_complete_event();
		}
	}
	
	[Conditional("UNITY_EDITOR")]
	[Conditional("DEBUG")]
	public static void debug_video_failed()
	{
		if (on_video_failed_event != null)
		{
			on_video_failed_event();
		}
	}
}
