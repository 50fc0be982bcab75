/*
 * Handles the casino HUD's spin button. It keeps a private callback registry and named-value
 * registry and exposes them only through explicit interface methods. Start registers the spin
 * listener, and a click either opens the spin purchase dialog or starts the slot machine mini
 * game.
 */
using System;
using UnityEngine;

public class HUDCasino : MonoBehaviour, ICDNamedValueRegistry, ICallbackRegistry
{
    [SerializeField]
    private ResourceID m_purchase_spins_dialog_resource_id;

    private CallbackRegistry m_callbacks = new CallbackRegistry();
    private CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();

    public static event Action on_spin_purchase_dialog_shown_event;

    bool ICallbackRegistry.call(string name, int index, GameObject game_object) { return m_callbacks.call(name, index, game_object); }
    void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback) { m_callbacks.register_callback(name, callback); }

    void ICDNamedValueRegistry.register_value(string name, CDNamedValue value_in) { m_named_values.register_value(name, value_in); }
    CDNamedValue ICDNamedValueRegistry.get_named_value(string name) { return m_named_values.get_named_value(name); }
    T ICDNamedValueRegistry.get_named_value<T>(string name) { return m_named_values.get_named_value<T>(name); }
    void ICDNamedValueRegistry.output_debug_info() { m_named_values.output_debug_info(); }

    /// <summary>
    /// The cast is required because register_callback is implemented explicitly and can only be
    /// reached through the interface.
    /// </summary>
    private void Start()
    {
        ((ICallbackRegistry)this).register_callback("OnSpinButtonClicked", on_spin_button_clicked_listener);
    }

    private void on_spin_button_clicked_listener(int index, GameObject button)
    {
        // The as cast yields null when no mini game has that name or it is not a MiniGameSlots,
        // and the click is then ignored.
        MiniGameSlots slot_machine = MonoBehaviourSingleton<MiniGameManager>.Instance.get_mini_game_by_name("SlotMachine") as MiniGameSlots;

        if (slot_machine == null)
        {
            return;
        }

        // Only a count of exactly zero opens the purchase dialog and raises the static event; any
        // other count starts the mini game.
        if (slot_machine.ConsumableCount == 0)
        {
            MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_purchase_spins_dialog_resource_id);

            if (on_spin_purchase_dialog_shown_event != null)
            {
                on_spin_purchase_dialog_shown_event.Invoke();
            }
            return;
        }
        
        MonoBehaviourSingleton<MiniGameManager>.Instance.activate_mini_game("SlotMachine");
    }
}
