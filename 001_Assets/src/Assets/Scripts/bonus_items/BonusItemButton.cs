/*
 * Drives a purchase button for one premium item. It exposes cost text and affordability as named
 * values for bound UI. A click either goes straight into a purchase through BonusItemsManager, or
 * opens a confirmation dialog whose purchase, cancel and watch-ad events are re-raised here under
 * this button's Identifier. Start registers the click callbacks and then runs init, which creates
 * the named values that update_cost writes; later refreshes come from the static dozer-dollar
 * update event subscribed in OnEnable. Presses and purchases are reported on both instance and
 * static events, and the static purchase event also carries the item's cost.
 */
using System;
using UnityEngine;

public class BonusItemButton : MonoBehaviour, ICDNamedValueRegistry, ICallbackRegistry
{
  [SerializeField]
  protected string m_premium_item_identifier;
  [SerializeField] 
  protected string m_identifier;
  [SerializeField] 
  protected string m_purchase_source;
  [SerializeField] 
  protected bool m_show_confirmation;
  [SerializeField] 
  protected BonusItemConfirmationInfo m_confirmation_dialog_info;
  [SerializeField] 
  private ResourceID m_cannot_afford_dialog_resource_id;

  public event Action<string, bool> on_button_pressed_event;
  public event Action<string, string> on_purchase_made_event;
  public static event Action<string, string> s_on_button_pressed_event;
  public static event Action<string, string, int> s_on_purchase_made_event;
  public event Action<string> on_confirmation_cancelled_event;
  public event Action<string> on_watch_ad_event;

  public string Identifier
  {
    get { return m_identifier; }
  }
  
  protected SmartValue<string> m_cost_text;
  protected SmartValue<bool> m_item_affordable;
  protected PremiumItem m_premium_item;
  
  /// <summary>
  /// Both registries are created with the component, so the explicit interface members below can
  /// forward to them even before Start runs.
  /// </summary>
  protected CallbackRegistry m_callbacks = new CallbackRegistry();
  protected CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();

  void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
  {
    m_callbacks.register_callback(name, callback);
  }

  bool ICallbackRegistry.call(string name, int index, GameObject game_object)
  {
    return m_callbacks.call(name, index, game_object);
  }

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
  /// Resolves the premium item from the current machine only when an identifier is set. For
  /// identifier Magnet the cost value is registered as Toast.Magnet.CostText; with an empty
  /// identifier the name becomes Toast..CostText and update_cost never writes either value.
  /// </summary>
  public virtual void init()
  {
    if (!string.IsNullOrEmpty(m_premium_item_identifier))
    {
      m_premium_item = MachineProxy.CurrentMachine.get_premium_item(m_premium_item_identifier);
    }

    m_cost_text = new SmartValue<string>(string.Format("Toast.{0}.CostText", m_premium_item_identifier));
    m_item_affordable = new SmartValue<bool>("ItemAffordable");
    m_named_values.register_value(m_cost_text.Name, m_cost_text);
    m_named_values.register_value(m_item_affordable.Name, m_item_affordable);
    update_cost();
  }

  private void Start()
  {
    // ICallbackRegistry.call looks callbacks up by these names.
    m_callbacks.register_callback("ButtonClicked", button_clicked);
    m_callbacks.register_callback("WatchAdButtonClicked", watch_ad_button_clicked);
    init();
  }

  private void OnEnable()
  {
    if (MachineProxy.IsMachineLoaded)
    {
      // Subscribes only when a machine is loaded; OnDestroy removes the handler.
      PremiumItem.on_dozer_dollar_updated_event += update_cost;
    }
  }

  private void OnDestroy()
  {
    PremiumItem.on_dozer_dollar_updated_event -= update_cost;
  }

  /// <summary>
  /// Reads the item through BonusItemsManager rather than m_premium_item, and writes into the
  /// SmartValues created by init. For example, a cost of 25 sets the cost text to 25 and the
  /// affordable flag to whatever can_afford reports.
  /// </summary>
  protected virtual void update_cost()
  {
    if (String.IsNullOrEmpty(m_premium_item_identifier))
    {
      return;
    }
    PremiumItem item = MonoBehaviourSingleton<BonusItemsManager>.Instance.get_item(m_premium_item_identifier);
    if (item != null)
    {
      m_cost_text.Value = item.DozerDollarCost.ToString();
      m_item_affordable.Value = item.can_afford();
    }
  }

  public virtual void button_clicked(int index, GameObject button)
  {
    // Impulse-save items do nothing when there is no item to save, and no press event is raised in
    // that case.
    if (m_premium_item is ImpulseSavePremiumItem && ImpulseSavePremiumItem.ItemToSave == null)
    {
      return;
    }

    if (on_button_pressed_event != null)
    {
      on_button_pressed_event(Identifier, m_show_confirmation);
    }

    if (s_on_button_pressed_event != null)
    {
      s_on_button_pressed_event(Identifier, m_purchase_source);
    }

    // With confirmation, the purchase is left to the dialog: this button only listens to the
    // dialog's events and re-raises them. Without confirmation, the purchase is attempted at once.
    if (m_show_confirmation)
    {
      GameObject dialog_object = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_premium_item.ConfirmationDialogResourceID, m_premium_item.DialogDisplayParams);
      if (dialog_object != null)
      {
        BonusItemConfirmationDialog confirmation_dialog = dialog_object.GetComponent<BonusItemConfirmationDialog>();
        if (confirmation_dialog != null)
        {
          confirmation_dialog.set_info(m_confirmation_dialog_info);
          // The dialog passes the inner button's identifier, but these listeners re-raise with
          // this button's Identifier instead.
          confirmation_dialog.on_purchase_made_event += bonus_item_purchased_listener;
          confirmation_dialog.on_confirmation_cancelled_event += on_confirmation_cancelled_listener;
          confirmation_dialog.on_watch_ad_event += bonus_item_watch_ad_listener;
        }
      }
    }
    else
    {
      handle_purchase_attempt();
    }
  }

  /// <summary>
  /// The enclosing dialog is closed only when something listens for the watch-ad event.
  /// </summary>
  protected void watch_ad_button_clicked(int index, GameObject button)
  {
    if (on_watch_ad_event != null)
    {
      on_watch_ad_event(m_identifier);

      DialogBase dialog_base = DialogBase.find_dialog_base(gameObject);
      if (dialog_base != null)
      {
        MonoBehaviourSingleton<DialogManager>.Instance.close(dialog_base.gameObject);
      }
    }
  }

  /// <summary>
  /// A successful purchase closes the nearest enclosing dialog. When the power cannot be activated,
  /// a cannot-afford dialog opens only if its resource ID is valid; otherwise nothing happens.
  /// </summary>
  private void handle_purchase_attempt()
  {
    if (MonoBehaviourSingleton<BonusItemsManager>.Instance.can_activate_power(m_premium_item_identifier))
    {
      purchase_bonus_item(m_purchase_source);

      DialogBase dialog_base = DialogBase.find_dialog_base(gameObject);
      if (dialog_base != null)
      {
        MonoBehaviourSingleton<DialogManager>.Instance.close(dialog_base.gameObject);
      }
    }
    else if (m_cannot_afford_dialog_resource_id.IsValid)
    {
      MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_cannot_afford_dialog_resource_id, null);
    }
  }

  private void purchase_bonus_item(string source)
  {
    MonoBehaviourSingleton<BonusItemsManager>.Instance.purchase_item(m_premium_item_identifier, source);
    if (on_purchase_made_event != null)
    {
      on_purchase_made_event(Identifier, source);
    }
    if (s_on_purchase_made_event != null)
    {
      PremiumItem item = MonoBehaviourSingleton<BonusItemsManager>.Instance.get_item(m_premium_item_identifier);
      // The cost sent is read from the manager after purchase_item has already run.
      s_on_purchase_made_event(Identifier, source, item.DozerDollarCost);
    }
  }

  private void bonus_item_purchased_listener(string button_identifier, string source)
  {
    if (on_purchase_made_event != null)
    {
      on_purchase_made_event(Identifier, source);
    }
    if (s_on_purchase_made_event != null)
    {
      PremiumItem item = MonoBehaviourSingleton<BonusItemsManager>.Instance.get_item(m_premium_item_identifier);
      s_on_purchase_made_event(Identifier, source, item.DozerDollarCost);
    }
  }

  private void bonus_item_watch_ad_listener(string button_name)
  {
    if (on_watch_ad_event != null)
    {
      on_watch_ad_event(Identifier);
    }
  }

  /// <summary>
  /// Helper for subclasses that replace button_clicked. The static event uses Identifier and
  /// m_purchase_source rather than the identifier argument.
  /// </summary>
  protected void on_button_pressed(string identifier, bool show_confirmation)
  {
    if (on_button_pressed_event != null)
    {
      on_button_pressed_event(identifier, show_confirmation);
    }
    if (s_on_button_pressed_event != null)
    {
      s_on_button_pressed_event(Identifier, m_purchase_source);
    }
  }

  private void on_confirmation_cancelled_listener(string button_identifier)
  {
    if (on_confirmation_cancelled_event != null)
    {
      on_confirmation_cancelled_event(Identifier);
    }
  }
}

/// <summary>
/// Serialized data handed to BonusItemConfirmationDialog.set_info: the button resource to load and
/// the two header lines.
/// </summary>
[Serializable]
public class BonusItemConfirmationInfo
{
  public ResourceID button_resource_id;
  public string header_text;
  public string secondary_header_text;
}
