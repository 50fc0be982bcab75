/*
 * Loads the shake prompt content once and starts its chain at the binding marked as the starting
 * prompt.
 */
using UnityEngine;

public class ShakePromptParent : MonoBehaviour
{
	#region seri
	[SerializeField] private LeanplumResourceSelector m_shake_resource_selector;
	#endregion

	#region private
	private bool m_has_activated = false;
	#endregion

	#region public
	public void activate()
	{
		if(m_shake_resource_selector != null && !m_has_activated)
		{
			GameObject obj = m_shake_resource_selector.Loader.load();
			//find binding with m_is_starting_prompt = true on it
			ShakePromptBinding[] shakeBindings = obj.GetComponentsInChildren<ShakePromptBinding>(true);

			// Inactive children are included by GetComponentsInChildren(true); only the first
			// starting prompt found is activated.
			for(int i = 0; i < shakeBindings.Length; i++)
			{
				// m_has_activated is set only when a starting prompt is found, so if none is found
				// a later call loads and searches again.
				if(shakeBindings[i].IsStartingPrompt)
				{
					//we've found the starting one!
					m_has_activated = true;
					shakeBindings[i].activate();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Unloads the content but leaves m_has_activated true, so activate does nothing afterward.
	/// </summary>
	public void deactivate()
	{
		if(m_shake_resource_selector != null)
		{
			m_shake_resource_selector.Loader.unload();
		}
	}
	#endregion
}
