// Engine stand-in (not Unity): Rigidbody without a solver. It keeps every value set on it; forces change the velocity
// at once (impulse / mass, or force * fixedDeltaTime / mass) so the effect is observable; nothing integrates position.
// rotation is the transform's; MovePosition/MoveRotation set the transform.
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeAll = 126
	}

	public enum RigidbodyInterpolation
	{
		/// <summary>
		/// This stub's enum defines only None, unlike Unity, which also has Interpolate and
		/// Extrapolate.
		/// </summary>
		None = 0,
	}

	public enum CollisionDetectionMode
	{
		/// <summary>
		/// Only Discrete is defined here, unlike Unity, which also has the continuous modes.
		/// </summary>
		Discrete = 0,
	}

	public class Rigidbody : Component
	{
		private Vector3 m_velocity;
		private Vector3 m_angular_velocity;
		private float m_drag;
		private float m_angular_drag = 0.05f;
		private float m_mass = 1f;
		private bool m_use_gravity = true;
		private bool m_is_kinematic;
		private float m_max_angular_velocity = 7f;
		private RigidbodyConstraints m_constraints = RigidbodyConstraints.None;
		private RigidbodyInterpolation m_interpolation = RigidbodyInterpolation.None;
		private CollisionDetectionMode m_collision_detection_mode = CollisionDetectionMode.Discrete;

		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
		public Vector3 angularVelocity { get { return m_angular_velocity; } set { m_angular_velocity = value; } }
		public float drag { get { return m_drag; } set { m_drag = value; } }
		public float angularDrag { get { return m_angular_drag; } set { m_angular_drag = value; } }
		public float mass { get { return m_mass; } set { m_mass = value; } }
		public bool useGravity { get { return m_use_gravity; } set { m_use_gravity = value; } }
		public bool isKinematic { get { return m_is_kinematic; } set { m_is_kinematic = value; } }
		public RigidbodyConstraints constraints { get { return m_constraints; } set { m_constraints = value; } }
		public RigidbodyInterpolation interpolation { get { return m_interpolation; } set { m_interpolation = value; } }
		public CollisionDetectionMode collisionDetectionMode { get { return m_collision_detection_mode; } set { m_collision_detection_mode = value; } }

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>
		/// Unity moves the body during the next physics step, but here the transform is set at
		/// once.
		/// </summary>
		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (m_is_kinematic)
			{
				return;
			}
			m_velocity += mask_axes(velocity_change(force, mode), RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
		{
			AddForce(new Vector3(x, y, z), mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (m_is_kinematic)
			{
				return;
			}
			// velocity_change divides torque by mass here, whereas Unity divides it by the inertia
			// tensor.
			m_angular_velocity += mask_axes(velocity_change(torque, mode), RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
			m_angular_velocity = Vector3.ClampMagnitude(m_angular_velocity, m_max_angular_velocity);
		}

		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
		{
			AddTorque(new Vector3(x, y, z), mode);
		}

		/// <summary>
		/// Empty, because this stub has no sleep state to leave, unlike Unity, which wakes a
		/// sleeping body.
		/// </summary>
		public void WakeUp()
		{
		}

		private Vector3 velocity_change(Vector3 amount, ForceMode mode)
		{
			float inverse_mass = m_mass > 0f ? 1f / m_mass : 0f;
			switch (mode)
			{
				case ForceMode.Impulse:
					return amount * inverse_mass;
				case ForceMode.VelocityChange:
					return amount;
				case ForceMode.Acceleration:
					return amount * Time.fixedDeltaTime;
				default:
					return amount * (Time.fixedDeltaTime * inverse_mass);
			}
		}

		private Vector3 mask_axes(Vector3 change, RigidbodyConstraints freeze_x, RigidbodyConstraints freeze_y, RigidbodyConstraints freeze_z)
		{
			if ((m_constraints & freeze_x) != 0)
			{
				change.x = 0f;
			}
			if ((m_constraints & freeze_y) != 0)
			{
				change.y = 0f;
			}
			if ((m_constraints & freeze_z) != 0)
			{
				change.z = 0f;
			}
			return change;
		}
	}
}
