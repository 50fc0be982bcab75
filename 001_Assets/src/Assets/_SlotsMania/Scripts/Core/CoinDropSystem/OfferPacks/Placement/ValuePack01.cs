using System;
using System.Collections;
using UnityEngine;

#if !UNITY_WEBGL
	using CrmConnector;
#endif

/// <summary>
/// Offer pack that triggers on a timed window.
/// </summary>
public class ValuePack01 : OfferPackBase
{
	//------------------------------------------------------------------//
	// MEMBERS															//
	//------------------------------------------------------------------//
	[SerializeField] private float m_requirement_friday_minimum_hour = 17.0f;
	[SerializeField] private float m_activation_coroutine_frequency = 10.0f;

	//------------------------------------------------------------------//
	// PROPERTIES														//
	//------------------------------------------------------------------//
	public override bool IsActivationRequirementMet
	{
		get
		{
			return base.IsActivationRequirementMet &&
				   Statistics.PurchasesCompletedLifetime > 0 &&
				   IsActivationRequirementDateMet;
		}
	}

	/// <summary>
	/// Checks if the timebound requirements are met.
	/// </summary>
	private bool IsActivationRequirementDateMet
	{
		get
		{
			// Get current time info.
			DateTime now = DateTime.Now;

			// Check if current day/hour is one of the many valid windows. 
			bool isFormulaFriday = now.DayOfWeek == DayOfWeek.Friday && now.Hour >= m_requirement_friday_minimum_hour;
			bool isFormulaSaturday = now.DayOfWeek == DayOfWeek.Saturday;
			bool isFormulaSunday = now.DayOfWeek == DayOfWeek.Sunday;

			// Return true, if any main time requirement is met.
			return isFormulaFriday ||
				   isFormulaSaturday ||
				   isFormulaSunday;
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

		if(ABVariables.STARTER_PACK_ENABLED.Value)
		{
			// Start checking for activation requirements.
			if(IsWaitingForActivation)
			{
				StartCoroutine(activation_check_coroutine());
			}
		}
	}

	//------------------------------------------------------------------//
	// OTHER METHODS													//
	//------------------------------------------------------------------//
	/// <summary>
	/// Checks if the activation requirement is met, and displays offer.
	/// </summary>
	private IEnumerator activation_check_coroutine()
	{
		// Check periodically.
		while(true)
		{
			// Requirement hit. Activate special offer.
			if(IsActivationRequirementMet)
			{
				MonoBehaviourSingleton<OfferPackManager>.Instance.show(this);
				yield break;
			}

			// Check again after set time.
			yield return new WaitForSeconds(m_activation_coroutine_frequency);
		}
	}
}
