using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class GCProfilerScript : MonoBehaviour
{
	[SerializeField] private bool m_memory_profiling_enabled = false;
	[SerializeField] private float m_memory_query_time = 10.0f;

	// MEMORY USAGE
	private static float s_current_memory_query_elapsed_time = 0.0f;
	private static double s_current_memory_usage = 0.0;
	private static double s_previous_memory_usage = 0.0;
	private static double s_highest_memory_usage = 0.0;
	private static double s_change_in_memory = 0.0;

	// FRAME RATE
	private static int s_fps = 0;					// CAP: 30 / game frame-rate
	private static int s_delta_fps = 0;
	private static int s_lowest_fps = 10000;
	private static int s_highest_fps = 0;
	private static int s_frame_count = 0;			// current count
	private static float s_frame_rate_timer = 0.0f;	// time to next update (1.0 i.e. every second)

	// GENERIC TIMERS
	private static Dictionary<string, float> s_running_timers = new Dictionary<string, float>();


	// INITIALIZATION
	private void Start()
	{
		// this is just a debug runtime component 
		if (!Debug.isDebugBuild)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}

	[Conditional("DEBUG")]
	private void Update()
	{
		update_memory_usage();
		update_fps();
	}


	// IMPLEMENTATION
	private void update_memory_usage()
	{
		if (!m_memory_profiling_enabled)
			return;

		s_current_memory_query_elapsed_time += Time.deltaTime;
		if (s_current_memory_query_elapsed_time >= m_memory_query_time)
		{
			s_previous_memory_usage = s_current_memory_usage;
			s_current_memory_usage = UnityEngine.Profiler.usedHeapSize * 0.000001  /*MB*/;
			s_change_in_memory = s_current_memory_usage - s_previous_memory_usage;
			s_highest_memory_usage = Mathf.Max((float)s_current_memory_usage, (float)s_highest_memory_usage);

			s_current_memory_query_elapsed_time = 0.0f;
		}
	}

	private void update_fps()
	{
		s_frame_count++;
		s_frame_rate_timer += Time.deltaTime;
		if (s_frame_rate_timer >= 1.0f)
		{
			s_delta_fps = Math.Abs(s_fps - s_frame_count);

			s_fps = s_frame_count;
			s_frame_count = 0;
			s_highest_fps = Mathf.Max(s_highest_fps, s_fps);
			s_lowest_fps = Mathf.Min(s_lowest_fps, s_fps);

			s_frame_rate_timer = 0.0f;
		}
	}


	// TIMERS
	[Conditional("DEBUG")]
	public static void start_timer(string timer_name, string log = null)
	{
		if (!s_running_timers.ContainsKey(timer_name))
		{
			s_running_timers.Add(timer_name, Time.realtimeSinceStartup);
		}
		else
		{
#if UNITY_EDITOR
			Debug.LogWarning("GCProfiler Error: A running timer, " + timer_name + ", already exists. If desiring multiple,( repeatitive ) timers you'll need to track them internally and rest/re-enqueue when you re-enter the evaluation method.");
#endif
		}
	}

	[Conditional("DEBUG")]
	public static void check_timer_current_time(string timer_name, string log = null)
	{
		if (s_running_timers.Count < 1)
			return;

		float start_time = 0.0f;
		if (s_running_timers.TryGetValue(timer_name, out start_time))
		{
			float time_difference = Time.realtimeSinceStartup - start_time;
#if UNITY_EDITOR
			if (log == null)
				Debug.LogWarning("GCProfiler :: Timer (" + timer_name + ") at " + time_difference + " seconds.");
			else
				Debug.LogWarning("GCProfiler :: Timer (" + timer_name + ") at " + time_difference + " seconds for event at: " + log);
#endif
		}
		else
		{
#if UNITY_EDITOR
			Debug.LogWarning("GCProfiler Error: No running timer, " + timer_name + ", exists. So can't check it's current value. You've a work flow problem.");
#endif
		}
	}

	[Conditional("DEBUG")]
	public static void end_timer(string timer_name, string log = null) // AKA stop timer
	{
		if (s_running_timers.Count < 1)
			return;

		float start_time = 0.0f;
		if (s_running_timers.TryGetValue(timer_name, out start_time))
		{
			float time_difference = Time.realtimeSinceStartup - start_time;
#if UNITY_EDITOR
			if (log == null)
				Debug.LogWarning("GCProfiler :: Timer (" + timer_name + ") completed in " + time_difference + " seconds.");
			else
				Debug.LogWarning("GCProfiler :: Timer (" + timer_name + ") completed in " + time_difference + " seconds for event: " + log);
#endif
			s_running_timers.Remove(timer_name);
		}
		else
		{
#if UNITY_EDITOR
			Debug.LogWarning("GCProfiler Error: No timer, " + timer_name + " exists to end.");
#endif
		}
	}

	[Conditional("DEBUG")]
	public static void clear_timers(string timer_name = "", string log = null)
	{
		if (s_running_timers == null)
			return;

		if (string.IsNullOrEmpty(timer_name))
		{
			s_running_timers.Clear();
		}
		else
		{
			if (!s_running_timers.Remove(timer_name))
			{
#if UNITY_EDITOR
				Debug.LogWarning("GCProfiler Error: Can't remove timer: " + timer_name + " since it doesn't exist.");
#endif
			}
		}
	}


	// EXTERNAL INTERFACE
	public static StringBuilder get_metrics_data()
	{
		StringBuilder metrics_data = new StringBuilder();

		metrics_data.Append("Current Memory Usage: " + s_current_memory_usage.ToString() + " MB.\n" +
							"Change in Memory:     " + s_change_in_memory.ToString() + " MB.\n" +
							"Highest Memory Usage: " + s_highest_memory_usage.ToString() + "MB.\n");

		metrics_data.Append("Current FPS:          " + s_fps.ToString() + ".\n" +
							"Change in FPS:        " + s_delta_fps.ToString() + ".\n" +
							"Highest FPS:          " + s_highest_fps.ToString() + ".\n" +
							"Lowest FPS:           " + s_lowest_fps.ToString() + " .\n");

		metrics_data.Append("Network Connectivity: " + NetworkStateManager.isConnected.ToString() + ".\n");

		return metrics_data;
    }
}
