/*
 * Lets a click on the dialog background act like a click on the ad. on_parameters stores the app
 * type from the dialog parameters, and OnClick later uses it to look up that app's package and
 * URL, so the parameters must arrive before the first click.
 */
using System.Collections.Generic;
using UnityEngine;

//
// Add to the BannerAd background, so clicking the background has the same effect
// as clicking the title or icon.
//
public class OnClickOpenStoreURL : MonoBehaviour, IDialogCallbacks
{
    /// <summary>
    /// Keeps AppType's default value if the parameter is missing or holds another type.
    /// </summary>
    AppType 		m_internal_ad_type;

    void IDialogCallbacks.on_parameters( Dictionary<DialogParamType, object> param_list )
    {
        object temp = null;

        // Puzzle dialog can also open the ad we clicked
        if(param_list.TryGetValue(DialogParamType.PuzzleBoardInternalAdType, out temp) && 
           temp is AppType)
        {
            m_internal_ad_type = (AppType)((int)temp);
        }
    } 

    //no-op IDialogCallbacks
    void IDialogCallbacks.on_create() {}
    void IDialogCallbacks.on_destroy() {}
    void IDialogCallbacks.on_enable() {}
    void IDialogCallbacks.on_disable() {}
    void IDialogCallbacks.on_showing() {}
    void IDialogCallbacks.on_shown() {}
    void IDialogCallbacks.on_covering() {}
    void IDialogCallbacks.on_covered() {}
    void IDialogCallbacks.on_uncovering() {}
    void IDialogCallbacks.on_uncovered() {}
    void IDialogCallbacks.on_hiding() {}
    void IDialogCallbacks.on_hidden() {}

    public void OnClick()
    {
        // The message appears only when the device is offline and the app is not installed; an
        // installed app is still launched offline.
        if(!NetworkStateManager.isConnected && 
           !MarketUtilities.is_application_installed(URLData.Instance.get_package_by_app_type(m_internal_ad_type)))
        {
            StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME, false, false);
        }
        else
        {
            // Passes both the package and the store URL looked up for the same app type.
            MarketUtilities.launch_application(URLData.Instance.get_package_by_app_type(m_internal_ad_type), URLData.Instance.get_url_by_app_type(m_internal_ad_type));
        }
    }
}
