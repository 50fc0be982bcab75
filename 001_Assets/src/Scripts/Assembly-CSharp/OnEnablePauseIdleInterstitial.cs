/*
 * Pauses the idle interstitial counter while this object is enabled and resumes it when the object
 * is disabled.
 */
using UnityEngine;

public class OnEnablePauseIdleInterstitial : MonoBehaviour
{
	
	private void OnEnable()
	{
		IdleInterstitial.pause_counter();
	}
	
	private void OnDisable()
	{
		IdleInterstitial.unpause_counter();
	}
}
