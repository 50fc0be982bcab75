/*
 * Hides the HUD once its dialog has been shown and shows it again as soon as the dialog starts
 * hiding; the other dialog callbacks are empty.
 */
using UnityEngine;

public class DialogHideHudOnShown : MonoBehaviour, IDialogCallbacks
{
    void IDialogCallbacks.on_parameters(System.Collections.Generic.Dictionary<DialogParamType, object> param_list) { }
    void IDialogCallbacks.on_create() { }
    void IDialogCallbacks.on_destroy() { }
    void IDialogCallbacks.on_enable() { }
    void IDialogCallbacks.on_disable() { }
    void IDialogCallbacks.on_showing() { }
    void IDialogCallbacks.on_shown()
    {
        MonoBehaviourSingleton<HUDManager>.Instance.hide_hud();
    }
    void IDialogCallbacks.on_covering() { }
    void IDialogCallbacks.on_covered() { }
    void IDialogCallbacks.on_uncovering() { }
    void IDialogCallbacks.on_uncovered() { }
    void IDialogCallbacks.on_hiding()
    {
        // Runs at hiding, not at hidden, so the HUD returns while the dialog is still closing.
        MonoBehaviourSingleton<HUDManager>.Instance.show_hud();
    }
    void IDialogCallbacks.on_hidden() { }
}
