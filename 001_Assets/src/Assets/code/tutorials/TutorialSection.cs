/*
 * Plays an ordered list of tutorial screens for one section, advancing m_current_tutorial_index as
 * each screen finishes and raising the completion event once the index passes the end. Each screen
 * is either shown at once or deferred until a coin lands, a coin is collected or a prize is
 * collected. It closes on a coin drop, a change to a given screen, a given dialog opening, or a
 * direct call to tutorial_screen_finished. Showing a screen pauses the machine and applies
 * per-screen input, scrolling and object settings; deactivating undoes them. set_handlers must
 * supply the shared static managers before any section plays, since activation, deactivation and
 * coin rewards use them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialSection : MonoBehaviour
{
  /// <summary>
  /// Raised by play_next_tutorial_in_section when the index has run past the last description.
  /// </summary>
  public event Action m_tutorial_section_complete_event;

  /// <summary>
  /// Shared by all sections; raised at the end of every activation.
  /// </summary>
  public static event Action s_current_selection_activated_event;

  /// <summary>
  /// Copies the active screen's m_spin_prizes and is cleared on deactivation.
  /// </summary>
  public static bool IsPrizeRotating
  {
    get;
    private set;
  }

  public bool IsTutorialScreenShowing
  {
    get
    {
      return m_screen_activated;
    }
  }

  public bool DontReloadIfQuitEarly
  {
    get
    {
      return m_do_not_reload_if_quit_early;
    }
  }

  private static GameSpeed s_game_speed = null;
  /// <summary>
  /// Stores static references shared by every section; a later call replaces them for all sections.
  /// </summary>
  public static void set_handlers(CoinManager coin_manager, GameSpeed game_speed, ResourceLoader prizes_screen_loader, System.Collections.Generic.Dictionary<string, GameObject> additional_tutorial_objects)
  {
    s_game_speed = game_speed;
    s_coin_manager = coin_manager;
    s_prizes_screen_loader = prizes_screen_loader;
    s_additional_tutorial_objects_mapping = additional_tutorial_objects;
  }

  /// <summary>
  /// Returns true when the current screen was shown or scheduled, and false when no machine exists
  /// or the section has finished. Only the first set activation flag counts, in the order coin
  /// land, coin collected, prize collected. Deferred screens first deactivate the whole section so
  /// play can continue and produce the awaited event.
  /// </summary>
  public bool play_next_tutorial_in_section()
  {
    if (!MachineProxy.HasCurrentMachine)
    {
      return false;
    }
    if (m_tutorial_objects.is_index_valid(m_current_tutorial_index))
    {
      TutorialDescription tutorial = m_tutorial_objects[m_current_tutorial_index];
      // Cleared so the screen-change and dialog listeners ignore events until the screen is
      // actually shown.
      m_screen_activated = false;

      set_ipad_objects_active();

      if (tutorial.m_activate_after_coin_land)
      {
        CoinLandingTrigger.on_coin_landed_event += on_coin_landed_listener;
        deactivate_tutorials_in_section();
      }
      else
      if (tutorial.m_activate_after_coin_collected)
      {
        CoinManager.on_coin_collected_event += coin_collected_event_listener;
        deactivate_tutorials_in_section();
      }
      else
      if (tutorial.m_activate_after_prize_collected)
      {
        CollectionsManager.on_prize_collected_event += prize_collected_event_listener;
        deactivate_tutorials_in_section();
      }
      else
      {
        activate_tutorial_in_section();
      }

      // Close triggers are also exclusive, in the order coin drop, screen change, dialog. With
      // none set, the screen stays until tutorial_screen_finished is called from outside.
      if (tutorial.m_close_after_coin_drop)
      {
        // The coin-drop case also watches screen changes, to hide and restore blink effects around
        // the Quit screen.
        MonoBehaviourSingleton<TapHereIndicator>.Instance.TapHereHidden = true;
        Menus.on_before_screen_change_event += on_before_screen_change_listener;
        CoinDropSystem.coin_drop_event += coin_drop_event_listener;
      }
      else if (tutorial.m_close_after_change_to_screen != ScreenType.None)
      {
        Menus.on_after_screen_change_event += on_after_screen_change_listener;
      }
      else if (!string.IsNullOrEmpty(tutorial.m_close_after_dialog_opened))
      {
        DialogManager.on_dialog_opened_event += on_after_dialog_opened_listener;
      }

      return true;
    }
    else
    {
      deactivate_tutorials_in_section();
      if (m_tutorial_section_complete_event != null)
      {
        m_tutorial_section_complete_event();
      }
    }
    return false;
  }

  /// <summary>
  /// Names missing from the shared mapping are skipped. Enabling runs first, so a name in both
  /// lists ends up disabled.
  /// </summary>
  private void enable_and_disable_objects_for_current_tutorial(TutorialDescription current_tutorial)
  {
    foreach (string enable_name in current_tutorial.m_additional_objects_to_enable)
    {
      GameObject go = null;
      if (!s_additional_tutorial_objects_mapping.TryGetValue(enable_name, out go))
      {
        continue;
      }
      go.SetActive(true);
    }
    foreach (string disable_name in current_tutorial.m_additional_objects_to_disable)
    {
      GameObject go = null;
      if (!s_additional_tutorial_objects_mapping.TryGetValue(disable_name, out go))
      {
        continue;
      }
      go.SetActive(false);
    }
  }

  /// <summary>
  /// Must be called while the current index is valid. For example, with three descriptions at index
  /// 2, coins are awarded if positive and the index becomes 3. play_next_tutorial_in_section then
  /// raises the completion event and returns false.
  /// </summary>
  public bool tutorial_screen_finished()
  {
    if (m_tutorial_objects[m_current_tutorial_index].m_coins_gained_on_dismiss > 0)
    {
      s_coin_manager.add_coin_to_player(m_tutorial_objects[m_current_tutorial_index].m_coins_gained_on_dismiss, PlayerResourceChangeSource.Tutorial);
    }
    if (m_tutorial_objects[m_current_tutorial_index].m_go_to_main_after_dismiss)
    {
      Menus.set_screen(ScreenType.Main, false);
    }
    m_current_tutorial_index++;
    return play_next_tutorial_in_section();
  }

  /// <summary>
  /// Restores default game speed, scrolling and the back button, and hides every screen in this
  /// section. It also hides every object in the shared mapping, not only names this section lists,
  /// then unpauses the machine.
  /// </summary>
  private void deactivate_tutorials_in_section()
  {
    s_game_speed.resume_default_game_speed();
    ScrollingPanel.IsScrollingDisabled = false;
    MonoBehaviourSingleton<HardwareButtonInputManager>.Instance.IsBackButtonEnabled = true;

    for (int j = 0; j < m_tutorial_objects.Length; j++)
    {
      m_tutorial_objects[j].m_tutorial_screen_object.SetActive(false);
    }

    foreach (KeyValuePair<string, GameObject> additional_object in s_additional_tutorial_objects_mapping)
    {
      additional_object.Value.SetActive(false);
    }

    IsPrizeRotating = false;

    MachineProxy.CurrentMachine.pause(false, false);

    set_common_objects_active(false);
  }

  /// <summary>
  /// Shows only the screen at the current index. Per-screen enables and disables run after the
  /// common objects are shown. m_screen_activated is set just before the static event, so the close
  /// listeners start reacting only from this point.
  /// </summary>
  private void activate_tutorial_in_section()
  {
    gameObject.SetActive(true);
    if (m_tutorial_objects[m_current_tutorial_index].m_pause_while_active)
    {
      // A zero time scale freezes time-scaled updates, including WaitForSeconds coroutines.
      Time.timeScale = 0.0f;
    }
    if (m_tutorial_objects[m_current_tutorial_index].m_disable_scrolling_while_active)
    {
      ScrollingPanel.IsScrollingDisabled = true;
    }
    MonoBehaviourSingleton<HardwareButtonInputManager>.Instance.IsBackButtonEnabled = !m_tutorial_objects[m_current_tutorial_index].m_disable_hardware_back_button_while_active;

    IsPrizeRotating = m_tutorial_objects[m_current_tutorial_index].m_spin_prizes;

    for (int j = 0; j < m_tutorial_objects.Length; j++)
    {
      m_tutorial_objects[j].m_tutorial_screen_object.SetActive(j == m_current_tutorial_index);
    }

    if (!string.IsNullOrEmpty(m_tutorial_objects[m_current_tutorial_index].m_collection_to_scroll_to_on_activate))
    {
      // Scrolls only if the prizes screen loader holds a ScrollingPanel child.
      ScrollingPanel scrolling_panel = s_prizes_screen_loader.GetComponentInChildren<ScrollingPanel>();
      if (scrolling_panel != null)
      {
        scrolling_panel.move_to_target(m_tutorial_objects[m_current_tutorial_index].m_collection_to_scroll_to_on_activate);
      }
    }

    MachineProxy.CurrentMachine.pause(true, false);

    set_common_objects_active(true);
    enable_and_disable_objects_for_current_tutorial(m_tutorial_objects[m_current_tutorial_index]);

    m_screen_activated = true;

    if (s_current_selection_activated_event != null)
    {
      s_current_selection_activated_event();
    }
  }

  /// <summary>
  /// Each deferred-activation listener unsubscribes itself before activating, so one subscription
  /// triggers at most one activation.
  /// </summary>
  private void on_coin_landed_listener()
  {
    CoinLandingTrigger.on_coin_landed_event -= on_coin_landed_listener;
    activate_tutorial_in_section();
  }

  private void coin_collected_event_listener(Coin coin, int coins_earned, bool rescued_from_gutter)
  {
    CoinManager.on_coin_collected_event -= coin_collected_event_listener;
    activate_tutorial_in_section();
  }

  private void prize_collected_event_listener(ItemCollectable prize, int xp_earned, bool rescued_from_gutter)
  {
    CollectionsManager.on_prize_collected_event -= prize_collected_event_listener;
    activate_tutorial_in_section();
  }

  /// <summary>
  /// Fires once per subscription: turns off blink effects on every mapped object and drops the Quit
  /// watcher before finishing the screen.
  /// </summary>
  private void coin_drop_event_listener(Coin coin)
  {
    CoinDropSystem.coin_drop_event -= coin_drop_event_listener;

    foreach (KeyValuePair<string, GameObject> additional_object in s_additional_tutorial_objects_mapping)
    {
      BlinkPulseOnEnable blink_object = additional_object.Value.GetComponent<BlinkPulseOnEnable>();
      if (blink_object != null)
      {
        blink_object.disable();
      }
    }

    Menus.on_before_screen_change_event -= on_before_screen_change_listener;
    tutorial_screen_finished();
  }

  /// <summary>
  /// Entering the Quit screen calls hide(true) on the blink effects, and leaving it calls
  /// hide(false).
  /// </summary>
  private void on_before_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
  {
    if (new_screen == ScreenType.Quit)
    {
      foreach (KeyValuePair<string, GameObject> additional_object in s_additional_tutorial_objects_mapping)
      {
        BlinkPulseOnEnable blink_object = additional_object.Value.GetComponent<BlinkPulseOnEnable>();
        if (blink_object != null)
        {
          blink_object.hide(true);
        }
      }
    }
    if (old_screen == ScreenType.Quit)
    {
      foreach (KeyValuePair<string, GameObject> additional_object in s_additional_tutorial_objects_mapping)
      {
        BlinkPulseOnEnable blink_object = additional_object.Value.GetComponent<BlinkPulseOnEnable>();
        if (blink_object != null)
        {
          blink_object.hide(false);
        }
      }
    }
  }

  /// <summary>
  /// Finishes the screen only when the new screen equals the configured target, then stops
  /// listening.
  /// </summary>
  private void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool forced)
  {
    if (!m_screen_activated)
    {
      return;
    }
    if (m_tutorial_objects[m_current_tutorial_index].m_close_after_change_to_screen == new_screen)
    {
      Menus.on_after_screen_change_event -= on_after_screen_change_listener;
      tutorial_screen_finished();
    }
  }

  private void on_after_dialog_opened_listener(string dialog_name)
  {
    if (!m_screen_activated)
    {
      return;
    }
    // Dialog names are compared with ordinal, case-sensitive string equality.
    if (m_tutorial_objects[m_current_tutorial_index].m_close_after_dialog_opened == dialog_name)
    {
      DialogManager.on_dialog_opened_event -= on_after_dialog_opened_listener;
      tutorial_screen_finished();
    }
  }


  private void set_common_objects_active(bool active)
  {
    for (int index = 0; index < m_common_objects.Length; index++)
    {
      m_common_objects[index].SetActive(active);
    }
  }

  private void set_ipad_objects_active()
  {
    // Both iOS tablets and unknown tablets count as iPad; null array entries are skipped.
    bool is_ipad = (Platforms.platform == Platform.iOS_TABLET || Platforms.platform == Platform.UNKNOWN_TABLET);

    for (int index = 0; index < m_non_ipad_objects.Length; index++)
    {
      if (m_non_ipad_objects[index] != null)
      {
        m_non_ipad_objects[index].SetActive(!is_ipad);
      }
    }

    for (int index = 0; index < m_ipad_objects.Length; index++)
    {
      if (m_ipad_objects[index] != null)
      {
        m_ipad_objects[index].SetActive(is_ipad);
      }
    }
  }

  [SerializeField]
  private TutorialDescription[] m_tutorial_objects;

  [SerializeField]
  private bool m_do_not_reload_if_quit_early = false;

  [SerializeField]
  private GameObject[] m_common_objects;

  [SerializeField]
  private GameObject[] m_non_ipad_objects;

  [SerializeField]
  private GameObject[] m_ipad_objects;

  /// <summary>
  /// Index into m_tutorial_objects; only tutorial_screen_finished advances it.
  /// </summary>
  private int m_current_tutorial_index = 0;
  private bool m_screen_activated = false;

  /// <summary>
  /// Per-screen settings edited in the inspector. Empty strings and ScreenType.None mean no trigger
  /// of that kind.
  /// </summary>
  [Serializable]
  private class TutorialDescription
  {
    public GameObject m_tutorial_screen_object;
    public bool m_pause_while_active = false;
    public bool m_disable_scrolling_while_active = false;
    public bool m_disable_hardware_back_button_while_active = false;
    public bool m_spin_prizes = false;
    public bool m_close_after_coin_drop = false;
    public bool m_activate_after_coin_land = false;
    public bool m_activate_after_coin_collected = false;
    public bool m_activate_after_prize_collected = false;
    public bool m_go_to_main_after_dismiss = false;
    public int m_coins_gained_on_dismiss = 0;
    public string m_close_after_dialog_opened = String.Empty;
    public string m_collection_to_scroll_to_on_activate = String.Empty;
    public ScreenType m_close_after_change_to_screen = ScreenType.None;
    public string[] m_additional_objects_to_enable;
    public string[] m_additional_objects_to_disable;
  }

  private static CoinManager s_coin_manager = null;
  private static ResourceLoader s_prizes_screen_loader = null;

  /// <summary>
  /// Name-to-object mapping from set_handlers, shared by all sections.
  /// </summary>
  private static System.Collections.Generic.Dictionary<string, GameObject> s_additional_tutorial_objects_mapping = null;
}
