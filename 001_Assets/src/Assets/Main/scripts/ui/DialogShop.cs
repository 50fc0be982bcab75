/*
 * Opens a single shop dialog and switches it between its coin shop and dozer dollar shop panels.
 * open_shop records a source string and reuses the dialog tracked in a static field, or opens a
 * new one from the menu's shop loader. It then schedules the panel toggles, raises the opened
 * event and advances the AB test state by the shop type's name. When the dialog is disabled, it
 * raises the closed event with the recorded source and then clears both the tracked dialog and the
 * source, so the next call opens a fresh dialog.
 */
using UnityEngine;
using System;

public class DialogShop : MonoBehaviour, IDialogCallbacks
{
  public static event Action on_shop_opened_event;
  public static event Action<string> on_shop_dialog_closed_event;

  /// <summary>
  /// Static, so one shop dialog is tracked for the whole game.
  /// </summary>
  private static DialogShop s_current_shop_dialog = null;

  [SerializeField]
  private GameObject m_coin_shop;

  [SerializeField]
  private GameObject m_dozer_dollar_shop;

  void IDialogCallbacks.on_disable()
  {
    if (on_shop_dialog_closed_event != null)
    {
      // Raised before Source is cleared, so listeners still receive the source that opened this
      // dialog.
      on_shop_dialog_closed_event(Source);
    }
    s_current_shop_dialog = null;

    Source = string.Empty;
  }

  void IDialogCallbacks.on_enable() { }
  void IDialogCallbacks.on_shown() { }
  void IDialogCallbacks.on_hidden() { }
  void IDialogCallbacks.on_parameters(System.Collections.Generic.Dictionary<DialogParamType, object> param_list) { }
  void IDialogCallbacks.on_create() { }
  void IDialogCallbacks.on_destroy() { }
  void IDialogCallbacks.on_showing() { }
  void IDialogCallbacks.on_covering() { }
  void IDialogCallbacks.on_covered() { }
  void IDialogCallbacks.on_uncovering() { }
  void IDialogCallbacks.on_uncovered() { }
  void IDialogCallbacks.on_hiding() { }

  public enum ShopType
  {
    None,
    CoinShop,
    DozerDollarShop
  }

  /// <summary>
  /// Null until the first open_shop call, and empty after each close.
  /// </summary>
  public static string Source { get; private set; }

  public static void open_shop(ShopType shop, string source)
  {
    Source = source;

    if (s_current_shop_dialog == null)
    {
      GameObject shop_dialog_object = MonoBehaviourSingleton<DialogManager>.Instance.open_from_loader(MonoBehaviourSingleton<Menus>.Instance.ShopScreenLoader);
      s_current_shop_dialog = shop_dialog_object.GetComponent<DialogShop>();
    }

    // If the opened object has no DialogShop, no panel is toggled and no opened event fires, but
    // the AB test state is still advanced below.
    if (s_current_shop_dialog != null)
    {
      // Exactly one panel is turned on for CoinShop or DozerDollarShop, and both are turned off
      // for None.
      GameHelper.wait_to_call(s_current_shop_dialog, () => { s_current_shop_dialog.m_coin_shop.SetActive(shop == ShopType.CoinShop); });
      GameHelper.wait_to_call(s_current_shop_dialog, () => { s_current_shop_dialog.m_dozer_dollar_shop.SetActive(shop == ShopType.DozerDollarShop); });

      if (on_shop_opened_event != null)
      {
        on_shop_opened_event();
      }
    }

    // Runs on every call. For example, ShopType.CoinShop passes "CoinShop".
    Singleton<ABTestManager>.Instance.advance_to_state(shop.ToString());
  }
}
