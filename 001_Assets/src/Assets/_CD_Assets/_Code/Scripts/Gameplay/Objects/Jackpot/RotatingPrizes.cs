/*
 * While the Prize screen is showing, turns smoothed accelerometer readings into a tilt rotation
 * held in a static property, which RotatingPrizesReceiver copies onto transforms. The tilt is
 * measured against a base reading taken whenever the menus switch to the Prize screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class RotatingPrizes : MonoBehaviour 
{
	private const float MAXIMUM_ROTATION = 60.0f;
	private const int DIRECTION_BUFFER_SIZE = 16;
	private static readonly Vector3 ACCELERATION_SCALE = new Vector3(180.0f, 180.0f, 0.0f);
	/// <summary>
	/// Static, so one rotation is shared by every instance and every receiver.
	/// </summary>
	private static Vector3 m_current_rotation = MathHelper.VECTOR3_ZERO;

	public static Vector3 PrizeRotation
	{
		get
		{
			return m_current_rotation;
		}
		private set
		{
			m_current_rotation = value;
		}
	}

	private Vector3 m_accelerometer_base_state					= MathHelper.VECTOR3_DOWN;
	/// <summary>
	/// Ring of the last 16 samples, filled with zeros until new samples overwrite them.
	/// </summary>
	private List<Vector3> m_accelerometer_buffer				= null;
	private int m_current_accelerometer_buffer_index			= 0;
	private Vector3 m_current_acceleration						= MathHelper.VECTOR3_ZERO;

	private void Start()
	{
		initialize();
	}

	private void initialize()
	{
		Menus.on_before_screen_change_event += on_before_screen_change_event_listener;
		m_accelerometer_buffer = Enumerable.Repeat(MathHelper.VECTOR3_ZERO, DIRECTION_BUFFER_SIZE).ToList();
	}

	private void on_before_screen_change_event_listener(ScreenType screen_before_change, ScreenType screen_after_change, bool forced_transition)
	{
		if(screen_after_change == ScreenType.Prize)
		{
			reset_accelerometer();
		}
	}

	public void reset_accelerometer()
	{
		for(int i = 0; i < m_accelerometer_buffer.Count; ++i)
		{
			m_accelerometer_buffer[i] = MathHelper.VECTOR3_ZERO;
		}
		// Sets the reference reading that each frame's averaged direction is subtracted from.
		m_accelerometer_base_state = get_acceleration();
		PrizeRotation = MathHelper.VECTOR3_ZERO;
	}
	
	private void Update()
	{
		if(Menus.CurrentScreen != ScreenType.Prize)
		{
			return;
		}

		// Update our accelerometer state
		update_acceleration_buffer();

		// Find the inverse acceleration between our base state and current state
		Vector3 accelerometer_data = m_accelerometer_base_state - get_normalized_acceleration_from_buffer();

		// Apply the data we've collected
		process_new_acceleration_data(accelerometer_data);
	}

	private void update_acceleration_buffer()
	{
		m_accelerometer_buffer[m_current_accelerometer_buffer_index++] = get_acceleration();

		if(m_current_accelerometer_buffer_index >= m_accelerometer_buffer.Count)
		{
			m_current_accelerometer_buffer_index = 0;
		}
	}

	private Vector3 get_acceleration()
	{
		// Remaps the device axes as (-y, x, z). The one field is reused as scratch, and the
		// Vector3 is returned as a copy.
		m_current_acceleration.Set(-Input.acceleration.y, Input.acceleration.x, Input.acceleration.z);
		
		return m_current_acceleration;
	}

	private Vector3 get_normalized_acceleration_from_buffer()
	{
		Vector3 ret = MathHelper.VECTOR3_ZERO;
		for(int i = 0; i < m_accelerometer_buffer.Count; ++i)
		{
			ret += m_accelerometer_buffer[i];
		}
		// Only the direction of the summed samples is kept, so zero slots left after a reset do
		// not shrink the result.
		return ret.normalized;
	}
	
	/// <summary>
	/// Z is scaled by 0, so the prizes never roll. An x difference of 0.2 becomes 36 degrees before
	/// clamping.
	/// </summary>
	private void process_new_acceleration_data(Vector3 acceleration_values)
	{
		// We need to scale our values up a bit, or else the percentages will be far too low
		acceleration_values.Scale(ACCELERATION_SCALE);
		
		// Next, Clamp our x nad y values to between -max and max:
		clamp_acceleration_value(ref acceleration_values.x);
		clamp_acceleration_value(ref acceleration_values.y);

		PrizeRotation = acceleration_values;
	}

	private void clamp_acceleration_value(ref float acceleration_value)
	{
		// Keeps the sign and caps the size: 90 becomes 60, -75 becomes -60, and 0 stays 0.
		acceleration_value = Mathf.Sign(acceleration_value) * Mathf.Min(Mathf.Abs(acceleration_value), MAXIMUM_ROTATION);
	}
}
