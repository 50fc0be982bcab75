/*
 * Runs an earthquake effect in a Unity scene. Non-ride collectables on the field each get a
 * one-off velocity kick, delayed by how far their z is from the coin drop area, while the camera
 * jerks through four small rotations and is then restored. init must run before
 * do_earthquake_effect, because it caches the camera transform and starting rotation and picks the
 * per-platform velocity. IsEarthquakeInProgress is set when the effect starts and cleared only
 * after the camera coroutine's pause, just before the giant-coin singleton is told to spawn coins.
 */
using System.Collections;
using UnityEngine;

public class EarthquakeSystem : MonoBehaviourSingleton<EarthquakeSystem>
{
    public bool IsEarthquakeInProgress { get; private set; }

    /// <summary>
    /// Only targets whose z is above MIN_Z_FOR_QUAKE get kicked, and MAX_Z_FOR_QUAKE is the point
    /// from which the delay is measured.
    /// </summary>
    const float MIN_Z_FOR_QUAKE = -2.1f;
    const float MAX_Z_FOR_QUAKE = 0.3f;

    const float EARTHQUAKE_PAUSE_BEFORE_COIN_SPAWN = 1f;
    const float EARTHQUAKE_CONVERT_Z_DISTANCE_TO_DELAY = 0.15f;
    /// <summary>
    /// On iPad, a target whose y is below this counts as the floor layer; at or above it counts as
    /// a top layer.
    /// </summary>
    const float EARTHQUAKE_TOP_LAYER_TY_THRESHOLD = 0.12f;

    // each vector is a degree increase per frame (approximately) & we get a jerk effect that stays centered
    //                                   CCW X     CCW Y    CW Z
    static readonly Vector3[] EARTHQUAKE_CAMERA_SHAKE_STAGES = {
        new Vector3(1f, 1f, 0f),                                 // starting point
        new Vector3(-2f, 0f, 0f),                                // just x-shake CW
        new Vector3(2f, -2f, 0f),                                // x and y-shake
        new Vector3(-2f, 0f, 0f)                                 // just x-shake CW
    };

    [SerializeField] Camera m_camera_to_shake;

    static readonly Vector3 EARTHQUAKE_VELOCITY_FLOOR = new Vector3(0f, 2.25f, -1f);
    static readonly Vector3 EARTHQUAKE_VELOCITY_TOP_LAYERS = new Vector3(0f, 3f, -1.5f);

    static readonly Vector3 EARTHQUAKE_VELOCITY_ANDROID = new Vector3(0f, 2.5f, -1.25f); 

    static readonly Vector3 EARTHQUAKE_VELOCITY_IPHONE = new Vector3(0f, 2.25f, -1f);
    static readonly Vector3 EARTHQUAKE_VELOCITY_IPHONE_FOURTH_GEN = new Vector3(0f, 3f, -1.5f);

    static readonly Vector3 EARTHQUAKE_VELOCITY_IPAD = new Vector3(0f, 2.5f, -1.25f);

    Transform m_camera_transform;
    Vector3 m_starting_camera_rotation = MathHelper.VECTOR3_ZERO;
    /// <summary>
    /// Starts as the iPad vector, and keeps it on any platform that apply_platform_specific_config
    /// does not match.
    /// </summary>
    Vector3 m_earthquake_velocity = EARTHQUAKE_VELOCITY_IPAD;

    public void init()
    {
        m_camera_transform = m_camera_to_shake.transform;
        m_starting_camera_rotation = m_camera_transform.localEulerAngles;

        apply_platform_specific_config();
    }

    void apply_platform_specific_config()
    {
        // our velocity applies to our coins and giant coins. we need to scale it specially because they're 
        //  on differently sized layers
        switch (Platforms.platform)
        {
            case Platform.ANDROID:
                m_earthquake_velocity = EARTHQUAKE_VELOCITY_ANDROID;
                break;
            case Platform.IPAD:
                m_earthquake_velocity = EARTHQUAKE_VELOCITY_IPAD;
                break;
            case Platform.IPHONE:
                // A performance level of 4 or more selects the stronger fourth-gen vector (3 up,
                // -1.5 z) instead of (2.25, -1).
                m_earthquake_velocity = Utility.get_performance_level() >= 4 ? EARTHQUAKE_VELOCITY_IPHONE_FOURTH_GEN : EARTHQUAKE_VELOCITY_IPHONE;
                break;
        }
    }

    public void do_earthquake_effect()
    {
        IsEarthquakeInProgress = true;
        // Each kick runs as its own coroutine, so this loop returns at once and every target waits
        // for its own delay.
        foreach (ItemCollectable item in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField)
        {
            ItemTypePuzzle rising_coin = item as ItemTypePuzzle;
            if (rising_coin != null)
            {
                if (!rising_coin.IsRidePiece)
                {
                    // the coins that belong to a ride are handled by the ride with a different velocity
                    StartCoroutine(apply_earthquake_velocity_coroutine(rising_coin.gameObject));
                }
            }else
            {
                 StartCoroutine(apply_earthquake_velocity_coroutine(item.gameObject));
            }
        }

        StartCoroutine(earthquake_camera_shake_coroutine());
    }

    IEnumerator earthquake_camera_shake_coroutine()
    {
        // a good enough facsimile of a normal earthquake camera shake
        // temporarily rotate our camera, then restore it
        Utility.vibrate();
        // The four stages add up to (-1, -1, 0), not zero, so the restore after the last frame is
        // what removes the leftover tilt.
        m_camera_transform.Rotate(EARTHQUAKE_CAMERA_SHAKE_STAGES[0]);

        yield return new WaitForEndOfFrame();

        m_camera_transform.Rotate(EARTHQUAKE_CAMERA_SHAKE_STAGES[1]);

        yield return new WaitForEndOfFrame();

        m_camera_transform.Rotate(EARTHQUAKE_CAMERA_SHAKE_STAGES[2]);

        yield return new WaitForEndOfFrame();

        m_camera_transform.Rotate(EARTHQUAKE_CAMERA_SHAKE_STAGES[3]);

        yield return new WaitForEndOfFrame();

        // Restores the local angles saved in init, so the camera does not drift across repeated
        // earthquakes.
        m_camera_transform.localEulerAngles = m_starting_camera_rotation;   // revert to normal

        // Waits one more second after the shake before the flag is cleared and coins are spawned.
        yield return new WaitForSeconds(EARTHQUAKE_PAUSE_BEFORE_COIN_SPAWN);

        IsEarthquakeInProgress = false;
        MonoBehaviourSingleton<CoinEffectGiant>.Instance.spawn_coins_after_earthquake();
    }

    IEnumerator apply_earthquake_velocity_coroutine(GameObject target)
    {
        if (target == null)
            yield break;

        Transform target_transform = target.transform;
        Rigidbody target_rigid_body = target.GetComponent<Rigidbody>();

        // For example, z = -1.7 gives a distance of 2.0 and a delay of 2.0 * 0.15 = 0.3 seconds,
        // while z = 0.3 starts with no delay.
        float distance_from_coin_drop_area = MAX_Z_FOR_QUAKE - target_transform.position.z;

        if (target_transform.position.z - MIN_Z_FOR_QUAKE > 0)
        {
            yield return new WaitForSeconds(distance_from_coin_drop_area * EARTHQUAKE_CONVERT_Z_DISTANCE_TO_DELAY);

            // the target may have been removed while waiting
            if (target_rigid_body == null)
                yield break;


            // The z test is repeated because the target may have moved past MIN_Z_FOR_QUAKE while
            // waiting.
            if (target_transform.position.z - MIN_Z_FOR_QUAKE > 0)
            {
                // Platforms other than these three get no kick.
                switch (Platforms.platform)
                {
                    case Platform.ANDROID:
                    case Platform.IPHONE:
                        // Adds to the current velocity rather than replacing it.
                        target_rigid_body.velocity += m_earthquake_velocity;
                        break;
                    case Platform.IPAD:
                        if (target_transform.position.y < EARTHQUAKE_TOP_LAYER_TY_THRESHOLD)
                        {
                            target_rigid_body.velocity += EARTHQUAKE_VELOCITY_FLOOR;
                        }else
                        {
                            // Unlike the floor case, this assigns the velocity, so any motion the
                            // top-layer target already had is discarded.
                            target_rigid_body.velocity = EARTHQUAKE_VELOCITY_TOP_LAYERS;
                        }
                        break;
                }
            } 
        }
    }

    void Awake()
    {
        // Registers this component as the shared instance when it loads, so other code can reach
        // it before init is called.
        MonoBehaviourSingleton<EarthquakeSystem>.Instance = this;
    }
}
