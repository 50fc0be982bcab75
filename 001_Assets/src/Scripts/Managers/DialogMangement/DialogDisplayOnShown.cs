/*
 * Keeps the visuals on its own game object hidden until the dialog has been shown, and hides them
 * again as soon as hiding starts, by toggling the enabled flag of its UIWidget and Renderer
 * components.
 */
using UnityEngine;

public class DialogDisplayOnShown : MonoBehaviour, IDialogCallbacks
{
    void IDialogCallbacks.on_parameters(System.Collections.Generic.Dictionary<DialogParamType, object> param_list) { }
    void IDialogCallbacks.on_create() { }
    void IDialogCallbacks.on_destroy() { }
    void IDialogCallbacks.on_enable() { }
    void IDialogCallbacks.on_disable() { }
    void IDialogCallbacks.on_showing() { }
    void IDialogCallbacks.on_shown()
    {
        set_visibility(true);
    }
    void IDialogCallbacks.on_covering() { }
    void IDialogCallbacks.on_covered() { }
    void IDialogCallbacks.on_uncovering() { }
    void IDialogCallbacks.on_uncovered() { }
    void IDialogCallbacks.on_hiding()
    {
        set_visibility(false);
    }
    void IDialogCallbacks.on_hidden() { }
    
    /// <summary>
    /// Uses GetComponents, not GetComponentsInChildren, so child objects keep their own rendering
    /// state.
    /// </summary>
    private void set_visibility(bool is_visible)
    {
        // Disable/enable all rendering
        UIWidget[] myUIRenderers = this.gameObject.GetComponents<UIWidget>();
        foreach (UIWidget element in myUIRenderers)
        {
            element.enabled = is_visible;
        }
        // Disable/enable all rendering
        Renderer[] myOtherRenderers = this.gameObject.GetComponents<Renderer>();
        foreach (Renderer element in myOtherRenderers)
        {
            element.enabled = is_visible;
        }
    }
}
