/*
 * Keeps the player's premium currency balance and a flag saying whether the feature is locked,
 * each held in a shared named value registered by `init`. Each value is loaded from PlayerPrefs at
 * most once, guarded by a loaded flag. The property getters load on demand, but `init` must run
 * first because the named values are null until then. Spending and earning reject non-positive
 * amounts, save at once and raise events; earning also plays a sound and, for most earn types,
 * requests a popup. The balance is saved again on Main's before-save event.
 */
using System;
using UnityEngine;

public class DozerDollarManager : MonoBehaviourSingleton<DozerDollarManager>
{
  [SerializeField]
  private string m_premium_currency_name_singular;
  [SerializeField]
  private string m_premium_currency_name_plural;
  [SerializeField]
  private string m_popup_name;
  [SerializeField]
  private string m_popup_style;
  [SerializeField]
  private string m_premium_currency_sprite_name;
  [SerializeField]
  private UIAtlas m_premium_currency_atlas;
  /// <summary>
  /// Loaded flags. They stop a repeat load from overwriting the in-memory value and block saves
  /// until a load has happened.
  /// </summary>
  private bool m_loaded_dozer_dollars_feature_locked;
  private bool m_loaded_dozer_dollars;
  private NamedValueBool m_dozer_dollars_feature_locked;
  private NamedValueInt m_player_dozer_dollars;

  public static event System.Action on_dozer_dollars_unlocked_event;

  public static event System.Action<int, DozerDollarEarnType, string> on_dozer_dollar_earned_event;

  public static event System.Action<int, DozerDollarSpendType, string, string>
    on_dozer_dollar_spent_event;

  public bool DozerDollarsFeatureLocked
  {
    get
    {
      if (!this.m_loaded_dozer_dollars_feature_locked)
        this.load_dozer_dollars_feature_locked_state();
      return this.m_dozer_dollars_feature_locked.Value;
    }
    private set => this.m_dozer_dollars_feature_locked.Value = value;
  }

  public int PlayerDozerDollars
  {
    get
    {
      if (!this.m_loaded_dozer_dollars)
        this.load_dozer_dollars();
      return this.m_player_dozer_dollars.Value;
    }
    private set => this.m_player_dozer_dollars.Value = value;
  }

  public string PremiumCurrencyNameSingular => this.m_premium_currency_name_singular;

  public string PremiumCurrencyNamePlural => this.m_premium_currency_name_plural;

  public string PremiumCurrencySpriteName => this.m_premium_currency_sprite_name;

  public UIAtlas PremiumCurrencyAtlas => this.m_premium_currency_atlas;

  public string PopupName => this.m_popup_name;

  public string PopupStyle => this.m_popup_style;

  private void Awake() => MonoBehaviourSingleton<DozerDollarManager>.Instance = this;

  public void init()
  {
    this.m_dozer_dollars_feature_locked = NamedValueRegistry.Root.set_bool("DozerDollarManager.DozerDollarsFeatureLocked", false);
    this.m_player_dozer_dollars = NamedValueRegistry.Root.set_int("DozerDollarManager.PlayerDozerDollars", 0);
    this.load_dozer_dollars_feature_locked_state();
    this.load_dozer_dollars();
    Main.on_before_save_event += new System.Action(this.on_before_save_listener);
  }

  private void load_dozer_dollars_feature_locked_state()
  {
    if (this.m_loaded_dozer_dollars_feature_locked)
      return;
    this.m_loaded_dozer_dollars_feature_locked = true;
    // A missing or zero stored value means the feature is locked.
    this.DozerDollarsFeatureLocked = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.DozerDollarsUnlocked), 0) == 0;
  }

  private void load_dozer_dollars()
  {
    if (this.m_loaded_dozer_dollars)
      return;
    this.m_loaded_dozer_dollars = true;
    // With no saved balance, the player starts with the A/B starting amount.
    this.PlayerDozerDollars = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerDozerDollars), ABVariables.PREMIUM_CURRENCY_STARTING_AMOUNT.Value);
  }

  private void save_dozer_dollars_feature_locked_state()
  {
    // Skipped until loaded, so default values never overwrite saved data.
    if (!this.m_loaded_dozer_dollars_feature_locked)
      return;
    PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.DozerDollarsUnlocked), !this.DozerDollarsFeatureLocked ? 1 : 0);
  }

  private void save_dozer_dollars()
  {
    if (!this.m_loaded_dozer_dollars)
      return;
    PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerDozerDollars), this.PlayerDozerDollars);
  }

  public void unlock_dozer_dollars()
  {
    // Unlocking is saved immediately, not only at the next before-save event.
    this.DozerDollarsFeatureLocked = false;
    this.save_dozer_dollars_feature_locked_state();
    if (DozerDollarManager.on_dozer_dollars_unlocked_event == null)
      return;
    DozerDollarManager.on_dozer_dollars_unlocked_event();
  }

  /// <summary>
  /// A cost of zero or less is never spendable. With a balance of 10, a cost of 10 passes and 11
  /// fails.
  /// </summary>
  public bool can_spend_dozer_dollars(int cost) => cost > 0 && this.PlayerDozerDollars >= cost;

  public void spend_dozer_dollars(
    int dozer_dollars,
    DozerDollarSpendType spend_type,
    string id = null,
    string source = null)
  {
    if (dozer_dollars <= 0)
      return;
    if (!this.m_loaded_dozer_dollars)
      this.load_dozer_dollars();
    // Insufficient funds return silently, with no event and no change.
    if (!this.can_spend_dozer_dollars(dozer_dollars))
      return;
    this.PlayerDozerDollars -= dozer_dollars;
    this.save_dozer_dollars();
    if (DozerDollarManager.on_dozer_dollar_spent_event != null)
      DozerDollarManager.on_dozer_dollar_spent_event(dozer_dollars, spend_type, id, source);
  }

  public void add_dozer_dollars(
    int delta,
    DozerDollarEarnType earn_type,
    string metrics_id = null)
  {
    // The `&&` binds first: the call is ignored when a Debug earn is made in a non-debug build, or
    // when delta is zero or negative. A Debug earn of 5 is added only in debug builds.
    if (!Debug.isDebugBuild && earn_type == DozerDollarEarnType.Debug || delta <= 0)
      return;
    if (!this.m_loaded_dozer_dollars)
      this.load_dozer_dollars();
    this.PlayerDozerDollars += delta;
    this.save_dozer_dollars();
    if (DozerDollarManager.on_dozer_dollar_earned_event != null)
      DozerDollarManager.on_dozer_dollar_earned_event(delta, earn_type, metrics_id);
    MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.PrizeReceived);
    // Puzzle-piece rewards still get the sound and the event, but no popup.
    if (earn_type == DozerDollarEarnType.PuzzlePieceReward)
      return;
    MonoBehaviourSingleton<PopupManager>.Instance.request_popup(false, PopupManager.PopupLocations.Center, this.m_popup_name, this.m_popup_style);
  }

  private void on_before_save_listener() => this.save_dozer_dollars();
}
