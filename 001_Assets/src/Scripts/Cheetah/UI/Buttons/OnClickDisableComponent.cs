using UnityEngine;

public class OnClickDisableComponent : MonoBehaviour 
{
	[SerializeField] private Behaviour[] m_components_to_disable = null; // The component(s) to disable
    [SerializeField] private string m_save_key = null; // Key under which the disabled state is saved

	private const int DISABLED_SAVE_VALUE = 1;	// The saved value being present is all that matters.  This is what is saved
	
	private bool m_is_disabled = false;			// Are the components already disabled?

	private void OnEnable()
	{	
		// With no targets or no key, m_is_disabled stays false and nothing is restored.
		if (m_components_to_disable == null || m_components_to_disable.Length == 0 || string.IsNullOrEmpty(m_save_key))
		{
			return;
		}

		// Upon enable, disable the components if they had already been clicked previously
		m_is_disabled = PlayerPrefs.HasKey(m_save_key);
		// Only the key's presence is checked, so any stored value counts as already clicked.
		if (m_is_disabled)
		{
			for (int i = 0; i < m_components_to_disable.Length; ++i)
			{
				if (m_components_to_disable[i] != null)
				{
					m_components_to_disable[i].enabled = false;
				}
			}
		}
	}

	public void OnClick()
	{
		// m_is_disabled makes repeat clicks no-ops and avoids rewriting the pref.
		if (m_is_disabled || m_components_to_disable == null || m_components_to_disable.Length == 0)
		{
			return;
		}

		for (int i = 0; i < m_components_to_disable.Length; ++i)
		{
			if (m_components_to_disable[i] != null)
			{
				m_components_to_disable[i].enabled = false;
			}
		}
		m_is_disabled = true;

        // Without a key the components are still disabled, but the state is not persisted.
        if (!string.IsNullOrEmpty(m_save_key))
        {
            PlayerPrefs.SetInt(m_save_key, DISABLED_SAVE_VALUE);
        }
	}
}
