/*
 * Drives one slot-machine reel that rotates about its local x axis. init fills every slot with a
 * shuffled cycle of reward icons. start_spin remembers the target reward, works out the rotation
 * that shows its slot, and starts a coroutine that spins backwards until start_spin_down sets the
 * shared flag. The coroutine then eases onto that rotation over SpinDownTime, plays the stop sound
 * once and raises on_reel_stopped_event. reset_reel_icons turns the reel twice and swaps in icons
 * for rewards not found on it. init must run before the other calls, and start_spin before
 * start_spin_down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Reel : MonoBehaviour
{

    /// <summary>
    /// Slot i sits at i times this angle. It is negative because the reel turns backwards, so slot
    /// 3 lands at -67.5 degrees.
    /// </summary>
    private const float SLOT_REEL_DELTA_DEGREES = -22.5f; //360 / num_rewards
    [SerializeField] GameObject[] m_reel_slots;
    [SerializeField] float m_spin_speed_degrees = 360.0f;
    [SerializeField] float m_spin_down_loops = 2.0f;
    [SerializeField] float m_spin_down_time_seconds = 1.0f;
    /// <summary>
    /// Fraction of spin-down progress, from 0 to 1, at which the stop sound plays. With 0.6 and a
    /// one-second spin-down, it plays after about 0.6 seconds.
    /// </summary>
    [SerializeField] float m_percent_before_sound = 0.6f;

    private float m_spin_speed_radians;

    public bool IsSpinning { get; private set; }

    public float SpinDownTime { get { return m_spin_down_time_seconds; } }

    private GameObject[] m_reel_slot_icons;

    private bool m_start_spin_down;
    private int m_displayed_reward_index;
    private Quaternion m_final_rotation = Quaternion.identity;

    private MiniGameReward m_final_target_reward;

    public event System.Action on_reel_stopped_event;

    private Transform m_reel_transform;

    private MiniGameSlots m_slot_machine;
    private Sound m_sound_manager;
    private Sound.SoundFX m_reel_stop_sound = Sound.SoundFX.None;

    /// <summary>
    /// Next slot that reset_icons overwrites. init starts it at the reward count, so slots after
    /// the first cycle of rewards are replaced first.
    /// </summary>
    private int m_next_reward_index;

    public void init(MiniGameSlots slot_machine, Sound sound_manager, int first_reward_displayed, Sound.SoundFX sound)
    {
        m_slot_machine = slot_machine;
        m_sound_manager = sound_manager;
        m_reel_transform = this.transform;
        m_reel_stop_sound = sound;
        
        m_spin_speed_radians = m_spin_speed_degrees * Mathf.Deg2Rad;
        m_reel_slot_icons = new GameObject[m_reel_slots.Length];

        List<GameObject> available_rewards = new List<GameObject>();
        foreach (MiniGameReward reward in m_slot_machine.AvailableRewards)
        {
            available_rewards.Add(reward.RewardIconPrefab);
        }

        m_next_reward_index = available_rewards.Count;

        // Fisher-Yates shuffle. Random.Range with int arguments excludes its maximum, so each
        // position swaps with a random one from itself to the end.
        for (int i = 0; i < available_rewards.Count; ++i)
        {
            int j = UnityEngine.Random.Range(i, available_rewards.Count);
            var temp = available_rewards[i];
            available_rewards[i] = available_rewards[j];
            available_rewards[j] = temp;
        }

        int slot_index = 0;
        int reward_index = 0;

        // Cycles the shuffled rewards across the slots. With 5 rewards and 16 slots, slots 0-4,
        // 5-9 and 10-14 each repeat the order, and slot 15 would get reward 0 again.
        while (slot_index < m_reel_slots.Length)
        {
            if (reward_index >= available_rewards.Count)
            {
                reward_index = 0;
            }

            GameObject icon_prefab = available_rewards[reward_index];

            //avoid losing 2 rewards and winning 2 rewards in the same game
            if (slot_index == m_reel_slots.Length-1 && reward_index == 0)
            {
                // Needs at least two rewards, since index 1 must exist.
                icon_prefab = available_rewards[reward_index+1];
            }

            m_reel_slot_icons[slot_index] = create_icon(icon_prefab, m_reel_slots[slot_index].transform);
            slot_index++;
            reward_index++;
        }
    }

    private GameObject create_icon(GameObject prefab, Transform parent)
    {
        GameObject icon = (GameObject)Instantiate(prefab);

        string name = icon.name;
        // Dropping the "(Clone)" suffix makes each icon's name equal its prefab's name, which is
        // what start_spin and reset_icons compare.
        icon.name = name.Replace("(Clone)", string.Empty);            
        icon.transform.parent = parent;
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localRotation = Quaternion.identity;

        return icon;
    }

    public void start_spin(MiniGameReward final_target)
    {
        if (!this.IsSpinning)
        {
            m_final_target_reward = final_target;
            StartCoroutine(this.play_spin_animation());

            for (int i = 0; i < m_reel_slot_icons.Length; ++i)
            {
                // Takes the first slot whose icon matches the target, so at index 3 the final
                // rotation is 3 * -22.5 = -67.5 degrees. If no icon matches, m_final_rotation
                // keeps its previous value.
                if (m_reel_slot_icons[i].name == m_final_target_reward.RewardIconPrefab.name)
                {
                    m_displayed_reward_index = i;
                    //-22.5 instead of 22.5 because rotating backwards
                    m_final_rotation = Quaternion.Euler(m_displayed_reward_index * SLOT_REEL_DELTA_DEGREES, 0, 0);
                    break;
                }
            }
        }
    }

    public void reset_reel_icons()
    {
		StartCoroutine(reset_reel_icons_coroutine());
    }

    private IEnumerator reset_reel_icons_coroutine()
    {
        // Starts from the last stopped position, converted to a single x angle so rotate_once can
        // step it down linearly.
        float start_x = switch_x_to_identity_euler_space(m_final_rotation.eulerAngles.x, m_final_rotation.eulerAngles.y);

        // 1st rotation, to hide the 1st reel icon
        yield return StartCoroutine(rotate_once(start_x));

        // reset the reel icons
        reset_icons();

        // 2nd rotation, to show reward icons
        yield return StartCoroutine(rotate_once(start_x));
    }

    private IEnumerator rotate_once(float start_x)
    {
        float current_x = start_x;
        float t = 0.0f;

        // t grows by frame time, so the loop lasts about one second and turns the reel roughly one
        // full revolution backwards, wrapping the angle into 0-360.
        while (t < 1.0f)
        {
            float reel_rotation_speed = 360f * Time.deltaTime;
            current_x -= reel_rotation_speed;
            if (current_x < 0)
            {
                current_x += 360f;
            }

            m_reel_transform.localRotation = Quaternion.Euler(current_x, 0, 0);
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }

        // Snaps back to the start angle, so the same slot faces front after each turn.
        m_reel_transform.localRotation = Quaternion.Euler(start_x, 0, 0);
    }

    private void reset_icons()
    {
        List<GameObject> available_rewards = new List<GameObject>();
        foreach (MiniGameReward reward in m_slot_machine.AvailableRewards)
        {
            available_rewards.Add(reward.RewardIconPrefab);
        }

        for (int i = 0; i < available_rewards.Count; ++i)
        {
            bool exists = false;

            for (int j = 0; j < m_reel_slot_icons.Length; ++j)
            {
                if (available_rewards[i].name == m_reel_slot_icons[j].name)
                {
                    exists = true;
                    break;
                }
            }

            // A reward with no matching icon replaces the icon at m_next_reward_index. For
            // example, on a reel filled from 5 rewards, slot 5 is replaced first and then slot 6.
            if (!exists) 
            {
                GameObject.Destroy(m_reel_slot_icons[m_next_reward_index]);
                m_reel_slot_icons[m_next_reward_index] = create_icon(available_rewards[i], m_reel_slots[m_next_reward_index].transform);
                m_next_reward_index++;
            }
        }
    }

    private float switch_x_to_identity_euler_space(float x, float y)
    {
        // Unity reports an x-only rotation beyond 90 degrees as y = 180 with a mirrored x, and
        // this recovers the single x angle. A 120-degree turn reads x = 60, giving 180 - 60 = 120;
        // a 240-degree turn reads x = 300, giving 540 - 300 = 240.
        if (Mathf.Approximately(y, 180f))
        {
            if (x > 180f)
            {
                x = 540f - x;
            }
            else
            {
                x = 180f - x;
            }
        }
        return x;
    }

    private IEnumerator play_spin_animation()
    {
        //Prevent any calls if we're already spinning
        if (this.IsSpinning)
        {
            yield break;
        }

        this.IsSpinning = true;

        while (!m_start_spin_down)
        {
            // Frames with zero delta time, such as while paused, leave the reel where it is.
            if (!MathHelper.is_zero(Time.deltaTime))
            {
                m_reel_transform.Rotate(-m_spin_speed_degrees * Time.deltaTime, 0, 0);                
            }

            yield return new WaitForEndOfFrame();
        }

		Quaternion start_local_rotation = m_reel_transform.localRotation;
        float start_local_rotation_x = switch_x_to_identity_euler_space(start_local_rotation.eulerAngles.x, start_local_rotation.eulerAngles.y);
        float final_local_rotation_x = switch_x_to_identity_euler_space(m_final_rotation.eulerAngles.x, m_final_rotation.eulerAngles.y);

        // Picks an end angle about m_spin_down_loops turns away that lands on the target. Example:
        // start 100, final 292.5 and 2 loops give total = 720 - 192.5 = 527.5 and end = -427.5,
        // which is 292.5 modulo 360.
        float total_x_to_rotate = m_spin_down_loops * 360f - (final_local_rotation_x - start_local_rotation_x);
        float end_local_rotation_x =  start_local_rotation_x - total_x_to_rotate;

        bool sound_played = false;

        float t = 0.0f;
        while (t < 1.0f)
        {
            // The % 360 keeps the angle within one turn; negative results are still valid Euler
            // angles.
            m_reel_transform.localRotation = Quaternion.Euler(this.spin_down_equation(start_local_rotation_x, end_local_rotation_x, t) % 360f, 0, 0);

            if (!sound_played && t >= m_percent_before_sound)
            {
                m_sound_manager.play_sfx(m_reel_stop_sound);
                sound_played = true;
            }


            yield return new WaitForEndOfFrame();

            // Dividing by the spin-down time makes t reach 1 after m_spin_down_time_seconds, for
            // example after 0.5 s when that field is 0.5.
            t += Time.deltaTime / m_spin_down_time_seconds;
        }

		// Sets the exact target, closing the gap left because the last eased frame used a t below
		// 1.
		m_reel_transform.localRotation = m_final_rotation;

        this.IsSpinning = false;
        // Clearing both flags lets the next start_spin run a fresh spin.
        m_start_spin_down = false;
        
        if (this.on_reel_stopped_event != null)
        {
            this.on_reel_stopped_event.Invoke();
        }
    }

    private float spin_down_equation(float start, float end, float x)
    {
        // Sine ease-out from start at x = 0 to end at x = 1. It moves fastest at first and slows
        // to a stop; at x = 0.5 it has covered about 71% of the distance.
        return (((end - start)*Mathf.Sin((Mathf.PI/2)*x)) + start);
    }
    
    public void start_spin_down()
    {
        // Only sets the flag. The running spin coroutine sees it on its next frame and begins
        // easing to the target.
        m_start_spin_down = true;
    }
}
