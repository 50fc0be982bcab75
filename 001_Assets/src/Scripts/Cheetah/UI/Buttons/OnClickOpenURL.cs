/*
 * On click, opens the privacy policy, terms of service or an inspector-set URL, but only while the
 * network reports a connection; otherwise a short status message is shown and nothing opens.
 */
using UnityEngine;

public class OnClickOpenURL : MonoBehaviour 
{
    
	private enum URLType
	{
		Other,
		PrivacyPolicy,
		TermsOfService
	}

	[SerializeField] private string m_other_url; // This opens the passed URL
	[SerializeField] private URLType m_url_type = URLType.PrivacyPolicy; // This opens the Privacy Policy and Terms and Service

	public void OnClick()
    {
		if (!NetworkStateManager.isConnected)
		{
			StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME, false, false);
			return;
		}

        // Set before any URL opens; with Other and an empty URL nothing opens, yet this flag is
        // still set.
        SessionManager.set_start_new_session_on_resume(true);
		
		if (m_url_type == URLType.PrivacyPolicy)
		{
			Application.OpenURL(URLData.PrivacyPolicyURL);
		}
		else if (m_url_type == URLType.TermsOfService)
		{
			Application.OpenURL(URLData.TermsOfServiceURL);
		}
		
		if (m_url_type == URLType.Other && !string.IsNullOrEmpty(m_other_url)) 
		{
			Application.OpenURL(m_other_url);
		}
	}
}
