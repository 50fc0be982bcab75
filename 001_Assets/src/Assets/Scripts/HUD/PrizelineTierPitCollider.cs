/*
 * Sets a collider's x position from a sigmoid of the total collection tiers completed, once in
 * init and again whenever any prize line's bonus level changes. init must run before any such
 * event arrives, because it sets the transform and the references that the listener uses.
 */
using UnityEngine;

public class PrizelineTierPitCollider : MonoBehaviour
{
    private Transform m_cached_transform;
    
    CollectionsManager m_collections_manager;
    Sigmoid m_position_sigmoid;

    public void init(CollectionsManager collections_manager, Sigmoid sigmoid)
    {
        m_cached_transform = gameObject.transform;
        m_collections_manager = collections_manager;
        m_position_sigmoid = sigmoid;
        Collection.on_prize_bonus_level_changed_event += on_prize_bonus_level_changed_listener;
        update_position();
    }

    private void on_prize_bonus_level_changed_listener(string prize_line_type, int bonus_level_before, int bonus_level_after)
    {
        update_position();
    }

    void update_position()
    {
        float x_position = m_position_sigmoid.value(m_collections_manager.TotalTiersCompleted);
        m_cached_transform.set_x_pos(x_position);
    }
}
