using UnityEngine;

/// The component on the puzzle piece prefab.
public class PuzzlePiece : MonoBehaviour
{
    public const int DEFAULT_LEGACY_ID = -1;

    [SerializeField] private string  m_identifier;                // A name that identifies this specific puzzle piece. Must match a reference in PuzzlePieceCollection.
    [SerializeField] private string  m_metrics_id;                // An id that is unique between piece. Usually the same Identifier just with dashes
    [SerializeField] private int     m_legacy_piece_id = DEFAULT_LEGACY_ID; // backwards compatibility to old save states
    [SerializeField] private int     m_max_collected = 1;         // The maximum number of pieces that can be collected for this puzzle item. Oftentimes, 1.
    [SerializeField] private ResourceID m_resource_id;            // The resource path to the prefab itself.
    [SerializeField] private Texture m_piece_collected_icon_texture;    // The icon texture used in the puzzle pieces screen, shown when collected.
    [SerializeField] private Texture m_piece_uncollected_icon_texture;  // The icon texture used in the puzzle pieces screen, shown when not collected.
    [SerializeField] private string m_scrolling_marker_target_name;  // The name of the marker to jump to when the piece is collected.
    
    private SmartValue<int>  m_num_collected = new SmartValue<int>("NumCollected", 0);   // How many are collected? There will always be a save state for this puzzle; this is a record of what is saved.
    public int NumCollected
    {
        get { return m_num_collected.Value; }
        private set { m_num_collected.Value = value; }
    }

    public SmartValue<int> NumCollectedValue
    {
        get { return m_num_collected; }
    }

    private SmartValue<bool> m_is_collected = new SmartValue<bool>("IsCollected", false);

    public SmartValue<bool> IsCollectedValue
    {
        get { return m_is_collected; }
    }

    public int NumCollectedMax
    {
        get { return m_max_collected; }
    }

    public int LegacyId
    {
        get { return m_legacy_piece_id; }
    }

    public string Identifier    // Identifier used to look up this puzzle piece in the PieceCollection.
    {
        get { return m_identifier; }
    }
    
    private bool m_loaded;
    private int m_num_items_on_playing_field;
    public bool IsOnField
    {
        get { return m_num_items_on_playing_field > 0; }
    }

    public Texture PieceCollectedIconTexture
    {
        get { return m_piece_collected_icon_texture; }
    }

    public Texture PieceUncollectedIconTexture
    {
        get { return m_piece_uncollected_icon_texture; }
    }

    public string ScrollingPanelTarget
    {
        get { return m_scrolling_marker_target_name; }
    }

    public ResourceID ResourceID
    {
        get { return m_resource_id; }
    }

    public bool HasPiecesToSpawn
    {
        get
        {
            return (NumCollected + m_num_items_on_playing_field) < NumCollectedMax;
        }
    }

    /// Init
    void Start()
    {
#if UNITY_EDITOR
        validity_checks();
#endif
    }

    /// Ensure piece is set up properly
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (string.IsNullOrEmpty(Identifier))
        {
            Debug.LogError(gameObject.name + ": Identifier is empty", this);
        }

        if (string.IsNullOrEmpty(m_metrics_id))
        {
            Debug.LogError(gameObject.name + ": m_metrics_id is invalid", this);
        }

        if (NumCollectedMax < 1)
        {
            Debug.LogError(gameObject.name + ": NumCollectedMax is invalid", this);
        }

        if(!this.ResourceID.IsValid)
        {
            Debug.LogError(gameObject.name + ": Invalid ResourceID!", this);
        }
    }

    /// Save how many pieces we've collected.
    public void save(string board_id)
    {
        // If load() has not been called yet then we don't know if we're a boss modified puzzle or not.  Don't save anything.  
        // The issue that can happen is that boss battles are loaded only after the puzzle piece data has been loaded.  So if this code is run 
        // before boss modifiers have been loaded no proper NumCollectedMax values that take boss modifiers into account will have been
        // initialised into the piece data.

        if (!m_loaded)
        {
            return;
        }

        string key = build_save_key_helper(board_id);

        // Clamp the number?
        if (NumCollected < 0)
        {
            NumCollected = 0;
        }

        // Save the play data.
        PlayerPrefs.SetInt(key, NumCollected);
    }

    /// Load how many pieces we've collected.
    public void load(int legacy_board_id, string board_id)
    {
        string key = build_save_key_helper(board_id);
        if (!PlayerPrefs.HasKey(key))
        {
            key = build_legacy_save_key(legacy_board_id);
        }

        // Load the piece.
        NumCollected = PlayerPrefs.GetInt(key, 0);
        if (NumCollected < 0)
        {
            NumCollected = 0;
        }

        IsCollectedValue.Value = NumCollected > 0;
        m_loaded = true;
    }

    string build_legacy_save_key(int legacy_board_id)
    {
        return "Puzzle_" + legacy_board_id + "_" + LegacyId;
    }

    string build_save_key_helper(string board_id)
    {
        return "Puzzle." + board_id + "_" + Identifier;
    }
    
    /// Class API: collect a single item.
    public void collect_item(ItemCollectable item)
    {
        // Just in case.
        if (item == null)
        {
            return;
        }

        // Decrement in-play item count.
        if (m_num_items_on_playing_field > 0)
        {
            m_num_items_on_playing_field--;
        }
        
        // Only count the item if the maximum number hasn't been collected yet.
        if (NumCollected < NumCollectedMax)
        {
            // Increment the counter...
            NumCollected++;
            IsCollectedValue.set_time_tracked_value(NumCollected > 0);

            // Give out awards...
            RewardBase.give_all_rewards(gameObject, NumCollected - 1);
        }

        item.prepare_for_deletion();
        
        // Destroy it.
        Destroy(item.gameObject);

        MonoBehaviourSingleton<ResourceManager>.Instance.unload_unused_assets_next_frame();
    }

    /// Class API: sometimes items enter a gutter.  No rewards are given.
    public void gutter_item(ItemCollectable item)
    {
        if (item == null)
        {
            return;
        }

        // Decrement in-play item count.
        if (m_num_items_on_playing_field > 0)
        {
            m_num_items_on_playing_field--;
        }
        
        item.prepare_for_deletion();
        Destroy(item.gameObject);

        MonoBehaviourSingleton<ResourceManager>.Instance.unload_unused_assets_next_frame();
    }
        /// Class API: called when an item cannot be swapped.
    public void discard_item(ItemCollectable item)
    {
        if (item == null)
        {
            return;
        }
        
        gutter_item(item);
    }
    
    /// Try to spawn. If doing a display, the prefab itself is returned.
    public ItemCollectable try_to_get_item(string board_id, string board_metrics_id, bool display_only)
    {
        ItemCollectable new_item = create_item(board_id, board_metrics_id, display_only);
        if (display_only == false && new_item != null)
        {
            // Initial Activator Group
            Activator.activate_all_activators(new_item, Activator.TriggerType.OnSpawn);
        }

        return new_item;
    }
    
    /// Create a new item, or return the prefab's item when only displaying.
    public ItemCollectable create_item(string board_id, string board_metrics_id, bool display_only)
    {
        if (!HasPiecesToSpawn)
        {
            return null;
        }
        
        if(display_only)
        {
            GameObject test = MonoBehaviourSingleton<ResourceManager>.Instance.load_prefab(this.ResourceID);
            return test.GetComponent<ItemCollectable>();
        }

        GameObject new_obj = MonoBehaviourSingleton<ResourceManager>.Instance.create(this.ResourceID, null, false);

        // If instantiation fails (happened), don't get upset.
        if (new_obj == null) 
        {
            return null;
        }
        
        ItemCollectable item = new_obj.GetComponent<ItemCollectable>();
        if (item == null)
        {
            // Get rid of that nasty, nasty empty item, as quickly as possible.
            GameObject.Destroy(new_obj);
            MonoBehaviourSingleton<ResourceManager>.Instance.unload_unused_assets_next_frame();
            return null;
        }

        m_num_items_on_playing_field++;
        item.GroupId = board_id;
        item.ItemId = Identifier;
        item.MetricsId = board_metrics_id + m_metrics_id;
        
        return item;
    }
}
