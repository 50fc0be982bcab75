/*
 * Pushes dice and jackpot-letter collectables during each shake, and prepares and performs a
 * two-dice launch when the shake meter is consumed. A successful consumption records the shake
 * level, caches the two named spawn transforms and plays the launch animation. launch_dice runs
 * later through the registered "ShakeSystem.OnLaunchDice" callback. It spawns both dice, moves
 * them to the cached transforms and scales their launch force by the recorded level. The coroutine
 * step therefore has to run before launch_dice, which reads the transforms it looks up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * A modular class that defines how things in the special items can interact with the shake meter.
 * Due to necessity for cross-communication, this class stores references to Earthquake/Shake portions of the special
 * items that may be present.
 */
public class ShakeSystemDice : ShakeSystem
{
    [SerializeField] private ParticleSystem m_prize_particle_system_prefab;

    private Transform m_left_die_spawn_location;
    private Transform m_right_die_spawn_location;

    [SerializeField] private Vector3 m_spawn_force_die = new Vector3(20.0f, 30.0f, -20.0f);
    /// <summary>
    /// Per-axis jitter range: each launch-force axis gets a random offset in [-value, value], so
    /// the default of zero adds none.
    /// </summary>
    [SerializeField] private Vector3 m_additional_spawn_force_random = MathHelper.VECTOR3_ZERO;

    // Default values are just to make clear what the different multipliers are for
    [SerializeField] private float m_force_multiplier_shake_level_1 = 7f;
    [SerializeField] private float m_force_multiplier_shake_level_2 = 12f;
    [SerializeField] private float m_force_multiplier_shake_level_3 = 18f;

    /// <summary>
    /// Per-axis range for the random torque; unlike the launch force, torque is not scaled by the
    /// shake-level multiplier.
    /// </summary>
    [SerializeField] private Vector3 m_rotation_force_random = new Vector3(5f, 5f, 5.0f);

    [SerializeField] private string m_left_die_named_transform_name = "MachineJackpotDice01";
    [SerializeField] private string m_right_die_named_transform_name = "MachineJackpotDice02";

    /// <summary>
    /// Written by launch_dice_coroutine and read by launch_dice; stays 1 until the first launch.
    /// </summary>
    private int m_previous_shake_level = 1;

    public override void init(EarthquakeSystem earthquake_system)
    {
        base.init(earthquake_system);

        // This callback is what actually throws the dice, separately from the meter consumption
        // that prepares the launch.
        DefaultCallbackRegistry.Instance.register_callback("ShakeSystem.OnLaunchDice", on_launch_dice_receiver);
    }
	
    void on_launch_dice_receiver(int index, GameObject button)
    {
        launch_dice();
    }

    public override void apply_shake(ShakeLevel shake_level)
    {
        base.apply_shake(shake_level);

        foreach (ItemCollectable item_collectable in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField)
        {
            // Only these two system ids receive the extra shake forces here; other collectables
            // get only what the base shake applies.
            if (item_collectable.SystemId == "Die" || item_collectable.SystemId == "JackpotLetters")
            {
                apply_shake_forces(item_collectable.gameObject);
            }
        }
    }

    /// <summary>
    /// Tries to consume the shake meter and will launch the dice on success.
    /// </summary>
    protected override bool try_consume_shake_meter(ShakePointsTransactionType shake_type)
    {
        // Read before the base call, so the launch uses the level as it stood when the meter was
        // consumed.
        int current_level = (int)CurrentShakeLevel;

        // return success if shake was successful
        if (!base.try_consume_shake_meter(shake_type))
            return false;

        // allow dice launch
        StartCoroutine(launch_dice_coroutine(current_level));

        return true;
    }
	
    /// <summary>
    /// Launches the dice from a given machine's start position, and contacts the JackpotMachineAnimation script for dice throw animations.
    /// </summary>
    /// <returns></returns>
    private IEnumerator launch_dice_coroutine(int shake_level)
    {
        //pre conditions
        if (shake_level <= 0)
            yield break;

        // Looked up once and then cached; launch_dice positions the dice from these, so they must
        // be filled before it runs.
        if (m_left_die_spawn_location == null)
            m_left_die_spawn_location = MachineProxy.CurrentMachine.get_named_transform(m_left_die_named_transform_name);
        if (m_right_die_spawn_location == null)
            m_right_die_spawn_location = MachineProxy.CurrentMachine.get_named_transform(m_right_die_named_transform_name);

        // Stored for launch_dice, which runs later through the callback rather than from this
        // coroutine.
        m_previous_shake_level = shake_level;
        
        MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_dice_launch_animation();
        
        ParticleSystem machine_particle_system = MachineProxy.CurrentMachine.GetComponent<ParticleSystem>();
        if (machine_particle_system != null)
        {
            machine_particle_system.Play();
        }
    }

    public void launch_dice()
    {
        // Level 2 gives 12 and level 3 gives 18; any other level falls back to 7.
        float force_multiplier = m_force_multiplier_shake_level_1;
        if (m_previous_shake_level == 2) force_multiplier = m_force_multiplier_shake_level_2;
        else if (m_previous_shake_level == 3) force_multiplier = m_force_multiplier_shake_level_3;

        Transform instantiated_die_left = MonoBehaviourSingleton<DiceManager>.Instance.spawn_die();
        ParticleSystem die_particle_system_left = Instantiate(m_prize_particle_system_prefab, instantiated_die_left.position, instantiated_die_left.rotation) as ParticleSystem;
        if (die_particle_system_left != null)
        {
            // Parenting keeps the particles on the die when the die is moved to its spawn point
            // just below.
            die_particle_system_left.transform.parent = instantiated_die_left;
        }

        Vector3 spawn_force_die_left = m_spawn_force_die;
        spawn_force_die_left.x += Random.Range(-m_additional_spawn_force_random.x, m_additional_spawn_force_random.x);
        spawn_force_die_left.y += Random.Range(-m_additional_spawn_force_random.y, m_additional_spawn_force_random.y);
        spawn_force_die_left.z += Random.Range(-m_additional_spawn_force_random.z, m_additional_spawn_force_random.z);

        instantiated_die_left.position = m_left_die_spawn_location.position;
        instantiated_die_left.rotation = m_left_die_spawn_location.rotation;
        // With default values and zero jitter at level 2, the left force is (20, 30, -20) × 12 =
        // (240, 360, -240).
        instantiated_die_left.GetComponent<Rigidbody>().AddForce(spawn_force_die_left * force_multiplier);
        
        Vector3 spawn_torque_die_left = MathHelper.VECTOR3_ZERO;
        spawn_torque_die_left.x += Random.Range(-m_rotation_force_random.x, m_rotation_force_random.x);
        spawn_torque_die_left.y += Random.Range(-m_rotation_force_random.y, m_rotation_force_random.y);
        spawn_torque_die_left.z += Random.Range(-m_rotation_force_random.z, m_rotation_force_random.z);
        instantiated_die_left.GetComponent<Rigidbody>().AddTorque(spawn_torque_die_left);

        Transform instantiated_die_right = MonoBehaviourSingleton<DiceManager>.Instance.spawn_die();
        ParticleSystem die_particle_system_right = Instantiate(m_prize_particle_system_prefab, instantiated_die_right.position, instantiated_die_right.rotation) as ParticleSystem;
        if (die_particle_system_right != null)
        {
            die_particle_system_right.transform.parent = instantiated_die_right;
        }

        Vector3 spawn_force_die_right = m_spawn_force_die;
        // Mirrors the sideways push so the right die flies the opposite way; at level 2 with no
        // jitter it gets (-240, 360, -240).
        spawn_force_die_right.x *= -1;
        spawn_force_die_right.x += Random.Range(-m_additional_spawn_force_random.x, m_additional_spawn_force_random.x);
        spawn_force_die_right.y += Random.Range(-m_additional_spawn_force_random.y, m_additional_spawn_force_random.y);
        spawn_force_die_right.z += Random.Range(-m_additional_spawn_force_random.z, m_additional_spawn_force_random.z);

        instantiated_die_right.position = m_right_die_spawn_location.position;
        instantiated_die_right.rotation = m_right_die_spawn_location.rotation;
        instantiated_die_right.GetComponent<Rigidbody>().AddForce(spawn_force_die_right * force_multiplier);

        // The left torque variable is reset and re-randomized here to serve as the right die's
        // torque.
        spawn_torque_die_left = MathHelper.VECTOR2_ZERO;
        spawn_torque_die_left.x += Random.Range(-m_rotation_force_random.x, m_rotation_force_random.x);
        spawn_torque_die_left.y += Random.Range(-m_rotation_force_random.y, m_rotation_force_random.y);
        spawn_torque_die_left.z += Random.Range(-m_rotation_force_random.z, m_rotation_force_random.z);
        instantiated_die_right.GetComponent<Rigidbody>().AddTorque(spawn_torque_die_left);
    }
}
