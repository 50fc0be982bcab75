using UnityEngine;

//
// A component that responds to the button click notification by opening the
// shop dialog.
//
public class OnClickBuyDozerDollars : MonoBehaviour
{
    [SerializeField] private string m_source = string.Empty;

    /// <summary>
    /// init must run before OnClick whenever a closable dialog is found.
    /// </summary>
    private static DialogManager s_dialog_manager = null;

    /// <summary>
    /// Needed static refernce to the DialogManager since if we use SXUI the game freezes!
    /// </summary>
    public static void init( DialogManager dialog_manager )
    {
        s_dialog_manager = dialog_manager;
    }

    public void OnClick()
    {
        DialogShop.open_shop(DialogShop.ShopType.DozerDollarShop, m_source);

        DialogBase dialog_base = DialogBase.find_dialog_base(gameObject);                                   // (For event blocking)
        // Backstop dialogs stay open beneath the shop. Only other dialogs are closed.
        if (dialog_base != null && dialog_base.IsBackStop == false)
        {
            s_dialog_manager.close(dialog_base.gameObject);
        }
    }
}
