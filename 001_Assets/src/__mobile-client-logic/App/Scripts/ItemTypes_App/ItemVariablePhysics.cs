using UnityEngine;
using System.Collections;

/// <summary>
/// This class works with specific rigid bodies, based on position of the rigidbody
/// As the rigidbody moves, this class modifies properties such as mass, angular and linear drag, etc.
/// This does not involve VelocityLocker which requires the prizes to be "catcher-less"
/// This should only affect larger prizes, but if it does, just work with modifier_mass to keep flying effect throughout
/// To care all costs, the objects are supposed to be much lighter than expected, but we don't want anything flying too far.
/// </summary>
public class ItemVariablePhysics : MonoBehaviour
{
	/// <summary>
	/// Mathf.Lerp keeps the result between the start and end masses, so this floor only applies
	/// when one of those masses is at or below 0.1.
	/// </summary>
	private const float MIN_MASS = 0.1f; // disallow physics error
	// For performance reasons, only update some physics properties, such as mass, drag if need be.
	// Every Update()? Meh.  This means that it'll update every 1 second
	private const float PHYSICS_UPDATE_INTERVAL = 1.0f; 
	public enum VariableType
	{
		LerpPositionZ
		// fill out with other methods for modifying physics based on position of the object
	}
	
	[SerializeField] private VariableType m_lerp_type;
	
	private Transform m_cached_transform;
	private Rigidbody m_cached_rigid_body;
	
	// Begin public member fields to construct the curves from.

	[SerializeField] private Vector3 m_mass_start_position = new Vector3(0, 0, 0.0898982f);
	[SerializeField] private Vector3 m_mass_end_position = new Vector3(0, 0, -2.011883f);

	
	[SerializeField] private float m_starting_mass = 17;
	[SerializeField] private float m_ending_mass = 6;
	
	[SerializeField] private Vector3 m_drag_ending_position = new Vector3(0, 0, -1.798442f);
	
	[SerializeField] private float m_angular_drag_start = 15;
	[SerializeField] private float m_angular_drag_end = 5;
	
	void Awake()
	{
		m_cached_transform = transform;
		m_cached_rigid_body = GetComponent<Rigidbody>();
	}
	
	void Start()
	{
		StartCoroutine(update_physics_properties_coroutine());
	}
	
	/// <summary>
	/// Continuously updates physics properties strictly based on the position of the object
	/// this is decoupled with VelocityLocker and thus responds differently than in that system
	/// </summary>
	/// <returns>The physics properties coroutine.</returns>
	private IEnumerator update_physics_properties_coroutine()
	{
		// The first update happens one interval after Start, not immediately. The loop runs until
		// the component stops or the rigidbody is gone.
		while (true)
		{
			yield return new WaitForSeconds(PHYSICS_UPDATE_INTERVAL);
			
			// start earlier than usual, if we're not caught we don't want this running
			if (m_cached_rigid_body == null)
			{
				// This is also true once the Rigidbody has been destroyed, because of Unity's null
				// check. The coroutine ends for good and is not restarted.
				yield break;
			}
			
			switch (m_lerp_type)
			{
				case VariableType.LerpPositionZ:
				{
					// Example with the defaults: the zone runs from z 0.0899 to -2.0119, a length
					// of -2.1018. At z -0.961 the fraction is 0.5, so the mass is 11.5. Outside
					// the zone, Lerp clamps the mass to 17 or 6.
					m_cached_rigid_body.mass = calculate_mass(
						m_cached_transform.position.z,
						m_mass_start_position.z,
						m_mass_end_position.z,
						m_starting_mass,
						m_ending_mass);
					
					// Angular drag is a step, not a blend. It is 15 until z passes below -1.798
					// and 5 after that.
					m_cached_rigid_body.angularDrag = calculate_angular_drag(
						m_cached_transform.position.z,
						m_drag_ending_position.z,
						m_angular_drag_start,
						m_angular_drag_end);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Calculates the mass, based on position
	/// </summary>
	/// <returns>The mass.</returns>
	/// <param name="current_pos">Current position.</param>
	/// <param name="starting_pos">Starting position.</param>
	/// <param name="ending_pos">Ending position.</param>
	/// <param name="starting_mass">Starting mass.</param>
	/// <param name="ending_mass">Ending mass.</param>
	private float calculate_mass(float current_pos, float starting_pos, float ending_pos, float starting_mass, float ending_mass)
	{
		// don't need the sign
		float length_of_script_zone = ending_pos - starting_pos;
		
		// set the mass to something regardless.
		if (MathHelper.is_zero(length_of_script_zone))
		{
			// disallow the pos to be zero
			return ending_mass;
		}
		
		// The sign cancels in this division, so the zone can run toward +z or -z.
		float percentage_through = (current_pos - starting_pos)/(length_of_script_zone);
		
		float target_mass = Mathf.Lerp(starting_mass, ending_mass, percentage_through);
		
		return Mathf.Clamp(target_mass,MIN_MASS, float.MaxValue);
	}
	
	private float calculate_angular_drag(float current_pos, float ending_pos_for_drag,float starting_angular_drag, float ending_angular_drag)
	{
		// The comparison is strict. At exactly the end position, the starting drag still applies.
		return ( current_pos < ending_pos_for_drag ? ending_angular_drag : starting_angular_drag );
	}
	
}
