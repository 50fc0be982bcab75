/*
 * Prepares a purchase prompt for ImpulseSpawnPremiumItem.ItemToSpawn. On wake it publishes the
 * cost and item name as named values, shows the item on a rotating display and registers the
 * purchase callback. The callback closes the dialog on success or when no item is set, and opens
 * another dialog when the purchase fails.
 */
using UnityEngine;
using System;

public class DialogImpulseSpawnPrize : MonoBehaviour
{
    public static event Action<string> on_impulse_spawn_event;

    [SerializeField] private RotatingObject m_rotating_object_component;

    private void Awake()
    {
        // ItemToSpawn must be set before this wakes, since its DisplayName and gameObject are read
        // here.
        ItemCollectable c = ImpulseSpawnPremiumItem.ItemToSpawn;
        DefaultCallbackRegistry.Instance.register_callback("ImpulseSpawn.on_purchase_spawn_receiver", new CallbackRegistryDelegate(on_purchase_spawn_receiver));

        NamedValueRegistry.Root.set_int("ImpulseSpawnPrize.PremiumCurrencyCost", ABVariables.PREMIUM_CURRENCY_COST_IMPULSE_SPAWN.Value);
        NamedValueRegistry.Root.set_string("ImpulseSpawnPrize.ItemName", c.DisplayName);

        m_rotating_object_component.create_display_object(c.gameObject);
    }

    private void on_purchase_spawn_receiver(int index, GameObject button)
    {
        if (ImpulseSpawnPremiumItem.ItemToSpawn == null)
        {
            MonoBehaviourSingleton<DialogManager>.Instance.close_parent_dialog(button);
        }
        else
        {
            if (MonoBehaviourSingleton<BonusItemsManager>.Instance.purchase_item("ImpulseSpawnPuzzle", "ImpulseSpawn"))
            {
                MonoBehaviourSingleton<DialogManager>.Instance.close_parent_dialog(button);
            }
            else
            {
                MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(Legacy.ResourceManager.ResourceId.PuzzleNoDozerDollarsWithBox, null);
            }
        }
    }

}
