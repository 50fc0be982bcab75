/*
 * Keeps at most one machine active among the ResourceLoader components found under this object's
 * parent. load_machine shuts down the current machine, unloads every other loaded loader, loads
 * the loader whose LoaderID matches and takes its Machine component, then raises
 * on_post_machine_set_event and records a metrics event. close_machine does the same swap with the
 * ID "Unloaded", between the closing and close events. The static properties read through
 * Instance, so they need Awake to have run first.
 */
using System;
using UnityEngine;

public class MachineProxy : MonoBehaviourSingleton<MachineProxy>
{
    public static event Action<Machine> on_post_machine_set_event;
    public static event Action on_machine_closing_event;
    public static event Action on_machine_close_event;

    private Machine m_current_machine = null;
    private ResourceLoader[] m_machine_loaders;

    static MachineProxy() { }

    public static bool IsMachineLoaded { get; private set; }
    public static bool HasCurrentMachine { get { return CurrentMachine != null; } }
    public static Machine CurrentMachine { get { return Instance.m_current_machine; } }
    public static string CurrentMachineIdentifier { get { return HasCurrentMachine ? CurrentMachine.Identifier : "Unloaded"; } }
    public static bool IsAutodropOn { get { return HasCurrentMachine ? CurrentMachine.IsAutodropOn : false; } }

    private void Awake()
    {
        Instance = this;
        // Loaders are collected once here, so loaders added under the parent later are never
        // swapped.
        m_machine_loaders = transform.parent.gameObject.GetComponentsInChildren<ResourceLoader>();
    }

    public void change_machine()
    {
        if (!Platforms.IsVanilla)
        {
            return;
        }

        if (!MachineUnlockEvents.Instance.IsCasinoUnlocked)
        {
            return;
        }

        // Takes the first MachineInfoData entry whose ID differs from the current one, e.g.
        // current A with entries A, B, C gives B; if none differ, machine_id stays null.
        string machine_id = null;
        foreach (MachineInfoData data in MachineInfo.Instance.MachineInfoData)
        {
            if (m_current_machine.Identifier == data.MachineID)
            {
                continue;
            }
            machine_id = data.MachineID;
            break;
        }

        // Closing first lets closing and close listeners run before the next machine loads.
        close_machine();
        if (ABVariables.HUD_MENU_ENABLED.Value)
        {
            load_machine(machine_id, "NewHUDMenu");
        }
        else
        {
            load_machine(machine_id, "HUD");
        }
    }

    public void close_machine()
    {
        if (on_machine_closing_event != null)
            on_machine_closing_event();

        IsMachineLoaded = false;
        find_machine_and_deactivate_others("Unloaded");

        if (on_machine_close_event != null)
            on_machine_close_event();
    }

    public void load_machine(string machine_id, string load_source)
    {
        // Handlers of on_post_machine_set_event still see false, because it is only set after they
        // return.
        IsMachineLoaded = false;
        find_machine_and_deactivate_others(machine_id);

        if (on_post_machine_set_event != null)
            on_post_machine_set_event(m_current_machine);
        IsMachineLoaded = HasCurrentMachine;
        TapHereIndicator.Instance.set_tap_here_button_active(true);

        CoinDozerMetricsHandler.track_machine_loaded_event(CurrentMachineIdentifier, load_source);
    }

    private void find_machine_and_deactivate_others(string machine_id)
    {
        if (m_current_machine != null)
        {
            m_current_machine.shutdown();
            m_current_machine = null;
        }

        // Unloading runs before loading, so no two machine resources are held during the swap.
        int length = m_machine_loaders.Length;
        for (int i = 0; i < length; i++)
        {
            if (m_machine_loaders[i].LoaderID != machine_id)
            {
                GameObject go = m_machine_loaders[i].CachedResource;
                if (go != null)
                {
                    m_machine_loaders[i].unload();
                }
            }
        }

        for (int i = 0; i < length; i++)
        {
            if (m_machine_loaders[i].LoaderID == machine_id)
            {
                GameObject go = m_machine_loaders[i].load();
                // A failed load leaves m_current_machine null, as it was cleared above, so
                // HasCurrentMachine turns false.
                if (go == null)
                {
                    return;
                }
                m_current_machine = go.GetComponent<Machine>();
                return;
            }
        }
    }
}
