using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Spends premium currency to unlock the tiers of a collection named in the dialog parameters. The
/// host dialog is closed after every click that finds a collection, whether or not the spend
/// succeeded.
/// </summary>
public class OnClickUpgradePrizeTier : MonoBehaviour, IDialogCallbacks
{
	[SerializeField] private GameObject m_insufficient_dozer_dollars_dialog_prefab; // The prefab to open when user does not have enough DozerDollars
    /// <summary>
    /// Static managers are shared by all instances. init must set them before parameters arrive or
    /// a click happens.
    /// </summary>
    private static DialogManager s_dialog_manager = null;
    private static CollectionsManager s_collections_manager = null;
	private static DozerDollarManager s_dozer_dollar_manager = null;
	
	private Collection m_collection = null;
	
	//this overrided speical function is accessible to dialog manager to set parameters on dialog open
	void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, object> param_list)
	{
        object param = null;

        // The UpgradePrizeTierDialog will give us a collection type to upgrade.
		if (param_list.TryGetValue(DialogParamType.PrizeCollectionName, out param) && param is string)
		{
			string collection_type = param as string;
			// An empty name returns early and leaves any collection found earlier in place.
			if(string.IsNullOrEmpty(collection_type))
			{
				return;
			}
			m_collection = s_collections_manager.find_collection_by_type(collection_type);
		}
		else
		{
		}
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
    }

	private void Awake(){ }
	
	[Conditional("UNITY_EDITOR")] 
	private void validity_checks()
	{		
		if(m_insufficient_dozer_dollars_dialog_prefab == null)
		{
			UnityEngine.Debug.LogError("m_dialog_prefab is not hooked up!", this);
		}
	}

	public static void init(DialogManager dialog_manager, CollectionsManager collections_manager, DozerDollarManager dozer_dollar_manager)
	{
		s_dialog_manager = dialog_manager;
        s_collections_manager = collections_manager;
		s_dozer_dollar_manager = dozer_dollar_manager;
	}

    public void OnClick()
    {
		// No collection means on_parameters never matched one, so the click does nothing and the
		// dialog stays open.
		if (m_collection == null)
		{
			return;
		}
		
		// Spend the premium currency and unlock the next tier
		if (s_dozer_dollar_manager.can_spend_dozer_dollars(ABVariables.PREMIUM_CURRENCY_COST_PRIZE_LINE_TIER_UNLOCK.Value))
		{
			// The check and the spend read the same AB cost. The spend label joins the fixed
			// prefix with the collection's prize line type.
			s_dozer_dollar_manager.spend_dozer_dollars(ABVariables.PREMIUM_CURRENCY_COST_PRIZE_LINE_TIER_UNLOCK.Value, DozerDollarSpendType.UnlockPrizeLineTier, "UpgradePrizeLineTier"+m_collection.PrizeLineType);
			
			// Play sound for Unlocking the tier
			MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.TierUpgrade);

			// Tiers unlock only after the spend call has been made.
			m_collection.unlock_tiers();
		}
        else
        {
            // Not enough funds open the shop
            s_dialog_manager.open_from_prefab(m_insufficient_dozer_dollars_dialog_prefab);
        }

		// Close the UpgradePrizeTierDialog
		DialogBase dialog_base = DialogBase.find_dialog_base(gameObject);
		
		// Runs on both branches, so the upgrade dialog closes even when the shop dialog opens.
		if (dialog_base != null)
		{
			s_dialog_manager.close(dialog_base.gameObject);
		}
    }
}
