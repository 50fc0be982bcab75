/*
 * Warns that the themed shop sale is ending, an A/B-configured number of hours before
 * ShopSaleManager's end date. It is schedulable only while the themed sale is enabled and the fire
 * time lies ahead. The body names the sale and the A/B sale text and is converted on iOS.
 */
using UnityEngine;
using System.Collections;
using System;

public class NotificationThemedSaleEnding : Notification
{
	public override string Name
	{
		get { return "Sale Ending"; }
	}
	
	public override DateTime FireTime
	{
		// Example: an end of 20:00 with 6 hours configured fires at 14:00.
		get { return ShopSaleManager.Instance.ThemedSaleEndDate.Subtract(TimeSpan.FromHours(ABVariables.NOTIFICATION_THEMED_SALES_BEFORE_EXPIRATION_HOURS.Value)); }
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
		get
		{
			string body = string.Format("{0} Sale is almost over! {1} on all purchases!", ShopSaleManager.Instance.ThemedSaleDisplayName, ABVariables.SHOP_SALE_TEXT.Value);
			
			if (Platforms.IsiOS)
			{
				return convert_string_for_ios(body);
			}
			return body;
		}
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
		// Once the warning time has passed, this returns false even though the sale is running.
		get { return ShopSaleManager.Instance.IsThemedSaleEnabled && FireTime > DateTime.Now; }
	}

	public override string MetricId
	{
		get
		{
			return "ThemedSaleEnding";
		}
	}
}
