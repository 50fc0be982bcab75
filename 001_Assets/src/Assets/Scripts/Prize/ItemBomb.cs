/*
 * A saveable bomb that explodes on its first collision. It gives every nearby rigidbody one
 * impulse and a random torque, then shakes the screen, fires OnLanding activators and vibrates.
 * Objects with a special tag are pulled toward a shared static target, with their mass and drag
 * temporarily replaced. Everything else is blown outward and upward. After a delay, a coroutine
 * restores the saved physics values, moves the bomb to layer 2 and destroys this component. The
 * exploded flag and layer are saved under keys built from the save-key id and an index.
 * set_handlers and set_explosion_target must be called first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemBomb : Saveable
{
	private const string EXPLODED_SAVE_KEY_SUFFIX = ".exploded";
	private const string LAYER_SAVE_KEY_SUFFIX = ".layer";

    [SerializeField]
    private float m_explosion_radius = 0.4f;

    [SerializeField]
    private float m_explosion_force = 2.0f;

    [SerializeField]
    private float m_explosion_force_on_prizes_or_puzzles = 10.0f;

    [SerializeField]
    private float m_explosion_direction_vertical_modifier = 1.6f;

    [SerializeField]
    private float m_maximum_lateral_impulse = 0.5f;

    [SerializeField]
    private float m_random_torque_magnitude = 80.0f;

    [SerializeField]
    private float m_explosion_effect_rigid_body_mass = 1.0f;

    [SerializeField]
    private float m_explosion_effect_rigid_body_drag = 2.0f;

    [SerializeField]
    private float m_post_explosion_clean_up_delay = 1.0f;

    [SerializeField]
    private ShakeSystem.ShakeLevel m_shake_level = ShakeSystem.ShakeLevel.Small;
	
    [SerializeField]
    private string[] m_special_tags =
    {
        "Trinket",
        "Puzzle"
    };
	
	[SerializeField]
	private GameSaveKeys.Ids m_instance_data_save_key;

    /// <summary>
    /// Holds the original mass and drag of special-tag objects so the cleanup coroutine can restore
    /// them.
    /// </summary>
    private List<ObjectPhysicsInfoToRestore> m_object_physics_to_restore = new List<ObjectPhysicsInfoToRestore>();
    /// <summary>
    /// Stores instance IDs so an object with several colliders inside the sphere gets only one
    /// impulse.
    /// </summary>
    private List<int> m_objects_hit = new List<int>();
    private GameObject m_cached_game_object;
    /// <summary>
    /// Both statics are shared by every bomb.
    /// </summary>
    private static Transform s_explosion_target = null;
    private static ShakeSystem s_shake_system;

    //Explosion flags
    private bool m_exploded = false;
    /// <summary>
    /// Layer 2 is the layer a bomb is moved to after cleanup.
    /// </summary>
    private int m_layer = 2;
	private bool m_is_inited = false;

    // ========================================
    // UNITY EVENTS

    void Awake()
    {
        m_cached_game_object = gameObject;
    }

	void Start()
	{
		init();
	}
	
    // ========================================
    // INIT
	
	void init()
	{
		// A bomb restored from a save reuses its saved layer, while a fresh bomb goes on layer 8.
		if (IsDataLoaded)
		{
			m_cached_game_object.layer = m_layer;
		}
		else
		{
			m_cached_game_object.layer = 8; // hit layer
		}
		// Once this is set, load_instance_data returns early, so a late load cannot overwrite live
		// state.
		m_is_inited = true;
	}

    // ========================================
    // SETTERS

    public static void set_handlers(ShakeSystem shake_system)
    {
        s_shake_system = shake_system;
    }

	// Dev Debug
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void validity_checks()
	{
		if (m_instance_data_save_key == GameSaveKeys.Ids.INVALID)
		{
			Debug.LogError("m_instance_data_save_key is invalid", this);
		}
	}

	// ========================================
	// SAVE / LOAD

	public override void save_instance_data(int identifier)
	{
		string save_key_base = build_game_save_key(identifier);
		
		string save_key = save_key_base + EXPLODED_SAVE_KEY_SUFFIX;
		PlayerPrefs.SetInt(save_key, (m_exploded) ? 1 : 0);
		
		save_key = save_key_base + LAYER_SAVE_KEY_SUFFIX;
		PlayerPrefs.SetInt(save_key, m_layer);
	}
	
	public override void load_instance_data(int identifier)
	{
		// Loading happens at most once, and never after init.
		if (IsDataLoaded)
		{
			return;
		}
		
		if (m_is_inited)
		{
			return;
		}
		
		string save_key_base = build_game_save_key(identifier);
		
		string save_key = save_key_base + EXPLODED_SAVE_KEY_SUFFIX;
		// A missing key reads as exploded (1), and a missing layer reads as 2.
		int exploded = PlayerPrefs.GetInt(save_key, 1);
		m_exploded = exploded != 0;
		
		save_key = save_key_base + LAYER_SAVE_KEY_SUFFIX;
		m_layer = PlayerPrefs.GetInt(save_key, 2);
		
		IsDataLoaded = true;
	}
	
	string build_game_save_key(int index)
	{
		// The key is the base save key plus the bracketed index. For example, index 3 appends
		// "[3]".
		return GameSaveKeys.get_save_key(m_instance_data_save_key) + "[" + index.ToString() + "]";
	}

	// ========================================
    // EXPLOSION EFFECT

    void OnCollisionEnter(Collision collision)
    {
        // The flag is set only after the effects have run, which makes the explosion one-shot.
        if (m_exploded)
        {
            return;
        }
        apply_effect();
        apply_effect_ui();
        m_exploded = true;
    }

    public static void set_explosion_target(Transform explosion_target)
    {
        s_explosion_target = explosion_target;
    }

    private void apply_effect()
    {
        // Without a target, no impulses are applied and no cleanup coroutine starts. The UI
        // effects in OnCollisionEnter still run.
        if (s_explosion_target == null)
        {
            return;
        }

        Vector3 explosion_position = transform.position;
        // The sphere also returns the bomb's own collider, which is skipped below.
        Collider[] colliders = Physics.OverlapSphere(explosion_position, m_explosion_radius);
        Vector3 impulse = MathHelper.VECTOR3_ZERO;
        m_object_physics_to_restore.Clear();
        
        
        foreach (Collider nearbyObject in colliders)
        {
            if (nearbyObject == null) { continue; }
            
            GameObject nearby_game_object = nearbyObject.gameObject;
            
            if (nearby_game_object == m_cached_game_object)
            {
                continue;
            }
            Rigidbody rigidbody = nearbyObject.GetComponent<Rigidbody>();
            if (rigidbody == null)
            {
                continue;
            }
            if (m_objects_hit.Contains(nearby_game_object.GetInstanceID()))
            {
                continue;
            }
            m_objects_hit.Add(nearby_game_object.GetInstanceID());
            bool special_tag_hit = false;
            for (int i = 0; i < m_special_tags.Length; ++i)
            {
                if (m_special_tags[i] == nearbyObject.tag)
                {
                    special_tag_hit = true;
                    break;
                }
            }
            if (special_tag_hit)
            {
                // A special-tag object is pushed along the unit direction toward the target,
                // scaled by 10 by default.
                impulse = s_explosion_target.position - nearbyObject.transform.position;
                impulse.Normalize();
                impulse = impulse * m_explosion_force_on_prizes_or_puzzles;
                ObjectPhysicsInfoToRestore object_physics_info_to_restore = new ObjectPhysicsInfoToRestore();
                object_physics_info_to_restore.saved_mass = rigidbody.mass;
                object_physics_info_to_restore.saved_drag = rigidbody.drag;
                object_physics_info_to_restore.game_object = nearby_game_object;
                m_object_physics_to_restore.Add(object_physics_info_to_restore);
                // The replacement mass and drag stay in place until the cleanup coroutine restores
                // them.
                rigidbody.mass = m_explosion_effect_rigid_body_mass;
                rigidbody.drag = m_explosion_effect_rigid_body_drag;
            }
            else
            {
                // Raising y by 1.6 before normalizing lifts objects. For example, an offset of
                // (0.2,0,0) becomes (0.2,1.6,0), which normalizes and scales by 2 to about
                // (0.25,1.98,0).
                impulse = nearbyObject.transform.position - transform.position;
                impulse.y += m_explosion_direction_vertical_modifier;
                impulse = impulse.normalized * m_explosion_force;
            }
            // Each axis gets an independent random torque in the range ±80 by default.
            rigidbody.AddTorque(Random.Range(-m_random_torque_magnitude, m_random_torque_magnitude),
                                Random.Range(-m_random_torque_magnitude, m_random_torque_magnitude),
                                Random.Range(-m_random_torque_magnitude, m_random_torque_magnitude));
            adjust_impulse(ref impulse);
            rigidbody.AddForce(impulse, ForceMode.Impulse);
        }
        StartCoroutine(wait_and_cleanup_coroutine());
    }

    private void apply_effect_ui()
    {
        s_shake_system.apply_shake(m_shake_level);
        Activator.activate_all_activators(this, Activator.TriggerType.OnLanding);
        Utility.vibrate();
    }

    private void adjust_impulse(ref Vector3 impulse)
    {
        // A nonzero x or z component smaller in size than the maximum is pushed outward by the
        // maximum. For example, 0.25 becomes 0.75 and -0.3 becomes -0.8. Zero, and anything at or
        // past the maximum, stays unchanged.
        if (impulse.x < m_maximum_lateral_impulse && impulse.x > 0.0f)
        {
            impulse.x += m_maximum_lateral_impulse;
        }

        if (impulse.x > -m_maximum_lateral_impulse && impulse.x < 0.0f)
        {
            impulse.x -= m_maximum_lateral_impulse;
        }

        if (impulse.z < m_maximum_lateral_impulse && impulse.z > 0.0f)
        {
            impulse.z += m_maximum_lateral_impulse;
        }

        if (impulse.z > -m_maximum_lateral_impulse && impulse.z < 0.0f)
        {
            impulse.z -= m_maximum_lateral_impulse;
        }
    }

    private IEnumerator wait_and_cleanup_coroutine()
    {
        yield return new WaitForSeconds(m_post_explosion_clean_up_delay);
        for (int i = 0; i < m_object_physics_to_restore.Count; ++i)
        {
            ObjectPhysicsInfoToRestore object_to_restore = m_object_physics_to_restore[i];
            GameObject game_object_to_restore = object_to_restore.game_object;
            // Objects destroyed during the delay are skipped.
            if (game_object_to_restore == null)
            {
                continue;
            }
            Rigidbody hit_rigid_body = game_object_to_restore.GetComponent<Rigidbody>();
            if (hit_rigid_body == null)
            {
                continue;
            }
            hit_rigid_body.mass = object_to_restore.saved_mass;
            hit_rigid_body.drag = object_to_restore.saved_drag;
        }
        m_object_physics_to_restore.Clear();
        m_cached_game_object.layer = 2;
		// Updating m_layer as well means the next save records layer 2.
		m_layer = 2;
        m_objects_hit.Clear();
        // This removes only the component. The GameObject stays in the scene.
        Destroy(this);
    }

    /// <summary>
    /// A snapshot of one object's physics values taken before the explosion changed them.
    /// </summary>
    private class ObjectPhysicsInfoToRestore
    {
        public float saved_mass;
        public float saved_drag;
        public GameObject game_object;
    }
}
