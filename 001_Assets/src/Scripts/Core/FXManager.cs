/*
 * Pools particle systems by prefab name: get_fx reuses a pooled system that has stopped playing,
 * or instantiates and pools a new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class FXPoolManager : MonoBehaviourSingleton<FXPoolManager>
{
    private static List<ParticleSystem> m_fx_pool = new List<ParticleSystem>();

    public static ParticleSystem get_fx(GameObject fx_prefab)
    {
        // Drops entries whose objects were destroyed before scanning.
        m_fx_pool.RemoveAll(fx => fx == null);
        foreach (ParticleSystem fx_system in m_fx_pool)
        {
            if (fx_system.name != fx_prefab.name || fx_system.IsAlive(true))
            {
                continue;
            }

            return fx_system;
        }
        ParticleSystem new_particle = GameObject.Instantiate(fx_prefab).GetComponent<ParticleSystem>();
        // Instantiate adds "(Clone)" to the name; resetting it lets later lookups match.
        new_particle.name = fx_prefab.name;
        m_fx_pool.Add(new_particle);
        return(new_particle);
    }
}
