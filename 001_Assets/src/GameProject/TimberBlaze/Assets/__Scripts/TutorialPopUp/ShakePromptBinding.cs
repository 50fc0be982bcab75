/*
 * One prompt in a linked chain of shake prompts: activating it shows it, and OnClick hides it and
 * activates the next link. Only the starting prompt checks the saved PlayerPrefs int, so the chain
 * starts at most once per device; later prompts always show when they are reached.
 */
using UnityEngine;

public class ShakePromptBinding : MonoBehaviour
{
	#region const
	private const string SHAKE_TUTORIAL_PLAYED_PLAYER_PREF	= "shake_tutorial";
	private const int SHAKE_TUTORIAL_HAS_BEEN_DISPLAYED = 1;
	#endregion

	#region seri
	[SerializeField] private bool m_is_starting_prompt;
	[SerializeField] private ShakePromptBinding m_next_shake_prompt;
	#endregion

	#region public
	public bool IsStartingPrompt
	{
		get
		{
			return m_is_starting_prompt;
		}
	}

	public void activate()
	{
		if(m_is_starting_prompt)
		{
			int shakeTutorialShown = PlayerPrefs.GetInt(SHAKE_TUTORIAL_PLAYED_PLAYER_PREF, 0);
			if (SHAKE_TUTORIAL_HAS_BEEN_DISPLAYED == shakeTutorialShown)
			{
				return;
			}
			else
			{
				// Marks the tutorial as shown when it is first displayed, not when it is
				// dismissed.
				PlayerPrefs.SetInt(SHAKE_TUTORIAL_PLAYED_PLAYER_PREF, SHAKE_TUTORIAL_HAS_BEEN_DISPLAYED);
			}
		}
		gameObject.SetActive(true);
	}
	#endregion

	#region private
	private void OnClick()
	{
		gameObject.SetActive(false);
		if(m_next_shake_prompt != null)
		{
			m_next_shake_prompt.activate();
		}
	}
	#endregion
}
