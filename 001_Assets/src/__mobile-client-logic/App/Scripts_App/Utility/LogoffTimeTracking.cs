/*
 * Keeps the time the app was last paused or quit, persisted under one key. The first read of
 * LogoffTime, or an explicit init call, loads the stored date, using the current time if none is
 * stored. It then subscribes to the pause and quit events, and each of those overwrites both the
 * stored and in-memory value with the current time.
 */
using System;
using UnityEngine;
using Series;

public class LogoffTimeTracking : Singleton<LogoffTimeTracking>
{
    private const string KEY_LOGOFF_TIME = "logoff_time";

    private bool m_is_initialized;
    private DateTime m_logoff_time;

    public DateTime LogoffTime
    {
        get
        {
            if (!m_is_initialized)
            {
                init();
            }
            
            return m_logoff_time;
        }
        private set{m_logoff_time = value;}
    }

    public void init()
    {
        if (m_is_initialized)
        {
            return;
        }
        
        m_is_initialized = true;
        
        load();
        
        SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
        SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
    }

    private void load()
    {
        LogoffTime = TimeUtility.get_date_from_key(KEY_LOGOFF_TIME, DateTime.Now);
    }

    private void save()
    {
        LogoffTime = DateTime.Now;
        TimeUtility.save_date_with_key(KEY_LOGOFF_TIME, LogoffTime);
    }

    private void on_application_pause_listener(bool start_new_session_on_next_resume)
    {
        save();
    }

    private void on_application_quit_listener()
    {
        save();
    }
}
