using UnityEngine;

/// <summary>
/// Binds a UIButton script to the hardware back button.
/// Assumes that the UIButton script is on the same GameObject as this script.
/// </summary>
public class HardwareBackButtonBinding : MonoBehaviour
{
    /// <summary>
    /// Subscribed only while enabled, and removed in OnDisable, so an inactive binding never reacts
    /// to the back button.
    /// </summary>
    private void OnEnable()
    {
        MonoBehaviourSingleton<HardwareButtonInputManager>.Instance.on_hardware_back_button_up_event += on_hardware_back_button_up_listener;
    }

    private void OnDisable()
    {
        MonoBehaviourSingleton<HardwareButtonInputManager>.Instance.on_hardware_back_button_up_event -= on_hardware_back_button_up_listener;
    }

    private void on_hardware_back_button_up_listener()
    {
        // DontRequireReceiver means no error is raised when nothing on this GameObject handles
        // OnClick.
        SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
