/*
 * Runs a prize-box effect on the current machine. Each apply_effects call queues one box opening.
 * A box plays its open animation, spawns items one at a time with a force for each item, plays its
 * close animation, and opens again while queued openings remain. The queue count and the items
 * left in the open box are written to PlayerPrefs under per-machine keys after every change, so
 * load can resume an interrupted box when a machine is set. Subclasses supply each item through
 * spawn_item, and init must be called to hook the machine events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class CoinEffectBox : MonoBehaviour
{
  private const string BOX_EFFECTS_COUNT_SAVE_KEY = "BoxEffectsCount";
  private const string ITEMS_REMAINING_SAVE_KEY = "ItemsRemaining";

  private const string OPEN_ANIMATION_NAME = "Intro";
  private const string CLOSE_ANIMATION_NAME = "Exit";
  
  protected const string SPAWN_POINT_TRANSFORM_NAME = "BoxSpawnTransform";

  /// <summary>
  /// One force per spawned item. Its length is the most items a single box can spawn, since each
  /// item indexes this array by the remaining count.
  /// </summary>
  [SerializeField] private Vector3[] m_item_count_spawn_force = null;
  [SerializeField] private Animation m_box_animation = null;
  [SerializeField] private float m_spawn_interval = 0.15f;
  [SerializeField] private float m_initial_scale_factor = 1f;
  [SerializeField] private float m_final_scale_factor = 1f;
  [SerializeField] private float m_scale_duration = 1f;

  /// <summary>
  /// Number of box openings still owed, counting the one now playing; above zero means a box is in
  /// progress.
  /// </summary>
  private int m_box_effect_counts;
  private int m_items_remaining;
  /// <summary>
  /// Items whose scale tween is running, mapped to the scale they end on, so a machine close can
  /// snap them there.
  /// </summary>
  private Dictionary<Transform, Vector3> m_scaling_items = new Dictionary<Transform, Vector3>();

  public virtual int NumItemsToSpawn { get { return m_item_count_spawn_force.Length; } }

  public bool IsInProgress { get { return m_box_effect_counts > 0; } }

  protected abstract GameObject spawn_item();

  [System.Diagnostics.Conditional("UNITY_EDITOR")]
  protected virtual void validity_checks()
  {
    if (m_box_animation == null)
    {
    }
  }

  protected virtual void Awake()
  {
  }
  
  public virtual void init()
  {
    MachineProxy.on_post_machine_set_event += this.on_post_machine_set_listener;
    MachineProxy.on_machine_closing_event += this.on_machine_closing_listener;
  }

  private void on_post_machine_set_listener(Machine obj)
  {
    load();
  }

  private void on_machine_closing_listener()
  {
    // Cancels any open, spawn, close and scale coroutine. The counters are zeroed below but not
    // saved, so the PlayerPrefs values survive for the next load of this machine.
    StopAllCoroutines();

    if (IsInProgress)
    {
      m_box_animation.Play(CLOSE_ANIMATION_NAME);
    }

    foreach (KeyValuePair<Transform, Vector3> entry in m_scaling_items)
    {
      Transform t = entry.Key;
      Vector3 initial_Scale = entry.Value;
      t.localScale = initial_Scale;
    }
    m_scaling_items.Clear();

    m_box_effect_counts = 0;
    m_items_remaining = 0;
  }
  
  protected virtual string build_save_key(string suffix)
  {
    return string.Format("PrizeBox.{0}.{1}", MachineProxy.CurrentMachineIdentifier, suffix);
  }

  public void load()
  {
    if (!MachineProxy.HasCurrentMachine)
    {
      return;
    }
    
    m_box_effect_counts = PlayerPrefs.GetInt(build_save_key(BOX_EFFECTS_COUNT_SAVE_KEY), 0);
    m_items_remaining = PlayerPrefs.GetInt(build_save_key(ITEMS_REMAINING_SAVE_KEY), 0);

    // A saved box with no items left had finished spawning before it closed, so it is counted as
    // done and the next queued box gets a full item count. Example: saved count 2 with 0 items
    // becomes count 1 with a fresh box.
    if (m_box_effect_counts > 0 && m_items_remaining == 0)
    {
      m_box_effect_counts--;
      // Capping at the array length keeps m_item_count_spawn_force[m_items_remaining] in range
      // when a subclass overrides NumItemsToSpawn with a larger value.
      m_items_remaining = Mathf.Min(NumItemsToSpawn, m_item_count_spawn_force.Length);
      save();
    }

    if (IsInProgress)
    {
      StartCoroutine(open_box_coroutine());
    }
  }

  public void save()
  {
    if (!MachineProxy.HasCurrentMachine)
    {
      return;
    }

    PlayerPrefs.SetInt(build_save_key(BOX_EFFECTS_COUNT_SAVE_KEY), m_box_effect_counts);
    PlayerPrefs.SetInt(build_save_key(ITEMS_REMAINING_SAVE_KEY), m_items_remaining);
  }

  public void apply_effects()
  {
    // Only starts the animation when no box is running; otherwise the increment below just queues
    // another opening. Example: two calls in a row give count 2, and close_box_coroutine reopens
    // once after the first box.
    if (!IsInProgress)
    {
      m_items_remaining = Mathf.Min(NumItemsToSpawn, m_item_count_spawn_force.Length);
      StartCoroutine(open_box_coroutine());
    }

    m_box_effect_counts++;
    save();
  }

  private IEnumerator open_box_coroutine()
  {
    if (!MachineProxy.HasCurrentMachine)
    {
      yield break;
    }

    MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.PrizeBox);
    m_box_animation.Play(OPEN_ANIMATION_NAME);

    while (m_box_animation.isPlaying)
    {
      yield return new WaitForEndOfFrame();
    }

    StartCoroutine(this.spawn_items_coroutine());
  }

  private IEnumerator close_box_coroutine()
  {
    m_box_animation.Play(CLOSE_ANIMATION_NAME);

    while (m_box_animation.isPlaying)
    {
      yield return new WaitForEndOfFrame();
    }

    // This box is finished; if openings remain, the next one is refilled and opened before the new
    // count is saved.
    m_box_effect_counts--;
    if (IsInProgress)
    {
      m_items_remaining = Mathf.Min(NumItemsToSpawn, m_item_count_spawn_force.Length);
      StartCoroutine(open_box_coroutine());
    }
    save();
  }

  private void finish_spawning()
  {
    StartCoroutine(close_box_coroutine());
  }

  private IEnumerator spawn_items_coroutine()
  {
    if (m_item_count_spawn_force.Length <= 0)
    {
      yield break;
    }

    Transform spawn_point_transform = MachineProxy.CurrentMachine.get_named_transform(SPAWN_POINT_TRANSFORM_NAME);
    
    Vector3 spawn_point_position = spawn_point_transform.position;
    while (m_items_remaining > 0)
    {
      // Decrementing first makes the remaining count the force index, so with three forces the
      // items use indices 2, 1, then 0. Saving each time lets a reload resume with the right
      // number left.
      m_items_remaining--;
      save();
      GameObject item = spawn_item();
      if (item == null || item.GetComponent<Rigidbody>() == null)
      {
        // Leaves without calling finish_spawning, so the box is not closed and the count still
        // includes this opening.
        yield break;
      }

      item.transform.position = spawn_point_position;
      item.GetComponent<Rigidbody>().AddForce(m_item_count_spawn_force[m_items_remaining]);
      if (m_final_scale_factor != m_initial_scale_factor && m_scale_duration > 0f)
      {
        StartCoroutine(scale_item_coroutine(item));
      }
      yield return new WaitForSeconds(m_spawn_interval);
    }

    finish_spawning();
  }

  private IEnumerator scale_item_coroutine(GameObject item)
  {
    if (item == null)
    {
      yield break;
    }
    if (m_scale_duration <= 0f)
    {
      yield break;
    }

    float timer = 0f;

    var item_transform = item.transform;
    // Both ends are relative to the item's scale when the tween starts. Example: base scale 2 with
    // factors 0.5 and 1 tweens from 1 to 2, and halfway through the duration the scale is 1.5.
    Vector3 initial_scale = item_transform.localScale * m_initial_scale_factor;
    Vector3 final_scale = item_transform.localScale * m_final_scale_factor;
    float inverse_scale_duration = 1f / m_scale_duration;
    Vector3 delta_scale = final_scale - initial_scale;

    m_scaling_items[item_transform] = final_scale;

    while (timer < m_scale_duration)
    {
      if (item == null || item.transform == null)
      {
        m_scaling_items.Remove(item_transform);
        yield break;
      }
      item_transform.localScale = initial_scale + (delta_scale * (timer * inverse_scale_duration));
      timer += Time.deltaTime;
      yield return new WaitForEndOfFrame();
    }

    item_transform.localScale = final_scale;
    m_scaling_items.Remove(item_transform);
  }
}
