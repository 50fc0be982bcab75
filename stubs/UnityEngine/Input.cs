// Engine stand-in (not Unity): Input, Touch and TouchPhase. The host sets the input of the coming frames (touches,
// key presses, acceleration) with the snake_case setters below; each applies to one frame only, then Input returns to
// rest (no touches, no key events, the device lying still face up: acceleration (0, 0, -1)). No axis is ever set, so
// GetAxis answers 0.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Input
	{
		sealed class FrameInput
		{
			internal readonly List<Touch> touches = new List<Touch>();
			internal readonly List<KeyCode> down = new List<KeyCode>();
			internal readonly List<KeyCode> up = new List<KeyCode>();
			internal bool has_acceleration;
			internal Vector3 acceleration;
		}

		static readonly Vector3 s_resting_acceleration = new Vector3(0f, 0f, -1f);
		static readonly List<FrameInput> s_pending = new List<FrameInput>();
		static FrameInput s_current = new FrameInput();
		static Touch[] s_touches = new Touch[0];

		// ---- host-facing setters (each for the NEXT frame only, or the ones after it) ----

		static FrameInput frame(int index)
		{
			while (s_pending.Count <= index)
			{
				s_pending.Add(new FrameInput());
			}
			return s_pending[index];
		}

		/// <summary>Host-facing: adds a touch to the next frame (a fingerId, a screen position in pixels, a phase).</summary>
		public static void add_touch(Touch touch)
		{
			frame(0).touches.Add(touch);
		}

		/// <summary>Host-facing: adds a touch to the next frame.</summary>
		public static void add_touch(int finger_id, Vector2 position, TouchPhase phase)
		{
			add_touch(make_touch(finger_id, position, phase));
		}

		/// <summary>Host-facing: a key press: down in the next frame, up in the frame after.</summary>
		public static void press_key(KeyCode key)
		{
			frame(0).down.Add(key);
			frame(1).up.Add(key);
		}

		/// <summary>Host-facing: the device's acceleration (in g) for the next frame (e.g. a shake: (0, 3, 0)).</summary>
		public static void set_frame_acceleration(Vector3 acceleration)
		{
			FrameInput next = frame(0);
			next.has_acceleration = true;
			next.acceleration = acceleration;
		}

		/// <summary>Host-facing: drops every input set for frames to come.</summary>
		public static void clear()
		{
			s_pending.Clear();
			s_current = new FrameInput();
			s_touches = new Touch[0];
		}

		static Touch make_touch(int finger_id, Vector2 position, TouchPhase phase)
		{
			Touch touch = new Touch();
			touch.fingerId = finger_id;
			touch.position = position;
			touch.phase = phase;
			return touch;
		}

		/// <summary>Engine: takes the input of the frame that begins.</summary>
		internal static void begin_frame()
		{
			if (s_pending.Count > 0)
			{
				s_current = s_pending[0];
				s_pending.RemoveAt(0);
			}
			else if (s_current.touches.Count != 0 || s_current.down.Count != 0 || s_current.up.Count != 0 || s_current.has_acceleration)
			{
				s_current = new FrameInput();
			}
			s_touches = s_current.touches.ToArray();
		}

		// ---- Unity API ----

		public static Vector3 acceleration
		{
			get { return s_current.has_acceleration ? s_current.acceleration : s_resting_acceleration; }
		}

		public static int touchCount
		{
			get { return s_touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_touches.Length)
			{
				throw new UnityException("Index out of bounds.");
			}
			return s_touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_current.down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_current.up.Contains(key);
		}

		// no axis is ever set here
		public static float GetAxis(string axisName)
		{
			return 0f;
		}
	}
}
