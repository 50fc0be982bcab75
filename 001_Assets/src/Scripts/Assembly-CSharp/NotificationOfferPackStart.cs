/*
 * Announces an offer pack, found by its configured id, at the pack's next activation date.
 * Schedulable requires only that this date is in the future, and a missing pack yields a default
 * DateTime, which fails that test. Name and body read Title, OfferValueText and OfferText from the
 * same lookup, and the body goes through convert_string_for_ios on iOS. The metric id is the A/B
 * string for the id plus "Start".
 */
using UnityEngine;
using System.Collections;
using System;

public class NotificationOfferPackStart : Notification
{
	[SerializeField] private string m_offer_name_leanplum_id;
	[SerializeField] private string m_alert_action_text = "Play!";
	public override string Name
	{
		get
		{
			OfferPackBase offer_pack = OfferPackManager.Instance.find_offer_pack_by_leanplum_id(m_offer_name_leanplum_id);
			return offer_pack.Title + " Sale Started";
		}
	}

	public override DateTime FireTime
	{
		get
		{
			OfferPackBase offerPack = OfferPackManager.Instance.find_offer_pack_by_leanplum_id(m_offer_name_leanplum_id);
			// Each getter repeats the lookup instead of keeping the pack.
			return offerPack != null ? offerPack.NextActivationDate : new DateTime();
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

			string body = string.Format("Your {0} is active now! Get {1} {2}!", offerPack.Title, offerPack.OfferValueText, offerPack.OfferText);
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
			return FireTime > DateTime.Now;
		}
	}

	public override string MetricId
	{
		get
		{
			return string.Concat(ABVariables.get_string(m_offer_name_leanplum_id, null), "Start");
		}
	}
}
