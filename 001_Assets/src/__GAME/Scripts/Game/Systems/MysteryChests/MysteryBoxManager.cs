/*
 * Spawns a collectable mystery box after enough coins have been spent, and draws a weighted random
 * reward when the box is collected. init must run after Awake: it gathers the child RewardBase
 * components, loads saved state, registers dialog callbacks and subscribes to coin, save, video,
 * screen and level events. Spent coins feed m_coin_counter, and try_spawn checks the cooldown, the
 * unlock level, a timed collection cap and that no box is already on the field. A collected reward
 * stays in CurrentReward until give_reward pays it, so its dialog can reappear later.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;


public class MysteryBoxManager : MonoBehaviourSingleton<MysteryBoxManager> {
  /// <summary>
  /// SystemId that marks mystery boxes among ItemStorage's collectables; every on-field check
  /// filters by it, and it is also passed to AdSystem.show_incentivized.
  /// </summary>
  public const string ITEM_SYSTEM_IDENTIFIER = "MysteryBox";

  // Saving
  private const string REWARDS_COLLECTED_COUNT_SAVE_KEY = "MysteryBoxManager::RewardsCollectedCount";
  private const string LAST_RESET_DATE_SAVE_KEY = "MysteryBoxManager::LastResetDate";  // Used for timing window
  private const string CURRENT_REWARD_SAVE_KEY = "MysteryBoxManager::CurrentReward";
  private const string COIN_COUNTER_SAVE_KEY = "MysteryBoxManager::CoinCounter";

  // Serialized Variables
  [SerializeField] private ResourceID m_reward_dialog;
  [SerializeField] private ResourceID m_video_succeeded_dialog;
  [SerializeField] private ResourceID m_video_failed_dialog;
  [SerializeField] private ItemCollectable m_mystery_box_prefab;
  
  // Member Variables
  public static event Action on_mystery_box_spawned_event;
  public static event Action<RewardBase> on_mystery_box_collected_event;
  public static event Action on_mystery_box_guttered_event;
  public static event Action<string, string, int> on_mystery_box_reward_claimed_event;  // reward_id, double, actual_amount

  private NamedValueString m_reward_description;
  private NamedValueString m_enhanced_reward_description;
  /// <summary>
  /// Start of the current cap window. At MinValue, the first check in are_conditions_met finds the
  /// window elapsed and resets the count.
  /// </summary>
  private DateTime m_last_reset_date = DateTime.MinValue;
  private TimeSpan m_rewards_collected_reset_time_span = TimeSpan.MinValue;
  /// <summary>
  /// Coins spent since the last spawn, compared against MYSTERY_BOX_COIN_DROP_COOLDOWN and zeroed
  /// when a box spawns.
  /// </summary>
  private int m_coin_counter = 0;

  private RewardBase[] m_rewards;
  /// <summary>
  /// Rewards paid out in the current window; counts toward MYSTERY_BOX_COLLECTION_LIMIT.
  /// </summary>
  private int m_rewards_collected_count = 0;

  public RewardBase CurrentReward { get; private set; }

  

  /// <summary>
  /// Readable state for debugging. Unlike are_conditions_met, it never resets an expired window, so
  /// it can report Capped with the hours since reset already past the window length.
  /// </summary>
  public string SystemStatus {
    get {
      if (Progression.Instance.CurrentLevel < ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value) {
        return "Locked Until L" + ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value.ToString();
      }
      if (m_coin_counter < ABVariables.MYSTERY_BOX_COIN_DROP_COOLDOWN.Value) {
        return string.Format("Counting {0}/{1}", m_coin_counter, ABVariables.MYSTERY_BOX_COIN_DROP_COOLDOWN.Value);
      }
      if (m_rewards_collected_count >= ABVariables.MYSTERY_BOX_COLLECTION_LIMIT.Value) {
        return string.Format("Capped! ({0}), Reset: {1}H", ABVariables.MYSTERY_BOX_COLLECTION_LIMIT.Value, (DateTime.UtcNow - m_last_reset_date).TotalHours.ToString("0.0"));
      }
      if (ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == MysteryBoxManager.ITEM_SYSTEM_IDENTIFIER) != null) {
        return "Locked! L" + ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value.ToString();
      }
      return "Ready To Spawn";
    }
  }

  /// <summary>
  /// Calls to these debug methods are removed from builds that define neither UNITY_EDITOR nor
  /// DEBUG.
  /// </summary>
  [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
  public void debug_reset_rewards_collected() {
    m_last_reset_date = System.DateTime.UtcNow;
    m_rewards_collected_count = 0;
  }

  [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
  public void debug_spawn_mystery_box() {
    if (ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == MysteryBoxManager.ITEM_SYSTEM_IDENTIFIER) != null) { return; }
    // Clears the cap and fills the counter so try_spawn passes unless the level is still locked.
    m_rewards_collected_count = 0;
    m_coin_counter = ABVariables.MYSTERY_BOX_COIN_DROP_COOLDOWN.Value;
    this.try_spawn();
  }

  [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
  public void debug_collect_mystery_box() {
    var item = ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == MysteryBoxManager.ITEM_SYSTEM_IDENTIFIER);
    if (item != null) { this.collect_item(item); }
  }

  [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
  public void debug_gutter_mystery_box() {
    var item = ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == MysteryBoxManager.ITEM_SYSTEM_IDENTIFIER);
    if (item != null) { this.gutter_item(item); }
  }

  
  // MonoBehaviourSingleton
  public void init() {
    // Rewards are the RewardBase components on this object and its children; load reads this
    // array, so it must be filled first.
    m_rewards = this.GetComponentsInChildren<RewardBase>();
    m_reward_description = NamedValueRegistry.Root.set_string("MysteryBoxManager::RewardDescription", String.Empty);
    m_enhanced_reward_description = NamedValueRegistry.Root.set_string("MysteryBoxManager::EnhancedRewardDescription", String.Empty);
    // For example, a value of 24 makes the collection cap reset once a day.
    m_rewards_collected_reset_time_span = TimeSpan.FromHours(ABVariables.MYSTERY_BOX_RESET_TIMEHOURS.Value);

    this.load();

    DefaultCallbackRegistry.Instance.register_callback("MysteryBoxManager.WatchVideo", this.on_watch_video);
    DefaultCallbackRegistry.Instance.register_callback("MysteryBoxManager.AwardBaseReward", this.on_award_base_reward_video);
    DefaultCallbackRegistry.Instance.register_callback("MysteryBoxManager.AwardEnhancedReward", this.on_award_enhanced_reward_video);

    CoinManager.on_coins_added_event += this.on_coins_added_listener;
    Main.on_before_save_event += this.on_before_save_listener;
    IncentiveRewardMysteryBox.on_video_complete_event += this.on_video_complete_listener;
    IncentiveRewardMysteryBox.on_video_failed_event += this.on_video_failed_listener;
    Menus.on_after_screen_change_event += this.on_after_screen_change_listener;

    // The level listener is added only while locked and removes itself once the unlock level is
    // reached.
    if (Progression.Instance.CurrentLevel < ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value) {
      Progression.on_level_change_event += this.on_level_change_listener;
    }
  }

  public void collect_item(ItemCollectable item) {
    if (item == null) { return; }
    Activator.activate_all_activators(item, Activator.TriggerType.OnCollection);

    ItemStorage.Instance.remove_item_collectable(item);
    GameObject.Destroy(item.gameObject);

    // On Vanilla with a second-type machine, RewardSilverBurst is dropped from a copied list
    // before the draw, leaving m_rewards unchanged.
    if (Platforms.IsVanilla && MachineProxy.HasCurrentMachine && MachineProxy.CurrentMachine.MachineType == MachineType.Second) {
      List<RewardBase> reward_list = new List<RewardBase>(m_rewards);
      reward_list.RemoveAll(x => x.GetType() == typeof(RewardSilverBurst));
      this.CurrentReward = WeightedObjectHelper.get_random_weighted_entry(reward_list);
    }
    else {
      this.CurrentReward = WeightedObjectHelper.get_random_weighted_entry(m_rewards);
    }

    this.show_reward_dialog();

    if (on_mystery_box_collected_event != null) {
      on_mystery_box_collected_event(this.CurrentReward);
    }
  }

  private void show_reward_dialog() {
    // While the tutorial blocks redirects, no dialog opens and the base amount (index 0) is paid
    // at once.
    if (TutorialPopup.Instance.IgnorePlayerRedirects) {
      // Give the base reward immediately
      this.on_award_base_reward_video(0, null);
      return;
    }


    if (this.CurrentReward != null) {
      // Index 0 is the base amount and index 1 the doubled one, as set in load; an amount of 1
      // picks NameSingular and 2 picks NamePlural.
      m_reward_description.Value = String.Format("You won {0}\n{1} !", CurrentReward.get_reward_amount(0), (CurrentReward.get_reward_amount(0) > 1 ? CurrentReward.NamePlural : CurrentReward.NameSingular));
      m_enhanced_reward_description.Value = String.Format("You won {0}\n{1} !", CurrentReward.get_reward_amount(1), (CurrentReward.get_reward_amount(1) > 1 ? CurrentReward.NamePlural : CurrentReward.NameSingular));

      DialogManager.Instance.open_from_id(m_reward_dialog);
    }
  }
  public void gutter_item(ItemCollectable item) {
    if (item == null) { return; }
    Activator.activate_all_activators(item, Activator.TriggerType.OnGutter);

    ItemStorage.Instance.remove_item_collectable(item);
    GameObject.Destroy(item.gameObject);

    if (on_mystery_box_guttered_event != null) {
      on_mystery_box_guttered_event();
    }
  }

  public void discard_item(ItemCollectable item) {
    if (item == null) { return; }
    GameObject.Destroy(item.gameObject);
  }

  public ItemCollectable create_item(string group_id, string item_id, bool display_only = false) {
    if (!MachineProxy.HasCurrentMachine) { return null; }

    Transform spawn_transform = MachineProxy.CurrentMachine.get_named_transform("TrinketSpawnTransform");
    // With display_only, the prefab asset itself is returned instead of a new instance.
    if (display_only) {
      return m_mystery_box_prefab;
    }

    GameObject item = GameObject.Instantiate(m_mystery_box_prefab.gameObject, spawn_transform.position, Quaternion.identity);

    return item.GetComponent<ItemCollectable>();
  }


  private void save() {
    PlayerPrefs.SetInt(MysteryBoxManager.COIN_COUNTER_SAVE_KEY, m_coin_counter);
    PlayerPrefs.SetInt(MysteryBoxManager.REWARDS_COLLECTED_COUNT_SAVE_KEY, m_rewards_collected_count);
    PlayerPrefHelper.set_date(MysteryBoxManager.LAST_RESET_DATE_SAVE_KEY, m_last_reset_date);
    // Only the Identifier is stored; an empty string means no reward is pending, and load maps it
    // back to the matching child.
    PlayerPrefs.SetString(MysteryBoxManager.CURRENT_REWARD_SAVE_KEY, this.CurrentReward == null ? String.Empty : this.CurrentReward.Identifier);
  }

  private void load() {
    m_coin_counter = PlayerPrefs.GetInt(MysteryBoxManager.COIN_COUNTER_SAVE_KEY, 0);
    m_rewards_collected_count = PlayerPrefs.GetInt(MysteryBoxManager.REWARDS_COLLECTED_COUNT_SAVE_KEY, 0);
    m_last_reset_date = PlayerPrefHelper.get_date(MysteryBoxManager.LAST_RESET_DATE_SAVE_KEY, DateTime.MinValue);
    // Restores a reward that was collected but not claimed; an unknown identifier leaves
    // CurrentReward null.
    this.CurrentReward = m_rewards.FirstOrDefault(x => x.Identifier == PlayerPrefs.GetString(MysteryBoxManager.CURRENT_REWARD_SAVE_KEY, null));

    // Weights and amounts come from ABVariables
    for (int i = 0; i < m_rewards.Length; i++) {
      // Weight and amount come from per-identifier keys such as MysteryBox.Amounts.X; an amount of
      // 50 yields 50 base and 100 enhanced.
      m_rewards[i].Weight = this.get_mystery_box_weight(m_rewards[i].Identifier);
      int amount = this.get_mystery_box_amount(m_rewards[i].Identifier);
      m_rewards[i].set_reward_amounts(new int[]{ amount, amount * 2 });
    }
  }

  private int get_mystery_box_weight(string identifier) {
    return ABVariables.get_int(String.Format("MysteryBox.Weights.{0}", identifier));
  }

  private int get_mystery_box_amount(string identifier) {
    return ABVariables.get_int(String.Format("MysteryBox.Amounts.{0}", identifier));
  }

  // Callbacks
  private void on_watch_video(int index_in, GameObject object_in) {
    // In the editor no ad plays, and the success dialog opens after 0.5 seconds.
    if (Application.isEditor) {
      GameHelper.wait_to_call(this, this.on_video_complete_listener, 0.5f);
      return;
    }

    // Check internet connectivity
    if (!NetworkStateManager.isConnected) {
      // Without a connection, the failure dialog and a status message are shown instead of an ad.
      on_video_failed_listener();
      StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
      return;
    }

    MonoBehaviourSingleton<IncentiveManager>.Instance.set_current_incentive(IncentiveRewardType.MysteryBox);

    Dictionary<string, string> options = MonoBehaviourSingleton<CoinDozerMetricsHandler>.Instance.build_progression_snapshot();
    AdSystem.show_incentivized(MysteryBoxManager.ITEM_SYSTEM_IDENTIFIER, options);
  }

  private void on_award_base_reward_video(int index_in = 0, GameObject object_in = null) {
    this.give_reward(amountIndex: 0);
  }

  private void on_award_enhanced_reward_video(int index_in = 0, GameObject object_in = null) {
    this.give_reward(amountIndex: 1);
  }

  private void give_reward(int amountIndex) {
    if (this.CurrentReward == null) { return; }
    // The claim counts toward the cap before the reward is paid. Clearing CurrentReward afterwards
    // stops the dialog from reopening and makes repeat calls do nothing.
    m_rewards_collected_count++;
    CurrentReward.give_reward(amountIndex);

    if (on_mystery_box_reward_claimed_event != null) {
      on_mystery_box_reward_claimed_event(this.CurrentReward.Identifier, amountIndex == 0 ? "Normal" : "Double", this.CurrentReward.get_reward_amount(amountIndex));
    }

    this.CurrentReward = null;
  }

  private void try_spawn() {
    if (!this.can_spawn()) { return; }

    // Reset before creating the box, so the next one needs a full cooldown of spent coins.
    m_coin_counter = 0;
    var item = this.create_item(m_mystery_box_prefab.GroupId, m_mystery_box_prefab.ItemId, false);
    ItemStorage.Instance.add_item_collectable(item);
    Activator.activate_all_activators(item, Activator.TriggerType.OnSpawn);

    if (on_mystery_box_spawned_event != null) {
      on_mystery_box_spawned_event();
    }
  }

  private bool can_spawn() {
    if (m_coin_counter < ABVariables.MYSTERY_BOX_COIN_DROP_COOLDOWN.Value) { return false; }
    return this.are_conditions_met();
  }

  private bool are_conditions_met() {
    if (Progression.Instance.CurrentLevel < ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value) { return false; }

    // Check collection cap
    var now = System.DateTime.UtcNow;
    // The window rolls over lazily, only when checked. With a 24 h span, a check 25 h after the
    // last reset restarts the count from now.
    if ((now - m_last_reset_date) >= m_rewards_collected_reset_time_span) {
      m_last_reset_date = System.DateTime.UtcNow;
      m_rewards_collected_count = 0;
    }
    if (m_rewards_collected_count >= ABVariables.MYSTERY_BOX_COLLECTION_LIMIT.Value) { return false; }

    // Won't spawn while one is already on the field
    bool item_on_field = ItemStorage.Instance.CollectablesOnField.FirstOrDefault(x => x.SystemId == MysteryBoxManager.ITEM_SYSTEM_IDENTIFIER) != null;
    if (item_on_field) { return false; }

    return true;
  }


  // Listeners
  void on_coins_added_listener(int amount, int delta, PlayerResourceChangeSource source) {
    // Only negative deltas, meaning coins spent, are counted; a delta of -30 adds 30. Spending is
    // ignored while conditions fail, so coins spent while capped or with a box on the field don't
    // build toward the next box.
    if (delta < 0) {
      if (!this.are_conditions_met()) { return; }
      m_coin_counter += -delta;
      this.try_spawn();
    }
  }

  void on_before_save_listener() {
    this.save();
  }

  void on_video_complete_listener() {
    DialogManager.Instance.open_from_id(m_video_succeeded_dialog);
  }

  void on_video_failed_listener() {
    DialogManager.Instance.open_from_id(m_video_failed_dialog);
  }

  void on_level_change_listener(int current_level, int previous_level) {
    if (current_level >= ABVariables.MYSTERY_BOX_UNLOCK_LEVEL.Value) {
      Progression.on_level_change_event -= this.on_level_change_listener;
      // Unlocking fills the counter to the cooldown, so a box can spawn right away.
      m_coin_counter = ABVariables.MYSTERY_BOX_COIN_DROP_COOLDOWN.Value;
      this.try_spawn();
    }
  }

  void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed) {
    // Shows the pending reward dialog again when the player returns to the main screen.
    if (this.CurrentReward != null && new_screen == ScreenType.Main) {
      // We left the game and haven't collected our reward yet let's show the screen
      this.show_reward_dialog();
    }
  }

  private void Awake() {
    // Registers this component as the singleton Instance.
    MonoBehaviourSingleton<MysteryBoxManager>.Instance = this;
  }
}
