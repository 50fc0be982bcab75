/*
 * Animates a two-wheel odometer display. Setting TargetValue starts a coroutine that moves the
 * displayed value toward the target at one digit per m_seconds_per_digit seconds. update_wheels
 * rotates the ones wheel 36 degrees per unit and rolls the tens wheel only while the value is in
 * the last unit before each multiple of ten. Update restarts the coroutine when the target differs
 * while idle.
 */
using UnityEngine;
using System.Collections;

public class WheelCounter : MonoBehaviour
{
	[SerializeField]
	private float m_seconds_per_digit = 0;
	private bool m_is_spinning = false;
	private float m_current_value = 0f;
	private float m_angle_per_digit = 0f;
	[SerializeField]
	private Transform m_ones_wheel = null;
	[SerializeField]
	private Transform m_tens_wheel = null;
	[SerializeField]
	private float m_starting_digit = 0f;
	private Transform m_cached_ones_transform = null;
	private Transform m_cached_tens_transform = null;
	private Vector3 m_ones_angles = MathHelper.VECTOR3_ZERO;
	private Vector3 m_tens_angles = MathHelper.VECTOR3_ZERO;
	[SerializeField]
	private float m_target_value = 0f;

	public float TargetValue
	{
		get { return m_target_value; }
		set
		{
			m_target_value = value;
			if (!m_is_spinning)
			{
				m_is_spinning = true;
				StartCoroutine(spin_wheels());
			}
		}
	}

	public void Update()
	{
		if (!m_is_spinning)
		{
			if (TargetValue != m_current_value)
			{
				// Assigning the property to itself runs the setter again, which starts a new spin
				// toward the unchanged target.
				TargetValue = TargetValue;
			}
		}
	}

	public void Awake()
	{
		if (m_ones_wheel != null)
		{
			m_cached_ones_transform = m_ones_wheel.transform;
		}
		if (m_tens_wheel != null)
		{
			m_cached_tens_transform = m_tens_wheel.transform;
		}
		// Integer division gives 36 degrees per digit on a ten-digit wheel.
		m_angle_per_digit = (360 / 10);
		update_wheels();
	}

	private IEnumerator spin_wheels()
	{
		bool done = false;
		while (!done)
		{
			float direction = 1;
			if (m_target_value < m_current_value)
			{
				direction = -1;
			}
			float digits_per_second = (1 / m_seconds_per_digit);
			float change = Time.deltaTime * digits_per_second * direction;
			if (change > Mathf.Abs(m_current_value - m_target_value))
			{
				m_current_value = m_target_value;
				done = true;
			}
			else
			{
				m_current_value += change;
			}
			update_wheels();
			yield return new WaitForEndOfFrame();
		}
		m_is_spinning = false;
	}

	private void update_wheels()
	{
		m_ones_angles.Set(m_angle_per_digit * (m_current_value - m_starting_digit), 0, 0);
		m_cached_ones_transform.localEulerAngles = m_ones_angles;
		float next_tens = Mathf.Floor(m_current_value/10);
		// For 19.4, next_tens is 1 and frac is 19.4 - 20 + 1 = 0.4, so the tens wheel shows 1.4
		// while it rolls toward 2. For 15, frac is -4, so the tens wheel stays at 1.
		float frac = (m_current_value - (next_tens + 1) * 10) + 1;
		if (MathHelper.within(frac, 0, 1))
		{
			next_tens += frac;
		}
		m_tens_angles.Set(m_angle_per_digit * (next_tens - m_starting_digit), 0, 0);
		m_cached_tens_transform.localEulerAngles = m_tens_angles;
	}
}
