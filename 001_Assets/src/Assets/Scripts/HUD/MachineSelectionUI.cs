/*
 * Drives the machine-select screen's column of progress pips and machine entries from the player's
 * progression level. Awake gathers every pip under each machine's ProgressPips child into one
 * name-sorted list, registers click callbacks and named values, and listens for screen changes.
 * Entering the machine-select screen resets all animators from saved flags, may play the chip
 * dozer sound once, and starts a coroutine that marks reached machines, highlights the pip for the
 * current level and broadcasts an unlock command from the first pip. When the animation reports
 * its end, a one-time pick-a-dozer dialog may open, and its close callback saves that it was
 * shown. Player prefs keyed by machine name keep the unlock and new-machine flags across sessions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles the logic for tracking the column of pips that record the progression of dozer unlocks that happen with progression level.
/// </summary>
public class MachineSelectionUI : MonoBehaviour, ICDNamedValueRegistry, ICallbackRegistry
{
    /// <summary>
    /// The pick-a-dozer dialog is offered only when the current level lies in this inclusive range,
    /// 8 through 24, so levels 7 and 25 never get it.
    /// </summary>
    private const int PICK_A_DOZER_MIN_LEVEL = 8;
    private const int PICK_A_DOZER_MAX_LEVEL = 24;
    // When we unlock a dozer, we want to scroll to - at most - this much above the machine
    private const int AUTO_SCROLL_TRIGGER = 5;
    // When we start the sequence of unlocking the dozer, delay this long to let the screen transition start,
    // so the unlocking is more visible.
    private const float UNLOCK_SCROLL_DELAY = 2;
    private const float PICK_A_DOZER_DIALOG_DELAY = 1;
    /// <summary>
    /// Appended to a MachineName to form per-machine player pref keys, so "Casino" becomes
    /// "Casino.MachineLocked"; that key records that the machine's unlocked state has already been
    /// shown once.
    /// </summary>
    private const string PLAYED_UNLOCK_SAVE_KEY_SUFFIX = ".MachineLocked";
    /// <summary>
    /// Key for the new-machine flag, which reads as true while unset and is saved false once that
    /// machine is clicked while unlocked.
    /// </summary>
    private const string NEW_MACHINE_SAVE_KEY_SUFFIX = ".NewMachine";
    private const string PICK_A_DOZER_DIALOG_SHOWN_KEY = "pick_a_dozer_shown";
    private const string CHIP_DOZER_UNLOCKING_SHOWN_KEY = "ChipDozerUnlockingShown";
    /// <summary>
    /// Child names looked up under each entry of m_machines; each entry needs both children for the
    /// Find calls to return them.
    /// </summary>
    private const string PROGRESS_PIPS = "ProgressPips";
    private const string MACHINE = "Machine";
    private const string SCROLL_MARKER_TOP = "MarkerTop";
    private const string SCROLL_MARKER_BOTTOM = "MarkerBottom";
    
    /// <summary>
    /// Every pip across all machines, sorted by object name in Awake so that a pip's index is used
    /// as level minus one.
    /// </summary>
    private List<GameObject> m_children = new List<GameObject>();
    
    // Inspector links
    [SerializeField] private Transform[] m_machines;
    /// <summary>
    /// Paired by index with m_machines in reset_pips, so both arrays must list machines in the same
    /// order and m_machines needs at least as many entries.
    /// </summary>
    [SerializeField] private MachineSelectButton[] m_machine_buttons;
	[SerializeField] ResourceLoader m_pick_a_dozer_loader;
    
    /// <summary>
    /// Per machine, the running pip index of its last pip, filled in Awake.
    /// </summary>
    private int[] m_levels;
    /// <summary>
    /// True while an animation run is active; cleared on leaving the screen so a late
    /// animation_end_callback does nothing.
    /// </summary>
    private bool m_is_animating = false;
    private bool m_pick_a_dozer_shown = false;
    private bool m_has_chip_dozer_unlocking_been_shown = false;
    private ScrollingPanel m_scroll_panel;

    private CallbackRegistry m_callbacks = new CallbackRegistry();

    /// <summary>
    /// Animator parameter names are hashed once so the SetBool and SetTrigger calls skip string
    /// lookups.
    /// </summary>
    private static readonly int PIP_CURRENT = Animator.StringToHash("CurrentPip");
    private static readonly int RESET = Animator.StringToHash("Reset");
    private static readonly int MACHINE_UNLOCKED = Animator.StringToHash("MachineUnlocked");
    private static readonly int IS_NEW_MACHINE = Animator.StringToHash("NewMachine");

    /// <summary>
    /// Raised with the clicked machine id only when the current level has reached the highest
    /// UnlockLevel among the buttons.
    /// </summary>
    public static event System.Action<string> on_machine_clicked_when_all_unlocked_event;
	
	/// <summary>
	/// Static, so every instance shares one set of named values, while each instance owns its own
	/// m_callbacks.
	/// </summary>
	private static CDNamedValueRegistry s_named_values = new CDNamedValueRegistry();
    
    protected SmartValue<int> m_current_level_value;
    protected SmartValue<bool> m_is_original_machine_sparkling;
	
		
	/// <summary>
	/// These interface members forward to the shared static registry.
	/// </summary>
	void ICDNamedValueRegistry.register_value(string name, CDNamedValue value_in)
	{
		s_named_values.register_value(name, value_in);
	}
	
	CDNamedValue ICDNamedValueRegistry.get_named_value(string name)
	{
		return s_named_values.get_named_value(name);
	}
	
	T ICDNamedValueRegistry.get_named_value<T>(string name)
	{
		return s_named_values.get_named_value<T>(name);
	}
	
	void ICDNamedValueRegistry.output_debug_info()
	{
		s_named_values.output_debug_info();
	}
    
    /// <summary>
    /// Returns whatever the instance's CallbackRegistry reports for the named callback; the names
    /// are registered in Awake.
    /// </summary>
    bool ICallbackRegistry.call(string name, int index, GameObject game_object)
    {
        return m_callbacks.call(name, index, game_object);
    }
    
    void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
    {
        m_callbacks.register_callback(name, callback);
    }

    public void Awake()
    {
        m_pick_a_dozer_shown = PlayerPrefHelper.load_bool(PICK_A_DOZER_DIALOG_SHOWN_KEY, false);
        m_has_chip_dozer_unlocking_been_shown = PlayerPrefHelper.load_bool(CHIP_DOZER_UNLOCKING_SHOWN_KEY, false);
        
        m_levels = new int[m_machines.Length];
        m_scroll_panel = gameObject.GetComponent<ScrollingPanel>();
        int i = 0;
        int level = 0;
        foreach (Transform m in m_machines)
        {
            Transform t_pips = m.transform.Find(PROGRESS_PIPS);
            Transform t_machine = m.transform.Find(MACHINE);
            // Counts pips with a running total across machines: machines with 8 and 17 pips give
            // m_levels entries of 7 and 24.
            foreach (Transform child in t_pips)
            {
                m_children.Add(child.gameObject);
                ++level;
            }
            m_levels[i] = level - 1;
            ++i;
        }
        
        // Resets the pips while m_children is still in hierarchy order; the sort that follows
        // changes only the list order.
        reset_pips();

        // Orders by string name comparison, so the later lookups by level index depend on how the
        // pip objects are named.
        m_children.Sort(delegate(GameObject a, GameObject b) { return a.name.CompareTo(b.name); });

        // Adds a fresh delegate instance; OnDestroy can still remove it because delegates with the
        // same target and method compare equal.
        Menus.on_after_screen_change_event += new System.Action<ScreenType, ScreenType, bool>(on_after_screen_changed_listener);
        
        ((ICallbackRegistry)this).register_callback("OnRedBrickButtonClicked", on_redbrick_machine_clicked);
        ((ICallbackRegistry)this).register_callback("OnCasinoButtonClicked", on_casino_machine_clicked);
        ((ICallbackRegistry)this).register_callback("PickADozerClose", pick_a_dozer_close_callback);
        
		// Created without a starting value and filled at the start of each animation run.
		m_current_level_value = new SmartValue<int>("ProgressionCurrentLevel");
		s_named_values.register_value(m_current_level_value.Name, m_current_level_value);
        
        m_is_original_machine_sparkling = new SmartValue<bool>("IsOriginalMachineSparkling", false);
        s_named_values.register_value(m_is_original_machine_sparkling.Name, m_is_original_machine_sparkling);
        
        // Holds the level read during Awake; no reference is kept here to update it later.
        SmartValue<int> player_level = new SmartValue<int>("Player.Level", Progression.Instance.CurrentLevel);
        s_named_values.register_value(player_level.Name, player_level);
    }

    private void OnDestroy()
    {
        Menus.on_after_screen_change_event -= new System.Action<ScreenType, ScreenType, bool>(on_after_screen_changed_listener);
    }

    private void on_redbrick_machine_clicked(int index, GameObject button)
    {
        fire_machine_clicked_events("RedBrick");
    }

    private void on_casino_machine_clicked(int index, GameObject button)
    {
        fire_machine_clicked_events("Casino");
    }

    /// <summary>
    /// Scans all buttons once for the highest UnlockLevel and for whether the clicked machine is
    /// unlocked. With buttons unlocking at 1 and 25, clicking the first at level 10 clears its new
    /// flag but raises no event; at level 25 the event is raised as well.
    /// </summary>
    private void fire_machine_clicked_events(string machine_id)
    {
        int max_unlock_level = 0;
        foreach (MachineSelectButton machine_button in m_machine_buttons)
        {
            if (machine_button.UnlockLevel > max_unlock_level)
            {
                max_unlock_level = machine_button.UnlockLevel;
            }

            // Clears the new-machine flag only when the clicked machine is already unlocked, so a
            // locked machine keeps showing as new.
            if (Progression.Instance.CurrentLevel >= machine_button.UnlockLevel &&
                machine_button.MachineName == machine_id)
            {
                PlayerPrefHelper.save_bool(build_new_machine_save_key(machine_id), false);
            }
        }

        if (Progression.Instance.CurrentLevel >= max_unlock_level &&
            on_machine_clicked_when_all_unlocked_event != null)
        {
            on_machine_clicked_when_all_unlocked_event(machine_id);
        }
    }
    
    private void on_after_screen_changed_listener(ScreenType old_screen, ScreenType new_screen, bool screen_change_was_forced)
    {
        // The m_is_animating guard stops a repeated entry from starting a second coroutine while
        // one is running.
        if (new_screen == ScreenType.MachineSelect && !m_is_animating)
        {
            reset_pips();
            try_to_play_chip_dozer_unlock_music();
            // Started by method name, so renaming start_animate_coroutine breaks this call without
            // a compile error.
            StartCoroutine("start_animate_coroutine");
            m_is_animating = true;
        }
        else if (old_screen == ScreenType.MachineSelect)
        {
            // Leaving the screen ends the run, so animation_end_callback will not open the dialog
            // after the player has left.
            m_is_animating = false;
        }
    }
    
    private System.Collections.IEnumerator start_animate_coroutine()
    {
        m_is_animating = true;
        m_current_level_value.Value = Progression.Instance.CurrentLevel;
        m_scroll_panel.jump_to_target("Bottom", ScrollingPanel.SeekMode.center);
        for (int i = 0; i < m_machine_buttons.Length; ++i)
        {
            if (Progression.Instance.CurrentLevel >= m_machine_buttons[i].UnlockLevel)
            {
                Animator machine_anim = m_machine_buttons[i].GetComponent<Animator>();
                if (machine_anim != null)
                {
                    // Reads the saved flag before saving true, so on the first visit after
                    // reaching UnlockLevel the animator sees false and every later visit sees
                    // true.
                    bool unlocked_has_played = PlayerPrefHelper.load_bool(build_machine_unlocked_save_key(m_machine_buttons[i].MachineName), false);
                    machine_anim.SetBool(MACHINE_UNLOCKED, unlocked_has_played);
                    if (!unlocked_has_played)
                    {
                        PlayerPrefHelper.save_bool(build_machine_unlocked_save_key(m_machine_buttons[i].MachineName), true);
                    }
                }
            }
        }

        // Waits for the end of two frames after the scroll jump and animator flags are set, before
        // any pip is touched.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        GameObject last_pip = null;
        // Picks the pip for level minus one, clamped to the last pip: level 5 with 40 pips
        // highlights index 4, and level 50 highlights index 39.
        if (Progression.Instance.CurrentLevel - 1 >= m_children.Count)
        {
            last_pip = m_children[m_children.Count - 1];
        }
        else
        {
            last_pip = m_children[Progression.Instance.CurrentLevel - 1];
        }

        if (last_pip != null)
        {
            Animator anim = last_pip.GetComponent<Animator>();

            if (anim != null)
            {
                anim.SetBool(PIP_CURRENT, true);
            }
        }

        // Sends on_command with "unlock" to the first pip in name order and to all of its
        // descendants.
        m_children[0].BroadcastMessage("on_command", "unlock");
    }
    
    /// <summary>
    /// Acts only during an active run: it opens the pick-a-dozer dialog if it has never been shown
    /// and the level is within 8 to 24, and it locks scrolling until the dialog's close callback
    /// runs.
    /// </summary>
    private void animation_end_callback()
    {
        if (!m_is_animating)
        {
            return;
        }

        if (!m_pick_a_dozer_shown && Progression.Instance.CurrentLevel >= PICK_A_DOZER_MIN_LEVEL && 
            Progression.Instance.CurrentLevel <= PICK_A_DOZER_MAX_LEVEL)
        {
            DialogManager.Instance.open_from_loader(m_pick_a_dozer_loader);
            ScrollingPanel.IsScrollingDisabled = true;
        }
        
        m_is_animating = false;
    }
    
    /// <summary>
    /// Resets every pip and machine animator, then restores each machine's unlocked and new flags
    /// from player prefs, with the new flag defaulting to true when never saved.
    /// </summary>
    private void reset_pips()
    {
        foreach (GameObject child in m_children)
        {
            Animator anim = child.GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetTrigger(RESET);
            }
        }
        
        for (int i = 0; i < m_machine_buttons.Length; i++)
        {
            // Takes the animator from the Machine child of m_machines[i] while the saved flags
            // come from m_machine_buttons[i].
            Transform m_machine = m_machines[i].transform.Find(MACHINE);
            Animator anim = m_machine.GetComponent<Animator>();
            
            if (anim != null)
            {
                anim.SetTrigger(RESET);
                bool unlocked_has_played = PlayerPrefHelper.load_bool(build_machine_unlocked_save_key(m_machine_buttons[i].MachineName), false);
                bool new_has_played = PlayerPrefHelper.load_bool(build_new_machine_save_key(m_machine_buttons[i].MachineName),true);
                anim.SetBool(MACHINE_UNLOCKED, unlocked_has_played);
                anim.SetBool(IS_NEW_MACHINE, new_has_played);
            }
        }
    }

    private void try_to_play_chip_dozer_unlock_music()
    {
        // Stays at int.MaxValue when no button is named Casino, so the level check below can never
        // pass.
        int casino_unlock_level = int.MaxValue;
        foreach (MachineSelectButton machine_button in m_machine_buttons)
        {
            if (machine_button.MachineName == "Casino")
            {
                casino_unlock_level = machine_button.UnlockLevel;
                break;
            }

        }

        // Plays once per player: the flag is set in memory and saved, and Awake reloads it.
        if (!m_has_chip_dozer_unlocking_been_shown && Progression.Instance.CurrentLevel >= casino_unlock_level)
        {
            Sound.Instance.play_sfx(Sound.SoundFX.UnlockChipDozer, 0f, 1f, false);
            m_has_chip_dozer_unlocking_been_shown = true;
            PlayerPrefHelper.save_bool(CHIP_DOZER_UNLOCKING_SHOWN_KEY, true);
        }
    }
    
    /// <summary>
    /// Saves that the dialog was shown, closes dialogs up to the next back stop and lets scrolling
    /// resume.
    /// </summary>
    private void pick_a_dozer_close_callback(int param, GameObject callback_object)
    {
        PlayerPrefHelper.save_bool(PICK_A_DOZER_DIALOG_SHOWN_KEY, true);
        m_pick_a_dozer_shown = true;
        DialogManager.Instance.close_up_to_next_back_stop();
        ScrollingPanel.IsScrollingDisabled = false;
        // True at levels up to 24: level 12 gives true and level 30 gives false.
        m_is_original_machine_sparkling.Value = Progression.Instance.CurrentLevel <= PICK_A_DOZER_MAX_LEVEL;
    }

    private string build_machine_unlocked_save_key(string machine_name)
    {
        return machine_name + PLAYED_UNLOCK_SAVE_KEY_SUFFIX;
    }

    private string build_new_machine_save_key(string machine_name)
    {
        return machine_name + NEW_MACHINE_SAVE_KEY_SUFFIX;
    }
}
