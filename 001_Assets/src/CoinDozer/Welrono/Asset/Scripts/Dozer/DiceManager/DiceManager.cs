/*
 * Creates and removes die items for the current machine. `spawn_die` instantiates the die prefab
 * at the origin, registers it with ItemStorage and fires the OnSpawn activators, returning its
 * transform for placement. `collect_item` and `gutter_item` fire the matching activators,
 * unregister the die, destroy it and raise their events. `discard_item` only destroys the object.
 * `Awake` sets the singleton and publishes the coin reward value.
 */
using System;
using UnityEngine;

public class DiceManager : MonoBehaviourSingleton<DiceManager>
{
  public const string ITEM_SYSTEM_IDENTIFIER = "Die";
  public const string LEANPLUM_COIN_REWARD_ID = "Jackpot.Die.RewardPrimaryCurrency";
  [SerializeField]
  private ItemCollectable m_die_prefab;

  public static event System.Action on_dice_collected_event;

  public static event System.Action on_dice_guttered_event;

  public void collect_item(ItemCollectable item)
  {
    if (item == null)
      return;
    Activator.activate_all_activators(item, Activator.TriggerType.OnCollection);
    MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable(item);
    UnityEngine.Object.Destroy(item.gameObject);
    if (DiceManager.on_dice_collected_event == null)
      return;
    DiceManager.on_dice_collected_event();
  }

  public void gutter_item(ItemCollectable item)
  {
    if (item == null)
      return;
    Activator.activate_all_activators(item, Activator.TriggerType.OnGutter);
    MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable(item);
    UnityEngine.Object.Destroy(item.gameObject);
    if (DiceManager.on_dice_guttered_event == null)
      return;
    DiceManager.on_dice_guttered_event();
  }

  public ItemCollectable create_item(string group_id, string item_id, bool display_only = false)
  {
    if (!MachineProxy.HasCurrentMachine)
      return null;
    // Returns the prefab itself, not a copy, for display use; `group_id` and `item_id` are not
    // used.
    if (display_only)
      return this.m_die_prefab;
    // Spawned at the origin with no rotation; callers place it through the transform returned by
    // `spawn_die`.
    GameObject gameObject = UnityEngine.Object.Instantiate(this.m_die_prefab.gameObject, MathHelper.VECTOR3_ZERO, Quaternion.identity);
    return gameObject.GetComponent<ItemCollectable>();
  }

  public void discard_item(ItemCollectable item)
  {
    if (item == null)
      return;
    // Unlike collect and gutter, this fires no activators, leaves ItemStorage untouched and raises
    // no event.
    UnityEngine.Object.Destroy(item.gameObject);
  }

  public Transform spawn_die()
  {
    if (!MachineProxy.HasCurrentMachine)
      return null;
    ItemCollectable itemCollectable = this.create_item(this.m_die_prefab.GroupId, this.m_die_prefab.ItemId);
    if (itemCollectable == null)
      return null;
    MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(itemCollectable);
    Activator.activate_all_activators(itemCollectable, Activator.TriggerType.OnSpawn);
    return itemCollectable.transform;
  }

  private void Awake()
  {
    MonoBehaviourSingleton<DiceManager>.Instance = this;
    // Republishes the A/B integer under the same key so other code can read it from the registry.
    NamedValueRegistry.Root.set_int(LEANPLUM_COIN_REWARD_ID, ABVariables.get_int(LEANPLUM_COIN_REWARD_ID, new int?()));
  }
}
