/*
 * Backs one collection panel in the UI; CollectionDisplayData is a plain serializable bundle of
 * display fields. CollectionUI serves as both a named-value registry and a callback registry for
 * bindings, forwarding each interface call to private registries. It publishes the collection's
 * name, selection, per-prize counts, colors and prefabs, tier levels and upgrade availability as
 * SmartValues. init must be called first: it stores the collection and subscribes to collection
 * events, then attach_collection creates and fills the values. Later events, selection changes and
 * sells refresh them, and the select_prize and on_upgrade_button_clicked callbacks raise
 * on_prize_selected_event.
 */
using UnityEngine;

[System.Serializable]
public class CollectionDisplayData // used to pass data between different objects
{
	[SerializeField] public string collection_name = string.Empty;
	[SerializeField] public string prize_name = string.Empty;
	[SerializeField] public string base_bonus_text = string.Empty;
	[SerializeField] public string higher_tier_bonus_text = string.Empty;
	[SerializeField] public GameObject[] display_trinkets = null;
	[SerializeField] public int collection_value = 6;
}

public class CollectionUI : MonoBehaviour, ICDNamedValueRegistry, ICallbackRegistry 
{
	private const float TIER_EFFECT_SPARKLE_EMISSION_DURATION = 1.0f;
	private const float TIER_EFFECT_POST_EMISSION_LIFETIME = 3.0f;
	private const float MOVE_OFFSCREEN_DELTA_Y = 100.0f;
	private const float ATTACH_LOCK_ICON_DELAY = 0.1f;
	private const float LOWER_TIER_DELAY = 0.8f;
	static readonly Color SELECTED_COUNT_COLOR = Utility.COLOR_BLACK;
	static readonly Color UNCOLLECTED_COUNT_COLOR = Utility.COLOR_WHITE;
	static readonly Color COLLECTED_COUNT_COLOR = Utility.COLOR_YELLOW;
	
	/// <summary>
	/// Private registries that the explicit interface members below forward to, so callers reach
	/// them only through ICallbackRegistry and ICDNamedValueRegistry.
	/// </summary>
	private CallbackRegistry m_callbacks = new CallbackRegistry();
	private CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();

	/// <summary>
	/// Class-wide flag so the once-only listeners and the shared manager are set up by the first
	/// init, not once per instance.
	/// </summary>
	private static bool s_static_init_done = false;
    
    /// <summary>
    /// Set by the first instance to call init; every instance uses it to open the unlock popup.
    /// </summary>
    private static CollectionsManagerUI s_collections_manager_ui = null; 

	private Collection m_collection;
	
	private SmartValue<string> m_collection_name_value = null;
	/// <summary>
	/// Holds a 1-based prize number, since refresh_count_display compares it with i + 1.
	/// </summary>
	private SmartValue<int> m_selection_value;
	private SmartValue<int>[] m_prize_count_value = null;
	private SmartValue<int> m_tier_level_value;
	private SmartValue<int> m_tier_unlocked_level_value;
	
	private SmartValue<CDComparableColor>[] m_prize_color_value = null;
	private SmartValue<CDComparableGameObject>[] m_prize_prefab_value = null;
	
	private SmartValue<bool> m_upgrade_available_value = null;

	/// <summary>
	/// Guards setup_named_values so values and callbacks are created and registered once per
	/// instance.
	/// </summary>
	private bool m_init_named_values = false;
	private int m_current_tier = 0;

	[SerializeField] private string m_prize_line_name = string.Empty;

	public string PrizeLineName 
	{ 
		get 
		{ 
			return m_prize_line_name;
		} 
		protected set
		{
			m_prize_line_name = value;		
		}
	}
	
	public int CurrentTier
	{
		get
		{ 
			return m_current_tier;
		}
		private set 
		{
			m_current_tier = value;
		}
	}
	
	/// <summary>
	/// Raised with the collection's PrizeLineType and the chosen index; select_prize skips it when
	/// no collection is attached or nothing listens.
	/// </summary>
	public event System.Action<string, int> on_prize_selected_event;

	void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
	{
		m_callbacks.register_callback(name, callback);
	}

	bool ICallbackRegistry.call(string name, int index, GameObject game_object)
	{
		return m_callbacks.call(name, index, game_object);
	}

	void ICDNamedValueRegistry.register_value(string name, CDNamedValue value_in)
	{
		m_named_values.register_value(name, value_in);
	}

	CDNamedValue ICDNamedValueRegistry.get_named_value(string name)
	{
		return m_named_values.get_named_value(name);
	}

	T ICDNamedValueRegistry.get_named_value<T>(string name)
	{
		return m_named_values.get_named_value<T>(name);
	}

	void ICDNamedValueRegistry.output_debug_info()
	{
		m_named_values.output_debug_info();
	}

    /// <summary>
    /// The static-event subscriptions and manager capture happen once for the class; the
    /// per-instance subscriptions and attach_collection run on every call.
    /// </summary>
    public void init(Collection collection_script, CollectionsManagerUI collections_manager)
    {
		m_collection = collection_script;

		if (!s_static_init_done)
		{
			Collection.on_prize_bonus_level_changed_event += on_prize_bonus_level_changed_static_listener;
			Collection.on_prize_cannot_sell_event += on_prize_cannot_sell_static_listener;
			s_collections_manager_ui = collections_manager;
			s_static_init_done = true;
		}

		m_collection.on_tier_limit_loaded_event += on_tier_limit_loaded_listener;
		m_collection.on_tier_limit_unlock_event += on_tier_limit_unlock_listener;
		Collection.on_prize_bonus_level_changed_event += on_prize_bonus_level_changed_listener;
		Collection.on_prize_sold_event += on_prize_sold_listener;
		m_collection.on_prize_count_changed_event += refresh_count_display;
        attach_collection(collection_script);		
    }

	private void on_tier_limit_loaded_listener(int tier_limit)
	{
		update_tier_values();
	}

	private void on_tier_limit_unlock_listener(int tier_limit)
	{
		update_tier_values();
	}

	/// <summary>
	/// Each value is null-checked, so the method does nothing for values that setup_named_values
	/// has not created yet.
	/// </summary>
	private void update_tier_values()
	{
		if (m_collection != null)
		{
			if (m_upgrade_available_value != null)
			{
				m_upgrade_available_value.Value = m_collection.is_tier_unlock_available();
			}
			
			if (m_tier_unlocked_level_value != null)
			{
				m_tier_unlocked_level_value.Value = m_collection.TierLimit;
			}
			
			if (m_tier_level_value != null)	
			{
				m_tier_level_value.Value = m_collection.Tier;
			}
		}
	}

	// The bonus level for a colleciton line has changed. This might be due to selling a trinket or unlocking a new tier.
	public void on_prize_bonus_level_changed_static_listener(string prize_line_type, int bonus_level_before, int bonus_level_now)
	{
		// If it seems to have gotten smaller, assume we just sold a prize and play the sell sound effect.
		if (bonus_level_now < bonus_level_before)
		{
			// Subscribed only once for the class in init, so one sell sound plays per change
			// however many collection panels exist.
			Sound.Instance.play_sfx(Sound.SoundFX.Sell, 0.0f, 1.0f, false);			
		}		
	}
	
	/// <summary>
	/// Every panel refreshes its tier values on any line's change, but only the panel whose
	/// PrizeLineType matches updates CurrentTier and, on a drop, plays the relock sound after
	/// LOWER_TIER_DELAY (0.8 s).
	/// </summary>
	public void on_prize_bonus_level_changed_listener(string prize_line_type, int bonus_level_before, int bonus_level_now)
	{
		update_tier_values();

		if (m_collection.PrizeLineType != prize_line_type)
		{
			return;
		}
		
		CurrentTier = bonus_level_now;
		
		if (bonus_level_now < bonus_level_before)
		{
			Sound.Instance.play_sfx(Sound.SoundFX.CollectionRelocked, LOWER_TIER_DELAY, 1.0f, false);
		}
	}
	
	public static void on_prize_cannot_sell_static_listener()
	{
		Sound.Instance.play_sfx(Sound.SoundFX.CannotSell, 0.0f, 1.0f, false);
	}
	
	/// <summary>
	/// Removes the unlock subscription from the collection held so far before replacing it, then
	/// fills every named value: from the collection when there is one, otherwise with fixed
	/// placeholder values.
	/// </summary>
	private void attach_collection(Collection collection)
    {
		if (m_collection != null)
		{
			m_collection.on_tier_limit_unlock_event -= on_tier_limit_unlock_listener;
		}

		m_collection = collection;

		if (m_collection != null)
		{
			PrizeLineName = m_collection.CollectionDisplayInfo.collection_name;
		}
		
        // Must come before the assignments below, which dereference the values it creates.
        setup_named_values();
        if (m_collection == null)
        {
            m_collection_name_value.Value = "Name Goes Here";
            m_selection_value.Value = 2;
            for (int i = 0; i < Collection.MAX_PRIZE_TYPES; ++i)
            {
                m_prize_count_value[i].Value = 0;
				m_prize_prefab_value[i].Value = new CDComparableGameObject(null);
            }

			m_tier_level_value.Value = 2;
			m_tier_unlocked_level_value.Value = (int)Collection.Level.Level0;
			m_upgrade_available_value.Value = false;
        }
        else
        {
		    m_collection_name_value.Value = m_collection.CollectionDisplayInfo.collection_name;
            m_selection_value.Value = Collection.NO_PRIZE_SELECTED;
            for (int i = 0; i < Collection.MAX_PRIZE_TYPES; ++i)
            {
                m_prize_count_value[i].Value = m_collection.get_prize_count(i);
				m_prize_prefab_value[i].Value = new CDComparableGameObject(m_collection.get_prize_display_prefab(i));
            }
			
			// Pairs with the removal at the top of this method, so a later call moves the
			// subscription to the new collection.
			m_collection.on_tier_limit_unlock_event += on_tier_limit_unlock_listener;
			m_tier_level_value.Value = m_collection.Tier;
			m_tier_unlocked_level_value.Value = m_collection.TierLimit;			

			m_upgrade_available_value.Value = m_collection.is_tier_unlock_available();
        }
		
		refresh_count_display();
    }

    /// <summary>
    /// Creates each SmartValue that is still null, registers it under its own name so bindings can
    /// find it, and registers the two UI callbacks.
    /// </summary>
    private void setup_named_values()
    {        
        if (m_init_named_values)
        {
            return;
        }

        m_init_named_values = true;

        if (m_collection_name_value == null)
        {
            m_collection_name_value = new SmartValue<string>("PrizeCollectionName");
            m_named_values.register_value(m_collection_name_value.Name, m_collection_name_value);
        }

        if (m_selection_value == null)
        {
            m_selection_value = new SmartValue<int>("PrizeSelection");
            m_named_values.register_value(m_selection_value.Name, m_selection_value);
        }

		if (m_prize_count_value == null)
		{
			m_prize_count_value = new SmartValue<int>[Collection.MAX_PRIZE_TYPES];
		}

		if (m_prize_prefab_value == null)
		{
			m_prize_prefab_value = new SmartValue<CDComparableGameObject>[Collection.MAX_PRIZE_TYPES];
		}

		if (m_prize_color_value == null)
		{
			m_prize_color_value = new SmartValue<CDComparableColor>[Collection.MAX_PRIZE_TYPES];

            // The per-prize elements are created only inside this color-array branch. Names are
            // 1-based: i = 0 yields PrizeCount1, PrizeColor1 and PrizePrefab1.
            for (int i = 0; i < Collection.MAX_PRIZE_TYPES; ++i)
            {
				int prize_index = i + 1;
                m_prize_count_value[i] = new SmartValue<int>("PrizeCount" + prize_index.ToString());
				m_prize_color_value[i] = new SmartValue<CDComparableColor>("PrizeColor" + prize_index.ToString());
				m_prize_prefab_value[i] = new SmartValue<CDComparableGameObject>("PrizePrefab" + prize_index.ToString());

                m_named_values.register_value(m_prize_count_value[i].Name, m_prize_count_value[i]);
				m_named_values.register_value(m_prize_color_value[i].Name, m_prize_color_value[i]);
				m_named_values.register_value(m_prize_prefab_value[i].Name, m_prize_prefab_value[i]);
            }
        }

		if (m_tier_level_value == null)
		{
			m_tier_level_value = new SmartValue<int>("TierLevel");
			m_named_values.register_value(m_tier_level_value.Name, m_tier_level_value);
		}

		if (m_tier_unlocked_level_value == null)
		{
			m_tier_unlocked_level_value = new SmartValue<int>("TierUnlockedLevel");
			m_named_values.register_value(m_tier_unlocked_level_value.Name, m_tier_unlocked_level_value);
		}

		if (m_upgrade_available_value == null)
		{
			m_upgrade_available_value = new SmartValue<bool>("UpgradeAvailable");
			m_named_values.register_value(m_upgrade_available_value.Name, m_upgrade_available_value);
		}

        m_callbacks.register_callback("select_prize", select_prize);
        m_callbacks.register_callback("on_upgrade_button_clicked", on_upgrade_button_clicked);
    }

    /// <summary>
    /// Empties the named-value registry and drops every SmartValue reference; it indexes the
    /// per-prize arrays, so it needs setup_named_values to have run.
    /// </summary>
    private void reset()
    {
        m_named_values.clear_values();
        m_collection_name_value = null;
        m_selection_value = null;

        for (int i = 0; i < Collection.MAX_PRIZE_TYPES; ++i)
        {
            m_prize_count_value[i] = null;
			m_prize_color_value[i].Value = null;
			m_prize_prefab_value[i].Value = null;
			m_prize_color_value[i] = null;
			m_prize_prefab_value[i] = null;
        }

        m_prize_count_value = null;
		m_prize_color_value = null;
		m_prize_prefab_value = null;

		m_tier_level_value = null;
		m_tier_unlocked_level_value = null;

		m_upgrade_available_value = null;
    }	

	public void on_prize_sold_listener(int sell_value)
	{
		Sound.Instance.play_sfx(Sound.SoundFX.Sell, 0.0f, 1.0f, false);
		refresh_count_display();
	}
	
	public void select_prize(int index, GameObject game_object)
	{
		if (on_prize_selected_event != null && m_collection != null)
		{
			on_prize_selected_event(m_collection.PrizeLineType, index);
		}
	}

	/// <summary>
	/// Clears the selection through select_prize with index 0 before opening the unlock popup via
	/// the manager stored by the first init.
	/// </summary>
	private void on_upgrade_button_clicked(int index, GameObject game_object)
	{
		select_prize(0, null);
		if (m_collection != null) 
		{
			s_collections_manager_ui.show_unlock_tiers_popup(m_collection);
		}
	}

    /// <summary>
    /// Only the panel whose PrizeLineType matches the name takes the index; every other panel falls
    /// back to NO_PRIZE_SELECTED, then counts, colors and tier values are refreshed.
    /// </summary>
    public void on_selection_change(string collection_name, int prize_index)
    {
        if (m_collection == null || m_selection_value == null)
        {
            return;
        }

        if (m_collection.PrizeLineType == collection_name)
        {
            m_selection_value.Value = prize_index;
        }
        else
        {
            m_selection_value.Value = Collection.NO_PRIZE_SELECTED;
        }
		
		refresh_count_display();
		update_tier_values();
    }
	
	/// <summary>
	/// Needs the per-prize arrays from setup_named_values whenever a collection is attached. Colors
	/// follow a fixed precedence, selected before empty before collected, so with selection 2 the
	/// second prize shows SELECTED_COUNT_COLOR even at a count of 0.
	/// </summary>
	public void refresh_count_display()
	{
		if (m_collection != null)
		{
			for (int i = 0; i < Collection.MAX_PRIZE_TYPES; ++i)
            {
                m_prize_count_value[i].Value = m_collection.get_prize_count(i);
			
				if (m_selection_value.Value == (i + 1))
				{
					m_prize_color_value[i].Value = new CDComparableColor(SELECTED_COUNT_COLOR);
				}
				else if (m_collection.get_prize_count(i) <= 0)
				{
					m_prize_color_value[i].Value = new CDComparableColor(UNCOLLECTED_COUNT_COLOR);
				}
				else
				{
					m_prize_color_value[i].Value = new CDComparableColor(COLLECTED_COUNT_COLOR);
				}
			}
		}
	}

	/// <summary>
	/// This method and will_selling_lock_bonus both require an attached collection and pass the
	/// index through unchanged.
	/// </summary>
	public void sell_button_clicked(int index)
	{
		m_collection.sell_trinket(index);
	}

	public bool will_selling_lock_bonus(int prize_index)
	{
		return m_collection.will_selling_lock_bonus(prize_index);
	}
}
