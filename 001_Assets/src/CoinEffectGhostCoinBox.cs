using System;
using UnityEngine;

/// \detail A prize box that spawns a single ghost coin.
public class CoinEffectGhostCoinBox : CoinEffectBox
{
    #region Serialized Properties

    [SerializeField]
    private Vector3 m_spawn_angle = MathHelper.VECTOR3_ZERO;

    #endregion

    #region Singleton

    /// <summary>
    /// Own static holder, so this box's Instance is separate from CoinEffectBox.Instance and from
    /// the other box types.
    /// </summary>
    private static SingletonObject<CoinEffectGhostCoinBox> m_singleton_object = new SingletonObject<CoinEffectGhostCoinBox>();

    // <summary>
    // An accessor to get to the singleton instance, which has been marked as
    // "dont destroy on load"
    // </summary>
    //
    // <details>
    // need to add private setter to allow [SerializeField]
    // </details>
    new public static CoinEffectGhostCoinBox Instance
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

    #endregion

    #region Prize Box

    public override int NumItemsToSpawn { get { return ABVariables.GHOST_COIN_BOX_REWARD_AMOUNT.Value; } }

    protected override string build_save_key(string suffix)
    {
        // The key includes the current machine id, as GhostCoinBox.<machine id>.<suffix>, so each
        // machine keeps separate box state.
        return String.Format("GhostCoinBox.{0}.{1}", MachineProxy.CurrentMachineIdentifier, suffix);
    }


    protected override GameObject spawn_item()
    {
        GameObject ghost_coin_prefab = MachineProxy.CurrentMachine.get_coin_prefab_from_type("Ghost");

        Transform ghost_coin_box_spawn_transform = MachineProxy.CurrentMachine.get_named_transform(SPAWN_POINT_TRANSFORM_NAME);

        // Needs a Ghost prefab and the named spawn transform on the current machine; coin_object
        // is null when Coin.spawn returns null.
        Coin coin_script = Coin.spawn(ghost_coin_prefab, ghost_coin_box_spawn_transform.position, ghost_coin_box_spawn_transform.rotation, Coin.CoinSpawnType.EffectBox);

        GameObject coin_object = coin_script != null ? coin_script.gameObject : null;

        // Scale, drag, velocity and rotation are adjusted only for a spawned coin; the rotation
        // comes from m_spawn_angle, not from the spawn transform.
        if (coin_object != null)
        {
            // Remove scale animation from spawn item
            ActivatorScale scale_activator = coin_object.GetComponent<ActivatorScale>();
            // With the scale animation removed, the size is set straight to the prefab's local
            // scale.
            UnityEngine.Object.Destroy(scale_activator);

            coin_object.transform.localScale = ghost_coin_prefab.transform.localScale;

            // Allow manipulation
            ActivatorDrag drag_activator = coin_object.GetComponent<ActivatorDrag>();

            if (drag_activator != null)
            {
                drag_activator.terminate();
            }

            // The objects shoot up, this undoes the velocity
            coin_object.GetComponent<Rigidbody>().velocity = MathHelper.VECTOR3_ZERO;

            // Sets rotation of spawned coin
            coin_object.transform.localRotation = Quaternion.Euler(m_spawn_angle);
        }

        return coin_object;
    }

    #endregion
}
