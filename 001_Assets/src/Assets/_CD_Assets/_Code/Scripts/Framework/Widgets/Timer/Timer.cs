using System;
using UnityEngine;

/// <summary>
/// Counts TimeCounter up on each update(). The init methods choose the behaviour by swapping the
/// post-update listener.
/// </summary>
public class Timer
{
	#region Public enums
	public enum Type : byte
	{
		Stopwatch		= 0,
		OneShot			= 1,
		Repeating		= 2
	}
	#endregion

	#region Public properties
	public float TimeCounter
	{
		get;
		private set;
	}

	public Type TimerType
	{
		get;
		private set;
	}
	#endregion
	
	#region Private members
	private Action expiration_event = null;
	private Action post_update_event = null;
	
	private Clock m_clock			= null;
	private string m_save_key		= null;
	private float m_duration		= 0.0f;
	#endregion

	#region Public methods

	/// <summary>
	/// Constructs a timer object
	/// </summary>
	/// <param name="clock"> Timer's clock (optional)</param>
	public Timer(Clock clock = null, string save_key = null)
	{
		// Starts as a stopwatch with duration 0, so is_expired is true once any time has passed.
		TimerType = Type.Stopwatch;
		m_clock = clock;
		m_save_key = save_key;
	}
	
	/// <summary>
	/// Initialized the timer to a stopwatch. This is the base behavior of the timer and will count up from 0
	/// seconds to infinity
	/// </summary>
	public void init_stopwatch_timer()
	{
		TimerType = Type.Stopwatch;
		
		post_update_event = null;
		expiration_event = null;
		m_duration = 0.0f;
		TimeCounter = 0.0f;
	}

	/// <summary>
	/// Initialized the timer to a one shot timer.
	/// </summary>
	/// <param name="duration_seconds"> Duration of the timer in seconds</param>
	/// <param name="expiration_listener"> Action to run when this one shot timer expires</param>
	public void init_one_shot_timer(float duration_seconds, Action expiration_listener = null)
	{
		// Make sure that the duration is greater than or equal to 0
		if(duration_seconds <= 0.0f)
		{
			// Zero or negative durations become 0, so the timer fires on the first update with a
			// positive delta.
			duration_seconds = 0.0f;
		}
		
		TimerType = Type.OneShot;
		
		// Assignment replaces the previous post-update listener and any expiration listeners, so
		// re-initialising drops earlier subscribers.
		post_update_event = one_shot_countdown_post_update_listener;
		expiration_event = expiration_listener;
		m_duration = duration_seconds;
		TimeCounter = 0.0f;
	}



	/// <summary>
	/// Initialized the timer to a repeating timer.
	/// </summary>
	/// <param name="repeat_interval_seconds"> The interval in seconds that the repeating time will wait before calling</param>
	/// <param name="expiration_listener"> Action to run when this repeating timer expires</param>
	public void init_repeating_timer(float repeat_interval_seconds, Action expiration_listener = null)
	{
		if(repeat_interval_seconds <= 0.0f)
		{
			repeat_interval_seconds = 0.0f;
		}
		
		TimerType = Type.Repeating;

		post_update_event = repeating_timer_post_update_listener;
		expiration_event = expiration_listener;
		m_duration = repeat_interval_seconds;
		TimeCounter = 0.0f;
	}

	/// <summary>
	/// Subscribes an Action to this timer's expiration event
	/// </summary>
	public void subscribe_expiration_listener(Action expiration_listener)
	{
		expiration_event += expiration_listener;
	}
	
	/// <summary>
	/// Unsubscribes an Action to this timer's expiration event
	/// </summary>
	public void unsubscribe_expiration_listener(Action expiration_listener)
	{
		expiration_event -= expiration_listener;
	}

	#region Save/load
	public void save()
	{
		if(string.IsNullOrEmpty(m_save_key))
		{
			return;
		}

		// Only TimeCounter is stored. Every init method resets TimeCounter to 0, so call load
		// after init, not before.
		PlayerPrefs.SetFloat(m_save_key, TimeCounter);
	}

	public void load(string legacy_save_key)
	{
		if(string.IsNullOrEmpty(m_save_key))
		{
			return;
		}

		if(PlayerPrefs.HasKey(m_save_key))
		{
			TimeCounter = PlayerPrefs.GetFloat(m_save_key, 0.0f);
		}
		// See if we have a legacy save key to read data from:
		else if(!string.IsNullOrEmpty(legacy_save_key) && PlayerPrefs.HasKey(legacy_save_key))
		{
			// The legacy key holds whole seconds as an int, e.g. 42 becomes 42.0f.
			TimeCounter = PlayerPrefs.GetInt(legacy_save_key, 0);
		}
	}
	#endregion

	#region Self-contained data update methods to be used by the subscribers
	/// <summary>
	/// Updates the timer. This is self contained and can typically be called immediately from Update
	/// </summary>
	public void update()
	{
		// Uses the supplied clock's DeltaTime when there is one, otherwise Unity's frame delta.
		if(m_clock != null)
		{
			TimeCounter += m_clock.DeltaTime;
		}
		else
		{
			TimeCounter += Time.deltaTime;
		}

		if(post_update_event != null)
		{
			post_update_event();
		}
	}

	/// <summary>
	/// Post-update event for our one shot countdown timer. Used to invoke our expiration listeners
	/// when our timer has expired.
	/// </summary>
	private void one_shot_countdown_post_update_listener()
	{
		// The comparison is strict: with duration 2, a counter of exactly 2.0 has not expired yet.
		if(TimeCounter > m_duration)
		{
			// Unsubscribes before invoking, so the timer fires once until reset re-arms it.
			post_update_event -= one_shot_countdown_post_update_listener;
			
			if(expiration_event != null)
			{
				expiration_event();
			}
		}
	}
	
	private void repeating_timer_post_update_listener()
	{
		if(TimeCounter > m_duration)
		{
			// Resets to 0 instead of subtracting the duration, so overshoot is dropped. With
			// duration 1, a counter of 1.03 starts the next period at 0.
			TimeCounter = 0.0f;
			
			if(expiration_event != null)
			{
				expiration_event();
			}
		}
	}
	#endregion

	/// <summary>
	/// Returns true if the timer has expired or is a stopwatch
	/// </summary>
	public bool is_expired()
	{
		// A stopwatch has duration 0, so this is true after any positive time.
		return TimeCounter > m_duration;
	}

	/// <summary>
	/// Returns the time remaining in the timer
	/// N.B.: if the timer is not a countdown, this would return a negative # after it
	/// has expired
	/// </summary>
	public float get_remaining_time()
	{
		return (m_duration - TimeCounter);
	}

	/// <summary>
	/// Forces a timer to expire immediately if it's a countdown timer
	/// </summary>
	public void force_expiration_of_one_shot_timer(float new_duration = 0.0f)
	{
		if(TimerType != Type.OneShot)
		{
			return;
		}

		// TimeCounter is left as is, so is_expired and get_remaining_time still reflect the
		// elapsed time.
		post_update_event -= one_shot_countdown_post_update_listener;

		if(expiration_event != null)
		{
			expiration_event();
		}
	}

	/// <summary>
	/// Re-sets a timer to its original state
	/// </summary>
	public void reset(float new_duration = 0.0f)
	{
		// A zero or negative value keeps the current duration.
		if(new_duration > 0.0f)
		{
			m_duration = new_duration;
		}
		
		TimeCounter = 0.0f;
		
		if(TimerType == Type.OneShot)
		{
			// Assignment rather than += re-arms the one-shot without subscribing it twice. A
			// repeating timer keeps its listener.
			post_update_event = one_shot_countdown_post_update_listener;
		}
	}
	#endregion
}
