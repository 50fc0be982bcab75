/*
 * Lets the player buy back an item that fell into the gutter. Once init has subscribed to gutter
 * and slide-in button events, the gutter listener records the item's ID in the static ItemToSave.
 * It prefers a puzzle over a prize and locks once a puzzle is held. If the button is dismissed
 * without its dialog being opened, the record is cleared. apply_effects recreates the item at the
 * machine's named spawn transform, stores it, fires its spawn activators and the purchase event,
 * then clears the record. AllowNewItemsToBeSaved, toggled from outside, pauses recording.
 */
using UnityEngine;

public class ImpulseSavePremiumItem : PremiumItem
{
    public const string IDENTIFIER = "ImpulseSave";

    private const string IMPULSE_SAVE_TRANSFORM = "ImpulseSaveTransform";

    public static event System.Action<string, string> on_impulse_save_premium_event;

    public static ItemCollectableID ItemToSave { get; private set; }

    public static bool AllowNewItemsToBeSaved { get; set; }

    private bool m_puzzle_saved;
    private bool m_dialog_open;

    public override int DozerDollarCost { get { return ABVariables.PREMIUM_CURRENCY_COST_IMPULSE_SAVE.Value; } }

    public override void init()
    {
        // When the feature is off, no listeners are attached, so ItemToSave stays null and
        // apply_effects returns at once.
        if (!ABVariables.IsImpulseSaveEnabled)
        {
            return;
        }

        AllowNewItemsToBeSaved = true;

        Singleton<ItemCollector>.Instance.on_item_guttered_event += on_item_guttered_listener;
        BonusItemSlideInButtonsManager.on_bonus_button_dismissed += on_button_dismissed;
        BonusItemSlideInButtonsManager.on_button_pressed_event += on_bonus_dialog_open;
    }

    public override void apply_effects()
    {
        if (!MachineProxy.HasCurrentMachine || ItemToSave == null)
        {
            return;
        }

        ItemCollectable impulse_saved_item = Singleton<ItemCollector>.Instance.create_item(ItemToSave);
        if (impulse_saved_item == null)
        {
            return;
        }

        MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(impulse_saved_item);

        Transform impulse_spawn_transform = MachineProxy.CurrentMachine.get_named_transform(IMPULSE_SAVE_TRANSFORM);
        impulse_saved_item.transform.position = impulse_spawn_transform.position;

        // A prize also gets a sparkle effect parented to it, and its trinket properties are set
        // from the item's own Rigidbody mass and drag.
        if (ItemToSave.SystemID == "Prize")
        {
            GameObject impulse_save_prize = impulse_saved_item.gameObject;
            GameObject sparkle_fx_object = Utility.instantiate_child_to_parent(MonoBehaviourSingleton<CollectionsManager>.Instance.PREFAB_FX_NEW_PRIZE_SPARKLE, impulse_save_prize, false, false);
            MonoBehaviourSingleton<CollectionsManager>.Instance.adjust_trinket_properties(impulse_saved_item as ItemTypePrize, sparkle_fx_object, impulse_save_prize.GetComponent<Rigidbody>().mass, impulse_save_prize.GetComponent<Rigidbody>().drag);
        }

        Activator.activate_all_activators(impulse_saved_item, Activator.TriggerType.OnSpawn);

        if (on_impulse_save_premium_event != null)
        {
            on_impulse_save_premium_event(impulse_saved_item.SystemId, impulse_saved_item.MetricsId);
        }

        // Clearing the record here lets the next gutter event record a fresh item.
        reset_saved_item();
    }

    private void on_item_guttered_listener(ItemCollectable item)
    {
        if (m_puzzle_saved || !AllowNewItemsToBeSaved)
        {
            return;
        }

        // Example: a prize guttered and then a puzzle guttered leaves the puzzle recorded and
        // locked; a puzzle followed by a prize keeps the puzzle.
        if (item.SystemId == "Puzzle")
        {
            if (ItemToSave == null || ItemToSave.IsEmpty || ItemToSave.SystemID == "Prize")
            {
                ItemToSave = item.ItemCollectableID;
                m_puzzle_saved = true;
            }
        }
        else if (item.SystemId == "Prize")
        {
            if (ItemToSave == null || ItemToSave.IsEmpty)
            {
                ItemToSave = item.ItemCollectableID;    
            }
        }
    }

    /// <summary>
    /// A dismissal counts only if this item's dialog never opened; once it has opened, the dialog's
    /// own buttons end the save instead.
    /// </summary>
    private void on_button_dismissed(string button_name)
    {
        if (!m_dialog_open && button_name == Identifier)
        {
            reset_saved_item();
        }
    }

    private void on_bonus_dialog_open(string button_name, bool comfirmation)
    {
        if (button_name == Identifier)
        {
            m_dialog_open = true;
        }
    }

    public void reset_saved_item()
    {
        ItemToSave = null;
        m_puzzle_saved = false;
        m_dialog_open = false;
    }
}
