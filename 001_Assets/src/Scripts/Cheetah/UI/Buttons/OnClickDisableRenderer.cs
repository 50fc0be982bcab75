using UnityEngine;

public class OnClickDisableRenderer : MonoBehaviour 
{
	[SerializeField] private Renderer[] m_renderers_to_disable = null; // The renderer(s) to disable
    [SerializeField] private UISprite[] m_sprites_to_disable = null; // The UISprite(s) to disable
    [SerializeField] private string m_save_key = null; // Key under which the disabled state is saved

	private const int DISABLED_SAVE_VALUE = 1;	// The saved value being present is all that matters.  This is what is saved
	
	private bool m_is_disabled = false;			// Is the renderer already disabled?

	private void OnEnable()
	{	
		// Only the key is required here. Null target arrays and null entries are tolerated in each
		// loop below.
		if (string.IsNullOrEmpty(m_save_key))
		{
			return;
		}

		// Upon enable, disable the renderer if it had already been clicked previously
		m_is_disabled = PlayerPrefs.HasKey(m_save_key);
		// Key presence alone marks the state; the stored value is never read.
		if (m_is_disabled)
		{
			if (m_renderers_to_disable != null)
			{
				for (int i = 0; i < m_renderers_to_disable.Length; ++i)
				{
					if (m_renderers_to_disable[i] != null)
					{
						m_renderers_to_disable[i].enabled = false;
					}
				}
			}

            if (m_sprites_to_disable != null)
            {
                for (int i = 0; i < m_sprites_to_disable.Length; ++i)
                {
                    if (m_sprites_to_disable[i] != null)
                    {
                        m_sprites_to_disable[i].enabled = false;
                    }
                }
            }
		}
	}

	public void OnClick()
	{
		// Also true once OnEnable has found the key, so a click then neither re-disables anything
		// nor rewrites the pref.
		if (m_is_disabled)
		{
			return;
		}

		if (m_renderers_to_disable != null)
		{
			for (int i = 0; i < m_renderers_to_disable.Length; ++i)
			{
				if (m_renderers_to_disable[i] != null)
				{
					m_renderers_to_disable[i].enabled = false;
				}
			}
		}

        if (m_sprites_to_disable != null)
        {
            for (int i = 0; i < m_sprites_to_disable.Length; ++i)
            {
                if (m_sprites_to_disable[i] != null)
                {
                    m_sprites_to_disable[i].enabled = false;
                }
            }
        }
		m_is_disabled = true;

        // Renderers and sprites are disabled even without a key; only persistence depends on it.
        if (!string.IsNullOrEmpty(m_save_key))
        {
            PlayerPrefs.SetInt(m_save_key, DISABLED_SAVE_VALUE);
        }
	}
}
