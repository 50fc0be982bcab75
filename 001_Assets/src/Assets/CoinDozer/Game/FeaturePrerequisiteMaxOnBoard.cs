/*
 * Holds while the number of matching items in the item storage stays below a maximum. That maximum
 * is either a number set in the inspector or a named variable lookup that falls back to that
 * number. On Awake the component waits for the session post-init event, runs init when it fires,
 * then unsubscribes.
 */
using UnityEngine;

public class FeaturePrerequisiteMaxOnBoard : FeaturePrerequisite {
    [SerializeField] 
    private int   m_max_num_on_board        = int.MaxValue;
    [SerializeField]
    private string    m_max_num_variable_name   = string.Empty;

    [SerializeField] 
    private string    m_system_id   = string.Empty;
    [SerializeField]
    private string    m_group_id    = string.Empty;
    [SerializeField]
    private string       m_item_id     = string.Empty;

    //--------------------------------------------------
    //--------------------------------------------------
    public int  MaxNumOnBoard {
        // With no variable name set, the serialized maximum is used directly; otherwise it becomes
        // the default for the lookup. With the default int.MaxValue, any realistic count passes.
        get { return string.IsNullOrEmpty(m_max_num_variable_name) 
                        ? m_max_num_on_board 
                        : ABVariables.get_int(m_max_num_variable_name, m_max_num_on_board); }
    }

    public override bool    IsMet {
        get {
            int item_count = 0;
            // Three filters are possible: group and item together, group alone (item passed as
            // null), or item alone (group passed as null). If both ids are empty, no lookup
            // happens and the count stays 0, so the prerequisite is met whenever the maximum is
            // above 0.
            if (!string.IsNullOrEmpty(m_group_id)) {
                if (!string.IsNullOrEmpty(m_item_id)) {
                    item_count = ItemStorage.Instance.count_items(m_system_id,m_group_id,m_item_id);
                } else {
                    item_count = ItemStorage.Instance.count_items(m_system_id,m_group_id,null);
                }
            } else if (!string.IsNullOrEmpty(m_item_id)) {
                item_count = ItemStorage.Instance.count_items(m_system_id,null,m_item_id);
            }
            // Strict less-than: with a maximum of 3 and 3 items on the board this returns false,
            // and a maximum of 0 can never be met.
            return item_count < MaxNumOnBoard;
        }
    }

    //--------------------------------------------------
    //--------------------------------------------------
    private void Awake() {
        CoinDozerSessionManager.on_post_init_event += on_post_init_listener;
    } 

    private void    on_post_init_listener() {
        init();

        // Unsubscribing after the first call keeps init from running again on later post-init
        // events.
        CoinDozerSessionManager.on_post_init_event -= on_post_init_listener;
    }

} // end of FeaturePrerequisiteMaxOnBoard class
