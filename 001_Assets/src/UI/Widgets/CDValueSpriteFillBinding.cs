using UnityEngine;

// Fills a sprite according to the value. Max value is used as filled, min value is used as empty.

public class CDValueSpriteFillBinding : CDValueFloatBinding
{
	private UISprite m_filled_sprite;

	/// <summary>
	/// int.MinValue and int.MaxValue mean no clamping on that side.
	/// </summary>
	[SerializeField] private float m_min_value = int.MinValue;
	[SerializeField] private float m_max_value = int.MaxValue;

	public override void Awake()
	{
		base.Awake();

		m_filled_sprite = gameObject.GetComponent<UISprite>();
	}

	private float get_percentage_conversion(float data)
	{
		// Equal bounds would divide by zero, so the fill is 0.
		if (System.Math.Abs( m_max_value - m_min_value ) < float.Epsilon)
		{
			// Invalid input.
			return 0.0f;
		}

		// For example, with min 0 and max 200, a value of 50 gives a fill of 0.25.
		return ( data - m_min_value ) / ( m_max_value - m_min_value);
	}

	protected override void trigger_binding(GameObject game_object, float new_value)
	{
		// clamp value
		if (m_min_value != int.MinValue &&
			new_value < m_min_value)
		{
			new_value = m_min_value;
		}

		if (m_max_value != int.MaxValue &&
			new_value > m_max_value)
		{
			new_value = m_max_value;
		}

		// Clamping runs first, but nothing is applied without a UISprite on this object.
		if (m_filled_sprite == null)
		{
			return;
		}

		m_filled_sprite.fillAmount = get_percentage_conversion(new_value);
	}
}
