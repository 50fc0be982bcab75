using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the touches of each frame into TouchResults: for every touch a ray from the screen point finds the object hit,
/// the NGUI interface first, then the cameras from front to back (without the ignored layers). The input layers see the
/// results first and may swallow them; the rest go to OnTouchResultEvent. simulate_touch feeds a touch of its own.
/// </summary>
public class InputManager : MonoBehaviourSingleton<InputManager>
{
	// how far the rays reach into the scene (world units)
	private const float RAYCAST_MAX_DISTANCE = 100.0f;

	[SerializeField] private LayerMask m_ignored_layer_mask = 0;

	private static List<IInputLayer> s_input_layers = new List<IInputLayer>();
	private static float s_last_touch_time = 0.0f;

	public static event Action<List<TouchResult>> OnTouchResultEvent;

	// layers the rays of the input manager pass through
	public int IgnoredLayerMask
	{
		get { return m_ignored_layer_mask.value; }
	}

	// seconds since the player last touched the screen
	public static float TimeSinceLastTouch
	{
		get { return Time.realtimeSinceStartup - s_last_touch_time; }
	}

	private void Awake()
	{
		Instance = this;
		s_last_touch_time = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		int touch_count = Input.touchCount;
		if (touch_count <= 0)
		{
			return;
		}

		List<TouchResult> touch_results = new List<TouchResult>(touch_count);
		for (int i = 0; i < touch_count; ++i)
		{
			Touch touch = Input.GetTouch(i);
			touch_results.Add(create_touch_result(touch.position, touch.phase));
		}

		process_touch_results(touch_results);
	}

	public static void add_input_layer(IInputLayer input_layer)
	{
		if (input_layer != null && !s_input_layers.Contains(input_layer))
		{
			s_input_layers.Add(input_layer);
		}
	}

	public static void remove_input_layer(IInputLayer input_layer)
	{
		s_input_layers.Remove(input_layer);
	}

	/// <summary>
	/// Handles a touch at a screen position as if the player had made it.
	/// </summary>
	public static void simulate_touch(Vector2 screen_position, TouchPhase phase)
	{
		List<TouchResult> touch_results = new List<TouchResult>(1);
		touch_results.Add(create_touch_result(screen_position, phase));

		process_touch_results(touch_results);
	}

	private static TouchResult create_touch_result(Vector2 screen_position, TouchPhase phase)
	{
		GameObject touched_object = null;
		Vector3 intersection_position = Vector3.zero;
		Vector3 screen_point = new Vector3(screen_position.x, screen_position.y, 0.0f);

		// the interface is in front of the board
		if (UICamera.Raycast(screen_point) && UICamera.mRayHitObject != null)
		{
			touched_object = UICamera.mRayHitObject;
			intersection_position = UICamera.lastHit.point;
		}
		else
		{
			int ignored_layer_mask = Instance != null ? Instance.IgnoredLayerMask : 0;

			// visit the cameras from the highest depth (front) to the lowest
			Camera[] cameras = Camera.allCameras;
			Array.Sort(cameras, delegate (Camera a, Camera b) { return b.depth.CompareTo(a.depth); });

			foreach (Camera current_camera in cameras)
			{
				RaycastHit hit;
				if (Physics.Raycast(current_camera.ScreenPointToRay(screen_point), out hit, RAYCAST_MAX_DISTANCE, current_camera.cullingMask & ~ignored_layer_mask))
				{
					touched_object = hit.collider.gameObject;
					intersection_position = hit.point;
					break;
				}
			}
		}

		return new TouchResult(phase, screen_position, touched_object, intersection_position);
	}

	private static void process_touch_results(List<TouchResult> touch_results)
	{
		s_last_touch_time = Time.realtimeSinceStartup;

		// a copy, as a layer may remove itself while it handles the touches
		List<IInputLayer> input_layers = new List<IInputLayer>(s_input_layers);
		foreach (IInputLayer input_layer in input_layers)
		{
			if (!input_layer.should_continue_processing(touch_results))
			{
				return;
			}
		}

		if (OnTouchResultEvent != null)
		{
			OnTouchResultEvent(touch_results);
		}
	}
}
