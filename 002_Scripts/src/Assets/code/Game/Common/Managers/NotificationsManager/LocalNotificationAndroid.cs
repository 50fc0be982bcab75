using System;
using System.Collections;

/// <summary>
/// One local notification as the Android notification plugin takes and gives it back.
/// </summary>
public class LocalNotificationAndroid
{
	public DateTime FireDate { get; set; }
	public string AlertTypeId { get; set; }
	public string AlertTitle { get; set; }
	public string AlertBody { get; set; }
	public string TickerText { get; set; }
	public string IconName { get; set; }
	public Hashtable UserInfo { get; set; }
}
