using UnityEngine;

/// <summary>
/// Kind of lame, but allows callbacks to be created and centralized rather than the current
/// method of creating a OnTweenFinished object per callback function, per object. I'm not sure
/// of performance heuristics here to know what triggers the need to re-evaulate the need for people
/// remembering to use the generic OnTweenFinished callback vs actually dynamically allocating the methods
/// via a registry.
/// </summary>
public class OnTweenFinishedUseCallBackRegistry : MonoBehaviour {

    [SerializeField] private string m_callback_name;
    [SerializeField] private int m_callback_parameter = 0;
    [SerializeField] private GameObject m_callback_object = null;
    [SerializeField] private bool m_use_default_registry = false;
    private ICallbackRegistry m_callback_registry = null;

    //=========================================================================
    //=========================================================================
    public void on_tween_finished() {
        // Unity still delivers calls to a disabled component, so the enabled flag is checked here
        // by hand.
        if (!enabled) {
            return;
        }

        // With no callback name there is nothing to look up.
        if (string.IsNullOrEmpty(m_callback_name)) {
            return;
        }

        // If expressed, use the default callback
        if (m_use_default_registry) {
            DefaultCallbackRegistry.Instance.call(m_callback_name, m_callback_parameter, m_callback_object ?? gameObject);
            return;
        }

        // Only does this once
        if (m_callback_registry == null) {
            // The registry is looked up once and cached. If none is found, nothing is cached and
            // the search runs again on the next call.
            m_callback_registry = CallbackRegistry.find_registry(gameObject);
            if (m_callback_registry == null) {
                return;
            }
        }

        // Walks the registries, starting at the cached one, until one reports that it handled the
        // call. If none does, the call is dropped silently.
        for (ICallbackRegistry registry = m_callback_registry; registry != null; 
            registry = CallbackRegistry.find_registry(gameObject, registry)) {
            if (registry.call(m_callback_name, m_callback_parameter, m_callback_object ?? gameObject)) {
                return;
            }
        }
    }

    /// <summary>
    /// Having OnEnable makes Unity show the enabled checkbox, which the check above relies on.
    /// </summary>
    private void OnEnable() {
    }
}
