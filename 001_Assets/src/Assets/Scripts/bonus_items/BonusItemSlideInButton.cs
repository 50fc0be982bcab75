/*
 * Adds a slide-in toast presentation to BonusItemButton. It also adds a cross-promotion variant
 * whose click opens a URL instead of purchasing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BonusItemSlideInButton : BonusItemButton
{
  [SerializeField] 
  protected BonusButtonToast m_button;
  [SerializeField]
  private bool m_send_display_event_to_metrics;
  [SerializeField] 
  protected float m_hide_delay_seconds = 3f;
  
  public bool Active
  {
    get;
    private set;
  }
  
  public static event Action<string> on_button_metrics_displayed_event;
  
  /// <summary>
  /// Does nothing when no toast is assigned. The cost refresh uses the manager lookup by
  /// m_premium_item_identifier, not the item passed in. The toast is shown with -1 passed and then
  /// paused, and Active stays true until hide_immediate.
  /// </summary>
  public void display(PremiumItem item)
  {
    if (m_button == null)
    {
      return;
    }

    m_premium_item = item;
    update_cost();
    m_button.show(-1f);
    m_button.pause();
    Active = true;

    if (m_send_display_event_to_metrics && on_button_metrics_displayed_event != null)
    {
      on_button_metrics_displayed_event(m_identifier);
    }
  }

  /// <summary>
  /// Only unpauses the toast and clears Active; it also does nothing without a toast.
  /// </summary>
  public void hide_immediate()
  {
    if(m_button == null)
    {
      return;
    }
    
    m_button.unpause();
    Active = false;
  }
}

public class BonusItemSlideInButtonCrossPromo : BonusItemSlideInButton
{
  private enum UrlKey : int
  {
    Invalid = 0,
    CoinDozerVanilla = 1,
    CoinDozerPirates = 2,
    CoinDozerJackpot = 3,
    CoinDozerHaunted = 4,

    PrizeClaw2 = 10,
    BrickBreaker = 11,
    Taps2Riches = 12,

    CaesarSlots = 100,
    Slotomania = 101,
  }

  /// <summary>
  /// Must be one of the keys in URL_KEYS; Invalid has no entry, so the indexer in button_clicked
  /// would throw KeyNotFoundException.
  /// </summary>
  [SerializeField] private UrlKey m_url_type;

  private static readonly Dictionary<UrlKey, string> URL_KEYS = new Dictionary<UrlKey, string>
  {
    {UrlKey.BrickBreaker, "BoA"},
    {UrlKey.CaesarSlots, "CaesarSlot"},
    {UrlKey.CoinDozerJackpot, "CoinDozerJackpot"},
    {UrlKey.CoinDozerVanilla, "CoinDozerVanilla"},
    {UrlKey.PrizeClaw2, "PrizeClawTwo"},
    {UrlKey.Slotomania, "Slotomania"},
    {UrlKey.Taps2Riches, "Taps2Riches"},
    {UrlKey.CoinDozerPirates, "CoinDozerPirates"},
    {UrlKey.CoinDozerHaunted, "CoinDozerHaunted"},
  };

  /// <summary>
  /// Skips the base purchase flow entirely. Press events are raised first, even when offline, and
  /// the URL opens only with a network connection.
  /// </summary>
  public override void button_clicked(int index, GameObject button)
  {
    on_button_pressed(Identifier, m_show_confirmation);

    if (!NetworkStateManager.isConnected)
    {
      StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME, false, false);
      return;
    }

    Application.OpenURL(ABVariables.get_cross_promo_url(URL_KEYS[m_url_type]));
  }
}
