// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UICamera: the component on a UI camera's GameObject (next to its Camera) that turns touches
// into NGUI event messages on the object under the finger.
// - Every enabled UICamera is listed, the highest camera depth first; the first one that is enabled and active is the
//   event handler (it alone reads the touches each frame) and its camera is UICamera.mainCamera.
// - Raycast(screen point) tries each listed camera in that order: the point must lie in its pixelRect; the ray
//   (Camera.ScreenPointToRay) is cast with Physics.RaycastAll against the colliders on the layers in
//   camera.cullingMask & eventReceiverMask (NGUI's UI_3D event type). Of all colliders along the ray, those on
//   invisible widgets (disabled, alpha 0, under a disabled panel) are skipped, and the one with the highest NGUI raycast
//   depth (panel depth x 1000 + widget depth; for a collider without a widget the lowest depth of the widgets below it,
//   else 0) wins; equal depths: the nearest. It sets hoveredObject, lastHit and this project's public mRayHitObject
//   (a miss sets both to null).
// - Per frame and touch (Input.touchCount/GetTouch): Began raycasts and sends OnPress(true) to the object hit and makes
//   it the selected object (OnSelect(false) to the one before, OnSelect(true) to it); Moved/Stationary raycast again;
//   Ended raycasts, sends OnPress(false) to the pressed object and, when the finger is released over that same object,
//   OnClick, then OnDoubleClick when the previous click on it came less than 0.25 s (unscaled time) before.
//   Canceled sends OnPress(false) only. Messages go with SendMessage(..., DontRequireReceiver) to active objects only.
//   OnHover is not sent for touches (NGUI does not for touch input).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	private class TouchState
	{
		public GameObject pressed;
		public GameObject current;
	}

	/// <summary>All enabled UICameras, highest camera depth first.</summary>
	public static List<UICamera> list = new List<UICamera>();

	/// <summary>The object under the last raycast (null when nothing was hit). The game may clear it.</summary>
	public static GameObject hoveredObject;

	/// <summary>This project's NGUI exposes the object hit by the last successful Raycast.</summary>
	public static GameObject mRayHitObject;

	/// <summary>The hit of the last successful Raycast.</summary>
	public static RaycastHit lastHit;

	/// <summary>Two clicks on the same object within this many (unscaled) seconds make a double click.</summary>
	public const float DOUBLE_CLICK_TIME = 0.25f;

	/// <summary>Layers this camera sends events to (anded with the camera's cullingMask); -1 = all.</summary>
	public int eventReceiverMask = -1;
	/// <summary>Ray length; 0 or less: the camera's far minus near clip plane.</summary>
	public float rangeDistance = -1f;
	public bool useTouch = true;
	public bool allowMultiTouch = true;

	private static GameObject s_selected_object;
	private static GameObject s_last_click_object;
	private static float s_last_click_time = -1000f;
	private static readonly Dictionary<int, TouchState> s_touches = new Dictionary<int, TouchState>();
	private static int s_list_order = 0;

	private Camera m_camera;
	private int m_list_order;

	/// <summary>The Camera on this object.</summary>
	public Camera cachedCamera
	{
		get
		{
			if (m_camera == null)
			{
				m_camera = GetComponent<Camera>();
			}
			return m_camera;
		}
	}

	/// <summary>The UICamera that processes the touches: the first listed one that is enabled and active.</summary>
	public static UICamera eventHandler
	{
		get
		{
			sort_list();
			for (int i = 0; i < list.Count; ++i)
			{
				UICamera cam = list[i];
				if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy)
				{
					continue;
				}
				return cam;
			}
			return null;
		}
	}

	/// <summary>The Camera of the event handler (the topmost UI camera), or null when there is no UICamera.</summary>
	public static Camera mainCamera
	{
		get
		{
			UICamera handler = eventHandler;
			return (handler != null) ? handler.cachedCamera : null;
		}
	}

	/// <summary>The object last pressed (NGUI's selection); setting it sends OnSelect(false)/OnSelect(true).</summary>
	public static GameObject selectedObject
	{
		get { return s_selected_object; }
		set
		{
			if (ReferenceEquals(s_selected_object, value))
			{
				return;
			}
			GameObject before = s_selected_object;
			s_selected_object = value;
			notify(before, "OnSelect", false);
			notify(value, "OnSelect", true);
		}
	}

	/// <summary>Whether the object is the one under the pointer (the last raycast's object).</summary>
	public static bool IsHighlighted(GameObject go)
	{
		return go != null && hoveredObject == go;
	}

	/// <summary>Casts a ray at the screen point through the UI cameras (see the top of the file). True when something was
	/// hit: hoveredObject, mRayHitObject and lastHit are then the hit; otherwise hoveredObject and mRayHitObject are null.</summary>
	public static bool Raycast(Vector3 inPos)
	{
		sort_list();
		UICamera[] cams = list.ToArray();
		for (int i = 0; i < cams.Length; ++i)
		{
			UICamera uic = cams[i];
			if (uic == null || !uic.enabled || !uic.gameObject.activeInHierarchy)
			{
				continue;
			}
			Camera cam = uic.cachedCamera;
			if (cam == null)
			{
				continue;
			}
			Rect screen = cam.pixelRect;
			if (screen.width > 0f && screen.height > 0f && (inPos.x < screen.x || inPos.x > screen.x + screen.width ||
				inPos.y < screen.y || inPos.y > screen.y + screen.height))
			{
				continue;
			}
			int mask = cam.cullingMask & uic.eventReceiverMask;
			if (mask == 0)
			{
				continue;
			}
			Ray ray = cam.ScreenPointToRay(inPos);
			float dist = (uic.rangeDistance > 0f) ? uic.rangeDistance : cam.farClipPlane - cam.nearClipPlane;
			if (dist <= 0f)
			{
				dist = float.PositiveInfinity;
			}
			RaycastHit hit;
			if (raycast_by_depth(ray, dist, mask, out hit))
			{
				lastHit = hit;
				hoveredObject = hit.collider.gameObject;
				mRayHitObject = hoveredObject;
				return true;
			}
		}
		hoveredObject = null;
		mRayHitObject = null;
		return false;
	}

	protected virtual void Awake()
	{
		m_camera = GetComponent<Camera>();
	}

	protected virtual void OnEnable()
	{
		if (!list.Contains(this))
		{
			m_list_order = s_list_order++;
			list.Add(this);
		}
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
		if (list.Count == 0)
		{
			s_touches.Clear();
		}
	}

	protected virtual void Update()
	{
		if (eventHandler != this)
		{
			return;
		}
		if (useTouch)
		{
			process_touches();
		}
	}

	private void process_touches()
	{
		int count = Input.touchCount;
		for (int i = 0; i < count; ++i)
		{
			Touch touch = Input.GetTouch(i);
			int id = allowMultiTouch ? touch.fingerId : 1;

			TouchState state;
			bool known = s_touches.TryGetValue(id, out state);
			bool began = touch.phase == TouchPhase.Began;
			bool ended = touch.phase == TouchPhase.Ended;
			bool canceled = touch.phase == TouchPhase.Canceled;

			if (began || !known)
			{
				if (known && state.pressed != null)
				{
					// a new touch with the id of one that never ended: release the old one first
					notify(state.pressed, "OnPress", false);
				}
				state = new TouchState();
				s_touches[id] = state;
				Raycast(new Vector3(touch.position.x, touch.position.y, 0f));
				state.current = hoveredObject;
				state.pressed = hoveredObject;
				if (state.pressed != null)
				{
					notify(state.pressed, "OnPress", true);
				}
				selectedObject = state.pressed;
				if (began)
				{
					if (!allowMultiTouch)
					{
						break;
					}
					continue;
				}
			}

			if (!began)
			{
				Raycast(new Vector3(touch.position.x, touch.position.y, 0f));
				state.current = hoveredObject;
			}

			if (ended || canceled)
			{
				s_touches.Remove(id);
				GameObject pressed = state.pressed;
				if (pressed != null)
				{
					notify(pressed, "OnPress", false);
					if (ended && state.current == pressed)
					{
						float now = Time.unscaledTime;
						notify(pressed, "OnClick");
						if (ReferenceEquals(s_last_click_object, pressed) && now - s_last_click_time < DOUBLE_CLICK_TIME)
						{
							notify(pressed, "OnDoubleClick");
						}
						s_last_click_object = pressed;
						s_last_click_time = now;
					}
				}
			}
			if (!allowMultiTouch)
			{
				break;
			}
		}
	}

	private static void notify(GameObject go, string message)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	private static void notify(GameObject go, string message, bool arg)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>All hits along the ray (Physics.RaycastAll, nearest first), visible ones only; the highest raycast depth
	/// wins, then the nearest.</summary>
	private static bool raycast_by_depth(Ray ray, float dist, int mask, out RaycastHit best)
	{
		best = new RaycastHit();
		RaycastHit[] hits = Physics.RaycastAll(ray, dist, mask);
		if (hits == null)
		{
			return false;
		}
		bool found = false;
		int best_depth = int.MinValue;
		for (int i = 0; i < hits.Length; ++i)
		{
			Collider col = hits[i].collider;
			if (col == null)
			{
				continue;
			}
			GameObject go = col.gameObject;
			if (!is_hittable(go))
			{
				continue;
			}
			int depth = NGUITools.CalculateRaycastDepth(go);
			if (depth == int.MaxValue)
			{
				continue;
			}
			// hits come nearest first: a later hit wins only with a higher depth
			if (!found || depth > best_depth)
			{
				found = true;
				best_depth = depth;
				best = hits[i];
			}
		}
		return found;
	}

	private static bool is_hittable(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			return w.isVisible;
		}
		UIRect rect = NGUITools.FindInParents<UIRect>(go);
		return rect == null || rect.finalAlpha >= 0.001f;
	}

	private static void sort_list()
	{
		for (int i = list.Count - 1; i >= 0; --i)
		{
			if (list[i] == null)
			{
				list.RemoveAt(i);
			}
		}
		// stable: highest camera depth first, then the order of enabling
		list.Sort(delegate(UICamera a, UICamera b)
		{
			float da = (a.cachedCamera != null) ? a.cachedCamera.depth : 0f;
			float db = (b.cachedCamera != null) ? b.cachedCamera.depth : 0f;
			int c = db.CompareTo(da);
			return (c != 0) ? c : a.m_list_order.CompareTo(b.m_list_order);
		});
	}
}
