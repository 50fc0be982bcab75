/*
 * Warns a set number of hours before the current offer pack's default duration runs out. Name and
 * body come from the pack looked up by m_offer_name_leanplum_id, while the fire time comes from
 * OfferPackManager.CurrentPack. Schedulable passes only when the current pack's OfferName equals
 * the A/B string for that id, the pack is active and the fire time is still ahead. The metric id
 * is that A/B string plus "Ending".
 */
using UnityEngine;
using System.Collections;
using System;

public class NotificationOfferPackEnding : Notification
{
	[SerializeField] private string m_offer_name_leanplum_id;
	[SerializeField] private string m_alert_action_text = "Play!";
	[SerializeField] private int m_fire_hours_before_expiration = 4;
	
	public override string Name
	{
		get 
		{
			OfferPackBase offer_pack = OfferPackManager.Instance.find_offer_pack_by_leanplum_id(m_offer_name_leanplum_id);
			return offer_pack.Title + " Sale Ending";
		}
	}
	
	public override DateTime FireTime
	{
		get
		{
			if (OfferPackManager.Instance.CurrentPack == null || !OfferPackManager.Instance.CurrentPack.IsOfferActive)
			{
				// With no active pack this returns a default DateTime, which is far in the past.
				return new DateTime();
			}
			
			// Example: a start of 08:00 with a 24-hour duration and 4 hours gives an expiry of
			// 08:00 the next day and a fire time of 04:00 that day.
			return (OfferPackManager.Instance.CurrentPack.StartDate + OfferPackManager.Instance.CurrentPack.DefaultDuration).Subtract(TimeSpan.FromHours(m_fire_hours_before_expiration));
		}
	}
	
	public override string AlertTypeId
	{
		get { return Name; }
	}
	
	public override string AlertActionText
	{
		get { return m_alert_action_text; }
	}
	
	public override string AlertBodyText
	{
		get
		{
			OfferPackBase offerPack = OfferPackManager.Instance.find_offer_pack_by_leanplum_id(m_offer_name_leanplum_id);
			
			string body = string.Format("Your {0} expires soon! Get {1} {2}!", offerPack.Title, offerPack.OfferValueText, offerPack.OfferText);
			// On iOS the body is passed through convert_string_for_ios first.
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
		get
		{
			if (OfferPackManager.Instance.CurrentPack != null &&
				OfferPackManager.Instance.CurrentPack.OfferName == ABVariables.get_string(m_offer_name_leanplum_id, null) &&
				OfferPackManager.Instance.CurrentPack.IsOfferActive)
			{
				// The notification is scheduled only while the warning time is still in the
				// future.
				return FireTime > DateTime.Now;
			}
			else
			{
				return false;
			}
		}
	}

	public override string MetricId
	{
		get
		{
			return string.Concat(ABVariables.get_string(m_offer_name_leanplum_id, null), "Ending");
		}
	}
}
