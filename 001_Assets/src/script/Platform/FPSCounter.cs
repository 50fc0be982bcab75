using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    #region Constants
	// The minimum number of samples to take when calculating the lowest fps.
	private const int MIN_SAMPLE_COUNT_FOR_LOWEST = 10;  
    #endregion
	
	#region Variables
	private float m_update_interval = 0.2f; 	

	// Accumulated FPS for accurate average.
	private int m_count = 0;
	// Used for FPS calculation.
	private int m_frames = 0;
	private float m_last_interval;
	private float m_fps;
	private float m_current_avg_fps = 0.0f; // Current average accumulator
	private float m_lowest_fps = float.MaxValue; // Stores the lowest average FPS.
    #endregion
	
    #region Properties
    /// <summary>
    /// Gets the current fps reading.
    /// </summary>
    /// <value>
    /// The current fps value.
    /// </value>
	public float FPS { get { return m_fps; } }

    /// <summary>
    /// Gets the average FPS value since loading.
    /// </summary>
    /// <value>
    /// The average FPS.
    /// </value>
	public float AverageFPS { get { return m_current_avg_fps; } }

    /// <summary>
    /// Gets the lowest FPS value (avg) since app load.
    /// </summary>
    /// <value>
    /// The lowest FPS.
    /// </value>
	public float LowestFPS { get { return m_lowest_fps; } }
    #endregion
	
    #region Monobehaviour Overrides
    void Update()
	{
		m_frames += 1;
		float currentTime = Time.realtimeSinceStartup;
	    // The comparison is strictly greater, so each sample spans a little over 0.2 s.
	    if (currentTime > m_last_interval + m_update_interval) 
		{
			// For example, 13 frames in 0.21 s gives about 61.9 FPS.
			m_fps = m_frames / (currentTime - m_last_interval);
			m_last_interval = currentTime;
			// The sample then feeds a running mean. An average of 60 over two samples plus a third
			// sample of 30 gives 60 + (30 - 60) / 3 = 50.
			m_frames = 0;
			
			// Accumulate for average.
			m_current_avg_fps += ((float)m_fps - m_current_avg_fps) / (++m_count);
			
			// Use samples to set the lowest fps value.
			if (m_count >= MIN_SAMPLE_COUNT_FOR_LOWEST && m_current_avg_fps < m_lowest_fps)
			{
				// Tracks the lowest running average, not the lowest single sample, and only from
				// the tenth sample on. Until then LowestFPS reads float.MaxValue.
				m_lowest_fps = m_current_avg_fps;
			}
	    }	
	}
	
	void Awake()
	{
		// Uses unscaled real time, so Time.timeScale does not affect readings.
		m_last_interval = Time.realtimeSinceStartup;
	}	
    #endregion
}
