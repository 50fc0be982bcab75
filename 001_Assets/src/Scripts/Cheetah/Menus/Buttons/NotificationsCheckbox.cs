using UnityEngine;

[RequireComponent(typeof(UIToggle))]
public class NotificationsCheckbox : MonoBehaviour
{
    private UIToggle m_notification_toggle;

    private void Start()
    {
        m_notification_toggle = GetComponent<UIToggle>();

        // NotificationsEnabled == true means the notifications are on, and the box should NOT be checked.
        // NotificationsEnabled == false, means notifications are off, and the box SHOULD be checked.
        m_notification_toggle.value = !(NotificationsManager.Instance.NotificationsEnabled);

        // The listener is added only after the toggle has been seeded, so that seeding does not
        // write back to the manager.
        EventDelegate.Add(m_notification_toggle.onChange, on_checkbox_changed_listener);
    }

    private void on_checkbox_changed_listener()
    {
        NotificationsManager.Instance.NotificationsEnabled = !UIToggle.current.value;
    }
}
