// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UIRect, the base of widgets and panels: cached transform and the alpha that
// cascades down the hierarchy (finalAlpha = own alpha x the nearest parent rect's finalAlpha).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	private Transform m_cached_transform;
	private GameObject m_cached_game_object;

	public Transform cachedTransform
	{
		get
		{
			if (m_cached_transform == null)
			{
				m_cached_transform = transform;
			}
			return m_cached_transform;
		}
	}

	public GameObject cachedGameObject
	{
		get
		{
			if (m_cached_game_object == null)
			{
				m_cached_game_object = gameObject;
			}
			return m_cached_game_object;
		}
	}

	/// <summary>The rect's own alpha (0..1).</summary>
	public abstract float alpha { get; set; }

	/// <summary>The nearest UIRect above this object (NGUI: found from the parent transform up).</summary>
	public UIRect parent
	{
		get
		{
			Transform p = cachedTransform.parent;
			return (p != null) ? NGUITools.FindInParents<UIRect>(p) : null;
		}
	}

	/// <summary>Alpha as drawn: own alpha times the parent rect's final alpha.</summary>
	public virtual float finalAlpha
	{
		get
		{
			UIRect p = parent;
			return (p != null) ? p.finalAlpha * alpha : alpha;
		}
	}
}
