/*
 * Measures frame rate in real time, compensating for Time.timeScale, and publishes it three ways.
 * It reports the current FPS every half second, a High/Medium/Low level from two thresholds, and a
 * periodic sample of current, min, average and max. Update works only while IsTrackingFPS is set
 * and time is not paused. Each half-second window turns its frame count into FPS through the FPS
 * and FPSLevel setters, which raise their events, and feeds accumulators that are reported and
 * reset once the sample period elapses. The object registers itself as the singleton in Awake and
 * deactivates itself in Start outside debug builds.
 */
using UnityEngine;
using System;

public class FpsTracker : MonoBehaviourSingleton<FpsTracker> {
    //-------------------------------------------------------
    // CONSTANTS
    //-------------------------------------------------------
    private const float FPS_UPDATE_INTERVAL = 0.5f;

    //-------------------------------------------------------
    // ENUMS
    //-------------------------------------------------------
    public enum FpsLevel {
        High,
        Medium,
        Low,
    }

    //-------------------------------------------------------
    // INTERFACE
    //-------------------------------------------------------
    //-------------------------------------------------------
    // EVENTS
    //-------------------------------------------------------
    public delegate void OnFpsSampleDelegate(int current_fps, int min_fps, int avg_fps, int max_fps);

    /// <summary>
    /// Raised by every FPS setter call, which includes each half-second update.
    /// </summary>
    public event Action<int> on_fps_update_event;
    /// <summary>
    /// Raised on every update, even when the level has not changed.
    /// </summary>
    public event Action<FpsLevel> on_fps_level_update_event;
    public event OnFpsSampleDelegate on_fps_sample_event;
    
    //-------------------------------------------------------
    // PRIVATE AND PROTECTED VARIABLES
    //-------------------------------------------------------
    private float       m_time_accumulator;
    /// <summary>
    /// Frames counted in the current half-second window, reset after each update.
    /// </summary>
    private int         m_frames;

    /// <summary>
    /// Sum and count of per-window FPS values since the last sample; their ratio gives the average.
    /// </summary>
    private int         m_fps_accumulator;
    private int         m_num_fps_updates;
    private float       m_time_remaining        = FPS_UPDATE_INTERVAL;

    private float       m_sample_rate_accumulator;
    /// <summary>
    /// Starting at the extremes lets the first window's FPS replace both values.
    /// </summary>
    private int         m_min_fps               = int.MaxValue;
    private int         m_max_fps               = int.MinValue;

    //-------------------------------------------------------
    // PRIVATE AND PROTECTED VARIABLES
    //-------------------------------------------------------
    private float       m_sample_rate_sec               = 15.0f;

    private int         m_current_fps;
    /// <summary>
    /// With these defaults, FPS below 10 is Low, 10 to 29 is Medium, and 30 or more is High.
    /// </summary>
    private int         m_low_fps_alert_threshold        = 10;
    private int         m_low_fps_warning_threshold      = 30;

    private FpsLevel    m_fps_level = FpsLevel.High;

    public bool IsTrackingFPS {
        get;
        set;
    }

    public int FPS {
        get { 
            return m_current_fps; 
        }
        set { 
            // Because the setter raises the event, external code that assigns FPS also notifies
            // listeners.
            m_current_fps = value; 
            if (null != on_fps_update_event) {
                on_fps_update_event(m_current_fps);
            }
        }
    }

    public FpsLevel FPSLevel {
        get { 
            return m_fps_level; 
        }
        set { 
            m_fps_level = value; 
            if(null != on_fps_level_update_event) {
                on_fps_level_update_event(m_fps_level);
            }
        }
    }

    public int LowFPSAlertThreshold {
        get { 
            return m_low_fps_alert_threshold; 
        }
        set { 
            m_low_fps_alert_threshold = value; 
        }
    }

    public int LowFPSWarningThreshold {
        get { 
            return m_low_fps_warning_threshold; 
        }
        set { 
            m_low_fps_warning_threshold = value; 
        }
    }

    //-------------------------------------------------------
    // CONSTRUCTORS
    //-------------------------------------------------------
    private void Awake() {
		// Registering in Awake makes the instance available before Start runs on scene objects.
		MonoBehaviourSingleton<FpsTracker>.Instance = this;

        m_time_remaining = FPS_UPDATE_INTERVAL;
    }

    private void Start() {
		// Outside debug builds the object is deactivated, so Update stops and no events fire.
		gameObject.SetActive (Debug.isDebugBuild);
    }
    
    //-------------------------------------------------------
    // RUNTIME FUNCTIONS
    //-------------------------------------------------------
    private void Update() {
        if(!IsTrackingFPS) {
            return;
        }

		// Skipping paused frames also avoids dividing by a zero timeScale below. Example:
		// deltaTime 0.008 at timeScale 0.5 counts as 0.016 s.
		if (Time.timeScale <= float.Epsilon) {
			return;
		}

		// Compensate for timeScale. We're sampling fps, and timescale affects fps. 
		// Unfortunately, duh, Unity updates Time.deltaTime without caring about 
		// the internal workings of our game, so all the Time. values are generally affected 
		// by timeScale. Since we want to track "in-game" FPS, we need to compensate.
		float unscaled_delta_time = Time.deltaTime / Time.timeScale;

        // Count time until we create an update
        m_time_remaining -= unscaled_delta_time;
        m_time_accumulator += unscaled_delta_time;

		// Count time for sampling rate.
		m_sample_rate_accumulator += unscaled_delta_time;

        // Count frames
        m_frames++;

        // Bake the FPS at a specific interval
        if(m_time_remaining <= 0.0f) {
            // Counts windows toward the per-sample average.
            m_num_fps_updates++;

            // Example: 31 frames over 0.52 s gives 59.6, which rounds to 60. Dividing by the
            // accumulated time rather than a fixed 0.5 s keeps frame-time overshoot from inflating
            // the value.
            FPS = Mathf.RoundToInt(m_frames / m_time_accumulator);
            m_fps_accumulator += FPS;
            m_max_fps = Mathf.Max(m_max_fps, FPS);
            m_min_fps = Mathf.Min(m_min_fps, FPS);


            // The level is assigned through its setter on every window, so its event fires each
            // time.
            if(FPS < LowFPSAlertThreshold) {
                FPSLevel = FpsLevel.Low;
            } else if(FPS < LowFPSWarningThreshold) {
                FPSLevel = FpsLevel.Medium;
            } else {
                FPSLevel = FpsLevel.High;
            }

            // The window restarts at a full 0.5 s; any overshoot past zero is dropped rather than
            // carried over.
            m_time_remaining = FPS_UPDATE_INTERVAL;
            m_time_accumulator = 0.0f;
            m_frames = 0;


            // Checked only at window boundaries, so a sample fires at the first window ending on
            // or after 15 s of accumulated time.
            if(m_sample_rate_accumulator >= m_sample_rate_sec) {
                m_sample_rate_accumulator = 0.0f;

                if(null != on_fps_sample_event) {
                    // m_num_fps_updates is at least 1 here because it was incremented in this same
                    // pass. Example: windows of 60, 58 and 61 average 59.67, reported as 60.
                    float avg_fps = (float)m_fps_accumulator / (float)m_num_fps_updates;
                    on_fps_sample_event(FPS, m_min_fps, Mathf.RoundToInt(avg_fps), m_max_fps);
                }

                // These reset even when no one listens, so each sample covers only its own period.
                m_fps_accumulator = 0;
                m_num_fps_updates = 0;

                m_min_fps = int.MaxValue;
                m_max_fps = int.MinValue;
            }
        }
    }
}
