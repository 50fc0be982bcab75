/*
 * Turns each regen limit increase raised by LevelBonusManager into a request for the centred
 * "PlusOneRegenLimit" popup, one request per increase whatever its amount. It re-raises
 * on_plus_one_regen_popup_complete_event only when PopupManager reports that same popup id as
 * complete. init must run to subscribe both listeners.
 */
using UnityEngine;

public class LevelBonusManagerUI : MonoBehaviour
{
    public static event System.Action on_plus_one_regen_popup_complete_event;

    const string PLUS_ONE_REGEN_POPUP = "PlusOneRegenLimit";

    PopupManager m_popup_manager;

    public void init(PopupManager popup_manager)
    {
        m_popup_manager = popup_manager;
        LevelBonusManager.on_regen_limit_bonus_increase_event += on_regen_limit_bonus_increase_listener;
        PopupManager.on_popup_complete_event += popup_complete_listener;
    }

    void on_regen_limit_bonus_increase_listener(int current_regen_limit_bonus, int previous_regen_limit_bonus)
    {
        m_popup_manager.request_popup(false, PopupManager.PopupLocations.Center, PLUS_ONE_REGEN_POPUP, AppPopup.PopupChannels.Generic);
    }

    void popup_complete_listener(string popup_id)
    {
        if (popup_id == PLUS_ONE_REGEN_POPUP && on_plus_one_regen_popup_complete_event != null)
        {
            on_plus_one_regen_popup_complete_event();
        }
    }
}
