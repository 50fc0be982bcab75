/*
 * Manages the prize preview in a collection info panel. Awake registers four shared named values
 * in the root registry with empty or false defaults, and the four properties read and write them.
 * set_selected_prize_object replaces the shown prize with a fresh copy of a prefab. The copy is
 * stripped of non-visual components and placed at the spawn point.
 */
using UnityEngine;

public class CollectionInfoWidget : MonoBehaviour
{
	[SerializeField] private Transform m_spawn_point_transform;
	[SerializeField] private float m_scale_multiplier;

	private NamedValueBool m_selling_will_lock;
	private NamedValueBool m_can_sell;
	private NamedValueString m_tier_reward_text;
	private NamedValueString m_sell_text;

	private GameObject m_graphical_prize = null;

	public string SellText
	{
		get { return m_sell_text.Value;  }
		set { m_sell_text.Value = value; }
	}
	
	public bool SellingWillLock
	{
		get { return m_selling_will_lock.Value; }
		set { m_selling_will_lock.Value = value; }
	}
	
	public string TierRewardText
	{
		get { return m_tier_reward_text.Value; }
		set { m_tier_reward_text.Value = value; }
	}
	
	public bool CanSell 
	{
		get { return m_can_sell.Value; }
		set { m_can_sell.Value = value; }
	}

	/// <summary>
	/// The properties only work once Awake has run, because the named-value fields are null until
	/// it assigns them.
	/// </summary>
	public void Awake()
	{
		m_sell_text               = NamedValueRegistry.Root.set_string("CollectionInfoWidgetUI.SellText",             string.Empty);
		m_can_sell                = NamedValueRegistry.Root.set_bool("CollectionInfoWidgetUI.CanSell",               false);
		m_selling_will_lock       = NamedValueRegistry.Root.set_bool("CollectionInfoWidgetUI.SellingWillLock",       false);
		m_tier_reward_text        = NamedValueRegistry.Root.set_string("CollectionInfoWidgetUI.TierRewardText",       string.Empty);
	}

	/// <summary>
	/// Passing null only clears the current prize. A non-null prefab first destroys the old copy,
	/// so at most one copy is kept.
	/// </summary>
	public void set_selected_prize_object(GameObject prefab_source)
	{
		if (m_graphical_prize != null)
		{
			// Remove the old prize if it exists
			Destroy(m_graphical_prize);
			m_graphical_prize = null;
		}

		if (prefab_source != null)
		{
			m_graphical_prize = Instantiate(prefab_source) as GameObject;
			if (m_graphical_prize != null)
			{
				// This is a big hack to remove things like collider and rigidbodys from recharge screen prize
				UnityHelper.destroy_non_visual_components_recursive(m_graphical_prize);

				// The copy takes this widget's layer so that the camera which renders the panel
				// also renders the prize.
				m_graphical_prize.layer = gameObject.layer;
				// The copy is parented to the spawn point's parent and given the spawn point's
				// local position, so it sits exactly on the spawn point.
				m_graphical_prize.transform.parent = m_spawn_point_transform.parent.transform;
				m_graphical_prize.transform.localPosition = m_spawn_point_transform.localPosition;

				// zero or identity multiplier do nada
				if (!Mathf.Approximately(m_scale_multiplier, 0f))
				{
					// With a multiplier of 2, a prefab scaled (1,1,1) ends up at (2,2,2).
					m_graphical_prize.transform.localScale *= m_scale_multiplier;
				}
			}
		}
	}
}
