/*
 * Shows a prize line's name and bonus text. When the dialog finishes hiding, it spawns that prize
 * line as a featured new prize and turns off its featured dialog flag. set_prize_line must be
 * called before the dialog hides, because on_hidden uses the stored prize line. Every other
 * callback is empty.
 */
using UnityEngine;

public class FeaturedNewPrizeLineDialog : MonoBehaviour, IDialogCallbacks
{
	#region serialized
	[SerializeField]
	public UILabel m_prize_line_name_ui_label;

	[SerializeField]
	public UILabel m_prize_line_description_ui_label;
  #endregion

	/// <summary>
	/// Set only by set_prize_line and read again in on_hidden.
	/// </summary>
	private Collection m_target_prize_line = null;

  void IDialogCallbacks.on_parameters(System.Collections.Generic.Dictionary<DialogParamType, object> param_list)
  {
  }

  void IDialogCallbacks.on_create()
  {
  }
  void IDialogCallbacks.on_destroy()
  {
  }
  void IDialogCallbacks.on_enable()
  {
  }
  void IDialogCallbacks.on_disable()
  {
  }
  void IDialogCallbacks.on_showing()
  { 
  }
  void IDialogCallbacks.on_shown()
  {
  }
  void IDialogCallbacks.on_covering()
  {
  }
  void IDialogCallbacks.on_covered()
  {
  }
  void IDialogCallbacks.on_uncovering()
  {
  }
  void IDialogCallbacks.on_uncovered()
  {
  }
  void IDialogCallbacks.on_hiding()
  {
  }

  void IDialogCallbacks.on_hidden()
  {
    // Spawn the featured new prize line "feature" upon hiding.

    MonoBehaviourSingleton<CollectionsManager>.Instance.spawn_specific_prize(m_target_prize_line.PrizeLineType, 0, CollectionsManager.PrizeSpawnType.FeaturedNewPrizeLine);    
    m_target_prize_line.FeaturedNewPrizeLineDialogEnabled = false;
  }

  // Purely for information, initializes prize line information.
  public void set_prize_line(Collection prize_line)
  {
    m_target_prize_line = prize_line;
    // The labels are filled once here, so later changes to the collection are not shown.
    m_prize_line_name_ui_label.text = m_target_prize_line.CollectionDisplayInfo.collection_name;
    m_prize_line_description_ui_label.text = m_target_prize_line.CollectionDisplayInfo.base_bonus_text;
  }
}
