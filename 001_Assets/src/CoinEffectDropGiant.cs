/*
 * Drops one giant coin onto the current machine, either after a short delay through apply or at
 * once through apply_immediately. Both paths run as named coroutines through CoroutineManager.
 * Each started name is queued so that, when the machine closes, the close listener can stop every
 * coroutine still pending. apply's coroutine ends by calling apply_immediately, so a delayed drop
 * passes through both queues in turn. set_handlers must supply the sound manager before a spawn
 * coroutine reaches its falling-sound call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// \brief An effect that spawns a single giant coin that occurs after getting enough regular coins.
public class CoinEffectDropGiant : Singleton<CoinEffectDropGiant>
{
    #region Constants

    private const float GIANT_COIN_SPAWN_INITIAL_TZ_VELOCITY      = 1.1f;
    private const float GIANT_COIN_SPAWN_INITIAL_VELOCITY_DURATION = 0.1f;

    private const float GIANT_COIN_SPAWN_SPEED_BOOST      = 0.2f;
    private const float GIANT_COIN_SPAWN_ANGULAR_VELOCITY = 30f;
    private const float GIANT_COIN_SPAWN_SFX_DELAY        = 1.0f;
    private const float GIANT_COIN_SPAWN_SFX_DELAY_IPHONE = 1.6f;

    private const float GIANT_COIN_SPAWN_DELAY = 0.25f;

    #endregion

    /// <summary>
    /// Set by set_handlers and used for the falling sound that plays before each giant coin
    /// appears.
    /// </summary>
    private Sound m_sound_manager;

    /// <summary>
    /// Shared by both start paths, so names such as "drop_giant_coin_coroutine1" and
    /// "spawn_giant_coin_coroutine2" never repeat in CoroutineManager.
    /// </summary>
    private uint m_coroutine_counter;

    /// <summary>
    /// Holds the names of delayed-drop coroutines that have not yet finished; the close listener
    /// empties it.
    /// </summary>
    private Queue<string> m_apply_coroutine_queue            = new Queue<string>();
    private Queue<string> m_apply_immediately_coroutine_queue = new Queue<string>();

    public void set_handlers(Sound sound_manager)
    {
        m_sound_manager = sound_manager;

        // Lets pending drops be stopped when the current machine closes.
        MachineProxy.on_machine_close_event += on_machine_close_listener;
    }

    /// \brief Applies the giant coin effect, after a short delay.
    public void apply()
    {
        // Spawn giant coin coroutine
        ++m_coroutine_counter;
        string coroutine_name = "drop_giant_coin_coroutine" + m_coroutine_counter;
        m_apply_coroutine_queue.Enqueue(coroutine_name);
        CoroutineManager.Instance.start_coroutine(this, coroutine_name, drop_giant_coin_coroutine(m_apply_coroutine_queue));
    }

    private IEnumerator drop_giant_coin_coroutine(Queue<string> coroutine_queue)
    {
        yield return new WaitForSeconds(GIANT_COIN_SPAWN_DELAY);

        apply_immediately();

        // Removes the oldest queued name. Every drop waits the same delay, so these coroutines
        // finish in the order they started.
        coroutine_queue.Dequeue();
    }

    /// \brief Applies the giant coin effect, spawning a single giant coin above the appropriate place on the tilt dome.
    public void apply_immediately()
    {
        // Without a machine there is no prefab or spawn transform to use, so nothing is queued or
        // started.
        if (!MachineProxy.HasCurrentMachine)
        {
            return;
        }

        ++m_coroutine_counter;
        string coroutine_name = "spawn_giant_coin_coroutine" + m_coroutine_counter;
        m_apply_immediately_coroutine_queue.Enqueue(coroutine_name);
        CoroutineManager.Instance.start_coroutine(this, coroutine_name, spawn_giant_coin_coroutine(m_apply_immediately_coroutine_queue));
    }

    private IEnumerator spawn_giant_coin_coroutine(Queue<string> coroutine_queue)
    {
        GameObject prefab_giant = MachineProxy.CurrentMachine.get_coin_prefab_from_type("Giant");

        // This coin doesn't exist (Monsters)
        if (prefab_giant == null)
        {
            // The entry is still removed on this early exit; otherwise it would stay queued until
            // the next machine close.
            coroutine_queue.Dequeue();
            yield break;
        }

        // Play coin falling sound
        m_sound_manager.play_sfx(Sound.SoundFX.GiantCoinFalling);

        // iPhone sound tweak
        if (Platforms.platform == Platform.IPHONE)
        {
            // Holds the spawn back after the falling sound starts: 1.6 s on iPhone and 1.0 s
            // elsewhere.
            yield return new WaitForSeconds(GIANT_COIN_SPAWN_SFX_DELAY_IPHONE);
        }
        else
        {
            yield return new WaitForSeconds(GIANT_COIN_SPAWN_SFX_DELAY);
        }

        // Instantiate a giant coin above the tilt dome
        Transform giant_item_spawn_transform = MachineProxy.CurrentMachine.get_named_transform("GiantItemSpawnTransform");

        Coin coin = Coin.spawn(prefab_giant, giant_item_spawn_transform.position, giant_item_spawn_transform.rotation, Coin.CoinSpawnType.Normal);
        if (coin == null)
        {
            coroutine_queue.Dequeue();
            yield break;
        }
        Rigidbody giant_coin_rigid_body = coin.GetComponent<Rigidbody>();

        // Set initial velocity
        Vector3 new_velocity = giant_coin_rigid_body.velocity;
        // Overwrites only z and leaves x and y as spawned, so the coin starts moving at 1.1 along
        // z.
        new_velocity.z = GIANT_COIN_SPAWN_INITIAL_TZ_VELOCITY;
        giant_coin_rigid_body.velocity = new_velocity;

        // Lets the initial z velocity act for 0.1 s before the boost.
        yield return new WaitForSeconds(GIANT_COIN_SPAWN_INITIAL_VELOCITY_DURATION);

        // The coin may have been destroyed during the wait; Unity's null comparison on the
        // component catches that.
        if (giant_coin_rigid_body != null)
        {
            // Reset spawn velocity and speed it up a bit
            new_velocity = giant_coin_rigid_body.velocity;
            // Adds 0.2 to whatever z velocity physics has left, rather than restoring 1.1.
            new_velocity.z += GIANT_COIN_SPAWN_SPEED_BOOST;
            giant_coin_rigid_body.velocity = new_velocity;

            Vector3 new_ang_velocity = giant_coin_rigid_body.angularVelocity;
            // Random.Range with int arguments excludes the upper bound, so this picks 0 or 1 with
            // equal chance. The coin spins at either +30 or -30 about z.
            new_ang_velocity.z = Random.Range(0, 2) == 0 ? GIANT_COIN_SPAWN_ANGULAR_VELOCITY : -GIANT_COIN_SPAWN_ANGULAR_VELOCITY;
            giant_coin_rigid_body.angularVelocity = new_ang_velocity;
        }

        coroutine_queue.Dequeue();
    }

    private void on_machine_close_listener()
    {
        // A stopped coroutine never reaches its own Dequeue, so both queues are emptied here
        // instead.
        while (m_apply_coroutine_queue.Count > 0)
        {
            string running_coroutine = m_apply_coroutine_queue.Dequeue();
            CoroutineManager.Instance.stop_coroutine(this, running_coroutine);
        }

        while (m_apply_immediately_coroutine_queue.Count > 0)
        {
            string running_coroutine = m_apply_immediately_coroutine_queue.Dequeue();
            CoroutineManager.Instance.stop_coroutine(this, running_coroutine);
        }
    }
}
