/*
 * Shows a confirmation dialog for a bonus item. set_info fills the header named values and then
 * loads or finds an inner BonusItemButton, whose purchase and watch-ad events are forwarded
 * outward. If the dialog is destroyed before either of those events arrives, it reports a
 * cancellation instead. m_has_been_purchased is the flag shared between those listeners and
 * OnDestroy.
 */
using System;
using UnityEngine;

public class BonusItemConfirmationDialog : MonoBehaviour, ICDNamedValueRegistry
{
  public event Action<string, string> on_purchase_made_event;
  public event Action<string> on_watch_ad_event;
  public event Action<string> on_confirmation_cancelled_event;

  [SerializeField]
  private ResourceLoader m_button_loader;

  private BonusItemButton m_button;
  private SmartValue<string> m_header_text;
  private SmartValue<string> m_secondary_header_text;
  private SmartValue<bool> m_header_enabled;

  protected CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();

  void ICDNamedValueRegistry.register_value(string name, CDNamedValue value_in)
  {
    m_named_values.register_value(name, value_in);
  }

  CDNamedValue ICDNamedValueRegistry.get_named_value(string name)
  {
    return m_named_values.get_named_value(name);
  }

  T ICDNamedValueRegistry.get_named_value<T>(string name)
  {
    return m_named_values.get_named_value<T>(name);
  }

  void ICDNamedValueRegistry.output_debug_info()
  {
    m_named_values.output_debug_info();
  }

  /// <summary>
  /// The header starts hidden until set_header sees non-empty header text.
  /// </summary>
  private void Awake()
  {
    m_header_text = new SmartValue<string>("HeaderText");
    m_secondary_header_text = new SmartValue<string>("SecondaryHeaderText");
    m_header_enabled = new SmartValue<bool>("HeaderEnabled");
    m_named_values.register_value(m_header_text.Name, m_header_text);
    m_named_values.register_value(m_secondary_header_text.Name, m_secondary_header_text);
    m_named_values.register_value(m_header_enabled.Name, m_header_enabled);
    m_header_enabled.Value = false;
  }

  public void set_info(BonusItemConfirmationInfo info)
  {
    set_header(info);
    set_button(info);
  }

  public void set_header(BonusItemConfirmationInfo info)
  {
    m_header_text.Value = info.header_text;
    m_secondary_header_text.Value = info.secondary_header_text;
    // Only the main header text decides visibility; secondary text alone keeps the header hidden.
    m_header_enabled.Value = !string.IsNullOrEmpty(m_header_text.Value);
  }

  /// <summary>
  /// Detaches from and unloads any previous button before replacing it, so repeated calls do not
  /// leave these listeners on an old button. Without a loader, the button is searched among this
  /// dialog's children and info.button_resource_id is ignored.
  /// </summary>
  public void set_button(BonusItemConfirmationInfo info)
  {
    if (m_button != null)
    {
      m_button.on_purchase_made_event -= bonus_item_purchased_listener;
      m_button.on_watch_ad_event -= bonus_item_watch_ad_listener;
      if (m_button_loader != null)
      {
        m_button_loader.unload();
      }
    }
    if (m_button_loader == null)
    {
      m_button = gameObject.GetComponentInChildren<BonusItemButton>();
    }
    else
    {
      m_button_loader.ResourceIDNew.copy(info.button_resource_id);
      m_button_loader.load();
      m_button = m_button_loader.GetComponentInChildren<BonusItemButton>();
    }

    if (m_button != null)
    {
      m_button.on_purchase_made_event += bonus_item_purchased_listener;
      m_button.on_watch_ad_event += bonus_item_watch_ad_listener;
    }
  }

  /// <summary>
  /// Purchases and ad watches both mark the dialog as resolved, so OnDestroy skips the cancel
  /// event.
  /// </summary>
  private void bonus_item_purchased_listener(string button_identifier, string source)
  {
    m_has_been_purchased = true;

    if (on_purchase_made_event != null)
    {
      on_purchase_made_event(button_identifier, source);
    }
  }

  private void bonus_item_watch_ad_listener(string button_name)
  {
    m_has_been_purchased = true;
    
    if (on_watch_ad_event != null)
    {
      on_watch_ad_event(button_name);
    }
  }

  /// <summary>
  /// Passes null as the identifier when no button was found.
  /// </summary>
  private void OnDestroy()
  {
    if (!m_has_been_purchased && on_confirmation_cancelled_event != null)
    {
      on_confirmation_cancelled_event(m_button != null ? m_button.Identifier : null);
    }
  }

  private bool m_has_been_purchased = false;
}
