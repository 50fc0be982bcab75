// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's NGUITools: (de)activating objects as NGUI does, GetActive, SetLayer, and the few
// lookups the other NGUI stand-ins need (FindInParents, FindCameraForLayer, CalculateRaycastDepth).
// SetActive(Component/Component[]) are this project's NGUI additions; a ParticleSystem[] binds to Component[].
using UnityEngine;

public static class NGUITools
{
	/// <summary>NGUI: activates or deactivates the object. On activation, when none of the object's children is
	/// active, the children are activated too (NGUI's "compatibility mode" for Unity 3.5-style hierarchies).</summary>
	public static void SetActive(GameObject go, bool state)
	{
		SetActive(go, state, true);
	}

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go == null)
		{
			return;
		}
		if (state)
		{
			activate(go.transform, compatibilityMode);
		}
		else
		{
			go.SetActive(false);
		}
	}

	/// <summary>Project addition: (de)activates the component's GameObject.</summary>
	public static void SetActive(Component component, bool state)
	{
		if (component != null)
		{
			SetActive(component.gameObject, state);
		}
	}

	/// <summary>Project addition: (de)activates the GameObject of every component (ParticleSystem[] binds here).</summary>
	public static void SetActive(Component[] components, bool state)
	{
		if (components == null)
		{
			return;
		}
		for (int i = 0; i < components.Length; ++i)
		{
			if (components[i] != null)
			{
				SetActive(components[i].gameObject, state);
			}
		}
	}

	public static bool GetActive(GameObject go)
	{
		return (go != null) && go.activeInHierarchy;
	}

	public static bool GetActive(Behaviour mb)
	{
		return (mb != null) && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	/// <summary>Sets the layer of the object and of all its children, recursively.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null)
		{
			return;
		}
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}

	/// <summary>The first component T on the object or on one of its parents.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		return FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	/// <summary>The camera that draws the given layer: a UICamera's camera first, then any camera.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int layer_mask = 1 << layer;
		for (int i = 0; i < UICamera.list.Count; ++i)
		{
			UICamera uic = UICamera.list[i];
			Camera cam = (uic != null) ? uic.cachedCamera : null;
			if (cam != null && (cam.cullingMask & layer_mask) != 0)
			{
				return cam;
			}
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & layer_mask) != 0)
		{
			return main;
		}
		Camera[] cameras = Camera.allCameras;
		if (cameras != null)
		{
			for (int i = 0; i < cameras.Length; ++i)
			{
				Camera cam = cameras[i];
				if (cam != null && (cam.cullingMask & layer_mask) != 0)
				{
					return cam;
				}
			}
		}
		return null;
	}

	/// <summary>NGUI: the depth used to order raycast hits: the widget's own depth, or else the lowest depth of the enabled
	/// widgets below the object (0 when there is none, int.MaxValue when they are all disabled).</summary>
	public static int CalculateRaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			return w.raycastDepth;
		}
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		if (widgets == null || widgets.Length == 0)
		{
			return 0;
		}
		int depth = int.MaxValue;
		for (int i = 0; i < widgets.Length; ++i)
		{
			if (widgets[i].enabled)
			{
				depth = Mathf.Min(depth, widgets[i].raycastDepth);
			}
		}
		return depth;
	}

	private static void activate(Transform t, bool compatibility_mode)
	{
		t.gameObject.SetActive(true);
		if (!compatibility_mode)
		{
			return;
		}
		int count = t.childCount;
		for (int i = 0; i < count; ++i)
		{
			if (t.GetChild(i).gameObject.activeSelf)
			{
				return;
			}
		}
		for (int i = 0; i < count; ++i)
		{
			activate(t.GetChild(i), true);
		}
	}
}
