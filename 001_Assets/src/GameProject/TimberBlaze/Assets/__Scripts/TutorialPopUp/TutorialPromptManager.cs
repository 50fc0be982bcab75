/*
 * A scene-level singleton that holds inspector-assigned tutorial prompt references and exposes
 * them through read-only properties. Other code reaches them via
 * MonoBehaviourSingleton<TutorialPromptManager>.Instance once Awake has run.
 */
using UnityEngine;

public class TutorialPromptManager : MonoBehaviourSingleton<TutorialPromptManager>
{
	#region seri
	[SerializeField] private ShakePromptParent m_shake_parent;
	[SerializeField] private GamePausedPromptBinding m_coin_attack_prompt_new;
	[SerializeField] private CoinCountPromptBinding m_coin_count_prompt_new;
	[SerializeField] private GamePausedPromptBinding m_try_tapping_prompt_new;
	[SerializeField] private WhyCoinLimitPromptBinding m_why_coin_limit_prompt_new;
	[SerializeField] private LeanplumResourceSelector m_daily_gift_tutorial;
	#endregion

	#region public
	public ShakePromptParent ShakeParent
	{
		get
		{
			return m_shake_parent;
		}
	}

	public GamePausedPromptBinding CoinAttackPrompt
	{
		get
		{
			return m_coin_attack_prompt_new;
		}
	}

	public CoinCountPromptBinding CoinCountPrompt
	{
		get
		{
			return m_coin_count_prompt_new;
		}
	}

	public GamePausedPromptBinding TryTappingPrompt
	{
		get
		{
			return m_try_tapping_prompt_new;
		}
	}

	public WhyCoinLimitPromptBinding WhyCoinLimitPrompt
	{
		get
		{
			return m_why_coin_limit_prompt_new;
		}
	}

	public LeanplumResourceSelector DailyGiftTutorial
	{
		get
		{
			return m_daily_gift_tutorial;
		}
	}
	#endregion

	#region unity
	private void Awake()
	{		
		// Registers this component as the singleton instance.
		MonoBehaviourSingleton<TutorialPromptManager>.Instance = this;
	}
	#endregion

	#region editor
	/// <summary>
	/// The Conditional attribute removes calls to this method from builds where UNITY_EDITOR is not
	/// defined. It runs Utility.serialized_field_null_check on this component.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		Utility.serialized_field_null_check(this);
	}
	#endregion
}
