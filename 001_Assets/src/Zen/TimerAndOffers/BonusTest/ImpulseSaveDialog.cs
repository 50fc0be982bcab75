/*
 * Confirmation dialog for buying back the item held by ImpulseSavePremiumItem. Awake registers
 * both button callbacks by name, finds the item through BonusItemsManager, publishes its cost as
 * ImpulseSave.Cost and builds a rotating display of the held item. While the dialog is enabled,
 * newly guttered items are not recorded. Confirm buys through BonusItemsManager or opens the
 * cannot-afford dialog, and close clears the held item; both resolved paths raise
 * on_dialog_resolved_event.
 */
using UnityEngine;

public class ImpulseSaveDialog : MonoBehaviour 
{
    [SerializeField] private ResourceID m_cannot_afford_dialog_resource_id;
    [SerializeField] private RotatingObject m_rotating_object_component;
    private ImpulseSavePremiumItem m_impulse_save_premium_item;

    public static event System.Action on_dialog_resolved_event;

    private void Awake()
    {
        DefaultCallbackRegistry.Instance.register_callback("ImpulseSave.on_confirm_button_clicked_receiver", on_confirm_button_clicked_receiver);
        DefaultCallbackRegistry.Instance.register_callback("ImpulseSave.on_close_button_clicked_receiver", on_close_button_clicked_receiver);

        m_impulse_save_premium_item = MonoBehaviourSingleton<BonusItemsManager>.Instance.get_item(ImpulseSavePremiumItem.IDENTIFIER) as ImpulseSavePremiumItem;

        NamedValueRegistry.Root.set_int("ImpulseSave.Cost", m_impulse_save_premium_item.DozerDollarCost);

        m_rotating_object_component.create_display_object(ImpulseSavePremiumItem.ItemToSave);
    }

    private void OnEnable()
    {
        ImpulseSavePremiumItem.AllowNewItemsToBeSaved = false;
    }

    private void OnDisable()
    {
        ImpulseSavePremiumItem.AllowNewItemsToBeSaved = true;
    }

    private void on_confirm_button_clicked_receiver(int index, GameObject button)
    {
        // With nothing held, the dialog just closes, without charging or raising the resolved
        // event.
        if (ImpulseSavePremiumItem.ItemToSave == null || ImpulseSavePremiumItem.ItemToSave.IsEmpty)
        {
            MonoBehaviourSingleton<DialogManager>.Instance.close(gameObject);
            return;
        }

        if (MonoBehaviourSingleton<BonusItemsManager>.Instance.purchase_item(ImpulseSavePremiumItem.IDENTIFIER, "ImpulseSave"))
        {
            if (on_dialog_resolved_event != null)
            {
                on_dialog_resolved_event();
            }

            MonoBehaviourSingleton<DialogManager>.Instance.close(gameObject);
        }
        else
        {
            // On failure the dialog is not closed and the held item is kept, so the player can
            // still retry or close.
            MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_cannot_afford_dialog_resource_id, null);
        }
    }

    private void on_close_button_clicked_receiver(int index, GameObject button)
    {
        if (m_impulse_save_premium_item != null)
        {
            m_impulse_save_premium_item.reset_saved_item();
        }

        if (on_dialog_resolved_event != null)
        {
            on_dialog_resolved_event();
        }

        MonoBehaviourSingleton<DialogManager>.Instance.close(gameObject);
    }
}
