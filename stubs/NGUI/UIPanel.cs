// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UIPanel: the container that draws the widgets below it. Keeps its alpha (0..1, fades
// the widgets below it through finalAlpha), its depth (orders raycast hits, see UICamera) and its clip region.
// A disabled panel hides its widgets (UIWidget.isVisible) and they take no taps.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] private float m_alpha = 1f;
	[SerializeField] private int m_depth = 0;
	[SerializeField] private Vector4 m_clip_range = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	/// <summary>NGUI: the clipping rectangle (x, y = centre, z = width, w = height) in the panel's local space.</summary>
	public Vector4 baseClipRegion
	{
		get { return m_clip_range; }
		set { m_clip_range = value; }
	}
}
