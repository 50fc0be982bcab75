using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single instance from get_instance. Gift counts, per-user send times and the inbox all persist in
/// PlayerPrefs.
/// </summary>
public class GiftManager
{
    public enum GiftType
    {
        FriendCoin = 0,

        /// <summary>
        /// Count of gift types, not a real type. It sizes m_gift_amounts and bounds the save and
        /// load loops, so new types go above it.
        /// </summary>
        MaxGiftTypes
    }
    
	// Private Classes
	private class InboxGift
	{
		public GiftType gift_type;
		public string from_user = string.Empty;
		public int gift_amount = 1;
	}
	
	// Private Constants
	private const string FACEBOOK_REQUEST_TYPE_GIFT = "GIFT";
	private const string SENT_USER_IDS_KEY = "GiftManager:SentUserIDs";
	/// <summary>
	/// Suffixed with a user id, giving one saved send date per recipient.
	/// </summary>
	private const string SENT_USER_ID_TIME_KEY = "GiftManager:Sent:";
	/// <summary>
	/// Suffixed with the numeric type index, e.g. "GiftManager:GiftType:0" for FriendCoin.
	/// </summary>
	private const string GIFT_AMOUNT_KEY = "GiftManager:GiftType:";
	private const string GIFT_REQUEST_TITLE = "Send a Gift";
	private const string GIFT_REQUEST_MESSAGE = "Here's a Gift Coin just for you!";
	private const string RECEIVED_GIFTS_RESET_DATE_KEY = "GiftManager:ReceivedGiftsResetDate";
	private const string GIFTS_RECEIVED_IN_INTERVAL_KEY = "GiftManager:GiftsReceivedInInterval";
	private const string INBOX_GIFT_SIZE_KEY = "GIFT_INBOX_SIZE";
	/// <summary>
	/// These three keys are suffixed with the inbox slot index, 0 up to count - 1.
	/// </summary>
	private const string INBOX_GIFT_DATA_TYPE_KEY = "INBOX_GIFT_TYPE:";
	private const string INBOX_GIFT_DATA_AMOUNT_KEY = "INBOX_GIFT_AMOUNT:";
	private const string INBOX_GIFT_FROM_KEY = "INBOX_GIFT_FROM:";
	private const string LESTER_TESTER_USER_ID = "100000000000001";
	
	// Keys for sending request through facebook
	private const string GIFT_REQUEST_REQUEST_TYPE_KEY = "rt";	// all requests must have a type
	private const string GIFT_REQUEST_VERSION_KEY = "gv";		// the version of the data sent through this request
	private const string GIFT_REQUEST_TYPE_KEY = "gt";			// the type of gift that is sent		(v1)
	private const string GIFT_REQUEST_AMOUNT_KEY = "ga";			// the amount of item that is sent 	(v1)
	
	private const int GIFT_SEND_INTERVAL_IN_DAYS = 1;			// cannot send gifts to friends within 24 hours
	private const int FACEBOOK_REQUEST_GIFT_VERSION = 1;			// this is the v1 gift structure
	private const int MAX_GIFT_INBOX_SIZE = 5;
	private const int GIFTS_INBOX_RESET_INTERVAL_IN_DAYS = 1;
	
	private const double REQUEST_TIMEOUT_SECONDS = 10.0;		// gifts can be sent one at a time, prevent gifting overlap
	/// <summary>
	/// A user becomes sendable this many seconds early. Sent at 10:00:00 means sendable again at
	/// 09:59:55 the next day.
	/// </summary>
	private const double SEND_GIFT_COOLDOWN_EXTRA_SECONDS = 5.0;
	
	// Private
	private static List<InboxGift> s_gift_inbox = new List<InboxGift>();
    private static GiftManager s_instance = null;
	private bool m_enable_unlimited_gifting;
	
	private Dictionary<string, DateTime> m_gift_sent_records = new Dictionary<string, DateTime>();
	private List<string> m_pending_send_user_ids = new List<string>();
	private static int s_gifts_received_in_interval = 0;
	private static int s_gifts_received_in_session = 0;
	
	/// <summary>
	/// Indexed by GiftType value.
	/// </summary>
	private int[] m_gift_amounts = new int[(int)GiftType.MaxGiftTypes];
	private DateTime m_sent_request_timestamp = DateTime.MinValue;

    // Events
    public static event Action on_gift_amounts_updated_event = null;
    public static event Action<int> on_gifts_sent_event = null;
    public static event Action<int> on_gifts_received_event = null;

	// Constructor
	private GiftManager()
	{
		load_gift_sent_data();
		load_gift_amount_data();
		load_gift_received_data();
	}

	// Static Interface
	public static GiftManager get_instance()
	{
		// Listeners are told only on first creation, after the saved amounts are loaded.
		if (s_instance == null)
		{
			s_instance = new GiftManager();
            if(on_gift_amounts_updated_event != null)
            {
                on_gift_amounts_updated_event(); // notify any listeners
            }
		}
		return s_instance;
	}
	
	// Public Interface
    public int get_gift_count_by_type(GiftType type)
    {
        // A type outside the enum range throws IndexOutOfRangeException.
        return m_gift_amounts[(uint)type];
    }
	
    public void record_gift_received(GiftType type, int amount = 1)
    {
        update_gift_amount(type, m_gift_amounts[(uint)type] + amount);
    }
	
	// reduces saved gift count of the same type by amount. 
	// Does not allow this value to reach below zero
	public void consume_gift_by_type(GiftType type, int amount = 1)
	{
		// The clamp to zero happens in update_gift_amount.
		update_gift_amount(type, m_gift_amounts[(uint)type] - amount);
	}
	
	// Sets the current gift amount regardless of current value
	// This value is SAVED to playerprefs
	public void update_gift_amount(GiftType type, int new_amount)
	{
		// Negative results store 0, e.g. consuming 3 of 2 leaves 0.
		m_gift_amounts[(uint)type] = ((new_amount < 0) ? 0 : new_amount);

        if (on_gift_amounts_updated_event != null)
        {
            on_gift_amounts_updated_event(); // notify any listeners
        }
		
		// Listeners run before this save, so they see the new value in memory while PlayerPrefs
		// still holds the old one.
		save_gift_amount_data();	// we save to allow persistance (closing app, etc)
	}

	// Queries gift sent records to see if it is time to send a gift to this user
	private bool can_send_user_gift(string user_id)
	{
		if (UnityEngine.Debug.isDebugBuild &&
			m_enable_unlimited_gifting)
		{
			return true;
		}
		
		// True once now plus 5 seconds reaches the stored send time plus one day.
		return DateTime.Now.AddSeconds(SEND_GIFT_COOLDOWN_EXTRA_SECONDS) >= get_when_user_can_send_gift(user_id);
	}
	
	// Queries the gift send records to determine when this user can hte next gift
	private DateTime get_when_user_can_send_gift(string user_id)
	{
		if (UnityEngine.Debug.isDebugBuild &&
			m_enable_unlimited_gifting)
		{
			return DateTime.Now;
		}
		
		// A user with no record can be sent a gift right away.
		if (m_gift_sent_records.ContainsKey(user_id))
		{
			return m_gift_sent_records[user_id].AddDays(GIFT_SEND_INTERVAL_IN_DAYS);
		}
		
		return DateTime.Now;
	}
	
	// Returns true when time has passed since the last request; allowing more to be sent
	private bool can_send_gifts()
	{
		// MinValue makes delta huge, so sending is allowed; the dialog listeners reset to it to
		// unlock at once.
		TimeSpan delta = DateTime.Now.Subtract(m_sent_request_timestamp);
		return delta.TotalSeconds > REQUEST_TIMEOUT_SECONDS;
	}

    // Event Listeners
	private void dialog_failed_listener(string error)
	{
		m_sent_request_timestamp = DateTime.MinValue;
		
		// refund the gift here since we are going to just assume it did not complete
		m_pending_send_user_ids.Clear();
	}
	
	private void dialog_did_not_complete_listener()
	{
		m_sent_request_timestamp = DateTime.MinValue;
		
		// refund the gift here since we are going to just assume it did not complete
		m_pending_send_user_ids.Clear();
	}

    private static void finished_processing_gifts_listener()
    {
        if(s_gifts_received_in_session > 0 && on_gifts_received_event != null)
        {
            on_gifts_received_event(s_gifts_received_in_session);
        }
    }
	
	private void record_gift_sent_to_users(List<string> user_ids)
	{
		// Null or empty input leaves the records untouched and skips the save.
		if(user_ids == null || user_ids.Count <= 0) { return; }
		
		DateTime now = DateTime.Now;
		
		foreach(string user_id in user_ids)
		{
			// A repeated id keeps only the latest time.
			m_gift_sent_records[user_id] = now;
		}

        // save our gift sent stuff
		save_sent_gift_data();
	}
	
	private void save_sent_gift_data()
	{
		string send_gift_user_ids = string.Empty;
		
		// Remove things that have gone stale
		foreach (string key in new List<string>(m_gift_sent_records.Keys))
		{
			// Records whose cooldown has passed are dropped from memory and left out of the saved
			// id list.
			if (can_send_user_gift(key))
			{
				m_gift_sent_records.Remove(key);
				continue;
			}
			else
			{
				if (!string.IsNullOrEmpty(send_gift_user_ids))
				{
					send_gift_user_ids += ",";
				}

				send_gift_user_ids += key;
				
				// Each kept id gets its own date key; the ids themselves are saved comma-joined
				// below.
				TimeUtility.save_date_with_key(SENT_USER_ID_TIME_KEY + key, m_gift_sent_records[key]);
			}
		}
		
		PlayerPrefs.SetString(SENT_USER_IDS_KEY, send_gift_user_ids);
	}
	
	private void load_gift_sent_data() // Loads all users gift sent
	{
		string cached_sent_user_ids = PlayerPrefs.GetString(SENT_USER_IDS_KEY, string.Empty);
		
		// An empty saved string splits into one empty entry, which the loop skips.
		string[] user_ids_sent = cached_sent_user_ids.Split(new char[]{','});
		
		DateTime date = DateTime.MinValue;
		
		foreach(string user_id in user_ids_sent)
		{
			if (string.IsNullOrEmpty(user_id)) { continue; }
			
			// A missing date key gives MinValue, which counts as expired and is deleted.
			date = TimeUtility.get_date_from_key(SENT_USER_ID_TIME_KEY + user_id, DateTime.MinValue);
			
			// keep it if its not expired
            if (date > DateTime.Now.AddDays(0 - GIFT_SEND_INTERVAL_IN_DAYS))
			{
				m_gift_sent_records[user_id] = date;
			}
			else
			{
				// Delete expired gift records
                PlayerPrefs.DeleteKey(SENT_USER_ID_TIME_KEY + user_id);
			}
		}
	}
	
	// Saves all of the current gift amounts
	private void save_gift_amount_data()
	{
		for (uint i = 0; i < (uint)GiftType.MaxGiftTypes; ++i)
		{
			PlayerPrefs.SetInt(GIFT_AMOUNT_KEY + i.ToString(), m_gift_amounts[i]);
		}
	}
	
	// Loads all of the gift amounts
	private void load_gift_amount_data()
	{
		for (uint i = 0; i < (uint)GiftType.MaxGiftTypes; ++i)
		{
			m_gift_amounts[i] = PlayerPrefs.GetInt(GIFT_AMOUNT_KEY + i.ToString(), 0);
		}
	}
	
	// Receiving Gifts
	// Will remove the parameter gift from the inbox and will increment the proper amounts
	private void redeem_gift(InboxGift gift)
	{
		// Null gifts and gifts no longer in the inbox are ignored, so redeeming twice does not
		// count twice.
		if (gift == null || !s_gift_inbox.Contains(gift))
		{
			return;
		}
		
		record_gift_received(gift.gift_type, gift.gift_amount);
		
		s_gift_inbox.Remove(gift);
		
		save_gift_received_data();
	}
	
	// Converts and redeems all of the gifts we were sent
	private void redeem_all_gifts()
	{
		// record_gift_received does not touch the inbox, so enumerating it here is allowed; it is
		// cleared only afterwards.
		foreach (var gift in s_gift_inbox)
		{
			record_gift_received(gift.gift_type, gift.gift_amount);
		}
		
		s_gift_inbox.Clear();
		
		save_gift_received_data();
	}
	
	// Saves gift inbox
	private static void save_gift_received_data()
	{
		DateTime now = DateTime.Now;
		// The next local midnight: a save at 15:30 gives 00:00 the following day. Every save
		// pushes it forward.
		DateTime gift_reset_date = new DateTime(now.Year, now.Month, now.Day).AddDays(GIFTS_INBOX_RESET_INTERVAL_IN_DAYS); // strip to just the date
		TimeUtility.save_date_with_key(RECEIVED_GIFTS_RESET_DATE_KEY, gift_reset_date);

        PlayerPrefs.SetInt(GIFTS_RECEIVED_IN_INTERVAL_KEY, s_gifts_received_in_interval);

        // Clear all gift data off
        for (uint i = 0; i < MAX_GIFT_INBOX_SIZE; ++i)
        {
            PlayerPrefs.DeleteKey(INBOX_GIFT_DATA_TYPE_KEY + i.ToString());
            PlayerPrefs.DeleteKey(INBOX_GIFT_DATA_AMOUNT_KEY + i.ToString());
            PlayerPrefs.DeleteKey(INBOX_GIFT_FROM_KEY + i.ToString());
        }

        // The count is written next to the slots because the loader reads it to know how many
        // slots to read.
        PlayerPrefs.SetInt(INBOX_GIFT_SIZE_KEY, s_gift_inbox.Count);

        for (int i = 0, count = s_gift_inbox.Count; i < count; ++i )
        {
            PlayerPrefs.SetInt(INBOX_GIFT_DATA_TYPE_KEY + i.ToString(), (int)s_gift_inbox[i].gift_type);
            PlayerPrefs.SetInt(INBOX_GIFT_DATA_AMOUNT_KEY + i.ToString(), s_gift_inbox[i].gift_amount);
            PlayerPrefs.SetString(INBOX_GIFT_FROM_KEY + i.ToString(), s_gift_inbox[i].from_user);
        }
	}

	private static void load_gift_received_data()
	{
		// A missing key gives MinValue, so the interval count resets.
		DateTime gift_count_reset_date = TimeUtility.get_date_from_key(RECEIVED_GIFTS_RESET_DATE_KEY, DateTime.MinValue);
		
		// Reset gift count if we can recieve more gifts tomorrow
		if(DateTime.Now > gift_count_reset_date)
		{
			s_gifts_received_in_interval = 0;
		}
		else
		{	
			s_gifts_received_in_interval = PlayerPrefs.GetInt(GIFTS_RECEIVED_IN_INTERVAL_KEY, 0);
		}
		
		int gift_size = PlayerPrefs.GetInt(INBOX_GIFT_SIZE_KEY, 0);
		
		// Missing slot values fall back to type 0 and amount 1.
		for(int i = 0; i < gift_size; ++i)
		{
			InboxGift gift = new InboxGift();
			
			gift.from_user   = PlayerPrefs.GetString(INBOX_GIFT_FROM_KEY + i.ToString(), string.Empty);
			gift.gift_type   = (GiftType)PlayerPrefs.GetInt(INBOX_GIFT_DATA_TYPE_KEY + i.ToString(), 0);
			gift.gift_amount = PlayerPrefs.GetInt(INBOX_GIFT_DATA_AMOUNT_KEY + i.ToString(), 1);
		
			s_gift_inbox.Add(gift);
		}
	}

	private static int get_max_inbox_size()
	{
		return MAX_GIFT_INBOX_SIZE;
	}
	
	// Debug Functions
	public void enable_unlimited_gifting_debug()
	{
		// Has no effect in release builds, and the cooldown checks test isDebugBuild again.
		if (UnityEngine.Debug.isDebugBuild)
		{
			m_enable_unlimited_gifting = true;
		}
	}
	
	public void add_gift_debug()
	{
		if (!UnityEngine.Debug.isDebugBuild) { return; }
		
		// The debug inbox is capped at MAX_GIFT_INBOX_SIZE.
		if (s_gift_inbox.Count >= MAX_GIFT_INBOX_SIZE) { return; }
		
		InboxGift gift = new InboxGift();
		gift.from_user = LESTER_TESTER_USER_ID;
		gift.gift_type = GiftType.FriendCoin;
		gift.gift_amount = 1;
		s_gift_inbox.Add(gift);
		
		save_gift_received_data();
	}
}
