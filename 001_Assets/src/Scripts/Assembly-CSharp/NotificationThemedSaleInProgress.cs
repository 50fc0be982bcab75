/*
 * Reminds the player during a themed shop sale, firing an A/B-configured number of hours after
 * ShopSaleManager's start date. It is schedulable only while the sale is enabled and that time
 * lies ahead. The body combines the sale name with the A/B sale text and is converted for iOS.
 */
using UnityEngine;
using System.Collections;
using System;

public class NotificationThemedSaleInProgress : Notification
{
	public override string Name
	{
		get { return "Sale In Progress"; }
	}
	
	public override DateTime FireTime
	{
		// Example: a start of 09:00 plus 12 configured hours fires at 21:00; after 21:00,
		// Schedulable is false.
		get { return ShopSaleManager.Instance.ThemedSaleStartDate.AddHours(ABVariables.NOTIFICATION_THEMED_SALES_AFTER_START_HOURS.Value); }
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
			string body = string.Format("{0} Sale! {1} on all purchases!", ShopSaleManager.Instance.ThemedSaleDisplayName, ABVariables.SHOP_SALE_TEXT.Value);
			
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
		get { return ShopSaleManager.Instance.IsThemedSaleEnabled && FireTime > DateTime.Now; }
	}

	public override string MetricId
	{
		get
		{
			return "ThemedSaleInProgress";
		}
	}
}
