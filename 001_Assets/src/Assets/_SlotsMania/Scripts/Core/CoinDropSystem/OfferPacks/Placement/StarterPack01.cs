using System.Collections;
using UnityEngine;

#if !UNITY_WEBGL
using CrmConnector;
#endif

/// <summary>
/// Offer pack shown after enough coin drops and idle time.
/// </summary>
public class StarterPack01 : OfferPackBase
{
	//------------------------------------------------------------------//
	// CONSTS															//
	//------------------------------------------------------------------//
	private const string HAS_SHOWN_PLACEMENT_COIN_DROP_SAVE_KEY = "OfferPackManager::{0}::HasShownPlacementCoinDrop";

	//------------------------------------------------------------------//
	// MEMBERS															//
	//------------------------------------------------------------------//
	[SerializeField] private string m_requirement_coins_leanplum_id = null;
	[SerializeField] private string m_requirement_idle_time_leanplum_id = null;

	private bool m_has_shown_placement_coin_drop = false;
	private float m_requirement_idle_time = 0.0f;
	[SerializeField] private float m_idle_time_check_frequency = 0.1f;

	//------------------------------------------------------------------//
	// PROPERTIES														//
	//------------------------------------------------------------------//
	public override bool IsActivationRequirementMet
	{
		get
		{
			return base.IsActivationRequirementMet &&
				   Statistics.PurchasesCompletedLifetime == 0 &&
				   Statistics.CoinsDroppedLifetime >= ABVariables.get_int(m_requirement_coins_leanplum_id);
		}
	}

	//------------------------------------------------------------------//
	// GENERIC METHODS													//
	//------------------------------------------------------------------//
	/// <summary>
	/// Setup initial references and values.
	/// </summary>
	public override void init()
	{
		base.init();

		// Get activation requirements.
		m_requirement_idle_time = ABVariables.get_float(m_requirement_idle_time_leanplum_id);

		// Only enable if feature is on.
		if(ABVariables.STARTER_PACK_ENABLED.Value)
		{
			// Listen for coin drops, to check for activation requirements.
			if(IsWaitingForActivation)
			{
				CoinDropSystem.coin_drop_event += on_coin_dropped_listener;
			}
		}
	}

	/// <summary>
	/// Saves the object.
	/// </summary>
	public override void save()
	{
		// Let base do its job first.
		base.save();

		// Store member data.
		PlayerPrefHelper.save_bool(string.Format(HAS_SHOWN_PLACEMENT_COIN_DROP_SAVE_KEY, m_save_key), m_has_shown_placement_coin_drop);
	}

	/// <summary>
	/// Loads data.
	/// </summary>
	protected override void load()
	{
		// Let base do its job first.
		base.load();

		// Do your job.
		m_has_shown_placement_coin_drop = PlayerPrefHelper.load_bool(string.Format(HAS_SHOWN_PLACEMENT_COIN_DROP_SAVE_KEY, m_save_key), false);
	}

	//------------------------------------------------------------------//
	// OTHER METHODS													//
	//------------------------------------------------------------------//
	/// <summary>
	/// Called when a coin is dropped.
	/// </summary>
	/// <param name="_coin">Coin.</param>
	private void on_coin_dropped_listener(Coin _coin)
	{
		// Has not yet been shown, listen for idle coroutine activation.
		if(!m_has_shown_placement_coin_drop &&
		   IsActivationRequirementMet)
		{
			// Do not listen for further coin drops.
			CoinDropSystem.coin_drop_event -= on_coin_dropped_listener;

			// Start idle check coroutine.
			StartCoroutine(idle_coroutine());
		}
	}

	/// <summary>
	/// Checks if user is idle for too long, then shows pack.
	/// </summary>
	/// <returns>The coroutine.</returns>
	private IEnumerator idle_coroutine()
	{
		while(true)
		{
			// Check activation requirements.
			if(InputManager.TimeSinceLastTouch > m_requirement_idle_time)
			{
				// Show pack.
				MonoBehaviourSingleton<OfferPackManager>.Instance.show(this);

				// Store, to remember for the current install. 
				m_has_shown_placement_coin_drop = true;

				yield break;
			}

			// Wait for next loop.
			yield return new WaitForSeconds(m_idle_time_check_frequency);
		}
	}
}
