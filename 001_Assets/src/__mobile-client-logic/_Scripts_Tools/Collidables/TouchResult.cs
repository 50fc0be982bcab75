using UnityEngine;

/// <summary>
/// One touch of a frame as the InputManager hands it on: its phase, where it is on the screen, and what the ray from
/// the camera through that point hit.
/// </summary>
public class TouchResult
{
	public TouchPhase Phase { get; private set; }

	// screen position in pixels
	public Vector2 ScreenTouchPosition { get; private set; }

	// the object whose collider the touch hit (null when none)
	public GameObject TouchedObject { get; private set; }

	// the world point the ray hit
	public Vector3 RaycastIntersectionPosition { get; private set; }

	public TouchResult(TouchPhase phase, Vector2 screen_touch_position, GameObject touched_object, Vector3 raycast_intersection_position)
	{
		Phase = phase;
		ScreenTouchPosition = screen_touch_position;
		TouchedObject = touched_object;
		RaycastIntersectionPosition = raycast_intersection_position;
	}
}
