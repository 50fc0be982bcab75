using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

[System.Serializable]
public class ItemCollectableID
{
	public string SystemID;
	public string GroupID;
	public string ItemID;
	
	/// <summary>
	/// Throws if id is null.
	/// </summary>
	public ItemCollectableID(ItemCollectableID id)
	{
		SystemID = id.SystemID;
		GroupID = id.GroupID;
		ItemID = id.ItemID;
	}
	
	public ItemCollectableID(string system_id, string group_id, string item_id)
	{
		SystemID = system_id;
		GroupID = group_id;
		ItemID = item_id;
	}
	
	public bool IsEmpty
	{
		get
		{
			return string.IsNullOrEmpty(SystemID) && string.IsNullOrEmpty(GroupID) && string.IsNullOrEmpty(ItemID);
		}
	}
	
	/// <summary>
	/// Null and "" count as different here, while IsEmpty treats both as empty.
	/// </summary>
	public override bool Equals(object obj)
	{
		ItemCollectableID return_id = obj as ItemCollectableID;
		
		if (return_id == null)
		{
			return false;
		}
		
		return (SystemID == return_id.SystemID) && (GroupID == return_id.GroupID) && (ItemID == return_id.ItemID);
	}
	
	public static bool operator==(ItemCollectableID id1, ItemCollectableID id2)
	{
		// If both are null, or both are same instance, return true.
		if (System.Object.ReferenceEquals(id1, id2))
			
		{
			return true;
		}
		
		// If one is null, but not both, return false.
		if (((object)id1 == null) || ((object)id2 == null))
		{
			return false;
		}
		
		// Return true if the fields match:
		return (id1.SystemID == id2.SystemID) && (id1.GroupID == id2.GroupID) && (id1.ItemID == id2.ItemID);
	}
	
	public static bool operator !=(ItemCollectableID obj1, ItemCollectableID obj2)
	{
		return (!(obj1 == obj2));
	}
	
	public override int GetHashCode()
	{
		// Hashes are multiplied, and a null field counts as 1. Equal ids always hash equal.
		int result = (SystemID == null) ? 1 : SystemID.GetHashCode();
		result *= (GroupID == null) ? 1 : GroupID.GetHashCode();
		result *= (ItemID == null) ? 1 : ItemID.GetHashCode();
		return result;
	}
	
	public override string ToString()
	{
		return SystemID + "." + GroupID + "." + ItemID;
	}
}

public class ItemCollectable : MonoBehaviour
{
	[SerializeField] private string m_system_id;
	[SerializeField] private string m_group_id;
	[SerializeField] private string m_item_id;
	[SerializeField] private string m_metrics_id;
	[SerializeField] private string m_display_name;
	
	private string m_current_metrics_id; // We'll only use this as the metrics ID when it's specifically set via the encapsulated property.
	private Transform m_cached_transform;
	/// <summary>
	/// -1 means no FTUE index. Only values above -1 are saved.
	/// </summary>
	private int m_ftue_index = -1;
	
	public int FTUEIndex { get { return m_ftue_index; } set { m_ftue_index = value; } }
	
	// System + Group + Item ID
	public ItemCollectableID ItemCollectableID { get { return new ItemCollectableID(SystemId, GroupId, ItemId); } }
	public virtual string SystemId { get { return m_system_id; } }
	public virtual string GroupId	{ get { return m_group_id; } set { m_group_id = value; } }
	public virtual string ItemId { get { return m_item_id; } set { m_item_id = value; } }
	public virtual string MetricsId
	{
		get
		{
			// If the instance metrics id has not been set, default to the serialized field.
			if (string.IsNullOrEmpty(m_current_metrics_id))
			{
				m_current_metrics_id = m_metrics_id;	
			}
			
			return m_current_metrics_id;
		}
		set
		{
			m_current_metrics_id = value;
		}
	}
	public virtual string DisplayName { get { return m_display_name; } set { m_display_name = value; } }
	
	public event System.Action<ItemCollectable> on_delete_event;
	
	// ========================================
	// UNITY EVENTS
	
	protected virtual void Awake()
	{
		m_cached_transform = transform;
	}
	
	// ========================================
	// PUBLIC
	
	public void prepare_for_deletion()
	{
		// Notify any listeners
		if (on_delete_event != null)
		{
			on_delete_event(this);
		}
	}

	// ------------------
	// VALIDITY CHECKS	
	
	// This should not be performed at runtime as we should be doing validation at design-time the majority of the time
	[Conditional("UNITY_EDITOR")]
	void validity_checks()
	{
		if (string.IsNullOrEmpty(SystemId))
		{
			Debug.LogError("ItemCollectable(" + this.name + "): SystemId is null!");
		}
		if (string.IsNullOrEmpty(GroupId))
		{
			Debug.LogError("ItemCollectable(" + this.name + "): GroupId is null!");
		}

		MeshFilter mesh_filter = GetComponent<MeshFilter>();
		if (mesh_filter != null)
		{
			if (mesh_filter.sharedMesh == null)
			{
				Debug.LogError("ItemCollectable(" + this.name + "): MeshFilter mesh is null!");
			}
		}
		
		MeshCollider mesh_collider = GetComponent<MeshCollider>();
		if (mesh_collider != null)
		{
			if (mesh_collider.sharedMesh == null)
			{
				Debug.LogError("ItemCollectable(" + this.name + "): MeshCollider mesh is null!");
			}
		}
	}

	// ------------------
	// SAVING / LOADING
	
	// Save KEY creation
	private static string build_item_save_key_base_prefix(string machine_name, int index)
	{
		// With an empty machine name every key becomes just its suffix, such as ".SystemID", so
		// all items share the same keys.
		if (string.IsNullOrEmpty(machine_name))
		{
			return string.Empty;
		}
		// The index is padded to two digits, so 7 gives "Machine.Item[07]". 123 stays "123".
		return machine_name + ".Item[" + index.ToString("00") + "]";
	}
	private static string build_item_system_id_save_key(string machine_name, int index)
	{
		return build_generic_postfix_key(machine_name, index) + ".SystemID";
	}
	private static string build_item_group_id_save_key(string machine_name, int index)
	{
		return build_generic_postfix_key(machine_name, index) + ".GroupID";
	}
	private static string build_item_item_id_save_key(string machine_name, int index)
	{
		return build_generic_postfix_key(machine_name, index) + ".ItemID";
	}
	private static string build_item_metrics_id_save_key(string machine_name, int index)
	{
		return build_generic_postfix_key(machine_name, index) + ".MetricsID";
	}
	private static string build_item_ftue_index_save_key(string machine_name, int index)
	{
		return build_generic_postfix_key(machine_name, index) + ".FTUEIndex";
	}
	private static string build_item_old_item_id_index_save_key(string machine_name, int index)
	{
		return build_generic_postfix_key(machine_name, index) + ".FormerItemId";
	}

	protected static string build_generic_postfix_key(string machine_name, int index)
	{
		if (string.IsNullOrEmpty(machine_name))
		{
			return string.Empty;
		}
		return build_item_save_key_base_prefix(machine_name, index);
	}
	
	//--------------------
	public static ItemCollectableID get_item_collectable_id_from_save_key(string machine_name, int index)
	{
		// These keys match the ones save_from_index writes.
		string system_id_save_key	= build_item_save_key_base_prefix(machine_name, index) + ".SystemID";
		string group_id_save_key	= build_item_save_key_base_prefix(machine_name, index) + ".GroupID";
		string item_id_save_key		= build_item_save_key_base_prefix(machine_name, index) + ".ItemID";
		
		string system_id	= PlayerPrefs.GetString(system_id_save_key, string.Empty);
		string group_id	= PlayerPrefs.GetString(group_id_save_key, string.Empty);
		string item_id	= PlayerPrefs.GetString(item_id_save_key, string.Empty);
		
		// This object is an identifying thing, as the system_id must be valid
		if (string.IsNullOrEmpty(system_id))
		{
			return null;
		}
		
		// Technically, group IDs are only sensible for a limited number of item systems, but lets just include it for consistency rather than trying to special-case the virtual save key build functions.
		if (string.IsNullOrEmpty(group_id))
		{
			return null;
		}
		
		return new ItemCollectableID(system_id, group_id, item_id);
	}
	
	//--------------------
	public void save_from_index(string machine_name, int index, bool save_transform = true)
	{
		if (save_transform)
		{
			PlayerPrefHelper.save_transform(m_cached_transform, build_item_save_key_base_prefix(machine_name, index) );
		}
	
		PlayerPrefs.SetString( build_item_system_id_save_key(machine_name, index), SystemId);
		PlayerPrefs.SetString( build_item_group_id_save_key(machine_name, index), GroupId );
		PlayerPrefs.SetString( build_item_item_id_save_key(machine_name, index), ItemId );
		
		string metrics_id_save_key	= build_item_metrics_id_save_key(machine_name, index);
		
		// To save space, only serialize the metrics id changed (at this point in time, only changed for Haunted transforms) in a save slot
		if (m_current_metrics_id != m_metrics_id)
		{
			PlayerPrefs.SetString( metrics_id_save_key, MetricsId );
			if (Platforms.IsHaunted)
			{
				HauntedItemTypePrize prize = this as HauntedItemTypePrize;
				if (null != prize)
				{
					// The pre-transform item id is only kept alongside a changed metrics id, which
					// delete_from_index relies on.
					PlayerPrefs.SetString( build_item_old_item_id_index_save_key(machine_name, index), prize.item_id_before_transform);
				}
			}
		}
		else
		{
			// Remove the key from the save file, in case the player has transformed to full moon mode and transformed back to regular mode
			// If the metrics on this is different to the serialized one, it needs to be serialized
			// Could happen if the player transforms and then transforms back to non full-moon mode, without quitting the game.
			// Happens a lot in dev, but could occur in non dev use as well
			if (PlayerPrefs.HasKey(metrics_id_save_key))
			{
				PlayerPrefs.DeleteKey(metrics_id_save_key);
			}
		}

		if (m_ftue_index > -1)
		{
			PlayerPrefs.SetInt( build_item_ftue_index_save_key(machine_name, index), m_ftue_index );
		}
	}
	
	//--------------------
	public void load_from_index(string machine_name, int index)
	{
		// Only the transform, metrics id and FTUE index are restored here. The ids are read by
		// get_item_collectable_id_from_save_key.
		PlayerPrefHelper.load_transform( ref m_cached_transform, build_item_save_key_base_prefix(machine_name, index) );

		// If the metrics ID key is valid, use it instead of the serialized one.
		string metrics_id_save_key	= build_item_metrics_id_save_key(machine_name, index);
		
		// Only save the metrics id when it's changed (at this point in time, only changed for Haunted transforms) in a save slot
		if (PlayerPrefs.HasKey(metrics_id_save_key))
		{
			MetricsId = PlayerPrefs.GetString(metrics_id_save_key);
			if (Platforms.IsHaunted)
			{
				HauntedItemTypePrize prize = this as HauntedItemTypePrize;
				if (null != prize)
				{
					string old_item_save_key = build_item_old_item_id_index_save_key(machine_name, index);
					if (PlayerPrefs.HasKey(old_item_save_key))
					{
						prize.item_id_before_transform = PlayerPrefs.GetString(old_item_save_key);
					}
				}
			}
		}

		// A missing key gives -1, meaning no index.
		m_ftue_index = PlayerPrefs.GetInt( build_item_ftue_index_save_key(machine_name, index), -1 );
	}
	
	//--------------------
	public static bool delete_from_index(string machine_name, int index)
	{
		// Returns true if any id, metrics or FTUE key existed. The transform is only deleted in
		// that case.
		bool found_valid_saved_data = false;
		
		string system_id_save_key		= build_item_system_id_save_key(machine_name, index);
		if (PlayerPrefs.HasKey(system_id_save_key))
		{
			found_valid_saved_data = true;
			PlayerPrefs.DeleteKey(system_id_save_key);
		}

		string group_id_save_key		= build_item_group_id_save_key(machine_name, index);
		if (PlayerPrefs.HasKey(group_id_save_key))
		{
			found_valid_saved_data = true;
			PlayerPrefs.DeleteKey(group_id_save_key);
		}
		
		string item_id_save_key			= build_item_item_id_save_key(machine_name, index);
		if (PlayerPrefs.HasKey(item_id_save_key))
		{
			found_valid_saved_data = true;
			PlayerPrefs.DeleteKey(item_id_save_key);
		}
		
		string metrics_id_save_key		= build_item_metrics_id_save_key(machine_name, index);
		if (PlayerPrefs.HasKey(metrics_id_save_key))
		{
			found_valid_saved_data = true;
			PlayerPrefs.DeleteKey(metrics_id_save_key);
			
			 // Delete this guy too
			 string old_item_save_key = build_item_old_item_id_index_save_key(machine_name, index);
			 if (PlayerPrefs.HasKey(old_item_save_key))
			 {
			 	PlayerPrefs.DeleteKey(old_item_save_key);
			 }
		}
		
		string ftue_index_save_key		= build_item_ftue_index_save_key(machine_name, index);
		if (PlayerPrefs.HasKey(ftue_index_save_key))
		{
			found_valid_saved_data = true;
			PlayerPrefs.DeleteKey(ftue_index_save_key);
		}
		
		if (found_valid_saved_data)
		{
			PlayerPrefHelper.delete_transform(build_item_save_key_base_prefix(machine_name, index));
		}
		
		return found_valid_saved_data;
	}
}
