/*
 * Unity-serializable snapshot of a collectable: its system, group and item ids plus its world
 * position and rotation, taken from a live ItemCollectable. get_item rebuilds an item through the
 * ItemCollector singleton and restores the saved pose. The collection class wraps an array of
 * snapshots.
 */
using UnityEngine;

[System.Serializable]
public class ItemCollectableSaveData
{
    [SerializeField] private string m_system_id;
    [SerializeField] private string m_group_id;
    [SerializeField] private string m_item_id;
    [SerializeField] private Vector3 m_position = MathHelper.VECTOR3_ZERO;
    [SerializeField] private Quaternion m_rotation = Quaternion.identity;

    public ItemCollectableSaveData(ItemCollectable item)
    {
        m_system_id = item.SystemId;
        m_group_id = item.GroupId;
        m_item_id = item.ItemId;
        m_position = item.gameObject.transform.position;
        m_rotation = item.gameObject.transform.rotation;
    }

    public override string ToString()
    {
        // Joins the three ids with dots. For example, ids "a", "b", "c" give "a.b.c".
        return m_system_id + "." + m_group_id + "." + m_item_id;
    }

    public ItemCollectable get_item()
    {
        ItemCollectable item = Singleton< ItemCollector >.Instance.create_item(m_system_id, m_group_id, m_item_id, false);
        
        // When create_item yields null, no pose is applied and the null is returned to the caller.
        if(item != null)
        {
        	Transform t = item.gameObject.transform;
        	t.position = m_position;
        	t.rotation = m_rotation;
        }
        
        return item;
    }
}

[System.Serializable]
public class ItemCollectableSaveDataCollection
{
    #region Public Interface
    
    public ItemCollectableSaveDataCollection()
    {
    }
    
    /// <summary>
    /// Not assigned by the constructor, so it stays null unless serialization fills it.
    /// </summary>
    [SerializeField] private ItemCollectableSaveData[] m_collectable_save_data;
    public ItemCollectableSaveData[] CollectableSaveData { get { return m_collectable_save_data; } }
    
    #endregion Public Interface
}
