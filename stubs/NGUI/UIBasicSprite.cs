// NGUI replacement (stubs/NGUI): own code written from the game's calls, not NGUI's source.
// Stands in for NGUI's UIBasicSprite, the base of UISprite, UITexture and UI2DSprite: the sprite type and
// the fill state (fillAmount 0..1) that a Filled sprite draws.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Tiled,
		Filled,
	}

	[SerializeField] protected Type m_type = Type.Simple;
	[SerializeField] protected float m_fill_amount = 1f;

	public virtual Type type
	{
		get { return m_type; }
		set { m_type = value; }
	}

	/// <summary>How much of a Filled sprite is drawn, clamped to 0..1.</summary>
	public float fillAmount
	{
		get { return m_fill_amount; }
		set { m_fill_amount = Mathf.Clamp01(value); }
	}

	/// <summary>The size of the sprite's source in pixels, or false when it has none.</summary>
	protected abstract bool get_source_size(out int source_width, out int source_height);

	/// <summary>NGUI: on top of UIWidget's snapping, a Simple or Filled sprite takes its source's size (rounded up to even).</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (m_type == Type.Tiled)
		{
			return;
		}
		int w;
		int h;
		if (!get_source_size(out w, out h))
		{
			return;
		}
		if (m_type == Type.Simple || m_type == Type.Filled)
		{
			if ((w & 1) == 1)
			{
				++w;
			}
			if ((h & 1) == 1)
			{
				++h;
			}
			width = w;
			height = h;
		}
	}
}
