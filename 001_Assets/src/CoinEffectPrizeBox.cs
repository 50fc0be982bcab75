using System;
using UnityEngine;

/// \detail A prize box that spawns a prize of the appropriate type when full.
public class CoinEffectPrizeBox : CoinEffectBox
{
    /// <summary>
    /// Raised at the start of every spawn_item, before the prize is requested, even when no prize
    /// spawns.
    /// </summary>
    public static event Action on_prize_box_activated_event = null;

    #region Serialized Properties

    [SerializeField]
    private ParticleSystem m_particle_system_prefab = null;

    #endregion

    #region Singleton

    private static SingletonObject<CoinEffectPrizeBox> m_singleton_object = new SingletonObject<CoinEffectPrizeBox>();

    // <summary>
    // An accessor to get to the singleton instance, which has been marked as
    // "dont destroy on load"
    // </summary>
    //
    // <details>
    // need to add private setter to allow [SerializeField]
    // </details>
    new public static CoinEffectPrizeBox Instance
    {
        get { return m_singleton_object.Instance; }
        private set { m_singleton_object.Instance = value; }
    }

    #endregion

    #region Init

    protected override void Awake()
    {
        // Set before base.Awake runs, so Instance already returns this object during the base
        // initialisation.
        Instance = this;

        base.Awake();
    }

    /// <summary>
    /// Empty override, so this box runs none of the base checks.
    /// </summary>
    protected override void validity_checks()
    {
    }

    #endregion

    #region Prize Box

    protected override string build_save_key(string suffix)
    {
        // Key is PrizeBox.<machine id>.<suffix>, so each machine keeps its own box state.
        return String.Format("PrizeBox.{0}.{1}", MachineProxy.CurrentMachineIdentifier, suffix);
    }

    protected override GameObject spawn_item()
    {
        if (on_prize_box_activated_event != null)
        {
            on_prize_box_activated_event();
        }

        // Get item from collections manager
        GameObject         item        = CollectionsManager.Instance.spawn_random_prize(MachineProxy.CurrentMachineIdentifier, CollectionsManager.PrizeSpawnType.BonusItemPrizeBox);

        // Appropriately modify spawned collectible item
        if (item != null)
        {
            // Allow manipulation
            ActivatorDrag drag_activator = item.GetComponent<ActivatorDrag>();
            if (drag_activator != null)
            {
                drag_activator.terminate();
            }
            // Zeroes whatever velocity the prize has from spawning.
            item.GetComponent<Rigidbody>().velocity = MathHelper.VECTOR3_ZERO;

            // Also add effect
            Transform item_transform = item.transform;
            // Created at the prize's pose, then parented to it so the effect follows the prize.
            ParticleSystem new_fx = UnityEngine.Object.Instantiate(m_particle_system_prefab, item_transform.position, item_transform.rotation) as ParticleSystem;
            if (new_fx != null)
            {
                new_fx.transform.parent = item_transform;
            }
        }

        return item;
    }

    #endregion
}
