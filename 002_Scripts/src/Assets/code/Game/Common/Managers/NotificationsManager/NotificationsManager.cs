/*
 * Keeps a set of Notification objects, built from the prefabs listed in
 * NotificationManagerSettings, and connects them to the Android local-notification calls. On first
 * access to Instance it loads the saved enabled flag, hooks the SessionManager pause, quit and
 * resume events, instantiates the prefabs and handles any notifications already received. Pausing
 * or quitting schedules every schedulable notification and tags its user info with that
 * notification's name. Starting up or resuming reads back the received notifications, routes each
 * one by that name to the matching object, then cancels and clears them all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

// Handles scheduling and receiving local notifications, on supported platforms.
public class NotificationsManager {

    /// <summary>
    /// Key written into each scheduled notification's user info, so a received one can be routed
    /// back to the Notification with the same Name; it is removed again before the data reaches
    /// that Notification.
    /// </summary>
    private const string NOTIFICATION_NAME_KEY = "_NOTIFICATION_NAME_";

    private static NotificationsManager s_instance = null;

    public static event Action<bool> on_notifications_toggled_event;

    private bool m_notifications_enabled = true;

    private List<Notification> m_notifications = new List<Notification>();

    /// <summary>
    /// Built and initialized lazily, so prefab instances and event hooks appear only when something
    /// first reads Instance.
    /// </summary>
    public static NotificationsManager Instance {
        get {
            if (s_instance == null) {
                s_instance = new NotificationsManager();
                s_instance.initialize();
            }

            return s_instance;
        }
    }

    public bool NotificationsEnabled {
        get {
            return m_notifications_enabled;
        }

        // Every assignment saves the flag and raises the toggle event, even when the value is
        // unchanged. Turning it off cancels and clears pending notifications at once. Turning it
        // on schedules nothing until the next pause or quit.
        set {
            m_notifications_enabled = value;
            
            PlayerPrefs.SetInt("NotificationsManager::notifications_enabled", m_notifications_enabled ? 1 : 0);

            if (on_notifications_toggled_event != null) { on_notifications_toggled_event(m_notifications_enabled); }

            if (!m_notifications_enabled) {
                clear_all_notifications();
            }
        }
    }

	// PRIVATE INTERFACE

    private void initialize() {
        // The field's initial true is the default, so with nothing saved GetInt returns 1 and
        // notifications start enabled.
        m_notifications_enabled = PlayerPrefs.GetInt("NotificationsManager::notifications_enabled", (m_notifications_enabled ? 1 : 0)) == 1;

        // Without settings the manager stays inert: no event hooks, no tracked notifications, and
        // received notifications are neither processed nor cleared.
        if (NotificationManagerSettings.Instance == null) {
            return;
        }

        SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
        SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;

        List<GameObject> available_notification_prefabs = NotificationManagerSettings.Instance.NotificationTypes;
        if (available_notification_prefabs != null) {
            foreach (GameObject notification_prefab in available_notification_prefabs) {
                GameObject notification_game_object = GameObject.Instantiate(notification_prefab) as GameObject;
                Notification notification_component = notification_game_object.GetComponent<Notification>();
                // A prefab without a Notification component is still instantiated but is not
                // tracked.
                if (notification_component) {
                    m_notifications.Add(notification_component);
                }
            }
        }

        // Handles notifications that arrived before this first access.
        process_notifications();
    }

    private void on_application_pause_listener(bool start_new_session_on_resume) {
        schedule_notifications();
    }

    private void on_application_quit_listener() {
        schedule_notifications();
    }

    private void on_application_resume_listener(bool start_new_session) {
        process_notifications();
    }
    
    private void schedule_notifications() {
        if (!m_notifications_enabled) {
            return;
        }

        foreach (Notification notification in m_notifications) {
            if (!notification.Schedulable) {
                continue;
            }

            // The name entry lets process_notification_from_custom_data find this object again
            // when the notification comes back.
            Hashtable user_info = notification.CustomData ?? new Hashtable();
            user_info[NOTIFICATION_NAME_KEY] = notification.Name;

            // Ugh, ScheduleLocalNotificationAndroid takes a LocalNotification as opposed to just the delay in ms.
            LocalNotificationAndroid notification_to_schedule = new LocalNotificationAndroid();
            notification_to_schedule.FireDate = notification.FireTime;
            notification_to_schedule.AlertTypeId = notification.AlertTypeId;
            notification_to_schedule.AlertTitle = notification.AlertTitleText;
            notification_to_schedule.AlertBody = notification.AlertBodyText;
            notification_to_schedule.TickerText = notification.TickerText;
            notification_to_schedule.IconName = notification.IconName;
            notification_to_schedule.UserInfo = user_info;
            
            LocalNotificationsAndroid.schedule_local_notification(notification_to_schedule);
        }
    }

    private void process_notifications() {
        LocalNotificationAndroid[] local_notifications = LocalNotificationsAndroid.get_received_local_notifications();
        if (local_notifications != null) {
            for (int i = 0; i < local_notifications.Length; ++i) {
                process_notification_from_custom_data(local_notifications[i].UserInfo);
            }
        }

        // Runs even when nothing was received, so every pending scheduled notification is
        // cancelled on startup and resume; schedule_notifications sets them up again at the next
        // pause or quit.
        clear_all_notifications();
    }

    private void clear_all_notifications() {
        LocalNotificationsAndroid.cancel_all_local_notifications();
        LocalNotificationsAndroid.clear_local_notifications();
    }

	private void process_notification_from_custom_data(Hashtable custom_data) {
        if (custom_data == null) {
            return;
        }

        if (!custom_data.Contains(NOTIFICATION_NAME_KEY)) {
            return;
        }
        // The name key is stripped so the handler sees only the notification's own custom data.
        // Only the first Notification with that name handles it, and unknown names are dropped.
        string notification_name = custom_data[NOTIFICATION_NAME_KEY].ToString();
        custom_data.Remove(NOTIFICATION_NAME_KEY);

        foreach (Notification notification in m_notifications) {
            if (notification.Name == notification_name) {
                notification.process_notification(custom_data);
                break;
            }
        }
    }
}
