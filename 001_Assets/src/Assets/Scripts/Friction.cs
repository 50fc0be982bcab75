/*
 * Maps the number of coins on the board to one of five friction levels and passes that level's
 * physics material to a subclass override, which decides which colliders get it. m_friction_level
 * remembers the last level, so repeated counts in the same band do nothing.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Friction : MonoBehaviour
{
    /// <summary>
    /// Exclusive upper bounds: below 60 is level 0 and 60 to 74 is level 1; counts of 1000 or more
    /// match no level and change nothing.
    /// </summary>
    protected static readonly int[] FRICTION_LEVEL_PER_TOTAL_COINS = { 60, 75, 80, 85, 1000 };

    [SerializeField]
    protected PhysicMaterial[] m_gameplay_balance_physic_materials;
    /// <summary>
    /// -1 means no level has been applied yet, so the first call always picks one.
    /// </summary>
    protected int m_friction_level = -1;

    [Conditional("UNITY_EDITOR")]
    protected virtual void validity_checks()
    {
        if (m_gameplay_balance_physic_materials.Length != FRICTION_LEVEL_PER_TOTAL_COINS.Length)
        {
            Debug.LogError("Friction: m_gameplay_balance_physic_materials.Length != FRICTION_LEVEL_PER_TOTAL_COINS.Length!", this);
        }

        for (int i = 0; i < m_gameplay_balance_physic_materials.Length; i++)
        {
            if (m_gameplay_balance_physic_materials[i] == null)
            {
                Debug.LogError(string.Format("m_gameplay_balance_physic_materials[{0}] is null!", i), this);
            }
        }
    }


    public void set_total_coins(int total_coins)
    {
        PhysicMaterial physic_material = null;

        for (int i = 0; i < FRICTION_LEVEL_PER_TOTAL_COINS.Length; i++)
        {
            // Example: 78 coins fails 60 and 75 but is below 80, giving level 2.
            if (total_coins < FRICTION_LEVEL_PER_TOTAL_COINS[i])
            {
                if (m_friction_level == i)
                {
                    return;
                }
                m_friction_level = i;
                physic_material = m_gameplay_balance_physic_materials[i];
                break;
            }
        }

        // A null slot still records the level, so that material isn't retried until the count
        // moves to another band.
        if (physic_material != null)
        {
            set_physic_material(physic_material);
        }
    }


    protected virtual void set_physic_material(PhysicMaterial physic_material)
    {}
}
