/*
 * Runs a daily gift that the player earns by watching a video, with a limited number of
 * collections per reset period. `init` registers the shared named values, loads saved state from
 * PlayerPrefs, hooks the UI callbacks and the video events, and either starts the tutorial or
 * refreshes the status. A completed video raises the collected count, draws a weighted random
 * reward and opens the reward dialog; claiming it gives the reward and clears it. `update_status`
 * starts a new period once the reset span has passed, and `update_coroutine` keeps the countdown
 * text current while the gift is capped. State is written back on Main's before-save event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

public class DailyGiftSystem : MonoBehaviourSingleton<DailyGiftSystem>
{
  private const string REWARDS_COLLECTED_COUNT_SAVE_KEY = "DailyGiftSystem::RewardsCollectedCount";
  private const string LAST_RESET_DATE_SAVE_KEY = "DailyGiftSystem::LastResetDate";
  private const string CURRENT_REWARD_SAVE_KEY = "DailyGiftSystem::CurrentReward";
  private const string TUTORIAL_SHOWN_SAVE_KEY = "DailyGiftSystem::TutorialShown";
  private const string NUM_REWARDS_COLLECTED_COUNT_SAVE_KEY = "DailyGiftSystem::TotalGiftsCollectedCount";
  /// <summary>
  /// Per-period cap. Every check compares the collected count with `&gt;=` against it, so one
  /// collection makes the gift unavailable until the next reset.
  /// </summary>
  private const int DAILY_GIFT_COLLECTION_LIMIT = 1;
  [SerializeField]
  private float m_update_coroutine_interval = 0.25f;
  [SerializeField]
  private float m_show_tutorial_coroutine_interval = 0.25f;
  [SerializeField]
  private ResourceID m_daily_gift_dialog;
  [SerializeField]
  private ResourceID m_video_failed_dialog;
  [SerializeField]
  private ResourceID m_reward_dialog;
  /// <summary>
  /// `MinValue` makes the first `update_status` treat the period as elapsed, so the count resets
  /// and the date becomes now.
  /// </summary>
  private DateTime m_last_reset_date = DateTime.MinValue;
  /// <summary>
  /// Stays `MinValue` until `init` sets it from the reset-hours variable; `TimeUntilReset` read
  /// before then returns Zero.
  /// </summary>
  private TimeSpan m_rewards_collected_reset_time_span = TimeSpan.MinValue;
  private bool m_tutorial_shown;
  /// <summary>
  /// The named values below are registered in `init` and stay null until it runs.
  /// </summary>
  private NamedValueBool m_is_available;
  private NamedValueString m_time_until_reset;
  private NamedValueString m_reward_description;
  private int m_gifts_collected_count;
  private RewardBase[] m_rewards;

  public static event System.Action on_daily_gift_button_clicked_event;

  public static event System.Action<string> on_daily_gift_collected_event;

  public static event System.Action<bool> on_daily_gift_status_updated_event;

  public NamedValueBool IsLocked { get; private set; }

  public RewardBase CurrentReward { get; private set; }

  public bool WillShowTutorial { get; private set; }

  public bool IsGiftAvailable => this.m_is_available.Value;

  public TimeSpan TimeUntilReset
  {
    get
    {
      TimeSpan timeSpan = DateTime.UtcNow - this.m_last_reset_date;
      // Clamped at zero. With a 24h span: reset 20h ago gives 4h, and reset 30h ago gives Zero
      // rather than a negative span.
      return timeSpan > this.m_rewards_collected_reset_time_span ? TimeSpan.Zero : this.m_rewards_collected_reset_time_span - timeSpan;
    }
  }

  public int TotalGiftsCollectedCount
  {
    // Each get and set goes straight to PlayerPrefs, so `++` reads and then writes. This lifetime
    // total is never cleared by `update_status`.
    get => PlayerPrefs.GetInt(NUM_REWARDS_COLLECTED_COUNT_SAVE_KEY, 0);
    set => PlayerPrefs.SetInt(NUM_REWARDS_COLLECTED_COUNT_SAVE_KEY, value);
  }

  public string SystemStatus
  {
    get
    {
      if (!ABVariables.DAILY_GIFT_ENABLED.Value)
        return "Disabled";
      // When capped, the Reset figure is the hours elapsed since the last reset to one decimal.
      // For example, 5.25h elapsed shows "Capped! (1), Reset: 5.3H".
      return MonoBehaviourSingleton<Progression>.Instance.CurrentLevel < ABVariables.DAILY_GIFT_UNLOCK_LEVEL.Value ? "Locked Until L" + ABVariables.DAILY_GIFT_UNLOCK_LEVEL.Value.ToString() : (this.m_gifts_collected_count >= DAILY_GIFT_COLLECTION_LIMIT ? string.Format("Capped! ({0}), Reset: {1}H", DAILY_GIFT_COLLECTION_LIMIT, (DateTime.UtcNow - this.m_last_reset_date).TotalHours.ToString("0.0")) : "Ready");
    }
  }

  /// <summary>
  /// Calls to this method are compiled out unless the caller defines DEBUG or UNITY_EDITOR.
  /// </summary>
  [Conditional("DEBUG")]
  [Conditional("UNITY_EDITOR")]
  public void debug_reset_rewards_collected()
  {
    this.m_last_reset_date = DateTime.UtcNow;
    this.m_gifts_collected_count = 0;
    this.update_status();
  }

  private void Awake() => MonoBehaviourSingleton<DailyGiftSystem>.Instance = this;

  public void init()
  {
    // Rewards come from child components; `load` indexes this array, so this must happen first.
    this.m_rewards = this.GetComponentsInChildren<RewardBase>();
    this.IsLocked = NamedValueRegistry.Root.set_bool("DailyGiftSystem::IsLocked", true);
    this.m_is_available = NamedValueRegistry.Root.set_bool("DailyGiftSystem::IsGiftAvailable", false);
    this.m_time_until_reset = NamedValueRegistry.Root.set_string("DailyGiftSystem::TimeUntilReset", string.Empty);
    this.m_reward_description = NamedValueRegistry.Root.set_string("DailyGiftSystem::RewardDescription", string.Empty);
    NamedValueRegistry.Root.set_int("DailyGiftSystem.UnlockLevel", ABVariables.DAILY_GIFT_UNLOCK_LEVEL.Value);
    // Set before `load` and `update_status`, which compare elapsed time against it.
    this.m_rewards_collected_reset_time_span = TimeSpan.FromHours(ABVariables.DAILY_GIFT_RESET_TIME_HOURS.Value);
    this.load();
    // When disabled, state is still loaded, but no callbacks, events or coroutines are set up;
    // IsLocked stays true and availability false.
    if (!ABVariables.DAILY_GIFT_ENABLED.Value)
      return;
    DefaultCallbackRegistry.Instance.register_callback("DailyGiftSystem.OpenDailyGiftDialog", new CallbackRegistryDelegate(this.on_open_daily_gift_dialog));
    DefaultCallbackRegistry.Instance.register_callback("DailyGiftSystem.WatchVideo", new CallbackRegistryDelegate(this.on_watch_video));
    DefaultCallbackRegistry.Instance.register_callback("DailyGiftSystem.ClaimReward", new CallbackRegistryDelegate(this.on_claim_reward));
    Main.on_before_save_event += new System.Action(this.on_before_save_listener);
    IncentiveRewardDailyGift.on_video_complete_event += new System.Action(this.on_video_complete_listener);
    IncentiveRewardDailyGift.on_video_failed_event += new System.Action(this.on_video_failed_listener);
    // The tutorial is queued only if it was never shown and the player has already reached the
    // unlock level.
    this.WillShowTutorial = !this.m_tutorial_shown && MonoBehaviourSingleton<Progression>.Instance.CurrentLevel >= ABVariables.DAILY_GIFT_UNLOCK_LEVEL.Value;
    if (this.WillShowTutorial)
    {
      this.StartCoroutine(this.show_tutorial_coroutine());
    }
    else
    {
      this.update_status();
      // Below the unlock level, the level-change listener starts the tutorial once the level is
      // reached.
      if (MonoBehaviourSingleton<Progression>.Instance.CurrentLevel < ABVariables.DAILY_GIFT_UNLOCK_LEVEL.Value)
        Progression.on_level_change_event += new System.Action<int, int>(this.on_level_change_listener);
    }
    // Otherwise `update_coroutine` is started later by `show_tutorial_coroutine`.
    if (this.m_tutorial_shown)
      this.StartCoroutine(this.update_coroutine());
    // A reward drawn in an earlier session but not claimed reopens the reward dialog.
    if (!this.CurrentReward)
      return;
    MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(this.m_reward_dialog);
  }

  private IEnumerator update_coroutine()
  {
    while (true)
    {
      // Works only while unlocked and capped; `update_status` can then reset the count once the
      // span elapses, making the gift available again.
      if (MonoBehaviourSingleton<Progression>.Instance.CurrentLevel >= ABVariables.DAILY_GIFT_UNLOCK_LEVEL.Value && this.m_gifts_collected_count >= DAILY_GIFT_COLLECTION_LIMIT)
      {
        this.update_status();
        TimeSpan timeUntilReset = this.TimeUntilReset;
        // Uses the Hours, Minutes and Seconds components; 3h 5m 9s becomes "03:05:09".
        this.m_time_until_reset.Value = string.Format("{0:00}:{1:00}:{2:00}", timeUntilReset.Hours, timeUntilReset.Minutes, timeUntilReset.Seconds);
      }
      yield return new WaitForSeconds(this.m_update_coroutine_interval);
    }
  }

  private void save()
  {
    PlayerPrefHelper.save_bool(TUTORIAL_SHOWN_SAVE_KEY, this.m_tutorial_shown);
    PlayerPrefs.SetInt(REWARDS_COLLECTED_COUNT_SAVE_KEY, this.m_gifts_collected_count);
    PlayerPrefHelper.set_date(LAST_RESET_DATE_SAVE_KEY, this.m_last_reset_date);
    // Stores the unclaimed reward's identifier, or an empty string when there is none.
    PlayerPrefs.SetString(CURRENT_REWARD_SAVE_KEY, this.CurrentReward == null ? string.Empty : this.CurrentReward.Identifier);
  }

  private void load()
  {
    this.m_tutorial_shown = PlayerPrefHelper.load_bool(TUTORIAL_SHOWN_SAVE_KEY, false);
    this.m_gifts_collected_count = PlayerPrefs.GetInt(REWARDS_COLLECTED_COUNT_SAVE_KEY, 0);
    this.m_last_reset_date = PlayerPrefHelper.get_date(LAST_RESET_DATE_SAVE_KEY, DateTime.MinValue);
    // An empty or unknown saved identifier matches no reward, leaving CurrentReward null.
    this.CurrentReward = this.m_rewards.FirstOrDefault(x => x.Identifier == PlayerPrefs.GetString(CURRENT_REWARD_SAVE_KEY, null));
    for (int index = 0; index < this.m_rewards.Length; ++index)
    {
      this.m_rewards[index].Weight = this.get_daily_gift_weight(this.m_rewards[index].Identifier);
      // Each reward gets a single amount, read back at index 0 when the win text is built.
      this.m_rewards[index].set_reward_amounts(new int[1]
      {
        this.get_daily_gift_amount(this.m_rewards[index].Identifier)
      });
    }
  }

  private float get_daily_gift_weight(string identifier)
  {
    // Weight and amount are looked up per reward as "DailyGift.Weights.<id>" and
    // "DailyGift.Amounts.<id>", with no default passed.
    return ABVariables.get_float(string.Format("DailyGift.Weights.{0}", identifier), new float?());
  }

  private int get_daily_gift_amount(string identifier)
  {
    return ABVariables.get_int(string.Format("DailyGift.Amounts.{0}", identifier), new int?());
  }

  private void on_before_save_listener() => this.save();

  private void on_video_complete_listener()
  {
    // The count is raised before `update_status` so availability drops to false as soon as the
    // video completes.
    ++this.m_gifts_collected_count;
    ++this.TotalGiftsCollectedCount;
    this.update_status();
    // On the vanilla platform with a Second-type machine, RewardSilverBurst entries are removed
    // from a copy before the draw; `m_rewards` itself is unchanged.
    if (Platforms.IsVanilla && MachineProxy.HasCurrentMachine && MachineProxy.CurrentMachine.MachineType == MachineType.Second)
    {
      List<RewardBase> list = this.m_rewards.ToList();
      list.RemoveAll(x => x.GetType() == typeof (RewardSilverBurst));
      this.CurrentReward = WeightedObjectHelper.get_random_weighted_entry<RewardBase>(list);
    }
    else
      this.CurrentReward = WeightedObjectHelper.get_random_weighted_entry<RewardBase>(this.m_rewards);
    // Amount 1 uses NameSingular; amount 5 gives "You won 5", a line break, then NamePlural and "
    // !".
    this.m_reward_description.Value = string.Format("You won {0}\n{1} !", this.CurrentReward.get_reward_amount(0), this.CurrentReward.get_reward_amount(0) > 1 ? this.CurrentReward.NamePlural : this.CurrentReward.NameSingular);
    MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(this.m_reward_dialog);
    if (DailyGiftSystem.on_daily_gift_collected_event == null)
      return;
    DailyGiftSystem.on_daily_gift_collected_event(this.CurrentReward.Identifier);
  }

  private void on_video_failed_listener()
  {
    MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(this.m_video_failed_dialog);
  }

  private void update_status()
  {
    // The new period starts at now, not at the old date plus the span. With a 24h span and a reset
    // 26h ago, the next reset falls 24h from now.
    if (DateTime.UtcNow - this.m_last_reset_date >= this.m_rewards_collected_reset_time_span)
    {
      this.m_last_reset_date = DateTime.UtcNow;
      this.m_gifts_collected_count = 0;
    }
    this.IsLocked.Value = MonoBehaviourSingleton<Progression>.Instance.CurrentLevel < ABVariables.DAILY_GIFT_UNLOCK_LEVEL.Value;
    // Available only when unlocked and still under the per-period cap.
    this.m_is_available.Value = this.m_gifts_collected_count < DAILY_GIFT_COLLECTION_LIMIT && !this.IsLocked.Value;
    if (DailyGiftSystem.on_daily_gift_status_updated_event == null)
      return;
    DailyGiftSystem.on_daily_gift_status_updated_event(this.m_is_available.Value);
  }

  private void on_open_daily_gift_dialog(int index_in, GameObject object_in)
  {
    if (DailyGiftSystem.on_daily_gift_button_clicked_event != null)
      DailyGiftSystem.on_daily_gift_button_clicked_event();
    MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(this.m_daily_gift_dialog);
  }

  private void on_watch_video(int index_in, GameObject object_in)
  {
    // In the editor, no ad is shown; completion is simulated after 2 seconds.
    if (Application.isEditor)
    {
      GameHelper.wait_to_call(this, new System.Action(this.on_video_complete_listener), 2f);
    }
    else
    {
      // Offline, the failure dialog opens and a status message is shown, without trying an ad.
      if (!NetworkStateManager.isConnected)
      {
        this.on_video_failed_listener();
        StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME, false, false);
      }
      else
      {
        // Completion or failure comes back through the IncentiveRewardDailyGift events subscribed
        // in `init`.
        MonoBehaviourSingleton<IncentiveManager>.Instance.set_current_incentive(IncentiveRewardType.DailyGift);
        Dictionary<string, string> properties = MonoBehaviourSingleton<CoinDozerMetricsHandler>.Instance.build_progression_snapshot();
        AdSystem.show_incentivized("DailyGift", properties);
      }
    }
  }

  private void on_claim_reward(int index_in, GameObject object_in)
  {
    // With nothing pending this does nothing. Clearing after `give_reward` prevents a second claim
    // and saves an empty identifier.
    if (this.CurrentReward == null)
      return;
    this.CurrentReward.give_reward();
    this.CurrentReward = null;
  }

  private void on_level_change_listener(int current_level, int previous_level)
  {
    if (current_level < ABVariables.DAILY_GIFT_UNLOCK_LEVEL.Value)
      return;
    // Unsubscribing means the tutorial is started from here only once.
    Progression.on_level_change_event -= new System.Action<int, int>(this.on_level_change_listener);
    this.StartCoroutine(this.show_tutorial_coroutine());
  }

  private IEnumerator show_tutorial_coroutine()
  {
    // Polls until no popup or dialog is open and the main screen is current.
    while (MonoBehaviourSingleton<PopupManager>.Instance.IsPopupShowing || Menus.CurrentScreen != ScreenType.Main || MonoBehaviourSingleton<DialogManager>.Instance.NumDialogs != 0)
      yield return new WaitForSeconds(this.m_show_tutorial_coroutine_interval);
    this.update_status();
    // Runs after `update_status`, so the first period is counted from when the tutorial becomes
    // eligible.
    this.m_last_reset_date = DateTime.UtcNow;
    this.StartCoroutine(this.update_coroutine());
    // When redirects are ignored, `m_tutorial_shown` stays false and the tutorial is tried again
    // on the next `init`; the update coroutine runs either way.
    if (!MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
    {
      MonoBehaviourSingleton<TutorialPopup>.Instance.show_daily_gift_tutorial();
      this.m_tutorial_shown = true;
    }
  }
}
