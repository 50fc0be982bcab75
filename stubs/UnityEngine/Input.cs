// Engine stand-in (not Unity): Input, Touch and TouchPhase. The host sets the input of the coming frames (touches,
// keys, acceleration, axes) with the snake_case setters below; each applies to one frame only, then Input returns to
// rest (no touches, no key events, the device lying still face up: acceleration (0, 0, -1)). The mouse mirrors the
// first touch, as Unity does on a phone.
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

	public enum TouchType
	{
		Direct = 0,
		Indirect = 1,
		Stylus = 2,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
		public TouchType type { get; set; }
		public float radius { get; set; }
		public float radiusVariance { get; set; }
		public float altitudeAngle { get; set; }
		public float azimuthAngle { get; set; }
	}

	public sealed class Input
	{
		sealed class FrameInput
		{
			internal readonly List<Touch> touches = new List<Touch>();
			internal readonly List<KeyCode> down = new List<KeyCode>();
			internal readonly List<KeyCode> up = new List<KeyCode>();
			internal readonly Dictionary<string, float> axes = new Dictionary<string, float>();
			internal bool has_acceleration;
			internal Vector3 acceleration;
		}

		static readonly Vector3 s_resting_acceleration = new Vector3(0f, 0f, -1f);
		static readonly List<FrameInput> s_pending = new List<FrameInput>();
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static FrameInput s_current = new FrameInput();
		static Touch[] s_touches = new Touch[0];
		static Vector3 s_mouse_position;
		static bool s_mouse_held;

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
			add_touch(make_touch(finger_id, position, Vector2.zero, phase));
		}

		/// <summary>Host-facing: a tap at a screen point: finger 0 Began in the next frame, Ended in the frame after.</summary>
		public static void tap(Vector2 position)
		{
			frame(0).touches.Add(make_touch(0, position, Vector2.zero, TouchPhase.Began));
			frame(1).touches.Add(make_touch(0, position, Vector2.zero, TouchPhase.Ended));
		}

		/// <summary>Host-facing: a key that goes down in the next frame (and stays held until set_key_up).</summary>
		public static void set_key_down(KeyCode key)
		{
			frame(0).down.Add(key);
		}

		/// <summary>Host-facing: a key that goes up in the next frame.</summary>
		public static void set_key_up(KeyCode key)
		{
			frame(0).up.Add(key);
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

		/// <summary>Host-facing: a virtual axis value (GetAxis) for the next frame.</summary>
		public static void set_axis(string axis_name, float value)
		{
			frame(0).axes[axis_name] = value;
		}

		/// <summary>Host-facing: drops every input set for frames to come and releases held keys.</summary>
		public static void clear()
		{
			s_pending.Clear();
			s_held.Clear();
			s_current = new FrameInput();
			s_touches = new Touch[0];
			s_mouse_held = false;
		}

		static Touch make_touch(int finger_id, Vector2 position, Vector2 delta, TouchPhase phase)
		{
			Touch touch = new Touch();
			touch.fingerId = finger_id;
			touch.position = position;
			touch.rawPosition = position;
			touch.deltaPosition = delta;
			touch.deltaTime = phase == TouchPhase.Began ? 0f : Time.unscaledDeltaTime;
			touch.tapCount = 1;
			touch.phase = phase;
			touch.pressure = 1f;
			touch.maximumPossiblePressure = 1f;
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
			else if (s_current.touches.Count != 0 || s_current.down.Count != 0 || s_current.up.Count != 0 || s_current.axes.Count != 0 || s_current.has_acceleration)
			{
				s_current = new FrameInput();
			}
			for (int i = 0; i < s_current.down.Count; i++)
			{
				s_held.Add(s_current.down[i]);
			}
			for (int i = 0; i < s_current.up.Count; i++)
			{
				s_held.Remove(s_current.up[i]);
			}
			s_touches = s_current.touches.ToArray();
			if (s_touches.Length > 0)
			{
				Touch first = s_touches[0];
				s_mouse_position = new Vector3(first.position.x, first.position.y, 0f);
				s_mouse_held = first.phase != TouchPhase.Ended && first.phase != TouchPhase.Canceled;
			}
			else
			{
				s_mouse_held = false;
			}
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

		public static Touch[] touches
		{
			get { return (Touch[])s_touches.Clone(); }
		}

		public static bool touchSupported
		{
			get { return true; }
		}

		public static bool multiTouchEnabled { get; set; } = true;

		public static bool simulateMouseWithTouches { get; set; } = true;

		public static bool GetKey(KeyCode key)
		{
			return s_held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_current.down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_current.up.Contains(key);
		}

		public static bool GetKey(string name)
		{
			KeyCode key;
			return parse_key(name, out key) && GetKey(key);
		}

		public static bool GetKeyDown(string name)
		{
			KeyCode key;
			return parse_key(name, out key) && GetKeyDown(key);
		}

		public static bool GetKeyUp(string name)
		{
			KeyCode key;
			return parse_key(name, out key) && GetKeyUp(key);
		}

		static bool parse_key(string name, out KeyCode key)
		{
			key = KeyCode.None;
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			string compact = name.Replace(" ", "");
			if (compact.Length == 1 && char.IsLetterOrDigit(compact[0]))
			{
				compact = char.IsDigit(compact[0]) ? "Alpha" + compact : compact.ToUpperInvariant();
			}
			return System.Enum.TryParse(compact, true, out key);
		}

		public static bool anyKey
		{
			get { return s_held.Count > 0 || s_touches.Length > 0; }
		}

		public static bool anyKeyDown
		{
			get { return s_current.down.Count > 0 || GetMouseButtonDown(0); }
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return axisName != null && s_current.axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static float GetAxisRaw(string axisName)
		{
			return GetAxis(axisName);
		}

		public static bool GetButton(string buttonName)
		{
			return GetAxis(buttonName) != 0f;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return GetAxis(buttonName) != 0f;
		}

		public static bool GetButtonUp(string buttonName)
		{
			return false;
		}

		public static void ResetInputAxes()
		{
			s_current.axes.Clear();
		}

		public static Vector3 mousePosition
		{
			get { return s_mouse_position; }
		}

		public static Vector2 mouseScrollDelta
		{
			get { return Vector2.zero; }
		}

		public static bool mousePresent
		{
			get { return false; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_mouse_held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Began;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_touches.Length > 0 && (s_touches[0].phase == TouchPhase.Ended || s_touches[0].phase == TouchPhase.Canceled);
		}
	}
}
