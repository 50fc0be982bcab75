/*
 * Darkens a puzzle's renderers and hides their child particle systems while this component is
 * enabled, and restores the brighter colour and particles when it is disabled, so enabling the
 * component shows the locked look. Colours are applied to per-renderer material instances that are
 * cached and destroyed with the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleLockStateChange : MonoBehaviour 
{
    [SerializeField] private Renderer m_mesh_render;
    [SerializeField] private Renderer[] m_multiple_part_mesh_render;
    [SerializeField] private Color m_unlock_shader_color = new Color32(127,127,127,255);
    [SerializeField] private Color m_lock_shader_color = new Color32(45, 45, 45, 255);

    /// <summary>
    /// Caches each renderer's material instance, so repeated colour changes reuse it rather than
    /// creating another.
    /// </summary>
    private Dictionary<Renderer, Material> m_material_mapping = new Dictionary<Renderer, Material>();

    void OnEnable()
    {
        apply_material_color(m_mesh_render, m_lock_shader_color);
        toggle_particle_systems(m_mesh_render, false);

        foreach (Renderer renderer in m_multiple_part_mesh_render)
        {
            apply_material_color(renderer, m_lock_shader_color);
            toggle_particle_systems(renderer, false);
        }
    }

    void OnDisable()
    {
        apply_material_color(m_mesh_render, m_unlock_shader_color);
        toggle_particle_systems(m_mesh_render, true);

        foreach (Renderer renderer in m_multiple_part_mesh_render)
        {
            apply_material_color(renderer, m_unlock_shader_color);
            toggle_particle_systems(renderer, true);
        }
    }

    void OnDestroy()
    {
        foreach (KeyValuePair<Renderer, Material> kvp in m_material_mapping)
        {
            // Destroys the material instances created through Renderer.material, which Unity does
            // not release automatically.
            Destroy(kvp.Value);
        }
    }

    private void apply_material_color(Renderer the_object, Color to_this_color)
    {
        if(null != the_object)
        {
            Material newMaterial = null;

            //if we have already changed the color of the material on this renderer return the existing material
            if (!m_material_mapping.TryGetValue(the_object, out newMaterial))
            {
                // Unity's Renderer.material returns an instance owned by this renderer, so
                // changing its colour leaves other objects that share the original material
                // unchanged.
                newMaterial = the_object.material; //We gotta make a new material to avoid changing other objects that are using the same material
            }

            newMaterial.color = to_this_color;
            m_material_mapping[the_object] = newMaterial; //Add, or replace the new material into our dictionary
        }
    }

    private void toggle_particle_systems(Renderer the_object, bool active_particles)
    {
        if(null != the_object)
        {
            // Passing true includes inactive children, so particle systems hidden while locked are
            // found again and reactivated on unlock.
            Component[] particles = the_object.GetComponentsInChildren<ParticleSystem>(true);
            foreach (Component particle in particles)
            {
                particle.gameObject.SetActive(active_particles);
            }
        }
    }
}
