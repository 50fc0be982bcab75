using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* Handling the particular effects involved when the jackpot is hit. Not to
 * be mixed up with the JackpotMachineAnimation script which mainly handles
 * the lighting of the machine.
 */
public class JackpotEffect : MonoBehaviourSingleton<JackpotEffect>
{
  // Slot machine reward constants
  private const int REWARD_ITEM_LIMIT = 40;   // Item spawn limit
  private const int PRIMARY_CURRENCY_HIGHEST_STACK_VALUE = 4;   // The highest stack count of the primary currency
  private const int INDEX_BETWEEN_STACKS = 3; // The minimum item gap when spawning a stack of 2 or more primary currency coins

  // Various constants for named transforms in the prefab
  private const string NAMED_TRANSFORM_SLOT_MACHINE_ITEM_SPAWN_POSITION_CENTER = "SlotMachineItemSpawnTransformCenter";
  private const string NAMED_TRANSFORM_SLOT_MACHINE_ITEM_SPAWN_POSITION_LEFT = "SlotMachineItemSpawnTransformLeft";
  private const string NAMED_TRANSFORM_SLOT_MACHINE_ITEM_SPAWN_POSITIO_RIGHT = "SlotMachineItemSpawnTransformRight";
  private const int NUM_SPAWN_POSITIONS = 3;

  [SerializeField] private float m_plaque_animation_delay = 1f; // time buffer after flashing the lights (one flash)
  [SerializeField] private float m_jackpot_reward_delay = 2.5f; // delay before coins start rewarding
  [SerializeField] private float m_reward_finished_wait = 0.5f; // Time to wait after rewarding items

  [SerializeField] private float m_time_between_item_spawn = 0.15f;
  [SerializeField] private Vector3 m_item_spawn_force = new Vector3(0, -100, -25);

  [SerializeField] private int m_num_giant_coins = 3;
  [SerializeField] private float m_time_between_giant_coin_spawn = 0.75f; // Time between spawning giant coins

  [SerializeField] private float m_coin_wave_delay = 3f; // The time after the reward until starting coin wave
  [SerializeField] private float m_coin_wave_constraint_duration = 1.35f; // The time before the effect ends and the coin velocities are set back to normal

  [SerializeField] private float m_firework_duration = 3f;

  [SerializeField] private ItemCollectableID m_premium_currency_coin_id;

  [SerializeField] private ItemCollectableID m_primary_currency_stack_4_id;
  [SerializeField] private ItemCollectableID m_primary_currency_stack_3_id;
  [SerializeField] private ItemCollectableID m_primary_currency_stack_2_id;

  [SerializeField] private ItemCollectableID m_primary_currency_coin_id;
  [SerializeField] private ItemCollectableID m_premium_currency_10k_coin_id;
  [SerializeField] private ItemCollectableID m_primary_currency_10k_coin_id;

  // Data
  [SerializeField] private List<CoinWaveObjectData> m_coin_wave_object_data;
  [SerializeField] private List<ItemCollectableID> m_jackpot_reward_object_data;

  private NamedValueBool m_slot_machine_chute_active;

  // Positions in the world where coins will be spawned.
  private Vector3[] m_spawn_positions;

  public bool IsJackpotEffectActive { get; private set; }

  // Spawn positions is wrapped in a property, so that it can be instantiated on demand, in case the Machine is not yet set up.
  // Any attempt to access it before the machine has been set up will lead to a null reference error, as the transforms have not yet been put in place.
  private Vector3[] SpawnPositions
  {
    get
    {
      // Filled once from the machine that is current on first access and never refreshed
      // afterwards, so a later machine keeps the first machine's positions.
      if (m_spawn_positions == null)
      {
        m_spawn_positions = new Vector3[NUM_SPAWN_POSITIONS];
        m_spawn_positions[0] = MachineProxy.CurrentMachine.get_named_transform(NAMED_TRANSFORM_SLOT_MACHINE_ITEM_SPAWN_POSITION_CENTER).position;
        m_spawn_positions[1] = MachineProxy.CurrentMachine.get_named_transform(NAMED_TRANSFORM_SLOT_MACHINE_ITEM_SPAWN_POSITION_LEFT).position;
        m_spawn_positions[2] = MachineProxy.CurrentMachine.get_named_transform(NAMED_TRANSFORM_SLOT_MACHINE_ITEM_SPAWN_POSITIO_RIGHT).position;
      }

      return m_spawn_positions;
    }
  }

  // Initialization
  private void Awake()
  {
    MonoBehaviourSingleton<JackpotEffect>.Instance = this;
  }

  void Start()
  {
    // Registered here, so slot_machine_reward_coroutine must not run before Start, or
    // m_slot_machine_chute_active is still null.
    m_slot_machine_chute_active = NamedValueRegistry.Root.set_bool("SlotMachineChuteActive", false);
  }

  /* Function to find the amount of coins to spawn.
   * Will allocate the maximum amount of premium currency coins, as long as the item limit is not reached.
   * The order of the list is: Premium, Primary for left to right spawning.
   */
  public List<ItemCollectableID> generate_reward_objects(int premium_currency, int primary_currency)
  {
    // When either amount reaches 10000, only whole 10k coins are returned and every remainder is
    // dropped. For example, premium 25000 with primary 500 yields two premium 10k coins and
    // nothing else.
    List<ItemCollectableID> result_item = new List<ItemCollectableID>();

    // check for 10k coins
    if (premium_currency >= 10000)
    {
      int num_premium_10k = premium_currency / 10000;
      for (int i = 0; i < num_premium_10k; ++i)
        result_item.Add(m_premium_currency_10k_coin_id);
    }

    if (primary_currency >= 10000)
    {
      int num_primary_10k = primary_currency / 10000;
      for (int i = 0; i < num_primary_10k; ++i)
        result_item.Add(m_primary_currency_10k_coin_id);
    }

    if (result_item.Count > 0)
      return result_item;

    // Now determine the maximum amount of premium currency coins:
    int num_premium_coin = premium_currency;
    // Each premium coin takes one slot, so primary coins get what is left of the 40-item limit.
    // With premium above 40 this goes negative and the search below ends at 4.
    int max_primary_currency_objects = REWARD_ITEM_LIMIT - premium_currency;

    int stack_size = 1;
    // Picks the smallest stack size whose coin count fits, and exits with 4 if none of 1 to 3
    // fits. Example: premium 10 and primary 100 give a budget of 30; the counts are 100, 50 and
    // 34, so stacks of 4 are used and 25 primary slots are made.
    for (; stack_size < PRIMARY_CURRENCY_HIGHEST_STACK_VALUE; ++stack_size)  // closest stack sizes below 4
    {
      if (get_min_primary_currency_objects(primary_currency, stack_size) <= max_primary_currency_objects)
        break;
    }

    // Resize the list to the expected spawn size.
    max_primary_currency_objects = get_min_primary_currency_objects(primary_currency, stack_size);

    // Slots start null so the passes below can tell free slots from filled ones.
    for (int i = 0; i < (num_premium_coin + max_primary_currency_objects); ++i)
      result_item.Add(null);

    // Premium coins go on even indices so they alternate with primary coins. Any that don't fit
    // there take the first free slots in the loop below.
    for (int i = 0; (num_premium_coin > 0) && result_item.is_index_valid(i); i += 2, num_premium_coin--)
      result_item[i] = new ItemCollectableID(m_premium_currency_coin_id);

    // Starting three before index 0 makes the gap check fail on the first slot, so the first
    // primary coin always goes through get_primary_currency_coin.
    int last_index_primary = -INDEX_BETWEEN_STACKS;
    int remaining_object_budget = primary_currency;

    // Now add primary currency coins as required
    for (int i = 0; i < result_item.Count; ++i)
    {
      if (result_item[i] != null)
      {
        continue;
      }

      if (num_premium_coin > 0)
      {
        result_item[i] = new ItemCollectableID(m_premium_currency_coin_id);
        num_premium_coin--;
      }
      else
      {
        // Stops once the amount is paid out; slots still null are removed at the end.
        if (remaining_object_budget <= 0)
          break;

        // Now spawn the rest of the primary currency as 'fairly' as possible: prioritizing lower-value coins, unless a significant count is required (2 * 4, instead of 7 * 1, for example).
        if ((max_primary_currency_objects > 1) && (i - last_index_primary) < INDEX_BETWEEN_STACKS && (((remaining_object_budget - 1) / (max_primary_currency_objects - 1)) <= 4))	// Spawn a 1 value coin to avoid stacking, if possible
        {
          // Used only when a stack was placed fewer than three slots ago and the average still
          // needed per remaining slot stays at or below 4. Example: 9 left over 3 slots gives
          // (9-1)/(3-1) = 4, so a 1 is used.
          result_item[i] = new ItemCollectableID(m_primary_currency_coin_id);
          remaining_object_budget -= 1;
          max_primary_currency_objects--;
        }
        else
        {
          int spawn_value = 0;
          ItemCollectableID spawn_id = null;
          get_primary_currency_coin(ref spawn_id, ref spawn_value, remaining_object_budget, max_primary_currency_objects);
          result_item[i] = new ItemCollectableID(spawn_id);
          remaining_object_budget -= spawn_value;

          // limit space checking, in case of 20k primary currency, for example.
          max_primary_currency_objects--;
          // Only stacks of 2 or more reset the gap, so a single coin never forces the next slot to
          // a 1.
          if (spawn_value > 1)
          {
            last_index_primary = i;
          }
        }
      }
    }

    result_item.RemoveAll(x => x == null);

    return result_item;
  }

  // Selects the currency spawn from those given, filling the 'worst-case' requested budget, and adding as many 1-stack coins fill the gap if required
  private void get_primary_currency_coin(ref ItemCollectableID id, ref int currency_value, int currency_remaining, int object_budget = 1)
  {
    // Amounts of 1 to 3 map straight to a stack of that size, and zero or less leaves id and
    // currency_value unchanged. From 4 up, a stack of 4 is used only when the average per
    // remaining slot is at least 4; otherwise a random size is drawn. Example: 10 left over 5
    // slots averages 2, so the draw is between 2 and 4, while 8 over 2 gives a 4. object_budget
    // must be nonzero, since it divides.
    if (currency_remaining >= PRIMARY_CURRENCY_HIGHEST_STACK_VALUE)
    {
      if ((currency_remaining / object_budget) < PRIMARY_CURRENCY_HIGHEST_STACK_VALUE)
      {
        // Reduce it to fit the object budget
        int stack_value = UnityEngine.Random.Range(Mathf.Max(1, currency_remaining % PRIMARY_CURRENCY_HIGHEST_STACK_VALUE), PRIMARY_CURRENCY_HIGHEST_STACK_VALUE + 1);	// Max value excluded by method

        // stack_value is 1 to 4, so this call lands in an exact branch and never recurses again.
        get_primary_currency_coin(ref id, ref currency_value, stack_value, 1);
      }
      else
      {
        id = new ItemCollectableID(m_primary_currency_stack_4_id);
        currency_value = 4;
      }
    }
    else if (currency_remaining == 3)
    {
      id = new ItemCollectableID(m_primary_currency_stack_3_id);
      currency_value = 3;
    }
    else if (currency_remaining == 2)
    {
      id = new ItemCollectableID(m_primary_currency_stack_2_id);
      currency_value = 2;
    }
    else if (currency_remaining == 1)
    {
      id = new ItemCollectableID(m_primary_currency_coin_id);
      currency_value = 1;
    }
    else
    {
      // Error case
    }
  }

  /// <summary>
  /// Ceiling division: 7 at stack size 2 needs 4 objects. stack_factor is always 1 to 4 here.
  /// </summary>
  private int get_min_primary_currency_objects(int currency, int stack_factor)
  {
    return (currency / stack_factor) + ((currency % stack_factor) > 0 ? 1 : 0); // have to add additional obj if not divisible, since floor.
  }

  // Select coins from the level scene for spawning when the grand prize is won.
  public void set_coin_wave_selection(GameObject[] coin_wave_objects)
  {
    // A null or empty array keeps the previous selection, including the serialized one; any other
    // array replaces it.
    if ((coin_wave_objects == null) || (coin_wave_objects.Length == 0))
      return;

    m_coin_wave_object_data = new List<CoinWaveObjectData>();

    for (int i = 0; i < coin_wave_objects.Length; ++i)
    {
      if (coin_wave_objects[i] == null)
        continue;

      Coin coin_object = coin_wave_objects[i].GetComponent<Coin>();

      if (coin_object == null)
        continue;

      // Only the position and rotation are copied, so later movement of those coins does not
      // change the wave.
      m_coin_wave_object_data.Add(new CoinWaveObjectData(coin_object.transform.position, coin_object.transform.rotation));
    }
  }

  /***************************************** CORE ANIMATION ********************************************/

  // Start off the jackpot effect.
  public void activate(bool debug = false)
  {
    // Set before the coroutine starts and cleared only at the end of the coin wave, after every
    // delay below.
    IsJackpotEffectActive = true;

    StartCoroutine(activate_coroutine(debug));
  }

  private IEnumerator activate_coroutine(bool debug)
  {
    if (debug)
      MonoBehaviourSingleton<JackpotPlaque>.Instance.show(6);

    yield return new WaitForSeconds(m_plaque_animation_delay);

    // Make the machine move up as it does just before showing the machine for keeps
    if ((MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.IsViewingSlotMachine && (!MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.IsAnimating)) ||
         (!MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.IsViewingSlotMachine && (MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.IsAnimating)))
    {
      // Hud should be visible
      MonoBehaviourSingleton<HUDManager>.Instance.show_hud();

      // Disable the flush surface
      MachineProxy.CurrentMachine.activate_flush_surface(false);

      MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_fireworks();
      MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_reel_effects();

      MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.enable_banner(false);

      // hide jackpot UI, since it should be obvious, from the machine animation, that they've won jackpot
      MonoBehaviourSingleton<JackpotSlotMachineUI>.Instance.close_ui();
    }
    else
    {
      // Reached when IsViewingSlotMachine and IsAnimating are both true or both false.
      MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.play_main_screen_to_slot_machine(true);
    }

    // Kept off until all reward items have been spawned.
    MachineProxy.CurrentMachine.Plow.disable();

    // Play the flashing lights
    MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_lights();

    MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.CelebrationLargeLooping, SlotMachineLightsType.Invalid);
    MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_fireworks(m_firework_duration);
    MachineProxy.CurrentMachine.get_premium_item("CoinWalls").apply_effects();

    // Wait for after the lights have flashed before the reward
    yield return new WaitForSeconds(m_jackpot_reward_delay);

    // Reward any coins
    MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.JackpotBigWin, 1.5f, 1.0f, false);
    // Yielded so the camera and plow wait until every reward item is spawned and the machine has
    // started moving down.
    yield return StartCoroutine(slot_machine_reward_coroutine(m_jackpot_reward_object_data));

    MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.play_slot_machine_to_main_screen(true);
    MachineProxy.CurrentMachine.Plow.enable();

    // Reward giant coins
    PremiumItem giant_coin_effect = MachineProxy.CurrentMachine.get_premium_item("GiantCoin");

    for (int i = 0; i < m_num_giant_coins; ++i)
    {
      giant_coin_effect.apply_effects();
      yield return new WaitForSeconds(m_time_between_giant_coin_spawn);
    }

    yield return new WaitForSeconds(m_coin_wave_delay);

    // Coin wave
    coin_wave_effect();

    // The wave runs on its own coroutine, so lights stop and letters reset right away.
    // IsJackpotEffectActive stays true until the wave finishes.
    MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.stop_lights();

    // Reset jackpot letters
    MonoBehaviourSingleton<JackpotLetterManager>.Instance.reset_letter_collected();
  }

  //Spawn items
  public IEnumerator slot_machine_reward_coroutine(List<ItemCollectableID> rewards)
  {
    // Elapsed time is measured from here so the machine stays up for at least
    // MachineUpAnimationLength, then m_reward_finished_wait more.
    float start_time = Time.time;

    MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.move_slot_machine_up();
    m_slot_machine_chute_active.Value = true;

    ItemCollectable spawned_item = null;

    for (int item_index = 0; item_index < rewards.Count; item_index++)
    {
      spawned_item = Singleton<ItemCollector>.Instance.create_item(rewards[item_index], false);
      spawned_item.transform.position = SpawnPositions.get_random_entry();
      spawned_item.GetComponent<Rigidbody>().AddForce(m_item_spawn_force);

      // Dynamically generated. Need to add to item storage
      MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(spawned_item);

      yield return new WaitForSeconds(m_time_between_item_spawn);
    }

    // Wait until the slot machine animation is finished.
    float current_time = Time.time - start_time;
    // Only the remainder is waited. With 5 items at 0.15 s, about 0.75 s have passed, so a 2 s
    // animation would add about 1.25 s; 40 items take about 6 s and add nothing.
    if (current_time < MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.MachineUpAnimationLength)
      yield return new WaitForSeconds(MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.MachineUpAnimationLength - current_time);

    yield return new WaitForSeconds(m_reward_finished_wait);

    MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.move_slot_machine_down();
  }

  // Spawn the coins that rain down from the sky.
  public void coin_wave_effect()
  {
    StartCoroutine(coin_wave_effect_coroutine());
  }

  IEnumerator coin_wave_effect_coroutine()
  {
    foreach (CoinWaveObjectData data in m_coin_wave_object_data)
    {
      ItemCollectable spawned_item = MachineProxy.CurrentMachine.create_item("Basic", null);
      spawned_item.transform.position = data.Position;
      spawned_item.transform.rotation = data.Rotation;

      // The coins can only move along Y and turn about Y until the constraints are released.
      spawned_item.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

      MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(spawned_item);
    }

    // Wait until the coins spawned above has a chance to settle.
    yield return new WaitForSeconds(m_coin_wave_constraint_duration);

    // Reset their physics constraints
    foreach (ItemCollectable item in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField)
    {
      // This clears constraints on every collectable on the field, not just the wave coins, and
      // each of them must have a Rigidbody.
      item.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
    }

    // Jackpot effect is done.
    IsJackpotEffectActive = false;
  }

  // Helper class for storing coin position information
  [System.Serializable]
  class CoinWaveObjectData
  {
    /// <summary>
    /// Serializable so the list can be stored on the component.
    /// </summary>
    public Vector3 Position;
    public Quaternion Rotation;

    public CoinWaveObjectData(Vector3 position, Quaternion rotation)
    {
      Position = position;
      Rotation = rotation;
    }
  }
}
