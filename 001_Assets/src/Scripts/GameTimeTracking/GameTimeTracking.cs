/*
 * Keeps a running count of seconds played across sessions and owns the milestone tracker objects.
 * init() must be called first: it loads the saved total, instantiates each tracker listed in the
 * settings asset as a child, and subscribes to pause and quit events so the total is written back.
 * Update then adds frame time. Trackers read TotalSecondsInGame to stamp their times, and each one
 * is destroyed once it reports that it has stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameTimeTracking : MonoBehaviour
{
    #region Constants

    private const string GAME_TIME_TRACKING_NAME = "GameTimeTracking";
    private const string TOTAL_TIME_IN_GAME_SAVE_KEY = "GameTime.Elapsed";

    #endregion


    #region Members

    private static bool s_is_running_time_loaded = false;

    private static bool s_initialized = false;
    static GameTimeTracking s_instance = null;

    private static float s_total_seconds_in_game = 0.0f;

    private List<GameTimeTrackingData> m_game_time_tracking_objects =
        new List<GameTimeTrackingData>();

    #endregion


    #region Properties

    /// <summary>
    /// Finds an object named "GameTimeTracking", or creates one, and adds the component if it is
    /// missing. DontDestroyOnLoad keeps it, and the trackers parented to it, alive across scene
    /// loads.
    /// </summary>
    private static GameTimeTracking Instance
    {
        get
        {
            if(s_instance == null)
            {
                GameObject instanceObject = GameObject.Find(GAME_TIME_TRACKING_NAME);
                if(instanceObject == null)
                {
                    instanceObject = new GameObject(GAME_TIME_TRACKING_NAME);
                }

                s_instance = instanceObject.GetComponent<GameTimeTracking>();
                if(s_instance == null)
                {
                    s_instance = instanceObject.AddComponent<GameTimeTracking>();
                }

                DontDestroyOnLoad(instanceObject);
            }

            return s_instance;
        }
    }

    public static float TotalSecondsInGame
    {
        get
        {
            return s_total_seconds_in_game;
        }

        private set
        {
            s_total_seconds_in_game = value;
        }
    }

    #endregion


    #region Static API

    public static void init()
    {
        // Each call loads again, instantiates another set of trackers and adds another pair of
        // subscriptions, so a second call doubles both.
        Instance.load();

        SessionManager.OnApplicationPauseEvent += Instance.on_application_pause_listener;
        SessionManager.OnApplicationQuitEvent += Instance.on_application_quit_listener;

        s_initialized = true;
    }
    #endregion

    #region Private Methods

    private void Update()
    {
        // Frames before init are not counted.
        if(!s_initialized)
        {
            return;
        }

        // Time.deltaTime follows Time.timeScale, so nothing accumulates while timeScale is 0. At
        // 60 fps each frame adds about 0.0167 s.
        TotalSecondsInGame += Time.deltaTime;
    }

    private void load()
    {
        TotalSecondsInGame = PlayerPrefs.GetFloat(TOTAL_TIME_IN_GAME_SAVE_KEY, 0.0f);
        s_is_running_time_loaded = true;

        // Initialize tracking data objects
        List<GameTimeTrackingData> trackingObjects = GameTimeTrackingSettings.Instance.TrackingDataObjects;
        if(trackingObjects != null)
        {
            foreach(GameTimeTrackingData trackingObject in trackingObjects)
            {
                GameTimeTrackingData newTrackingObject =
                    Instantiate<GameTimeTrackingData>(trackingObject);

                if(newTrackingObject != null)
                {
                    m_game_time_tracking_objects.Add(newTrackingObject);
                    newTrackingObject.transform.parent = transform;

                    // This is subscribed before the copy's Start runs, so a tracker that stops at
                    // once in Start is still removed.
                    newTrackingObject.on_tracking_stopped_event += destroy_tracked_object;
                }
            }
        }
    }

    private void save()
    {
        PlayerPrefs.SetFloat(TOTAL_TIME_IN_GAME_SAVE_KEY, TotalSecondsInGame);
    }

    private void on_application_pause_listener(bool is_session_ending)
    {
        save();
    }

    private void on_application_quit_listener()
    {
        save();
    }

    private void destroy_tracked_object(GameTimeTrackingData object_to_destroy)
    {
        // It is unsubscribed and removed from the list before Destroy, so the list never holds a
        // destroyed tracker.
        object_to_destroy.on_tracking_stopped_event -= destroy_tracked_object;

        m_game_time_tracking_objects.Remove(object_to_destroy);

        Destroy(object_to_destroy.gameObject);
    }

    #endregion
}
