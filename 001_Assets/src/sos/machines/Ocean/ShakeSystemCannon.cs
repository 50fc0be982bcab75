/*
 * Extends the shake system so that each successful shake also fires a cannon on the current
 * machine. It plays the cannon's animation and particles, then launches shake level ×
 * m_num_coins_per_shake_level coins one at a time from a named fire position. Each coin gets a
 * prize particle effect attached, a randomized launch force and a grow-in scale. The level is read
 * before the base consume, because spending the points drops the level to None.
 */
using UnityEngine;
using System.Collections;

public class ShakeSystemCannon : ShakeSystem {
    /// <summary>
    /// These names are resolved on the current machine through get_named_transform.
    /// </summary>
    private const string CANNON_OBJECT_POSITION_NAME = "CannonObject"; //holds the animator
    private const string FIRE_POSITION_NAME = "CannonFirePosition";
    private const string FIRE_PARTICLES_NAME = "CannonFireParticles";

    [SerializeField] private ParticleSystem m_prize_particle_system_prefab;

    [SerializeField] private int m_num_coins_per_shake_level = 1;
    [SerializeField] private float m_spawn_force_multiplier = 1.0f;
    [SerializeField] private Vector3 m_spawn_force = new Vector3(-2.5f, 10f, -3f);
    [SerializeField] private Vector3 m_additional_spawn_force_random = MathHelper.VECTOR3_ZERO;
    [SerializeField] private float m_spawn_interval = 0.08f;
    [SerializeField] private float m_initial_scale_factor = 0.4f;
    [SerializeField] private float m_scale_duration = 0.5f;

    private Animation m_cannon_animator;
    private ParticleSystem m_cannon_particle_system;

    /// <summary>
    /// Replaces the base check rather than extending it, so the serialized-field null check is not
    /// run for this class.
    /// </summary>
    protected override void validity_checks() {
        if (m_num_coins_per_shake_level <= 0)
            Debug.LogWarning("Num coins should always be a non-zero positive", this);

        if (m_scale_duration <= 0)
            Debug.LogWarning("Scale duration should always be a non-zero positive", this);

        if (m_prize_particle_system_prefab == null)
            Debug.LogError("Missing particle system prefab...", this);
    }

    protected override bool try_consume_shake_meter(ShakePointsTransactionType shake_type) {
        // Captured first; after base.try_consume_shake_meter succeeds, CurrentShakeLevel is None.
        int shake_level = (int)CurrentShakeLevel;
        if (!base.try_consume_shake_meter(shake_type))
            return false;

        StartCoroutine(fire_cannon_coroutine(shake_level));
        return true;
    }

    private IEnumerator fire_cannon_coroutine(int shake_level) {
        if (m_num_coins_per_shake_level <= 0 || shake_level <= 0)
            yield break;

        //IMPORTANT, only the ocean machine is assumed to use this
        if (m_cannon_animator == null) {
            m_cannon_animator = MachineProxy.CurrentMachine.get_named_transform(CANNON_OBJECT_POSITION_NAME).
                                                             GetComponent<Animation>();
        }
        if (m_cannon_particle_system == null) {
            m_cannon_particle_system = MachineProxy.CurrentMachine.get_named_transform(FIRE_PARTICLES_NAME).
                                                                   GetComponent<ParticleSystem>();
        }

        m_cannon_animator.Play();
        m_cannon_particle_system.Play();

        // Compounds per coin. With a multiplier of 0.9, the coins get 1, 0.9, 0.81 … of the spawn
        // force.
        float force_multiplier = 1.0f;
        Vector3 spawn_point_position = MachineProxy.CurrentMachine.get_named_transform(FIRE_POSITION_NAME).position;

        // Example: a Large shake (3) with 1 coin per level fires 3 coins, 0.08 s apart.
        for (int i = 0; i < shake_level*m_num_coins_per_shake_level; ++i) {
            Transform item = spawn_item();
            // A failed spawn stops the rest of the volley.
            if (item == null || item.GetComponent<Rigidbody>() == null)
                yield break; //something went wrong, exit

            Vector3 spawn_force = m_spawn_force;
            // Each axis gets its own spread; the default zero spread keeps m_spawn_force exact.
            spawn_force.x += Random.Range(-m_additional_spawn_force_random.x, m_additional_spawn_force_random.x);
            spawn_force.y += Random.Range(-m_additional_spawn_force_random.y, m_additional_spawn_force_random.y);
            spawn_force.z += Random.Range(-m_additional_spawn_force_random.z, m_additional_spawn_force_random.z);
            
            // Coins spawn at the origin and are moved to the fire position here before force is
            // applied.
            item.position = spawn_point_position;
            item.GetComponent<Rigidbody>().AddForce(spawn_force*force_multiplier);

            StartCoroutine(scale_item_coroutine(item));

            force_multiplier *= m_spawn_force_multiplier;
            yield return new WaitForSeconds(m_spawn_interval);
        }
    }

    /// <summary>
    /// Spawns the machine's default coin and parents a prize particle instance to it, so the effect
    /// follows the coin. Returns null if the spawn fails.
    /// </summary>
    private Transform spawn_item() {
        GameObject default_coin = MachineProxy.CurrentMachine.get_default_coin_prefab();
        Coin shot_coin = Coin.spawn(default_coin,
                                    MathHelper.VECTOR3_ZERO,
                                    MathHelper.QUATERNION_IDENTITY,
                                    Coin.CoinSpawnType.ShakeCannon,
                                    false,
                                    false);
        if (shot_coin == null)
            return null;

        Transform shot_coin_transform = shot_coin.transform;
        ParticleSystem shake_particle = Instantiate(m_prize_particle_system_prefab,
                                                    shot_coin_transform.position,
                                                    shot_coin_transform.rotation) as ParticleSystem;
        if (shake_particle != null)
            shake_particle.transform.parent = shot_coin_transform;
        return shot_coin.transform;
    }

    /// <summary>
    /// Grows the coin linearly from m_initial_scale_factor of its size to full size over
    /// m_scale_duration. With 0.4 and 0.5 s, at t = 0.25 the scale is 0.4 + 0.6 × 0.5 = 0.7. The
    /// loop stops if the coin is destroyed midway.
    /// </summary>
    private IEnumerator scale_item_coroutine(Transform item) {
        if (item == null)
            yield break;
        else if (m_scale_duration <= 0)
            yield break;

        float t = 0.0f;
        Vector3 initial_scale = item.localScale*m_initial_scale_factor;
        Vector3 final_scale = item.localScale;
        float inverse_scale_duration = 1.0f/m_scale_duration;
        Vector3 delta_scale = final_scale - initial_scale;

        while (t < m_scale_duration) {
            if (item == null)
                yield break;

            item.localScale = initial_scale + delta_scale*(t*inverse_scale_duration);
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // Snaps to exact full size, since the last loop step stops short of t = duration.
        item.localScale = final_scale;
    }
}
