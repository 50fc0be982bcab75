/*
 * In debug builds it hooks FpsTracker's sample event and writes one row per sample, holding a
 * timestamp from the delegate plus the tracker's current, min, average and max. It calls
 * output_csv after each row. It also keeps a session min, a session max and a sum of the averages,
 * which on_quit_listener turns into one "Total Session" row.
 */
using System;
using UnityEngine;

/// <summary>
/// Periodically samples and outputs FPS data to a csv file.
/// </summary>
public class AnalyticsSamplerFps : AnalyticsSampler
{
    private const string KEY_FPS = "FPS";
    private const string KEY_MIN_FPS = "MinFPS";
    private const string KEY_AVG_FPS = "AvgFPS";
    private const string KEY_MAX_FPS = "MaxFPS";
    private const string KEY_TIMESTAMP = "Timestamp";

    private int m_session_num_fps_samples;
    private int m_session_fps_accumulator;
    /// <summary>
    /// The min and max start at the extremes so the first sample's values always replace them.
    /// </summary>
    private int m_session_min_fps = int.MaxValue;
    private int m_session_max_fps = int.MinValue;
    private Func<float> m_timestamp_delegate = () => { return Time.realtimeSinceStartup; };

    public void initialize(string csv_filename = "FpsSamples.csv", Func<float> timestamp_delgate = null)
    {
        // Outside debug builds nothing is subscribed, so no rows are written.
        if (!Debug.isDebugBuild)
        {
            // Don't track in production.
            return;
        }

        Filename = csv_filename;
        // A null delegate keeps the default of Time.realtimeSinceStartup.
        if (timestamp_delgate != null)
        {
            m_timestamp_delegate = timestamp_delgate;
        }

        MonoBehaviourSingleton<FpsTracker>.Instance.on_fps_sample_event += on_fps_sample_listener;
        SessionManager.OnApplicationQuitEvent += on_quit_listener;
    }

    private void on_fps_sample_listener(int current_fps, int min_fps, int avg_fps, int max_fps)
    {
        m_session_num_fps_samples++;
        // Sums the per-sample averages, not current_fps.
        m_session_fps_accumulator += avg_fps;
        m_session_min_fps = Mathf.Min(min_fps, m_session_min_fps);
        m_session_max_fps = Mathf.Max(max_fps, m_session_max_fps);

        create_new_sample();

        set_field(KEY_TIMESTAMP, m_timestamp_delegate());
        set_field(KEY_FPS, current_fps);
        set_field(KEY_MIN_FPS, min_fps);
        set_field(KEY_AVG_FPS, avg_fps);
        set_field(KEY_MAX_FPS, max_fps);

        output_csv();
    }

    private void on_quit_listener()
    {
        // With no samples there is no summary row and no division by zero.
        if (m_session_num_fps_samples <= 0)
        {
            return;
        }

        create_new_sample();

        // Example: sample averages of 50, 60 and 61 sum to 171, and 171 / 3 = 57.
        float average = (float)m_session_fps_accumulator / (float)m_session_num_fps_samples;

        set_field(KEY_TIMESTAMP, "Total Session");
        set_field(KEY_MIN_FPS, m_session_min_fps);
        set_field(KEY_AVG_FPS, Mathf.RoundToInt(average));
        set_field(KEY_MAX_FPS, m_session_max_fps);

        output_csv();
    }
}
