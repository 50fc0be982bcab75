/*
 * Acts as the root component of a dialog: it holds the dialog's configured name and flags, caches
 * every IDialogCallbacks component in its hierarchy, and relays the lifecycle steps that the
 * dialog manager drives. On creation it spawns extra prefabs under a chosen parent. When a show,
 * cover, uncover or hide step arrives and its matching flag is clear, it completes that step at
 * once by sending the follow-up callback to every cached component, and that list includes this
 * component itself. Hiding ends with the object deactivated and on_destroy_event raised, so the
 * owner can drop and unload the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Legacy;

public class DialogBase : MonoBehaviour, IDialogCallbacks
{
    public float DepthAdjustment
    {
        get { return m_depth_adjustment; }
    }
    public string Name
    {
        get { return m_name; }
    }
    /// <summary>
    /// When false, on_showing immediately sends on_shown to every cached callback; setting it to
    /// true suppresses that relay.
    /// </summary>
    public bool HasShowing
    {
        get { return m_has_showing; }
        set { m_has_showing = value; }
    }
    public bool HasHiding
    {
        get { return m_has_hiding; }
        set { m_has_hiding = value; }
    }
    /// <summary>
    /// Governs both covering and uncovering; true keeps this dialog from being deactivated when
    /// another dialog opens on top of it.
    /// </summary>
    public bool HasCovering
    {
        get { return m_has_covering; }
        set { m_has_covering = value; }
    }

    /// <summary>
    /// Set by the manager when a close starts and cleared on showing; find_tail_dialog skips
    /// dialogs with it set, so a closing dialog is never used as the base for the next dialog's
    /// depth or cover calls.
    /// </summary>
    public bool IsClosing
    {
        get { return m_is_closing; }
        set { m_is_closing = value; }
    }

    public List<IDialogCallbacks> ListOfCallbacks
    {
        get { return m_list_of_callbacks; }
    }

    public bool IsUnique
    {
        get { return m_is_unique; }
    }

    public bool IsBackStop
    {
        get { return m_is_back_stop; }
    }

    public bool IsTutorial
    {
        get { return m_is_tutorial; }
    }

    /// <summary>
    /// Raised at the end of on_hidden; the dialog manager subscribes here to remove the dialog from
    /// its stack and unload it.
    /// </summary>
    public event Action<DialogBase> on_destroy_event;

    [SerializeField] private string                         m_name;
    [SerializeField] private bool                           m_send_display_event_to_metrics;
    [SerializeField] private bool                           m_is_unique;
    [SerializeField] private bool                           m_is_back_stop;
    [SerializeField] private bool                           m_is_tutorial;
    [SerializeField] private Transform                      m_additional_prefabs_parent;
    [SerializeField] private GameObject[]                   m_additional_prefabs;
    [SerializeField] private Legacy.ResourceManager.ResourceId[]   m_additional_prefab_resource_ids;
    [SerializeField] private ResourceID[]                   m_on_create_resource_ids;
    /// <summary>
    /// Added to the fixed depth step when this dialog is stacked; enable_dialog shows the z
    /// calculation.
    /// </summary>
    [SerializeField] private float                          m_depth_adjustment;

    // Object Behavior Constraints
    private bool        m_has_showing;
    private bool        m_has_hiding;
    private bool        m_has_covering;
    private bool        m_is_closing;
    /// <summary>
    /// Filled by cache_callback_list and includes this component, so relaying a step to the list
    /// also reaches this class's own callbacks.
    /// </summary>
    private List<IDialogCallbacks> m_list_of_callbacks = new List<IDialogCallbacks>();


    /// <summary>
    /// Static, so one subscriber receives display events from every dialog that has
    /// m_send_display_event_to_metrics set.
    /// </summary>
    public static event System.Action<string> on_dialog_displayed_metrics_event;

    void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, object> param_list) { }
    void IDialogCallbacks.on_create()
    {
        // Extra prefabs are spawned during creation so that the manager's second callback scan,
        // run after on_create, picks up any callback components they carry.
        instantiate_additional_prefabs();

        initialize_ngui_panels();
    }
    void IDialogCallbacks.on_destroy()
    {
        shutdown();
    }
    void IDialogCallbacks.on_enable() { }
    void IDialogCallbacks.on_disable() { }
    void IDialogCallbacks.on_showing()
    {
        // Reactivates the object in case an earlier hide or cover deactivated it, which is how a
        // reopened cached dialog becomes visible again.
        gameObject.SetActive(true);
        IsClosing = false;

        // Because the list holds this component too, this loop also reaches on_shown below and
        // raises the metrics event.
        if (!HasShowing)
        {
            foreach (IDialogCallbacks i in ListOfCallbacks)
            {
                i.on_shown();
            }
        }
    }

    void IDialogCallbacks.on_shown()
    {
        if (m_send_display_event_to_metrics && on_dialog_displayed_metrics_event != null)
        {
            on_dialog_displayed_metrics_event(m_name);
        }
    }
    void IDialogCallbacks.on_covering()
    {
        // With HasCovering set, no on_covered is sent, so the dialog stays active under the new
        // top dialog.
        if (!HasCovering)
        {
            foreach (IDialogCallbacks i in ListOfCallbacks)
            {
                i.on_covered();
            }
        }
    }
    void IDialogCallbacks.on_covered()
    {
        gameObject.SetActive(false);
    }
    void IDialogCallbacks.on_uncovering()
    {
        if (!HasCovering)
        {
            foreach (IDialogCallbacks i in ListOfCallbacks)
            {
                i.on_uncovered();
            }
        }
    }
    void IDialogCallbacks.on_uncovered()
    {
        gameObject.SetActive(true);
    }
    void IDialogCallbacks.on_hiding()
    {
        if (!HasHiding)
        {
            foreach (IDialogCallbacks i in ListOfCallbacks)
            {
                i.on_hidden();
            }
        }
    }
    void IDialogCallbacks.on_hidden()
    {
        // Last step of a close: deactivate, disable every callback, then notify the owner, which
        // removes the dialog from the stack.
        gameObject.SetActive(false);
        foreach (IDialogCallbacks i in ListOfCallbacks)
        {
            i.on_disable();
        }
        if (on_destroy_event != null)
            on_destroy_event(this);
    }

    // *** INITIALIZATION RESPONSIBLITIES ***

    private void Awake()
    {
        validity_checks();
    }

    /// <summary>
    /// The Conditional attribute removes calls to this method from builds where UNITY_EDITOR is not
    /// defined, so these checks only run in the editor.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (string.IsNullOrEmpty(Name))
        {
            Debug.LogError("Name is invalid", this);
        }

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
    /// Rebuilds the list from scratch, so repeated calls leave no duplicates;
    /// GetComponentsInChildren with no includeInactive argument skips components on inactive
    /// children.
    /// </summary>
    public void cache_callback_list()
    {
        m_list_of_callbacks.Clear();

        MonoBehaviour[] monobehaviours = GetComponentsInChildren<MonoBehaviour>();
        foreach (MonoBehaviour m in monobehaviours)
        {
            IDialogCallbacks i = m as IDialogCallbacks;
            if (i != null)
            {
                m_list_of_callbacks.Add(i);
            }
        }
    }

    /// <summary>
    /// Spawns three groups in order: direct prefabs, prefabs loaded by legacy resource id, and
    /// objects created by the resource manager; all land under m_additional_prefabs_parent, or
    /// under this object when that is unset.
    /// </summary>
    public void instantiate_additional_prefabs()
    {
        if (m_additional_prefabs.Length > 0)
        {
            for (int i = 0; i < m_additional_prefabs.Length; i++)
            {
                instantiate_game_object(m_additional_prefabs[i], m_additional_prefabs_parent);
            }
        }

        if (m_additional_prefab_resource_ids.Length > 0)
        {
            for (int i = 0; i < m_additional_prefab_resource_ids.Length; i++)
            {
                GameObject go = Legacy.ResourceManager.load_from_resources<GameObject>(m_additional_prefab_resource_ids[i]);
                instantiate_game_object(go, m_additional_prefabs_parent);
            }
        }

        if (m_on_create_resource_ids.Length > 0)
        {
            for (int i = 0; i < m_on_create_resource_ids.Length; i++)
            {
                MonoBehaviourSingleton<ResourceManager>.Instance.create(m_on_create_resource_ids[i], m_additional_prefabs_parent == null ? this.transform : m_additional_prefabs_parent, false);
            }
        }
    }

    private void initialize_ngui_panels()
    {
    }

    private GameObject instantiate_game_object(GameObject prefab, Transform parent = null)
    {
        GameObject obj = Instantiate(prefab) as GameObject;
        // Assigning parent keeps the world pose, so the prefab's local position, rotation and
        // scale are copied afterwards to reproduce its layout relative to the new parent.
        obj.transform.parent = parent == null ? this.transform : parent;
        obj.transform.localPosition = prefab.transform.localPosition;
        obj.transform.localRotation = prefab.transform.localRotation;
        obj.transform.localScale = prefab.transform.localScale;

        return obj;
    }

    public void shutdown()
    {
    }

    /// <summary>
    /// Walks from the given object up through its ancestors, itself included, and returns the
    /// nearest DialogBase, or null once it passes the root.
    /// </summary>
    public static DialogBase find_dialog_base(GameObject starting_object)
    {
        for (Transform t = starting_object.transform; t != null; t = t.parent)
        {
            DialogBase dialog = t.GetComponent<DialogBase>();
            if (dialog != null)
            {
                return dialog;
            }
        }

        return null;
    }
}
