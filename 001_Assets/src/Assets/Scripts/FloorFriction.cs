/*
 * Applies the friction material to the floor's own box collider, which is cached in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class FloorFriction : Friction
{
    private BoxCollider m_cached_collider;


    void Awake()
    {
	    m_cached_collider = GetComponent<BoxCollider>();
	}

    protected override void set_physic_material(PhysicMaterial physic_material)
    {
        // Skips the assignment when the collider already uses that material.
        if (m_cached_collider.sharedMaterial != physic_material)
        {
            m_cached_collider.material = physic_material;
        }
    }
}
