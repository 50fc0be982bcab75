/*
 * Once a second, sets this object's Rigidbody mass and angular drag from its z position. Mass
 * moves linearly between two z points, while angular drag switches between two values at a single
 * z threshold. If there is no Rigidbody, the loop keeps waiting and does nothing.
 */
using UnityEngine;

public class RidePieceBehavior : MonoBehaviour
{
    private const float MASS_START_POSITION = 0.0898982f;
    private const float MASS_END_POSITION = -2.011883f;
    private const float STARTING_MASS = 17;
    private const float ENDING_MASS = 6;
	
	private const float DRAG_ENDING_POSITION = -1.798442f;
	private const float ANGULAR_DRAG_START = 15;
	private const float ANGULAR_DRAG_END = 5;

	private const float MIN_MASS = 0.1f;
    
    private const float RIDE_PIECE_PHYSICS_UPDATE_INTERVAL = 1;
	
	private Transform m_transform;
	private Rigidbody m_rigid_body;

	void Awake()
    {
        m_transform = transform;
        m_rigid_body = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        StartCoroutine(update_physics_properties_coroutine());
    }

    private System.Collections.IEnumerator update_physics_properties_coroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(RIDE_PIECE_PHYSICS_UPDATE_INTERVAL);

            if (m_rigid_body == null)
            {
                continue;
            }
            
            //update the rigidbody's mass
            m_rigid_body.mass = calculate_mass(m_transform.position.z, MASS_START_POSITION, MASS_END_POSITION, STARTING_MASS, ENDING_MASS);
			m_rigid_body.angularDrag = calculate_angular_drag(m_transform.position.z, DRAG_ENDING_POSITION, ANGULAR_DRAG_START, ANGULAR_DRAG_END);
        }
    }
    
    /// <summary>
    /// At the start position the mass is 17 and at the end it is 6; halfway, near z -0.961, it is
    /// 11.5. Past the end it keeps dropping but is clamped at MIN_MASS, and above the start it
    /// grows with no upper bound.
    /// </summary>
    private float calculate_mass(float current_pos, float starting_pos, float ending_pos, float starting_mass, float ending_mass)
    {
        float position_distance = ending_pos - starting_pos;

        // Equal start and end positions would mean dividing by zero, so the ending mass is
        // returned instead.
        if (MathHelper.is_zero(position_distance))
        {
			return ending_mass;
        }

        float percent_of_way_completed = (current_pos - starting_pos) / position_distance;
        
        float new_mass = starting_mass + percent_of_way_completed * (ending_mass - starting_mass);
		return Mathf.Clamp(new_mass, MIN_MASS, float.PositiveInfinity);
    }
	
	
	private float calculate_angular_drag(float current_pos, float ending_pos_for_drag, float starting_angular_drag, float ending_angular_drag)
	{
		// At or above z -1.798442 the drag is 15; below that it is 5.
		if (current_pos >= ending_pos_for_drag)
        {
			return starting_angular_drag;
        }
		return ending_angular_drag;
	}
}
