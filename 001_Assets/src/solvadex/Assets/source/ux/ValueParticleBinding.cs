/*
 * Plays or stops every ParticleSystem on this GameObject as the bound bool turns true or false,
 * optionally activating the object first or deactivating it afterwards.
 */
using UnityEngine;

public class ValueParticleBinding : ValueBoolBinding
{
    ParticleSystem[] m_particle_systems;
    [SerializeField] bool m_force_enable_disable;

    public override void Awake()
    {
        // Collected before base.Awake, which may already call trigger_binding.
        m_particle_systems = GetComponents<ParticleSystem>();
        base.Awake();
    }
    
    protected override void trigger_binding(GameObject game_object, bool new_value)
    {
        if (m_particle_systems == null)
        {
            Debug.LogWarning("m_particle_systems is null", this);
            return;
        }

        for (int i = 0; i < m_particle_systems.Length; i++)
        {
            if (new_value)
            {
                // Activation precedes Play and deactivation follows Stop, so each call reaches an
                // active object.
                if (m_force_enable_disable)
                    m_particle_systems[i].gameObject.SetActive(true);

                m_particle_systems[i].Play();
            }
            else
            {
                m_particle_systems[i].Stop();

                if (m_force_enable_disable)
                    m_particle_systems[i].gameObject.SetActive(false);
            }
        }
    }

} // end of class ValueParticleBinding
