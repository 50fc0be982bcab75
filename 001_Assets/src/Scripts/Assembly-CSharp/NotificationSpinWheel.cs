/*
 * Tells the player a free fortune spin is available. It fires at the later of the wheel's video
 * reset date and the global video limit reset date. It can be scheduled only while the wheel is
 * unlocked and the wheel's own reset date is still in the future.
 */
using UnityEngine;
using System.Collections;
using System;

public class NotificationSpinWheel : Notification
{
	public override string Name
	{
		get { return "Spin Wheel"; }
	}

	public override DateTime FireTime
	{
		get
		{
			DateTime wheel_time = SpinWheelManager.Instance.VideoResetDate;
			DateTime last_reward_time = IncentiveManager.Instance.GlobalVideoLimitResetDate;
			// Example: a wheel reset at 14:00 and a global reset at 15:00 give a fire time of
			// 15:00.
			return wheel_time > last_reward_time ? wheel_time : last_reward_time;
		}
	}
	
	public override string AlertTypeId
	{
		get { return Name; }
	}

	public override string AlertActionText
	{
		get { return "Play!"; }
	}

	public override string AlertBodyText
	{
		get { return "Free fortune spin available!"; }
	}

	public override string AlertTitleText
	{
		get { return Main.Instance.AppName; }
	}

	public override string TickerText
	{
		get { return AlertBodyText; }
	}

	public override string IconName
	{
		get 
		{
			if (Platforms.IsHaunted)
			{
				return "cdh_status_bar_icon";
			}
			return "default_notification_icon";
		}
	}

	public override Hashtable CustomData
	{
		get { return null; }
	}

	public override bool Schedulable
	{
		get 
		{ 
			// Only the wheel's date is checked here, not the global reset date.
			return SpinWheelManager.Instance.IsUnlocked &&
				   SpinWheelManager.Instance.VideoResetDate > DateTime.Now;
		}
	}
	
	public override string MetricId
	{
		get
		{
			return "SpinWheel";
		}
	}
}
