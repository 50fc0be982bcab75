/*
 * Drives a rigidbody back and forth along z in FixedUpdate: Forward moves toward m_max_z (the
 * smaller value in the defaults), and Backward moves toward m_min_z. Reaching the forward end
 * raises a static event. Reaching the back end while Disabled pauses the plow until enable is
 * called. speed_up temporarily switches to m_fast_speed and reads a duration that init must supply
 * first.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Rigidbody))]
public class Plow : MonoBehaviour {
	#region Enums
	private enum PlowState {
		Backward,
		Forward,
	}
	#endregion

	#region Events
	public static event Action on_plow_fully_extended_event;
	#endregion

	#region Constants
	private const float SPEED_MULTIPLIER = 1.05f;
	#endregion

	#region Cached Components
	private Transform m_cached_transform;
	private Rigidbody m_cached_rigidbody;
	#endregion

	#region Editor Exposed
	[SerializeField] private float m_speed = 0.55f;
	[SerializeField] private float m_fast_speed = 1.1f;
	[SerializeField] private float m_max_z = 0.43f;
	[SerializeField] private float m_min_z = 1.48f;
	#endregion

	#region Variables
	private PlowState m_current_state;
	private	Vector3 m_new_position = MathHelper.VECTOR3_ZERO;
	private SmartValue<float> m_speed_up_duration;
	private float m_speed_up_time_remaining;
	private float m_current_speed;

	public bool Paused { get; set; }
	public bool Disabled { get; private set; }
	/// <summary>
	/// Round-trip time is twice the travel distance over the effective speed. With the defaults, 2
	/// × 1.05 / (0.55 × 1.05) ≈ 3.64 s. It uses the current speed, so it shrinks while a speed-up
	/// runs.
	/// </summary>
	public float CycleTime {
		get { return (2f * Mathf.Abs(m_max_z - m_min_z)) / (m_current_speed * Plow.SPEED_MULTIPLIER); }
	}
	#endregion

	#region Unity
	private void Awake() {
		m_cached_rigidbody = this.GetComponent<Rigidbody>();
		m_cached_transform = this.transform;
		m_new_position = m_cached_transform.position;

		m_current_speed = m_speed;

		this.Paused = false;
	}

	public void init(SmartValue<float> speed_up_duration) {
		m_speed_up_duration = speed_up_duration;
	}

	private void FixedUpdate() {
		if (this.Paused) { return; }

		// Counts down the boost; when it runs out, the speed returns to m_speed and the leftover
		// time is clamped to zero.
		if (m_speed_up_time_remaining > 0f) {
			m_speed_up_time_remaining -= Time.deltaTime;
			if (m_speed_up_time_remaining <= 0f) {
				m_current_speed = m_speed;
				m_speed_up_time_remaining = 0f;
			}
			else {
				m_current_speed = m_fast_speed;
			}
		}

		// Forward lowers z and Backward raises it.
		m_new_position.z = m_cached_transform.position.z + (Time.deltaTime * (m_current_speed * Plow.SPEED_MULTIPLIER) * (m_current_state == PlowState.Forward ? -1f : 1f));
		m_cached_rigidbody.MovePosition(m_new_position);

		if (m_current_state == PlowState.Forward) {
			if (m_cached_transform.position.z <= m_max_z) {
				m_current_state = PlowState.Backward;

				if (Plow.on_plow_fully_extended_event != null) {
					Plow.on_plow_fully_extended_event();
				}
			}
		}
		else if (m_current_state == PlowState.Backward) {
			if (m_cached_transform.position.z >= m_min_z) {
				m_current_state = PlowState.Forward;

				// Disabling only stops the plow at the back end, so a stroke in progress is
				// finished first.
				if (this.Disabled) {
					this.Paused = true;
				}
			}
		}
	}

	public void speed_up() {
		// Durations stack, because each call adds to the time still remaining.
		m_speed_up_time_remaining += m_speed_up_duration.Value;
		m_current_speed = m_fast_speed;
	}

	public void disable() {
		this.Disabled = true;
	}

	public void enable() {
		this.Disabled = false;
		this.Paused = false;
	}
	#endregion
}
