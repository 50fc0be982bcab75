/*
 * Stores dates in PlayerPrefs as the string form of DateTime.ToBinary and reads them back, falling
 * back to a default the caller gives. update_legacy_timestamps converts dates kept as one integer
 * key per component into that single-key form and deletes the per-component keys. The public
 * constants are the PlayerPrefs keys used for these dates.
 */
using System;


/// <summary>
/// Static helper class for saving and loading dates
/// </summary>
public static class TimeUtility
{
	#region Public constants
	public const string INSTALL_TIME 					= "install_time";
	public const string TIER_POPUP_TIME 				= "tier_popup_time";
	public const string LOGOFF_TIME			 			= "logoff_time";
	public const string SALE_01_ACTIVATION_TIME 		= "sale_01_activation_time";
	public const string SALE_01_START_TIME	 			= "sale_01_start_time";
	public const string UPDATE_TIME_KEY					= "Game::UpdateTime";
	public const string NEW_SESSION_INTERSTITIAL_TIME_KEY = "AdSystem::NewSessionInterstitialTime";
	public const string STARTUP_TIME_KEY				= "startup_date";
	public const string REGEN_NOTIFICATION_SCHEDULED_KEY = "Notifications::MaxRegenScheduledTime";
	public const string DAILY_MYSTERY_BOX_TIME			= "DailyMysteryBox::OpenTime";
	#endregion
	
	#region Public methods
	public static DateTime get_date_from_key(string key, DateTime default_date)
	{
		long dateBinary = default_date.ToBinary();
		// The default is passed as the fallback string, so a missing key turns into default_date
		// through the same parse path.
		string timeStampString = UnityEngine.PlayerPrefs.GetString(key, dateBinary.ToString());
		
		// Non-numeric text, or a number that FromBinary rejects as out of range, falls through to
		// default_date.
		if(long.TryParse(timeStampString, out dateBinary))
		{
			try 
			{
				return DateTime.FromBinary(dateBinary);
			}
			catch(Exception)
			{
			}
		}
		return default_date;
	}
	
	public static void save_date_with_key(string key, DateTime date)
	{
		// ToBinary keeps the DateTime kind (local or UTC) alongside the ticks, so a saved local
		// time loads back as local.
		UnityEngine.PlayerPrefs.SetString(key, date.ToBinary().ToString());
	}
	
	public static bool has_date_with_key(string key)
	{
		// True for any PlayerPrefs entry under the key, even one that does not hold a valid date.
		return UnityEngine.PlayerPrefs.HasKey(key);
	}

	#endregion
	
	#region Save data migration methods
	public static void update_legacy_timestamps()
	{
		// One try covers every section. An exception such as an invalid date component aborts the
		// remaining sections, but sections already converted stay saved.
		try
		{
			#region Install Time
			if(UnityEngine.PlayerPrefs.HasKey("install_year"))
			{
				// Each missing component falls back to today's value, so a stored year with no
				// month or day becomes that year on today's month and day.
				DateTime installTime = new DateTime(UnityEngine.PlayerPrefs.GetInt("install_year", DateTime.Now.Year),
				                                    UnityEngine.PlayerPrefs.GetInt("install_month", DateTime.Now.Month),
				                                    UnityEngine.PlayerPrefs.GetInt("install_day", DateTime.Now.Day));
				// Keys are deleted only after the DateTime is built, so a component set that
				// throws leaves its integer keys in place.
				UnityEngine.PlayerPrefs.DeleteKey("install_year");
				UnityEngine.PlayerPrefs.DeleteKey("install_month");
				UnityEngine.PlayerPrefs.DeleteKey("install_day");
				
				save_date_with_key(TimeUtility.INSTALL_TIME, installTime);
			}
			#endregion
			
			#region Tier popup
			if(UnityEngine.PlayerPrefs.HasKey("tier_popup_year"))
			{
				// Missing date parts fall back to fixed defaults, and the time of day is always
				// taken from the current clock.
				DateTime tierPopupTime = new DateTime(UnityEngine.PlayerPrefs.GetInt("tier_popup_year", 1970),
				                                      UnityEngine.PlayerPrefs.GetInt("tier_popup_month", 1),
				                                      UnityEngine.PlayerPrefs.GetInt("tier_popup_day", 1),
				                                      DateTime.Now.Hour,
				                                      DateTime.Now.Minute,
				                                      DateTime.Now.Second);//since we didn't store the time, just transfer the current time
				UnityEngine.PlayerPrefs.DeleteKey("tier_popup_year");
				UnityEngine.PlayerPrefs.DeleteKey("tier_popup_month");
				UnityEngine.PlayerPrefs.DeleteKey("tier_popup_day");
				
				save_date_with_key(TimeUtility.TIER_POPUP_TIME, tierPopupTime);
			}
			#endregion
			
			#region Logoff Timestamp
			if(UnityEngine.PlayerPrefs.HasKey("logoff_month"))
			{
				// Only month, day, hour and minute are stored, so the current year and current
				// second fill the gaps.
				DateTime logoffTime = new DateTime(DateTime.Now.Year,
				                                   UnityEngine.PlayerPrefs.GetInt("logoff_month", DateTime.Now.Month),
				                                   UnityEngine.PlayerPrefs.GetInt("logoff_day", DateTime.Now.Day),
				                                   UnityEngine.PlayerPrefs.GetInt("logoff_hour", DateTime.Now.Hour),
				                                   UnityEngine.PlayerPrefs.GetInt("logoff_minute", DateTime.Now.Minute),
				                                   DateTime.Now.Second);//have to fill in the year to get DateTime to work,
				                                   //but this will usually stop the time from working correctly
				UnityEngine.PlayerPrefs.DeleteKey("logoff_month");
				UnityEngine.PlayerPrefs.DeleteKey("logoff_day");
				UnityEngine.PlayerPrefs.DeleteKey("logoff_hour");
				UnityEngine.PlayerPrefs.DeleteKey("logoff_minute");
				
				//if this is still in the future, just go back a year.
				bool isInTheFuture = false;
				
				// Compares month, then day, hour and minute, ignoring seconds. Example: if it is
				// now March and the stored month is December, December of this year is later than
				// now, so the date moves back one year.
				if(logoffTime.Month > DateTime.Now.Month)
				{
					isInTheFuture = true;
				}
				else if(logoffTime.Month == DateTime.Now.Month)
				{
					if(logoffTime.Day > DateTime.Now.Day)
					{
						isInTheFuture = true;
					}
					else if(logoffTime.Day == DateTime.Now.Day)
					{
						if(logoffTime.Hour > DateTime.Now.Hour)
						{
							isInTheFuture = true;
						}
						else if(logoffTime.Hour == DateTime.Now.Hour)
						{
							if(logoffTime.Minute > DateTime.Now.Minute)
							{
								isInTheFuture = true;
							}
						}
					}
				}
				
				if(isInTheFuture)
				{
					// AddYears on 29 February gives 28 February when the earlier year is not a
					// leap year.
					logoffTime = logoffTime.AddYears(-1);
				}
				
				// Saved unchanged when it was not moved back, since a time equal to now down to
				// the minute counts as past.
				save_date_with_key(TimeUtility.LOGOFF_TIME, logoffTime);
			}
			#endregion
			
			#region Sale 01 Activation
			if(UnityEngine.PlayerPrefs.HasKey("sale_01_activation_year"))
			{
				// Missing month-to-second parts take DateTime.MaxValue's values, which puts the
				// date at the last second of the stored year.
				DateTime activationTime = new DateTime(UnityEngine.PlayerPrefs.GetInt("sale_01_activation_year", DateTime.MaxValue.Year),
				                                       UnityEngine.PlayerPrefs.GetInt("sale_01_activation_month", DateTime.MaxValue.Month),
				                                       UnityEngine.PlayerPrefs.GetInt("sale_01_activation_day", DateTime.MaxValue.Day),
				                                       UnityEngine.PlayerPrefs.GetInt("sale_01_activation_hour", DateTime.MaxValue.Hour),
				                                       UnityEngine.PlayerPrefs.GetInt("sale_01_activation_minute", DateTime.MaxValue.Minute),
				                                       UnityEngine.PlayerPrefs.GetInt("sale_01_activation_second", DateTime.MaxValue.Second));
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_activation_year");
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_activation_month");
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_activation_day");
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_activation_hour");
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_activation_minute");
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_activation_second");
				
				save_date_with_key(TimeUtility.SALE_01_ACTIVATION_TIME, activationTime);
			}
			#endregion
			
			#region Sale 01 Start
			if(UnityEngine.PlayerPrefs.HasKey("sale_01_start_year"))
			{
				// Same mapping as the activation date, under the start-time keys.
				DateTime saleTime = new DateTime(UnityEngine.PlayerPrefs.GetInt("sale_01_start_year", DateTime.MaxValue.Year),
				                                 UnityEngine.PlayerPrefs.GetInt("sale_01_start_month", DateTime.MaxValue.Month),
				                                 UnityEngine.PlayerPrefs.GetInt("sale_01_start_day", DateTime.MaxValue.Day),
				                                 UnityEngine.PlayerPrefs.GetInt("sale_01_start_hour", DateTime.MaxValue.Hour),
				                                 UnityEngine.PlayerPrefs.GetInt("sale_01_start_minute", DateTime.MaxValue.Minute),
				                                 UnityEngine.PlayerPrefs.GetInt("sale_01_start_second", DateTime.MaxValue.Second));
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_start_year");
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_start_month");
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_start_day");
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_start_hour");
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_start_minute");
				UnityEngine.PlayerPrefs.DeleteKey("sale_01_start_second");
				
				save_date_with_key(TimeUtility.SALE_01_START_TIME, saleTime);
			}
			#endregion
		}
		catch(Exception)
		{
		}
	}
	#endregion
}
