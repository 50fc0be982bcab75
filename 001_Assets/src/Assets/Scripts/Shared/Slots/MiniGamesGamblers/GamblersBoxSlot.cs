/*
 * Holds one reward slot's sprite, label and text, remembers its starting transform so reset can
 * restore it after animation, and exposes bounds that follow the slot's current local position.
 */
using UnityEngine;

public class GamblersBoxSlot : MonoBehaviour
{
	[SerializeField]
	private UISprite m_sprite;

	[SerializeField]
	private UILabel m_label;

	private Vector3 m_default_position;

	private Vector3 m_default_scale;

	private Bounds m_bounds;

	public string Description { get; set; }

	public string RewardIdentifier { get; set; }

	public Transform CachedTransform { get; private set; }

	public UISprite Sprite
	{
		get
		{
			return m_sprite;
		}
	}

	public UILabel RewardAmountLabel
	{
		get
		{
			return m_label;
		}
	}

	/// <summary>
	/// Size comes from the sprite's local scale captured in Awake; the center is refreshed from the
	/// slot's own local position on every read, not from the sprite's.
	/// </summary>
	public Bounds Bounds
	{
		get
		{
			m_bounds.center = CachedTransform.localPosition;
			return m_bounds;
		}
	}

	private void Awake()
	{
		CachedTransform = base.transform;
		m_default_position = CachedTransform.localPosition;
		m_default_scale = CachedTransform.localScale;
		Vector3 localPosition = m_sprite.cachedTransform.localPosition;
		float x = m_sprite.cachedTransform.localScale.x;
		float y = m_sprite.cachedTransform.localScale.y;
		m_bounds = new Bounds(localPosition, new Vector3(x, y, 1f));
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		Utility.serialized_field_null_check(this);
	}

	public void set_sprite_data(UISprite sprite)
	{
		if (sprite != null)
		{
			m_sprite.atlas = sprite.atlas;
			m_sprite.spriteName = sprite.spriteName;
		}
	}

	/// <summary>
	/// Restores the position and scale captured in Awake and makes the sprite fully opaque again.
	/// </summary>
	public void reset()
	{
		CachedTransform.localPosition = m_default_position;
		CachedTransform.localScale = m_default_scale;
		m_sprite.alpha = 1f;
	}
}
