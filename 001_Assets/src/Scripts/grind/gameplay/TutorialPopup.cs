/*
 * Singleton that runs a step-by-step FTUE tutorial, a coin shop tutorial, a chip dozer tutorial,
 * and tip prompts that pause the game. Progress in each sequence is an index saved to PlayerPrefs.
 * The index picks a ResourceLoader, which opens through the DialogManager as a TutorialSection.
 * Completion callbacks, registered by name in init, advance and save the index, close the dialog,
 * and for FTUE and coin shop open the next section. Awake restores the indices. init must run
 * before the play methods, because it stores the dialog manager and the named values that several
 * properties read. The tip prompts come from coin drops and popup animations, and only when the
 * new FTUE tutorial is off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialPopup : MonoBehaviourSingleton<TutorialPopup>
{
 #region Properties
  /// <summary>
  /// When true, the coin tip prompts are suppressed.
  /// </summary>
  public bool IgnorePlayerRedirects { get; set; }
  public bool IsUsingNewFTUETutorial { get; private set; }
  public bool IsUsingNewCoinShopTutorial { get; private set; }
  /// <summary>
  /// Defaults to true. When false, init skips loading tip state and subscribing to popup and
  /// section-activation events, and no prompt can display.
  /// </summary>
  public bool IsTutorialActive
  {
    get { return m_is_tutorial_actived; }
    set{ m_is_tutorial_actived = value;}
  }

  /// <summary>
  /// Persisted so that, after a restart, play_ftue_tutorial knows the saved section had already
  /// begun. The PlayerPrefs write happens only when the value changes.
  /// </summary>
  bool IsCurrentTutorialSectionActivated
  {
    get { return m_is_current_tutorial_section_activated; }
    set
    {
      if(m_is_current_tutorial_section_activated != value)
      {
        PlayerPrefHelper.save_bool(GameSaveKeys.get_save_key(GameSaveKeys.Ids.TutorialCurrentSectionActivated),value);
      }
      m_is_current_tutorial_section_activated = value;
     }
  }

  // free for a new tutorial: the FTUE tutorial is over, no tutorial is showing and no dialog covers the Main screen
  public bool IsPlayerReadyForTutorial
  {
    // Before init, m_dialog_manager is null, so this returns false.
    get { return IsFTUETutorialDone && !IsNewTutorialActive && Menus.CurrentScreen == ScreenType.Main && m_dialog_manager != null && m_dialog_manager.NumDialogs == 0; }
  }

  public bool IsFTUETutorialDone
  {
    // With the new FTUE off, this counts as done whatever the index. Otherwise the index must
    // reach 4, which advance_ftue_tutorial_section lands on after the last enabled section.
    get { return !IsUsingNewFTUETutorial || m_gameplay_tutorial_section_index >= NUMBER_OF_FTUE_TUTORIAL_SECTIONS; }
  }

  public bool IsCoinShopTutorialDone
  {
    // One section, so this becomes true after the first completed coin shop section (index 0 to
    // 1).
    get { return m_coin_shop_tutorial_popup_index >= NUMBER_OF_COIN_SHOP_TUTORIAL_SECTIONS; }
  }

  public bool IsChipDozerTutorialDone
  {
    // Uses the inspector array length rather than a constant.
    get { return m_chip_dozer_tutorial_section_index >= m_chip_dozer_tutorial_sections.Length; }
  }

  public bool IsPrizeButtonSparkling
  {
    // Backed by a NamedValueBool created in init, so reading or writing it before init throws a
    // NullReferenceException.
    get { return m_is_prize_button_sparkling.Value; }
    private set { m_is_prize_button_sparkling.Value = value; }
  }

  public bool FTUETutorialActive
  {
    get { return m_ftue_tutorial_active.Value; }
    private set { m_ftue_tutorial_active.Value = value; }
  }

  public bool IsNewTutorialActiveAndShowing
  {
    get { return m_current_tutorial_section != null && m_current_tutorial_section.IsTutorialScreenShowing; }
  }

  public bool IsNewTutorialActive
  {
    // True for any open section, including coin shop and chip dozer, since all three share
    // m_current_tutorial_section.
    get { return m_current_tutorial_section != null; }
  }
  #endregion

  /// <summary>
  /// Left negative, so the clamp of tip ids above COIN_ATTACK_TIP_ID never touches it.
  /// </summary>
  private const int SINGLE_DROP_TIP_COINS_COLLECTED_ID = -1;
  private const int COIN_ATTACK_TIP_ID = 4;

  private const string SINGLE_DROP_TIP_SAVE_KEY = "got_single-drop_tip_once";
  private const string COIN_ATTACK_TIP_SAVE_KEY = "got_coin-attack_once";
  /// <summary>
  /// The tip shows on the fifth counted single drop.
  /// </summary>
  private const int COINS_COLLECTED_BEFORE_SINGLE_DROP_TIP = 5;

  private const int MIN_LEVEL_TO_DISPLAY_TRIPLE_COIN_TIP = 3;
  private const int TRIPLE_COIN_COUNT_BEFORE_SHOWING_TIP = 3;
  /// <summary>
  /// The dropped_coin_count that counts as a single drop. Any other value marks the tip as no
  /// longer needed.
  /// </summary>
  private const int DROPPED_COIN_COUNT_FOR_SINGLE_DROP_TIP_ACTIVATION = 1;

  private const string TRIPLE_COIN_POPUP_ID = "TripleCoin";
  private const string COIN_ATTACK_POPUP_ID = "CoinAttack";

  // FTUE tutorial specific
  private const int NUMBER_OF_FTUE_TUTORIAL_SECTIONS = 4;
  /// <summary>
  /// The legacy key is read first, then overridden in Awake by the FTUE key when that key exists.
  /// </summary>
  private const string LEGACY_TUTORIAL_SECTION_SAVE_KEY = "tutorial_section";
  private const string FTUE_TUTORIAL_SECTION_SAVE_KEY = "ftue_tutorial_section";

  // Coin shop tutorial specifc
  private const int NUMBER_OF_COIN_SHOP_TUTORIAL_SECTIONS = 1;
  private const string COIN_SHOP_TUTORIAL_SECTION_SAVE_KEY = "coin_shop_tutorial_section";

  // Shared
  private const string CHIP_DOZER_TUTORIAL_SECTION_SAVE_KEY = "TutorialSection.ChipDozer";
  private const int TUTORIAL_DEFAULT_INDEX = 0;

  /// <summary>
  /// Minimum real-time gap, in seconds, between two prompts. It is also passed to the prompt's
  /// activate.
  /// </summary>
  private float m_num_seconds_delay = 0.25f;
  private float m_pause_start = 0.0f;
  /// <summary>
  /// Per-section enable flags filled by init. advance_ftue_tutorial_section skips the false
  /// entries.
  /// </summary>
  private bool[] m_FTUE_tutorial_sections_enabled = new bool[NUMBER_OF_FTUE_TUTORIAL_SECTIONS];
  private int m_gameplay_tutorial_section_index = -1;
  private int m_coin_shop_tutorial_popup_index = -1;
  private int m_chip_dozer_tutorial_section_index = -1;
  private int m_num_single_drops = 0;
  private bool m_is_tutorial_actived = true;
  private bool m_got_single_drop_tip_once = false;
  private bool m_got_coin_attack_once = false;
  private DialogManager m_dialog_manager;

  public event System.Action on_ftue_prizes_button_clicked_event;

  [SerializeField] private ResourceLoader[] m_FTUE_tutorial_sections = null;
  [SerializeField] private ResourceLoader[] m_coin_shop_tutorials = null;
  [SerializeField] private ResourceLoader[] m_chip_dozer_tutorial_sections = null;
  [SerializeField] private GameObject m_3d_overlay_camera_object = null;
  [SerializeField] private GameObject[] m_additional_tutorial_gameobjects = null;
  [SerializeField] private ResourceLoader m_prizes_screen_resource_loader = null;

  private TutorialSection m_current_tutorial_section;
  private bool m_is_current_tutorial_section_activated;
  private NamedValueBool m_is_prize_button_sparkling;
  private NamedValueBool m_ftue_tutorial_active;
  private Dictionary<string, GameObject> m_additional_tutorial_objects_mapping = new Dictionary<string, GameObject>();

  // Methods

  void Awake()
  {
    MonoBehaviourSingleton<TutorialPopup>.Instance = this;

    // Load which section of the gameplay tutorial the player left off at
    m_gameplay_tutorial_section_index = PlayerPrefs.GetInt(LEGACY_TUTORIAL_SECTION_SAVE_KEY, TUTORIAL_DEFAULT_INDEX);


    // A legacy value of 0 stays 0, while 2 becomes 3.
    if (m_gameplay_tutorial_section_index > 0)
    {
      // Shift index to accomodate New Ad section
      ++m_gameplay_tutorial_section_index;
    }

    // The legacy result is only the default. A saved FTUE index always wins.
    m_gameplay_tutorial_section_index = PlayerPrefs.GetInt(FTUE_TUTORIAL_SECTION_SAVE_KEY, m_gameplay_tutorial_section_index);

    // Load which section of the coin shop tutorial the player left off at
    m_coin_shop_tutorial_popup_index = PlayerPrefs.GetInt(COIN_SHOP_TUTORIAL_SECTION_SAVE_KEY, TUTORIAL_DEFAULT_INDEX);

    m_chip_dozer_tutorial_section_index = PlayerPrefs.GetInt(CHIP_DOZER_TUTORIAL_SECTION_SAVE_KEY, TUTORIAL_DEFAULT_INDEX);
  }

  /// <summary>
  /// Stores references and wires callbacks. The properties backed by named values, and every
  /// open_tutorial_section call, depend on this having run.
  /// </summary>
  public void init(DialogManager dialog_manager, CoinManager coin_manager, GameSpeed game_speed, CoinDropSystem coin_drop_system)
  {
    m_dialog_manager = dialog_manager;
    // Both named values are set to false on each call.
    m_is_prize_button_sparkling = NamedValueRegistry.Root.set_bool("TutorialPopup.IsPrizeButtonSparkling", false);
    m_ftue_tutorial_active = NamedValueRegistry.Root.set_bool("TutorialPopup.FTUETutorialActive", false);

    // Register to callbacks
    DefaultCallbackRegistry.Instance.register_callback("TutorialPopup.chip_dozer_tutorial_screen_complete", chip_dozer_tutorial_screen_complete);
    // These string names link the tutorial screens to this class through DefaultCallbackRegistry,
    // so they must match on both sides.
    DefaultCallbackRegistry.Instance.register_callback("TutorialPopup.ftue_tutorial_screen_complete", ftue_tutorial_screen_complete);
    DefaultCallbackRegistry.Instance.register_callback("TutorialPopup.coin_shop_tutorial_screen_complete", coin_shop_tutorial_screen_complete);
    DefaultCallbackRegistry.Instance.register_callback("TutorialPopup.ftue_prizes_screen_button_pressed_receiver", ftue_prizes_screen_button_pressed_receiver);

    foreach (GameObject tutorial_gameobject in m_additional_tutorial_gameobjects)
    {
      // A duplicate name makes Dictionary.Add throw, and the catch ignores it, so the first object
      // with a given name is kept. A null entry is skipped the same way.
      try
      {
        m_additional_tutorial_objects_mapping.Add(tutorial_gameobject.name, tutorial_gameobject);
      }
      catch(Exception)
      {
        // do nothing, can't do anything about the exception
      }
    }

    TutorialSection.set_handlers(coin_manager, game_speed, m_prizes_screen_resource_loader, m_additional_tutorial_objects_mapping);
    TutorialPrizeRotation.set_handlers(this);

    // Restores whether the saved section had begun before the app last closed.
    m_is_current_tutorial_section_activated = PlayerPrefHelper.load_bool(GameSaveKeys.get_save_key(GameSaveKeys.Ids.TutorialCurrentSectionActivated), false);

    for (int i = 0; i < NUMBER_OF_FTUE_TUTORIAL_SECTIONS; ++i)
    {
      m_FTUE_tutorial_sections_enabled[i] = false;
    }

    IsUsingNewFTUETutorial = ABVariables.FTUE_TUTORIAL_ENABLED.Value;
    m_FTUE_tutorial_sections_enabled[0] = IsUsingNewFTUETutorial;
    // Section 1 is always disabled, so advancing from 0 jumps to 2, or to 3 when the collection
    // section is off.
    m_FTUE_tutorial_sections_enabled[1] = false;
    m_FTUE_tutorial_sections_enabled[2] = ABVariables.FTUE_COLLECTION_SECTION_ENABLED.Value;
    m_FTUE_tutorial_sections_enabled[3] = ABVariables.FTUE_PRIZE_SECTION_ENABLED.Value;

    // Setup Coin Shop Tutorial
    IsUsingNewCoinShopTutorial = ABVariables.COIN_SHOP_FTUE_ENABLED.Value;

    // If the FTUE is not done yet, play_ftue_tutorial arms this subscription when it finishes
    // instead.
    if(IsUsingNewCoinShopTutorial && IsFTUETutorialDone && !IsCoinShopTutorialDone)
    {
      CoinDropSystem.on_out_of_coins_event += play_coin_shop_tutorial;
    }

    // Returning here leaves the tip state at its defaults and skips the section-activation
    // listener, so IsCurrentTutorialSectionActivated is only restored from PlayerPrefs.
    if(!IsTutorialActive)
    {
      return;
    }
    
    load();
    PopupManager.on_popup_animation_done_event += popup_animation_done_listener;
    TutorialSection.s_current_selection_activated_event += current_selection_activated_event_listener;
  }

  /// <summary>
  /// The entry point, and the loop target: ftue_tutorial_section_complete calls it again after each
  /// section until IsFTUETutorialDone.
  /// </summary>
  public void play_ftue_tutorial()
  {
    // Finish path: clears FTUETutorialActive, hides the overlay camera and arms the coin shop
    // tutorial for the next out-of-coins event.
    if(IsFTUETutorialDone)
    {
      MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.enable_banner(false);
      FTUETutorialActive = false;
      m_3d_overlay_camera_object.SetActive(false);

      if(IsUsingNewCoinShopTutorial && !IsCoinShopTutorialDone)
      {
        CoinDropSystem.on_out_of_coins_event += play_coin_shop_tutorial;
      }

      return;
    }

    m_3d_overlay_camera_object.SetActive(true);
    MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.disable_banner();

    m_current_tutorial_section = open_tutorial_section(m_FTUE_tutorial_sections, m_gameplay_tutorial_section_index);

    // A section that began in an earlier session and is flagged DontReloadIfQuitEarly is skipped.
    // For example, index 2 begun then quit: on relaunch, 2 opens, is closed, and the index
    // advances to 3, which opens instead. If no section remains, this returns with nothing open.
    if(IsCurrentTutorialSectionActivated && m_current_tutorial_section.DontReloadIfQuitEarly)
    {
      advance_ftue_tutorial_section();

      m_dialog_manager.close(m_current_tutorial_section.gameObject);
      IsCurrentTutorialSectionActivated = false;

      if(!(m_FTUE_tutorial_sections.is_index_valid(m_gameplay_tutorial_section_index)))
      {
        m_current_tutorial_section = null;
        return;
      }

      m_current_tutorial_section = open_tutorial_section(m_FTUE_tutorial_sections, m_gameplay_tutorial_section_index);
    }

    // Unsubscribed in the listener or in ftue_tutorial_screen_complete, so each section's
    // completion advances the tutorial once.
    m_current_tutorial_section.m_tutorial_section_complete_event += tutorial_section_complete_listener;

    m_current_tutorial_section.play_next_tutorial_in_section();

    FTUETutorialActive = true;
  }

  public void show_daily_gift_tutorial()
  {
    // The prompt is displayed through the same throttle as the tips, and it is unloaded on the
    // first daily gift button click.
    if(ABVariables.HUD_MENU_ENABLED.Value || Platforms.IsHaunted)
    {
      return;
    }

    MonoBehaviourSingleton<TutorialPromptManager>.Instance.DailyGiftTutorial.Loader.load();
    display_tutorial_prompt(MonoBehaviourSingleton<TutorialPromptManager>.Instance.DailyGiftTutorial.GetComponent<GamePausedPromptBinding>());
    DailyGiftSystem.on_daily_gift_button_clicked_event += on_daily_gift_button_clicked_listener;
  }

  void on_daily_gift_button_clicked_listener()
  {
    DailyGiftSystem.on_daily_gift_button_clicked_event -= on_daily_gift_button_clicked_listener;
    MonoBehaviourSingleton<TutorialPromptManager>.Instance.DailyGiftTutorial.Loader.unload();
  }

  void tutorial_section_complete_listener()
  {
    m_current_tutorial_section.m_tutorial_section_complete_event -= tutorial_section_complete_listener;
    ftue_tutorial_section_complete();
  }

  private TutorialSection open_tutorial_section(ResourceLoader[] tutorial_section_array, int tutorial_section_index)
  {
    // The index must lie inside the array, or the lookup throws.
    GameObject game_object = m_dialog_manager.open_from_loader(tutorial_section_array[tutorial_section_index]);
    return game_object.GetComponent<TutorialSection>();
  }

  /// <summary>
  /// The default arguments let ftue_prizes_screen_button_pressed_receiver call this directly. The
  /// section counts as complete when none is open or tutorial_screen_finished() returns false. The
  /// completion listener is removed first so the section's own event cannot advance a second time.
  /// </summary>
  public void ftue_tutorial_screen_complete(int index_in = 0, GameObject object_in = null)
  {
    if (m_current_tutorial_section != null)
    {
      m_current_tutorial_section.m_tutorial_section_complete_event -= tutorial_section_complete_listener;
    }

    if (m_current_tutorial_section == null || !m_current_tutorial_section.tutorial_screen_finished())
    {
      ftue_tutorial_section_complete();
    }
  }

  public void ftue_tutorial_section_complete()
  {
    // there's no more screen to transition to
    advance_ftue_tutorial_section();

    if (m_current_tutorial_section != null)
    {
      m_dialog_manager.close(m_current_tutorial_section.gameObject);
    }

    // Cleared so the next section starts unflagged in PlayerPrefs.
    IsCurrentTutorialSectionActivated = false;
    m_current_tutorial_section = null;

    play_ftue_tutorial();
  }

  // advance tut section - skip any disabled sections without changing PlayerPref
  public void advance_ftue_tutorial_section()
  {
    //If the next section is disabled, ignore it
    do
    {
      // Always advances at least once. With flags [true, false, false, true], 0 moves through 1
      // and 2 to 3. From 3 it moves to 4, where the bound check stops the loop before the array is
      // read.
      m_gameplay_tutorial_section_index++;
    }while(m_gameplay_tutorial_section_index < NUMBER_OF_FTUE_TUTORIAL_SECTIONS && !m_FTUE_tutorial_sections_enabled[m_gameplay_tutorial_section_index]);

    // Saving 4 makes IsFTUETutorialDone true on later launches.
    PlayerPrefs.SetInt(FTUE_TUTORIAL_SECTION_SAVE_KEY, m_gameplay_tutorial_section_index);
  }

  public void ftue_prizes_screen_button_pressed_receiver(int index_in, GameObject object_in)
  {
    // The back-button listener stays subscribed until it fires with the FTUE inactive.
    Menus.on_puzzle_and_prizes_back_button_clicked_event += on_puzzle_and_prizes_back_button_clicked_receiver;
    IsPrizeButtonSparkling = true;
    ftue_tutorial_screen_complete();
  }

  public void play_coin_shop_tutorial()
  {
    // Unsubscribed first so the out-of-coins event starts this only once. The index must be below
    // the array length.
    CoinDropSystem.on_out_of_coins_event -= play_coin_shop_tutorial;
    m_current_tutorial_section = open_tutorial_section(m_coin_shop_tutorials, m_coin_shop_tutorial_popup_index);
    m_current_tutorial_section.play_next_tutorial_in_section();
  }

  public void coin_shop_tutorial_screen_complete(int index_in, GameObject object_in)
  {
    if (m_current_tutorial_section == null ||
        !m_current_tutorial_section.tutorial_screen_finished())
    {
      // there's no more screen to transition to
      ++m_coin_shop_tutorial_popup_index;
      PlayerPrefs.SetInt(COIN_SHOP_TUTORIAL_SECTION_SAVE_KEY, m_coin_shop_tutorial_popup_index);

      if (m_current_tutorial_section != null)
      {
        m_dialog_manager.close(m_current_tutorial_section.gameObject);
      }

      IsCurrentTutorialSectionActivated = false;
      m_current_tutorial_section = null;

      // With a single section the index is already 1 here, so nothing replays.
      if(!IsCoinShopTutorialDone)
      {
        play_coin_shop_tutorial();
      }
    }
  }

  public void play_chip_dozer_tutorial()
  {
    // There is no done check, so the caller must check IsChipDozerTutorialDone; an index past the
    // array throws.
    m_current_tutorial_section = open_tutorial_section(m_chip_dozer_tutorial_sections, m_chip_dozer_tutorial_section_index);
    m_current_tutorial_section.play_next_tutorial_in_section();
  }

  public void chip_dozer_tutorial_screen_complete(int index_in, GameObject object_in)
  {
    // Unlike the other two sequences, this opens no next section; each play call runs one section.
    if (m_current_tutorial_section == null ||
        !m_current_tutorial_section.tutorial_screen_finished())
    {
      // there's no more screen to transition to
      ++m_chip_dozer_tutorial_section_index;
      PlayerPrefs.SetInt(CHIP_DOZER_TUTORIAL_SECTION_SAVE_KEY, m_chip_dozer_tutorial_section_index);

      if (m_current_tutorial_section != null)
      {
        m_dialog_manager.close(m_current_tutorial_section.gameObject);
      }

      IsCurrentTutorialSectionActivated = false;
      m_current_tutorial_section = null;
    }
  }

  void on_puzzle_and_prizes_back_button_clicked_receiver()
  {
    //If the player clicks off the tutorial, don't trigger the event
    if(FTUETutorialActive)
    {
      return;
    }

    //Force here instead of async to avoid conflict with popup not
    //being destroyed yet
    if(on_ftue_prizes_button_clicked_event != null)
    {
      on_ftue_prizes_button_clicked_event();
    }

    IsPrizeButtonSparkling = false;
    // Unsubscribed after firing so the event is raised once.
    Menus.on_puzzle_and_prizes_back_button_clicked_event -= on_puzzle_and_prizes_back_button_clicked_receiver;
  }

 #region Coin Tutorial Methods
  // Load the saved state of the coin tutorial
  void load()
  {
    m_got_single_drop_tip_once = PlayerPrefHelper.load_bool(SINGLE_DROP_TIP_SAVE_KEY, false);
    m_got_coin_attack_once = PlayerPrefHelper.load_bool(COIN_ATTACK_TIP_SAVE_KEY, false);
  }

  /// <summary>
  /// Returns true only when a prompt was actually shown; callers then pause the game.
  /// </summary>
  bool show_tutorial_for_dropped_coin_count(int tutorial_tip_id, int dropped_coin_count)
  {
    if (IgnorePlayerRedirects || !IsTutorialActive || IsUsingNewFTUETutorial)
    {
      return false;
    }

    // only show this when we're on the main menu
    if (Menus.CurrentScreen != ScreenType.Main)
    {
      return false;
    }

    // if we haven't created this tutorial tip we'll default to our coin attack tip
    if (tutorial_tip_id > COIN_ATTACK_TIP_ID)
    {
      // Ids 5 and up become 4; the negative single-drop id is unchanged.
      tutorial_tip_id = COIN_ATTACK_TIP_ID;
    }

    switch (tutorial_tip_id)
    {
      case SINGLE_DROP_TIP_COINS_COLLECTED_ID:
        // only let people see this once
        if (m_got_single_drop_tip_once)
        {
          return false;
        }

        // "dropped_coin_count" counts drops greater than what pulls the machine.  We've only seen tap, not drop.
        if (dropped_coin_count == DROPPED_COIN_COUNT_FOR_SINGLE_DROP_TIP_ACTIVATION)
        {
          // Five calls with a count of 1 show the tip on the fifth. If the prompt is throttled,
          // the counter keeps rising and each later call retries.
          if (++m_num_single_drops >= COINS_COLLECTED_BEFORE_SINGLE_DROP_TIP)
          {
            return display_single_drop_tip();
          }
        }
        else
        {
          // A drop count other than 1 marks the tip seen without showing it.
          m_got_single_drop_tip_once = true;
          PlayerPrefHelper.save_bool(SINGLE_DROP_TIP_SAVE_KEY, m_got_single_drop_tip_once);
        }
        break;

      case COIN_ATTACK_TIP_ID:
        if (!m_got_coin_attack_once)
        {
          return display_coin_attack_tutorial();
        }
        break;
    }

    return false;
  }

  bool display_tutorial_prompt(GamePausedPromptBinding prompt)
  {
    // Real time keeps the throttle working while timeScale is 0.
    float time = Time.realtimeSinceStartup;

    // If we aren't ready to be shown again, just return
    if(!IsTutorialActive || time - m_pause_start <= m_num_seconds_delay || prompt == null)
    {
      return false;
    }

    m_pause_start = time;

    prompt.gameObject.SetActive(true);
    prompt.activate(m_pause_start, m_num_seconds_delay);

    return true;
  }

  bool display_single_drop_tip()
  {
    GamePausedPromptBinding prompt = MonoBehaviourSingleton<TutorialPromptManager>.Instance.TryTappingPrompt;

    // The tip is saved as seen only when it displays, so a throttled tip is retried.
    if (display_tutorial_prompt(prompt))
    {
      m_got_single_drop_tip_once = true;
      PlayerPrefHelper.save_bool(SINGLE_DROP_TIP_SAVE_KEY, m_got_single_drop_tip_once);
      return true;
    }

    return false;
  }

  bool display_coin_attack_tutorial()
  {
    GamePausedPromptBinding prompt = MonoBehaviourSingleton<TutorialPromptManager>.Instance.CoinAttackPrompt;

    if(display_tutorial_prompt(prompt))
    {
      m_got_coin_attack_once = true;
      PlayerPrefHelper.save_bool(COIN_ATTACK_TIP_SAVE_KEY, m_got_coin_attack_once);
      return true;
    }

    return false;
  }
  #endregion
  
  public void on_coin_dropped(int dropped_coin_count)
  {
    // Ignore this if we aren't using the tutorial or if an ab test decided to ignore this variable.
    if(!IsTutorialActive || IsUsingNewFTUETutorial || IgnorePlayerRedirects)
    {
      return;
    }

    // Game time is frozen only when a prompt really appeared.
    if (show_tutorial_for_dropped_coin_count(SINGLE_DROP_TIP_COINS_COLLECTED_ID, dropped_coin_count))
    {
      // pause the game
      Time.timeScale = 0.0f;
    }
  }

  void current_selection_activated_event_listener()
  {
    // Raised through TutorialSection's static event when a section begins, and persisted by the
    // property setter.
    IsCurrentTutorialSectionActivated = true;
  }

  void popup_animation_done_listener(string type)
  {
    // The count of 0 is ignored by the coin attack branch.
    if (type == COIN_ATTACK_POPUP_ID && show_tutorial_for_dropped_coin_count(COIN_ATTACK_TIP_ID, 0))
    {
      Time.timeScale = 0.0f;
    }
  }
}
