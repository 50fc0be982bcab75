// Engine stand-in (not Unity): Rigidbody without a solver. It keeps every value set on it; forces change the velocity
// at once (impulse / mass, or force * fixedDeltaTime / mass) so the effect is observable; nothing integrates position.
// position/rotation are the transform's; MovePosition/MoveRotation set the transform.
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
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	public enum CollisionDetectionMode
	{
		Discrete = 0,
		Continuous = 1,
		ContinuousDynamic = 2,
		ContinuousSpeculative = 3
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
		private bool m_detect_collisions = true;
		private bool m_sleeping;
		private float m_max_angular_velocity = 7f;
		private float m_max_depenetration_velocity = 1E+10f;
		private float m_sleep_threshold = 0.005f;
		private int m_solver_iterations = 6;
		private int m_solver_velocity_iterations = 1;
		private Vector3 m_center_of_mass = Vector3.zero;
		private Vector3 m_inertia_tensor = Vector3.one;
		private Quaternion m_inertia_tensor_rotation = Quaternion.identity;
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
		public bool detectCollisions { get { return m_detect_collisions; } set { m_detect_collisions = value; } }
		public float maxAngularVelocity { get { return m_max_angular_velocity; } set { m_max_angular_velocity = value; } }
		public float maxDepenetrationVelocity { get { return m_max_depenetration_velocity; } set { m_max_depenetration_velocity = value; } }
		public float sleepThreshold { get { return m_sleep_threshold; } set { m_sleep_threshold = value; } }
		public int solverIterations { get { return m_solver_iterations; } set { m_solver_iterations = value; } }
		public int solverIterationCount { get { return m_solver_iterations; } set { m_solver_iterations = value; } }
		public int solverVelocityIterations { get { return m_solver_velocity_iterations; } set { m_solver_velocity_iterations = value; } }
		public Vector3 centerOfMass { get { return m_center_of_mass; } set { m_center_of_mass = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(m_center_of_mass); } }
		public Vector3 inertiaTensor { get { return m_inertia_tensor; } set { m_inertia_tensor = value; } }
		public Quaternion inertiaTensorRotation { get { return m_inertia_tensor_rotation; } set { m_inertia_tensor_rotation = value; } }
		public RigidbodyConstraints constraints { get { return m_constraints; } set { m_constraints = value; } }
		public RigidbodyInterpolation interpolation { get { return m_interpolation; } set { m_interpolation = value; } }
		public CollisionDetectionMode collisionDetectionMode { get { return m_collision_detection_mode; } set { m_collision_detection_mode = value; } }

		public bool freezeRotation
		{
			get
			{
				return (m_constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
			}
			set
			{
				if (value)
				{
					m_constraints |= RigidbodyConstraints.FreezeRotation;
				}
				else
				{
					m_constraints &= ~RigidbodyConstraints.FreezeRotation;
				}
			}
		}

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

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
			m_sleeping = false;
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
		{
			AddForce(new Vector3(x, y, z), mode);
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			AddForce(transform.TransformDirection(force), mode);
		}

		public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
		{
			AddRelativeForce(new Vector3(x, y, z), mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (m_is_kinematic)
			{
				return;
			}
			m_angular_velocity += mask_axes(velocity_change(torque, mode), RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
			m_angular_velocity = Vector3.ClampMagnitude(m_angular_velocity, m_max_angular_velocity);
			m_sleeping = false;
		}

		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
		{
			AddTorque(new Vector3(x, y, z), mode);
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			AddTorque(transform.TransformDirection(torque), mode);
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 center = worldCenterOfMass;
			Vector3 from = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
			Vector3 offset = center - from;
			float distance = offset.magnitude;
			if (explosionRadius > 0f && (center - explosionPosition).magnitude > explosionRadius)
			{
				return;
			}
			float falloff = explosionRadius > 0f ? 1f - Mathf.Clamp01(distance / explosionRadius) : 1f;
			Vector3 direction = distance > 1E-06f ? offset / distance : Vector3.up;
			AddForce(direction * explosionForce * falloff, mode);
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return m_velocity + Vector3.Cross(m_angular_velocity, worldPoint - worldCenterOfMass);
		}

		public Vector3 GetRelativePointVelocity(Vector3 relativePoint)
		{
			return GetPointVelocity(transform.TransformPoint(relativePoint));
		}

		public void WakeUp()
		{
			m_sleeping = false;
		}

		public void Sleep()
		{
			m_sleeping = true;
			m_velocity = Vector3.zero;
			m_angular_velocity = Vector3.zero;
		}

		public bool IsSleeping()
		{
			return m_sleeping;
		}

		public void ResetCenterOfMass()
		{
			m_center_of_mass = Vector3.zero;
		}

		public void ResetInertiaTensor()
		{
			m_inertia_tensor = Vector3.one;
			m_inertia_tensor_rotation = Quaternion.identity;
		}

		public void SetDensity(float density)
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
