/*
 * Applies the bool from LeanplumBoolBinding to four serialized lists. Behaviours are enabled or
 * disabled to match. Objects in the show list stay active but have their own colliders, renderers
 * and UI widgets toggled. Objects in the activate list are set active to match, and objects in the
 * deactivate list are set to the opposite. Awake only defers to the base, which performs the first
 * lookup.
 */
using System.Diagnostics;
using UnityEngine;

public class LeanplumEnableBinding : LeanplumBoolBinding
{
    [SerializeField]
    private Behaviour[] m_behaviors_to_enable;
    [SerializeField]
    private GameObject[] m_game_objects_to_show;
    [SerializeField]
    private GameObject[] m_game_objects_to_activate;
    [SerializeField]
    private GameObject[] m_game_objects_to_deactivate;

    /// <summary>
    /// Do not modify.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if (!NamedValueUtility.validity_check_array<Behaviour>(m_behaviors_to_enable, this)
         && !NamedValueUtility.validity_check_array<GameObject>(m_game_objects_to_show, this)
         && !NamedValueUtility.validity_check_array<GameObject>(m_game_objects_to_activate, this)
         && !NamedValueUtility.validity_check_array<GameObject>(m_game_objects_to_deactivate, this))
        {
            UnityEngine.Debug.LogError("No behaviors or game objects to change!", this);
        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    protected override void trigger_binding(GameObject game_object, bool enabled_status)
    {
        foreach (Behaviour component in m_behaviors_to_enable)
        {
            component.enabled = enabled_status;
        }

        foreach (GameObject object_to_show in m_game_objects_to_show)
        {
            // Null entries in the GameObject lists are skipped.
            if (object_to_show == null)
                continue;

            // GetComponents reads only this object's own components, not those of its children.
            Collider[] colliders = object_to_show.GetComponents<Collider>();
            foreach (Collider collider in colliders)
            {
                collider.enabled = enabled_status;
            }

            Renderer[] renderers = object_to_show.GetComponents<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                renderer.enabled = enabled_status;
            }

            UIWidget[] widgets = object_to_show.GetComponents<UIWidget>();
            foreach (UIWidget widget in widgets)
            {
                widget.enabled = enabled_status;
            }
        }

        foreach (GameObject object_to_set_active in m_game_objects_to_activate)
        {
            if (object_to_set_active == null)
                continue;

            // SetActive(false) also leaves the object's children inactive in the hierarchy.
            object_to_set_active.SetActive(enabled_status);
        }

        foreach (GameObject object_to_set_inactive in m_game_objects_to_deactivate)
        {
            if (object_to_set_inactive == null)
                continue;

            // This is inverted: a true state deactivates these objects and a false state activates
            // them.
            object_to_set_inactive.SetActive(!enabled_status);
        }
    }
}
