/*
 * Decides when the slot machine should award the next jackpot letter, and tracks which letters the
 * player has collected. Each finished spin calls on_spin_finished_listener, which picks the first
 * letter not yet collected, not on the field and not queued. It advances a shared spin counter
 * until that letter's cooldown is reached, then queues a spin result showing the letter's icons.
 * Collecting a letter sets its flag, and the flags and counter go to PlayerPrefs whenever Main
 * raises its before-save event. init must run before any letter property is read, because it
 * creates the named values those properties wrap.
 */
using System;
using System.Linq;
using UnityEngine;

public class JackpotLetterManager : MonoBehaviourSingleton<JackpotLetterManager>
{
  /// <summary>
  /// Matched against SystemId in IsLetterInField to tell letters apart from other collectables on
  /// the field.
  /// </summary>
  public const string ITEM_SYSTEM_IDENTIFIER = "JackpotLetters";

  private const string SPIN_COUNTER_SAVE_KEY = "JackpotLetterManager::SpinCounter";
  /// <summary>
  /// Both keys are filled with SaveID: this one is the PlayerPrefs key, and the next one is the
  /// named-value registry key.
  /// </summary>
  private const string LETTER_IS_COLLECTED_SAVE_KEY = "JackpotLetterManager::{0}IsCollected";
  private const string IS_COLLECTED_NAMED_VALUE = "JackpotLetterManager.{0}IsCollected";

  //Monobehaviour Variables
  [SerializeField] LetterData[] m_letter_data;

  //Private Variables
  int m_spin_counter;

  /// <summary>
  /// Each event passes the item's MetricsId: spawned from create_item, collected from collect_item,
  /// guttered from gutter_item.
  /// </summary>
  public static event Action<string> on_letter_spawned_event;
  public static event Action<string> on_letter_collected_event;
  public static event Action<string> on_letter_guttered_event;

  //Private Class
  [Serializable]
  private class LetterData
  {
    public JackpotSlotMachineIconType[] Icons;
    public ItemCollectable Prefab;
    public string SaveID;
    public string LeanplumID;

    /// <summary>
    /// Stays null until init runs, so IsCollected throws before then.
    /// </summary>
    private NamedValueBool m_is_collected;
    private int m_cooldown_base;

    public bool IsCollected
    {
      get
      {
        return m_is_collected.Value;
      }
      set
      {
        m_is_collected.Value = value;
      }
    }

    public int Cooldown
    {
      get
      {
        // The bonus shortens the wait: a base of 10 with a bonus of 3 gives a cooldown of 7 spins.
        return m_cooldown_base - BonusSystem.Instance.JackpotLetterSpawnRates.Value;
      }
    }

    public void init()
    {
      m_is_collected = NamedValueRegistry.Root.set_bool(string.Format(IS_COLLECTED_NAMED_VALUE, SaveID), false);
      m_cooldown_base = ABVariables.get_int(LeanplumID);
    }
  }

  //Getter
  public string NextLetter
  {
    get
    {
      LetterData letter = get_next_letter();
      if (letter == null)
      {
        return "None";
      }
      else
      {
        return letter.SaveID;
      }
    }
  }

  public bool IsLetterInField
  {
    get
    {
      return ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == ITEM_SYSTEM_IDENTIFIER) != null;
    }
  }

  public int Cooldown
  {
    get
    {
      LetterData letter = get_next_letter();
      if (letter == null)
      {
        return -1;  //This only happens when there's no more letter to collect
      }
      else
      {
        // Spins left before the letter can be queued: a cooldown of 7 with a counter of 5 gives 2,
        // and the result never drops below 0.
        return Mathf.Max(0, letter.Cooldown - m_spin_counter);
      }
    }
  }

  /// <summary>
  /// Calls to this method are compiled out unless UNITY_EDITOR or DEBUG is defined.
  /// </summary>
  [System.Diagnostics.Conditional("UNITY_EDITOR")]
  [System.Diagnostics.Conditional("DEBUG")]
  public void debug_skip_cooldown()
  {
    LetterData letter = get_next_letter();
    if (letter != null)
    {
      // Makes the next eligible finished spin pass the counter >= Cooldown check in
      // on_spin_finished_listener.
      m_spin_counter = letter.Cooldown;
    }
  }

  //Init
  public void init()
  {
    Main.on_before_save_event += on_before_save_listener;
    JackpotSlotMachineUI.on_spin_finished_event += on_spin_finished_listener;

    //Init LetterDatas
    for (int i = 0; i < m_letter_data.Length; i++)
    {
      // Has to run before load(), which writes IsCollected through the named values created here.
      m_letter_data[i].init();
    }

    load();
  }

  public void reset_letter_collected()
  {
    Array.ForEach(m_letter_data, x => x.IsCollected = false);
  }

  public void collect_item(ItemCollectable item)
  {
    if (item == null)
    {
      return;
    }

    // Letters are matched by ItemCollectableID, so items that are not letters are ignored without
    // side effects.
    LetterData letter = m_letter_data.FirstOrDefault(x => x.Prefab.ItemCollectableID == item.ItemCollectableID);
    if (letter == null)
    {
      return;
    }

    letter.IsCollected = true;

    Activator.activate_all_activators(item, Activator.TriggerType.OnCollection);

    //The rest of the collection logic
    MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable(item);
    // Destroy only takes effect at the end of the frame, so item.MetricsId can still be read
    // below.
    Destroy(item.gameObject);

    if (JackpotLetterManager.on_letter_collected_event != null)
    {
      JackpotLetterManager.on_letter_collected_event(item.MetricsId);
    }
  }

  public void gutter_item(ItemCollectable item)
  {
    if (item == null)
    {
      return;
    }

    Activator.activate_all_activators(item, Activator.TriggerType.OnGutter);

    //The rest of the gutter logic
    MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable(item);
    Destroy(item.gameObject);

    if (JackpotLetterManager.on_letter_guttered_event != null)
    {
      JackpotLetterManager.on_letter_guttered_event(item.MetricsId);
    }
  }


  /// <summary>
  /// Creates an item.
  /// </summary>
  public ItemCollectable create_item(string group_id, string item_id, bool display_only = false)
  {
    if (!MachineProxy.HasCurrentMachine)
    {
      return null;
    }

    LetterData letter = m_letter_data.FirstOrDefault(x => x.Prefab.GroupId == group_id && x.Prefab.ItemId == item_id);
    if (letter == null)
    {
      return null;
    }

    if (display_only)
    {
      // Returns the prefab asset itself rather than a copy, so callers must only display it, not
      // move or destroy it.
      return letter.Prefab;
    }

    // The instance is created at the origin and is not added to ItemStorage; callers set its
    // position and register it, as spawn_next_letter_debug does.
    GameObject item_go = Instantiate(letter.Prefab.gameObject, MathHelper.VECTOR3_ZERO, Quaternion.identity);
    ItemCollectable item = item_go.GetComponent<ItemCollectable>();

    //Send on_spawn events
    if (JackpotLetterManager.on_letter_spawned_event != null)
    {
      JackpotLetterManager.on_letter_spawned_event(item.MetricsId);
    }

    return item;
  }

  /// <summary>
  /// Create a letter that's waiting in the queue
  /// WARNING: This is for debugging purposes only.
  /// </summary>
  public void spawn_next_letter_debug(Vector3 location)
  {
    LetterData letter = get_next_letter();
    if (letter == null)
    {
      return;
    }

    ItemCollectable item = create_item(letter.Prefab.GroupId, letter.Prefab.ItemId);
    item.transform.position = location;
    MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(item);

    Activator.activate_all_activators(item, Activator.TriggerType.OnSpawn);
  }

  /// <summary>
  /// USE THIS IF THE LETTER NEEDS TO BE DESTROYED WITHOUT ACTIVATING ITS ACTIVATORS
  /// </summary>
  public void discard_item(ItemCollectable item)
  {
    if (item == null)
    {
      return;
    }

    // Unlike collect_item and gutter_item, this runs no activators, raises no event and does not
    // touch ItemStorage.
    Destroy(item.gameObject);
  }

  //Callbacks
  private void on_spin_finished_listener()
  {
    // Only one letter is in play at a time, and the counter does not advance while one is on the
    // field.
    if (IsLetterInField)
    {
      //There's already a letter on the field. No need to spawn
      return;
    }

    if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.is_any_letter_spin_result_queued())
    {
      //Some letter spin results are still being rewarded
      return;
    }

    LetterData letter = get_next_letter();
    if (letter == null)
    {
      return;
    }

    JackpotSlotMachineResult result = new JackpotSlotMachineResult(JackpotSlotMachineResultType.Spin, letter.Icons);
    // With a cooldown of 7 and a counter starting at 0, spins 1 to 7 raise the counter to 7 and
    // spin 8 queues the letter and resets the counter.
    if (m_spin_counter >= letter.Cooldown)
    {
      m_spin_counter = 0;
      MonoBehaviourSingleton<JackpotSlotMachine>.Instance.enqueue_spin_result(result);
    }
    else
    {
      m_spin_counter++;
    }
  }

  //Utility
  private LetterData get_next_letter()
  {
    // The order of m_letter_data sets the collection order, because the first letter that passes
    // every check wins.
    for (int i = 0; i < m_letter_data.Length; i++)
    {
      LetterData letter = m_letter_data[i];

      if (letter.IsCollected)
      {
        continue;
      }

      //Note: Machine is destroyed when dropping from space, so we can't really use machine to check the field like this.
      //      An easier alternative is to just track whether there's a letter in the field up in this JackpotLetterManager
      ItemCollectable letter_on_field = ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.ItemCollectableID == letter.Prefab.ItemCollectableID);

      if (letter_on_field != null)
      {
        continue;
      }

      // Only the first icon is used as the queue key, so every letter needs at least one icon.
      if (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.is_letter_spin_result_queued(letter.Icons[0]))
      {
        continue;
      }

      //Return the next letter
      return letter;
    }

    return null;

  }

  private void on_before_save_listener()
  {
    save();
  }

  //Load & Save
  private void load()
  {
    // The spin counter is shared by all letters rather than stored per letter.
    m_spin_counter = PlayerPrefs.GetInt(SPIN_COUNTER_SAVE_KEY, 0);

    bool is_all_collected = true;
    for (int i = 0; i < m_letter_data.Length; i++)
    {
      LetterData letter = m_letter_data[i];
      letter.IsCollected = PlayerPrefHelper.load_bool(string.Format(LETTER_IS_COLLECTED_SAVE_KEY, letter.SaveID), false);
      if (!letter.IsCollected)
      {
        is_all_collected = false;
      }
    }

    //Reset if player has already collected all the letters
    if (is_all_collected)
    {
      // Once every letter is collected, the next load starts a fresh round with none collected.
      reset_letter_collected();
    }
  }

  private void save()
  {
    // Called before each save, so progress made since the last save event is not persisted.
    PlayerPrefs.SetInt(SPIN_COUNTER_SAVE_KEY, m_spin_counter);

    for (int i = 0; i < m_letter_data.Length; i++)
    {
      LetterData letter = m_letter_data[i];
      PlayerPrefHelper.save_bool(string.Format(LETTER_IS_COLLECTED_SAVE_KEY, letter.SaveID), letter.IsCollected);
    }
  }

  //Unity Listener
  void Awake()
  {
    MonoBehaviourSingleton<JackpotLetterManager>.Instance = this;
  }
}
