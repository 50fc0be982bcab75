// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UIAnchor: places its object at a side or corner of the screen of the camera that draws it,
// moved by relativeOffset (fractions of the screen size) and pixelOffset (pixels). The position is found with the
// camera's ScreenToWorldPoint, so WorldToScreenPoint of the object gives the anchored screen point; the local z is kept.
// With runOnlyOnce (the default, as NGUI) it anchors once and then disables itself; enabling it anchors again.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	/// <summary>The camera used to anchor; when none is set, the camera that draws this object's layer.</summary>
	public Camera uiCamera = null;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	private bool m_started = false;

	protected virtual void Start()
	{
		m_started = true;
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		Update();
	}

	protected virtual void Update()
	{
		if (!m_started)
		{
			return;
		}
		anchor_now();
		if (runOnlyOnce)
		{
			enabled = false;
		}
	}

	/// <summary>Moves the object to its anchored place now (false when there is no usable camera).</summary>
	public bool anchor_now()
	{
		Camera cam = uiCamera;
		if (cam == null)
		{
			return false;
		}
		float w = cam.pixelWidth;
		float h = cam.pixelHeight;
		if (w <= 0f || h <= 0f)
		{
			return false;
		}
		float x;
		float y;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft)
		{
			x = 0f;
		}
		else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight)
		{
			x = w;
		}
		else
		{
			x = w * 0.5f;
		}
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight)
		{
			y = 0f;
		}
		else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight)
		{
			y = h;
		}
		else
		{
			y = h * 0.5f;
		}
		x += relativeOffset.x * w + pixelOffset.x;
		y += relativeOffset.y * h + pixelOffset.y;

		Transform t = transform;
		Vector3 current = cam.WorldToScreenPoint(t.position);
		Vector3 world = cam.ScreenToWorldPoint(new Vector3(x, y, current.z));
		if (!is_finite(world))
		{
			return false;
		}
		Vector3 local_pos = t.localPosition;
		Vector3 target = (t.parent != null) ? t.parent.InverseTransformPoint(world) : world;
		if (!is_finite(target))
		{
			return false;
		}
		t.localPosition = new Vector3(target.x, target.y, local_pos.z);
		return true;
	}

	private static bool is_finite(Vector3 v)
	{
		return !(float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z) ||
			float.IsInfinity(v.x) || float.IsInfinity(v.y) || float.IsInfinity(v.z));
	}
}
