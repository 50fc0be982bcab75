/*
 * Keeps the stack of open dialogs and drives each one through its lifecycle. Opening goes from an
 * id or prefab to a ResourceLoader and then to the loaded object. First-time objects get
 * on_create, the dialog is placed one depth step in front of the current top, the old top is sent
 * on_covering, and the new dialog gets on_enable and on_showing before any parameters. Closing
 * sends on_uncovering to the dialog beneath and on_hiding to the closed one. The dialog leaves the
 * stack only when its on_destroy_event fires, after which its loader is unloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using Legacy;

public class DialogManager : MonoBehaviourSingleton<DialogManager>, ICallbackRegistry
{
	/// <summary>
	/// Result of close_up_to_next_back_stop, describing what stopped the walk down the stack.
	/// </summary>
	public enum ClosedDialog
	{
		None,
		LastRemaining,
		Tutorial,
		Other
	}

    public static event System.Action<string> on_dialog_opened_event;
    public static event System.Action on_dialog_closed_event;

    /// <summary>
    /// Negative, so each newer dialog sits at a lower local z than the one beneath it.
    /// </summary>
    private const float DIALOG_Z_SEPARATION = -50.0f;
    /// <summary>
    /// Ordered bottom to top; entries are added in enable_dialog and removed by
    /// on_destroy_dialog_listener or close_all_dialogs.
    /// </summary>
    private List<DialogBase> m_dialog_list = new List<DialogBase>();
    private CallbackRegistry m_callbacks = new CallbackRegistry();

    /// <summary>
    /// ICallbackRegistry
    /// </summary>
    void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
    {
        m_callbacks.register_callback(name, callback);
    }

    bool ICallbackRegistry.call(string name, int index, GameObject game_object)
    {
        return m_callbacks.call(name, index, game_object);
    }

    public int NumDialogs
    {
        get { return m_dialog_list.Count; }
    }

    public GameObject open_from_id(ResourceID resource_id, Dictionary<DialogParamType, object> param_list = null)
    {
        if (!resource_id.IsValid)
        {
            return null;
        }

        // An existing loader for the id is reused, so its cached object can be reopened without
        // on_create running again; otherwise a new loader is made under this object.
        ResourceLoader loader = ResourceLoader.get_loader_from_id(resource_id);
        if (loader == null)
        {
            loader = ResourceLoader.create_new_loader(resource_id.BackupRecoveryPath, this.gameObject);
            loader.ResourceIDNew.copy(resource_id);
        }

        return open_from_loader(loader, param_list);
    }

    public GameObject open_from_id(Legacy.ResourceManager.ResourceId resource_id, Dictionary<DialogParamType, object> param_list = null)
    {
		ResourceLoader loader = ResourceLoader.get_loader_from_id(resource_id);
		if (loader == null)
		{
			// The legacy enum's name doubles as the loader name.
			loader = ResourceLoader.create_new_loader(resource_id.ToString(), this.gameObject);
			loader.ResourceId = resource_id;
		}
		return open_from_loader(loader, param_list);
    }

	public GameObject open_from_prefab(GameObject dialog_prefab, Dictionary<DialogParamType, object> param_list = null)
    {
        // Loaders are matched by prefab name, so different prefabs with the same name share one
        // loader; Prefab is reassigned on every call.
        ResourceLoader loader = ResourceLoader.get_loader_from_name(dialog_prefab.name);
        if (loader == null)
        {
            loader = ResourceLoader.create_new_loader(dialog_prefab.name, this.gameObject);
        }

        loader.Prefab = dialog_prefab;
        return open_from_loader(loader, param_list);
    }

    public GameObject open_from_loader(ResourceLoader loader, Dictionary<DialogParamType, object> param_list = null)
    {
        // Checked before load because load fills CachedResource; only a first load counts as a new
        // object and triggers on_create.
        bool new_object_created = (loader.CachedResource == null);

        GameObject dialog_object = loader.load();
        if (dialog_object != null)
        {
            open_from_object(dialog_object, new_object_created);

            if (param_list != null)
            {
                // Parameters arrive after the dialog is enabled and shown, so on_parameters runs
                // after on_showing.
                apply_parameters(dialog_object, param_list);
            }
        }

        return dialog_object;
    }

    public void open_from_object(GameObject dialog_object, bool new_object_created)
    {
        DialogBase dialog = dialog_object.GetComponent<DialogBase>();

        // Scanned before on_create so the creation callbacks can be sent, then scanned again
        // afterwards because on_create may spawn children with their own callback components.
        dialog.cache_callback_list();

        if (new_object_created)
        {
            foreach (IDialogCallbacks i in dialog.ListOfCallbacks)
            {
                i.on_create();
            }
        }

        dialog.cache_callback_list();

        enable_dialog(dialog_object);

        if (on_dialog_opened_event != null)
        {
            on_dialog_opened_event(dialog.Name);
        }
    }

    public void apply_parameters(GameObject dialog_object, Dictionary<DialogParamType, object> param_list)
    {
        DialogBase dialog = dialog_object.GetComponent<DialogBase>();

        if (dialog != null && param_list != null)
        {
            foreach (IDialogCallbacks i in dialog.ListOfCallbacks)
            {
                i.on_parameters(param_list);
            }
        }
    }

    /// <summary>
    /// Returns the topmost dialog that is not closing, skipping destroyed entries; null when there
    /// is none.
    /// </summary>
    public DialogBase find_tail_dialog()
    {
        for (int i = m_dialog_list.Count - 1; i >= 0; i--)
        {
            if (m_dialog_list[i] != null && !m_dialog_list[i].IsClosing)
            {
                return m_dialog_list[i];
            }
        }
        return null;
    }

    public void enable_dialog(GameObject dialog_game_object)
    {
        // Opening a dialog that is already on the stack does nothing, so it is not restacked or
        // shown twice.
        if (m_dialog_list.Contains(dialog_game_object.GetComponent<DialogBase>()))
            return;

        DialogBase new_dialog = dialog_game_object.GetComponent<DialogBase>();

        float localz = DIALOG_Z_SEPARATION;
        DialogBase tail_dialog = find_tail_dialog();

        if (tail_dialog != null)
        {
            // Example: with the tail at z -50 and a new DepthAdjustment of 5, the new dialog gets
            // -50 - 50 + 5 = -95; with no tail and no adjustment it gets -50.
            localz = tail_dialog.transform.localPosition.z + DIALOG_Z_SEPARATION + new_dialog.DepthAdjustment;
        }
        else
        {
            localz = DIALOG_Z_SEPARATION + new_dialog.DepthAdjustment;
        }

        //Force dialogs' z position
        Vector3 dialog_position = dialog_game_object.transform.localPosition;
        dialog_position.z = localz;
        dialog_game_object.transform.localPosition = dialog_position;


        // Covering is sent before the new dialog is added, while find_tail_dialog still points at
        // the old top.
        if (tail_dialog != null)
        {
            // Call tail on_covering()
            foreach (IDialogCallbacks i in tail_dialog.ListOfCallbacks)
            {
                i.on_covering();
            }
        }

        // Call new on_enable()
        foreach (IDialogCallbacks i in new_dialog.ListOfCallbacks)
        {
            i.on_enable();
        }

        // Added before on_showing, so during the show callbacks the new dialog is already the
        // tail.
        m_dialog_list.Add(new_dialog);

        // Call on_destroy when the dialog actually finished unloading
        new_dialog.on_destroy_event += on_destroy_dialog_listener;


        // Call on_showing()
        foreach (IDialogCallbacks i in new_dialog.ListOfCallbacks)
        {
            i.on_showing();
        }
    }

    public void close(GameObject dialog_object)
    {
        DialogBase dialog = dialog_object.GetComponent<DialogBase>();
        // Marking first keeps find_tail_dialog from choosing this dialog while it is still on the
        // stack but hiding.
        dialog.IsClosing = true;

        // Call on uncovering on the dialog below
            if (m_dialog_list.Count > 1 && dialog == m_dialog_list[m_dialog_list.Count-1])
            {
                // Only closing the top entry uncovers the one directly beneath it, whether or not
                // that one is itself closing; closing a lower dialog leaves covering untouched.
                DialogBase previous_tail = m_dialog_list[m_dialog_list.Count - 2];
                if (previous_tail != null)
                {
                    foreach (IDialogCallbacks i in previous_tail.ListOfCallbacks)
                    {
                        i.on_uncovering();
                    }
                }
            }

        // Call on_hiding() on the dialog
        foreach (IDialogCallbacks i in dialog.ListOfCallbacks)
        {
            // on_hiding starts the chain that ends in DialogBase.on_hidden and on_destroy_event,
            // and that event is what removes the dialog from the list.
            i.on_hiding();
        }
    }

    public void close_all_dialogs()
    {
		// Tutorial dialogs are set aside instead of closed. Example: [A, T1, B, T2] collects T2
		// then T1 and closes B and A; after clearing, the temporary list is re-added from its end,
		// giving [T1, T2] in their original order.
		List<DialogBase> popup_dialogs = new List<DialogBase>();
        for (int i = m_dialog_list.Count - 1; i >= 0; i--)
        {
			// Tutorial dialogs are kept open
			if (m_dialog_list[i].IsTutorial)
			{
				popup_dialogs.Add(m_dialog_list[i]);
				m_dialog_list.RemoveAt(i);
			}
			else
			{
				// If the destroy listener removes this dialog during close, only index i is
				// affected, so the downward walk is not disturbed.
				close(m_dialog_list[i].gameObject);

				if (on_dialog_closed_event != null)
					on_dialog_closed_event();
			}
		}
        // Clearing drops any closed dialogs whose destroy event has not fired yet; their
        // listener's Remove then finds nothing.
        m_dialog_list.Clear();

		// put the tutorial dialogs back
		for (int i = popup_dialogs.Count - 1 ; i >= 0 ; i--)
		{
			m_dialog_list.Add(popup_dialogs[i]);
		}

    }

    public void close_parent_dialog(GameObject dialog_object)
    {
        if (dialog_object == null)
            return;

        // Climbs from the given object toward the root. A ResourceLoader with a loaded object
        // redirects the search onto that object, so a call from inside a loader hierarchy still
        // finds the dialog it produced; the first DialogBase found is closed.
        for (Transform t = dialog_object.transform; t != null; t = t.parent)
        {
            ResourceLoader loader = t.GetComponent<ResourceLoader>();

            if (loader != null && loader.CachedResource != null)
            {
                t = loader.CachedResource.transform;
            }

            if (t.GetComponent<DialogBase>() != null)
            {
                close(t.gameObject);
                return;
            }
        }
    }

    /// <summary>
    /// Final step of a close, raised from DialogBase.on_hidden. It unsubscribes so a reopened
    /// dialog is not handled twice, removes the dialog, sends on_disable, unloads the parent
    /// ResourceLoader when the dialog hangs under one, and then announces the close.
    /// </summary>
    private void on_destroy_dialog_listener(DialogBase dialog_base)
    {
        dialog_base.on_destroy_event -= on_destroy_dialog_listener;

        m_dialog_list.Remove(dialog_base);

        // Call on_disable() on the dialog
        foreach (IDialogCallbacks i in dialog_base.ListOfCallbacks)
        {
            i.on_disable();
        }

        if (dialog_base.transform.parent != null)
        {
            ResourceLoader loader = dialog_base.transform.parent.GetComponent<ResourceLoader>();

            if (loader != null)
            {
                loader.unload();
            }
        }

        if (on_dialog_closed_event != null)
        {
            on_dialog_closed_event();
        }
    }

    /// <summary>
    /// Must run before the registry can route OpenDialog, CloseDialog or CloseAllDialogs; the
    /// listeners ignore their index argument.
    /// </summary>
    public void init()
    {
        m_callbacks.register_callback("OpenDialog", new CallbackRegistryDelegate(open_dialog_listener));
        m_callbacks.register_callback("CloseDialog", new CallbackRegistryDelegate(close_dialog_listener));
        m_callbacks.register_callback("CloseAllDialogs", new CallbackRegistryDelegate(close_all_dialogs_listener));
    }

    private void open_dialog_listener(int index, GameObject prefab_object)
    {
        if (prefab_object != null)
        {
            // A ResourceLoader on the object is opened directly; any other object is treated as a
            // dialog prefab.
            ResourceLoader loader = prefab_object.GetComponent<ResourceLoader>();

            if (loader != null)
            {
                open_from_loader(loader);
            }
            else
            {
                open_from_prefab(prefab_object);
            }
        }
    }

    private void close_dialog_listener(int index, GameObject dialog_object)
    {
        if (dialog_object == null)
            return;

        close_parent_dialog(dialog_object);
    }

    private void close_all_dialogs_listener(int index, GameObject dialog_object)
    {
        close_all_dialogs();
    }

    public DialogBase get_dialog(int index)
    {
        // No range check: an index outside 0..NumDialogs-1 throws ArgumentOutOfRangeException.
        return m_dialog_list[index];
    }

    public bool is_dialog_open(string dialog_name)
    {
        for (int i = 0; i < m_dialog_list.Count; i++)
        {
            if (m_dialog_list[i].Name == dialog_name)
            {
                return true;
            }
        }

        return false;
    }

    public bool is_top_dialog(string dialog_name)
    {
        if (NumDialogs == 0)
        {
            return false;
        }

        // Compares only the last entry, even if that dialog is already closing.
        return (m_dialog_list[NumDialogs - 1].Name == dialog_name);
    }

    public void close_up_to_dialog(string dialog_name)
    {
        // Closes from the top down until a dialog with the given name is reached, and that dialog
        // stays open; null entries are skipped, and if no name matches, close is called on every
        // dialog.
        for (int i = NumDialogs - 1; NumDialogs > 0 && i >= 0; i--)
        {
            DialogBase dialog = get_dialog(i);

            if (dialog == null)
            {
            } else if (dialog.Name == dialog_name)
            {
                break;
            }
            else
            {
                close(dialog.gameObject);
            }
        }
    }

	public ClosedDialog close_up_to_next_back_stop()
	{
		ClosedDialog result_dialog_type = ClosedDialog.None;

		// Example: for [A (back stop), B, C] it closes C and B and returns Other at A. With no
		// back stop or tutorial it closes all and returns LastRemaining, and an empty stack
		// returns None. The top dialog is closed even when it is a back stop, and a tutorial stops
		// the walk without being closed.
		int num_dialogs_minus1 = NumDialogs - 1;
		for (int i = num_dialogs_minus1 ; NumDialogs > 0 && i >= 0 ; i--)
		{
			DialogBase dialog = get_dialog(i);

			if (dialog == null)
			{
			} 
			else if (dialog.IsTutorial)
			{
				return ClosedDialog.Tutorial;
			}
			else if (dialog.IsBackStop && i != num_dialogs_minus1)
			{
				return ClosedDialog.Other;
			}
			else
			{
				close(dialog.gameObject);
				result_dialog_type = ClosedDialog.LastRemaining;
			}
		}
		return result_dialog_type;
	}

    private void Awake()
    {
        // Registers this instance as the shared singleton when the component wakes.
        MonoBehaviourSingleton<DialogManager>.Instance = this;
    }

}
