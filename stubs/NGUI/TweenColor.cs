// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's TweenColor: fades a color from `from` to `to`. The target is the UIWidget on the object,
// else the Renderer's material color, else the first UIWidget below the object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	private bool m_cached = false;
	private UIWidget m_widget;
	private Material m_material;

	private void cache()
	{
		m_cached = true;
		m_widget = GetComponent<UIWidget>();
		if (m_widget != null)
		{
			return;
		}
		Renderer ren = GetComponent<Renderer>();
		if (ren != null)
		{
			m_material = ren.material;
		}
		if (m_material == null)
		{
			m_widget = GetComponentInChildren<UIWidget>();
		}
	}

	public Color value
	{
		get
		{
			if (!m_cached)
			{
				cache();
			}
			if (m_widget != null)
			{
				return m_widget.color;
			}
			if (m_material != null)
			{
				return m_material.color;
			}
			return Color.black;
		}
		set
		{
			if (!m_cached)
			{
				cache();
			}
			if (m_widget != null)
			{
				m_widget.color = value;
			}
			else if (m_material != null)
			{
				m_material.color = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = new Color(lerp(from.r, to.r, factor), lerp(from.g, to.g, factor), lerp(from.b, to.b, factor), lerp(from.a, to.a, factor));
	}
}
