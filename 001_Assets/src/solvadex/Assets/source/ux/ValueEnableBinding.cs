/*
 * Applies the bool from ValueBoolBinding to four serialized lists. It enables or disables
 * behaviours, shows or hides objects by toggling their components, and activates one set of
 * objects while deactivating the other. Null entries in any list are skipped.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class ValueEnableBinding : ValueBoolBinding
{
    [SerializeField] private Behaviour[] m_behaviors_to_enable;
    [SerializeField] private GameObject[] m_game_objects_to_show;
    [SerializeField] private GameObject[] m_game_objects_to_activate;
    [SerializeField] private GameObject[] m_game_objects_to_deactivate;

    /// <summary>
    /// Logs an error only when all four arrays fail NamedValueUtility's check.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (!NamedValueUtility.validity_check_array(m_behaviors_to_enable, this) &&
            !NamedValueUtility.validity_check_array(m_game_objects_to_show, this) &&
            !NamedValueUtility.validity_check_array(m_game_objects_to_activate, this) &&
            !NamedValueUtility.validity_check_array(m_game_objects_to_deactivate, this))
            Debug.LogError("No behaviors or game objects to change!", this);
    }

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Each array is read without a null check, so all four must exist even when empty.
    /// </summary>
    protected override void trigger_binding(GameObject game_object, bool enabled_status)
    {
        bool found = false;

        for (int i = 0; i < m_behaviors_to_enable.Length; ++i)
        {
            if (m_behaviors_to_enable[i] == null)
                continue;

            m_behaviors_to_enable[i].enabled = enabled_status;
            found = true;
        }

        // Objects to show stay active; only the Collider, Renderer and UIWidget components on the
        // object itself, not on its children, are switched, and its other components are
        // untouched.
        for (int i = 0; i < m_game_objects_to_show.Length; ++i)
        {
            if (m_game_objects_to_show[i] == null)
                continue;

            Collider[] colliders = m_game_objects_to_show[i].GetComponents<Collider>();
            for (int j = 0; j < colliders.Length; ++j)
            {
                colliders[j].enabled = enabled_status;
                found = true;
            }

            Renderer[] renderers = m_game_objects_to_show[i].GetComponents<Renderer>();
            for (int j = 0; j < renderers.Length; ++j)
            {
                renderers[j].enabled = enabled_status;
                found = true;
            }

            UIWidget[] widgets = m_game_objects_to_show[i].GetComponents<UIWidget>();
            foreach (UIWidget widget in widgets)
            {
                widget.enabled = enabled_status;
                found = true;
            }
        }

        // SetActive affects the whole object including its children, unlike the show list.
        for (int i = 0; i < m_game_objects_to_activate.Length; ++i)
        {
            if (m_game_objects_to_activate[i] == null)
                continue;

            m_game_objects_to_activate[i].SetActive(enabled_status);
            found = true;
        }

        // Inverse of the activate list: true deactivates these objects, false activates them.
        for (int i = 0; i < m_game_objects_to_deactivate.Length; ++i)
        {
            if (m_game_objects_to_deactivate[i] == null)
                continue;

            m_game_objects_to_deactivate[i].SetActive(!enabled_status);
            found = true;
        }

        if (!found)
        {
        }
    }
} // end of class ValueEnableBinding
