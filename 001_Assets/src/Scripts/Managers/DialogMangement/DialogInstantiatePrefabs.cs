/*
 * Spawns extra content into a dialog when the dialog is created, working as a callback component
 * rather than through DialogBase fields. The three sources are handled in order: direct prefabs,
 * prefabs loaded by legacy resource id, and resource-manager objects, each given this component's
 * transform as parent. These objects appear while the manager is already walking its cached
 * on_create list, so each spawned object's IDialogCallbacks components are sent on_create here
 * directly. The manager's later rescan then includes them for every following step.
 */
using UnityEngine;
using System.Collections.Generic;
using Legacy;

public class DialogInstantiatePrefabs : MonoBehaviour, IDialogCallbacks
{
    [SerializeField] private GameObject[] m_additional_prefabs;
    [SerializeField] private Legacy.ResourceManager.ResourceId[] m_additional_prefab_resource_ids;
    [SerializeField] private ResourceID[] m_on_create_resource_ids;

    void IDialogCallbacks.on_parameters(System.Collections.Generic.Dictionary<DialogParamType, object> param_list) { }

    void IDialogCallbacks.on_create()
    {
        if (m_additional_prefabs.Length > 0)
        {
            for (int i = 0; i < m_additional_prefabs.Length; i++)
            {
                instantiate_prefab(m_additional_prefabs[i]);
            }
        }

        if (m_additional_prefab_resource_ids.Length > 0)
        {
            for (int i = 0; i < m_additional_prefab_resource_ids.Length; i++)
            {
                GameObject go = Legacy.ResourceManager.load_from_resources<GameObject>(m_additional_prefab_resource_ids[i]);
                instantiate_prefab(go);
            }
        }

        if (m_on_create_resource_ids.Length > 0)
        {
            for (int i = 0; i < m_on_create_resource_ids.Length; i++)
            {
                // Created with this transform passed as the parent argument; the returned root is
                // then scanned like a spawned prefab, so its callbacks get on_create too.
                GameObject resource_object = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_on_create_resource_ids[i], this.transform, false);

                MonoBehaviour[] monobehaviours = resource_object.GetComponentsInChildren<MonoBehaviour>();
                foreach (MonoBehaviour m in monobehaviours)
                {
                    IDialogCallbacks callbacks = m as IDialogCallbacks;
                    if (callbacks != null)
                    {
                        callbacks.on_create();
                    }
                }
            }
        }
    }

    void IDialogCallbacks.on_destroy() {}
    void IDialogCallbacks.on_enable() { }
    void IDialogCallbacks.on_disable() { }
    void IDialogCallbacks.on_showing() { }
    void IDialogCallbacks.on_shown() { }
    void IDialogCallbacks.on_covering() { }
    void IDialogCallbacks.on_covered() { }
    void IDialogCallbacks.on_uncovering() { }
    void IDialogCallbacks.on_uncovered() { }
    void IDialogCallbacks.on_hiding() { }
    void IDialogCallbacks.on_hidden() { }

    private void Awake()
    {
        validity_checks();
    }

    /// <summary>
    /// The Conditional attribute compiles this out of non-editor builds; m_on_create_resource_ids
    /// is not checked here.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (m_additional_prefabs.Length > 0 && !Utility.validity_check_array(m_additional_prefabs, this, true))
        {
            Debug.LogError("m_additional_prefabs is invalid.");
        }

        if (m_additional_prefab_resource_ids.Length > 0 && !Utility.validity_check_enum_array(m_additional_prefab_resource_ids, Legacy.ResourceManager.ResourceId.Invalid, this, true))
        {
            Debug.LogError("m_additional_prefab_resource_ids is invalid.");
        }
    }

    /// <summary>
    /// Copies the prefab's local transform after reparenting, since setting parent keeps the world
    /// pose. It then sends on_create to every callback in the new object; with no includeInactive
    /// argument, components on inactive children are left out.
    /// </summary>
    private GameObject instantiate_prefab(GameObject prefab)
    {
        GameObject obj = Instantiate(prefab) as GameObject;
        Transform obj_transform = obj.transform;
        Transform prefab_transform = prefab.transform;

        obj_transform.parent = this.transform;
        obj_transform.localPosition = prefab_transform.localPosition;
        obj_transform.localRotation = prefab_transform.localRotation;
        obj_transform.localScale = prefab_transform.localScale;

        MonoBehaviour[] monobehaviours = obj.GetComponentsInChildren<MonoBehaviour>();
        foreach (MonoBehaviour m in monobehaviours)
        {
            IDialogCallbacks i = m as IDialogCallbacks;
            if (i != null)
            {
                i.on_create();
            }
        }

        return obj;
    }

}
