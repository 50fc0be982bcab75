using UnityEngine;

/// <summary>
/// Inherits from popup, gives a generic popup.
/// </summary>
public class PopupChanceChip : Popup
{
    [SerializeField] private UILabel m_reward_amount_label = null;          // Sub object of this
    [SerializeField] private UILabel m_reward_amount_label_shadow = null;   // Also need to pass in shadow so can animate both

    /// <summary>
    /// Read-only accessors. The labels are assigned only in the Inspector and may be null.
    /// </summary>
    public UILabel RewardAmountLabel       { get { return m_reward_amount_label; } }
    public UILabel RewardAmountLabelShadow { get { return m_reward_amount_label_shadow; } }  

}
