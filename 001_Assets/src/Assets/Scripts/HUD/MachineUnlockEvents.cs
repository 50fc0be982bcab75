using System;
using System.Collections.Generic;
using System.Diagnostics;
using Legacy;
using UnityEngine;

public class MachineUnlockEvents : MonoBehaviourSingleton<MachineUnlockEvents>
{
    [Serializable]
    private class MachineUnlockInfo
    {
        public int unlock_level = 25;
        public Legacy.ResourceManager.ResourceId dialog_resource_id;
        public string save_key = string.Empty;
        public Activator[] activate_these_when_unlocked;

        public bool DialogShown { get; set; }
    }

    public enum CasinoABTest
    {
        Disabled = -1,
        NewPlayer,
        Under25,
        EqualOrOver25
    }

    private const string EVER_SHOWN_DOZERS_ADDED_SAVE_KEY = "MachineUnlock.EverShownDozersAddedDialog";
    private const string NEED_TO_SHOW_DOZERS_ADDED_SAVE_KEY = "MachineUnlock.NeedToShowDozersAddedDialog";
    private const string NEED_TO_SHOW_DOZERS_UNLOCKED_SAVE_KEY = "MachineUnlock.NeedToShowDozersUnlockedDialog";
    private const string SHOWING_MACHINE_SELECT_BADGE_SAVE_KEY = "MachineUnlock.ShowingMachineSelectBadge";
    private const string IN_CASINO_AB_TEST_NEW_PLAYER_SAVE_KEY = "AB.CasinoEnabled.NewPlayer";
    private const string IN_CASINO_AB_TEST_UNDER_25_SAVE_KEY = "AB.CasinoEnabled.Under25";
    private const string IN_CASINO_AB_TEST_25_AND_OVER_SAVE_KEY = "AB.CasinoEnabled.25AndOver";
    private const string EVER_FIRED_CASINO_AB_TEST_NEW_PLAYER_LEVEL_8_EVENT_SAVE_KEY = "AB.EverFiredCasinoABTestNewPlayerLevel8Event";

    [SerializeField] private int m_dozers_added_level = 8;
    [SerializeField] private List<MachineUnlockInfo> m_unlock_info_list = new List<MachineUnlockInfo>();

    private Progression m_progression;

    private DialogManager m_dialog_manager;

    private bool m_ever_shown_dozers_added_dialog = false;
    private bool m_need_to_show_dozers_added_dialog = false;

    private bool m_need_to_show_dozers_unlocked_dialog = false;
    private bool m_ever_fired_casino_ab_test_new_player_level_8_event = false;
    private bool m_is_in_casino_ab_test_new_player = false;
    private bool m_is_in_casino_ab_test_under_25 = false;
    private bool m_is_in_casino_ab_test_25_and_over = false;
    private int m_lowest_dozer_unlocked_level = 25;

    private CasinoABTest m_casino_ab_test_state = CasinoABTest.Disabled;

    private NamedValueBool m_can_change_machines;
    private NamedValueBool m_machine_selection_button_active;
    private NamedValueBool m_machine_selection_badge_active;
    private NamedValueBool m_casino_enabled;

	public bool IsCasinoUnlocked
	{
		get
		{
		    if (m_progression == null)
		    {
		        return false;
		    }
            
            return m_casino_enabled.Value && m_progression.CurrentLevel >= m_lowest_dozer_unlocked_level;
		}
    }

    public static event Action<CasinoABTest> on_casino_ab_test_decided_event;
    public static event Action on_casino_ab_test_new_player_level_8_event;

    public bool InCasinoABTestNewPlayer
    {
        get
        {
            return m_is_in_casino_ab_test_new_player;
        }

        private set
        {
            m_is_in_casino_ab_test_new_player = value;
            if (value)
            {
                m_casino_ab_test_state = CasinoABTest.NewPlayer;
            }
        }
    }

    public bool InCasinoABTestUnder25
    {
        get
        {
            return m_is_in_casino_ab_test_under_25;
        }

        private set
        {
            m_is_in_casino_ab_test_under_25 = value;
            if (value)
            {
                m_casino_ab_test_state = CasinoABTest.Under25;
            }
        }
    }

    public bool InCasinoABTest25AndOver
    {
        get
        {
            return m_is_in_casino_ab_test_25_and_over;
        }

        private set
        {
            m_is_in_casino_ab_test_25_and_over = value;
            if (value)
            {
                m_casino_ab_test_state = CasinoABTest.EqualOrOver25;
            }
        }
    }

    private void Awake()
    {
        MonoBehaviourSingleton<MachineUnlockEvents>.Instance = this;
        m_can_change_machines = NamedValueRegistry.Root.set_bool("MachineUnlockEvents.CanChangeMachines", false);
        m_machine_selection_button_active = NamedValueRegistry.Root.set_bool("MachineUnlockEvents.MachineSelectionButtonActive", false);
        m_machine_selection_badge_active = NamedValueRegistry.Root.set_bool("MachineUnlockEvents.MachineSelectionBadgeActive", false);
        m_casino_enabled = NamedValueRegistry.Root.set_bool("MachineUnlockEvents.CasinoEnabled", false);

        DefaultCallbackRegistry.Instance.register_callback("MachineUnlockEvents.machine_selection_badge_pressed_receiver", machine_selection_badge_pressed_receiver);
    }

    [Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        foreach (MachineUnlockInfo unlock_info in m_unlock_info_list)
        {
            for (int i = 0; i < unlock_info.activate_these_when_unlocked.Length; ++i)
            {
                
            }
        }
    }
    
    public void init(Progression progression, DialogManager dialog_manager)
    {
        if (m_unlock_info_list.Count == 0) return;
        
        m_progression = progression;
        m_dialog_manager = dialog_manager;
        m_unlock_info_list.Sort((a, b) => { return a.unlock_level.CompareTo(b.unlock_level); });
        m_lowest_dozer_unlocked_level = m_unlock_info_list[0].unlock_level;
        NamedValueRegistry.Root.set_int("Machine.ChipDozer.UnlockLevel", m_lowest_dozer_unlocked_level);

        setup_casino_ab_test();
        
        if ( ! m_casino_enabled.Value )
        {
            return;
        }

        load();

        Progression.on_level_change_event += on_level_change_listener;
    }

    private void setup_casino_ab_test()
    {
#if UNITY_EDITOR
        if (MultivariativeTest<bool>.has_test(GameSaveKeys.get_save_key(GameSaveKeys.Ids.CasinoEnabled)))
        {
#endif
            MultivariativeTest<bool> casino_enabled_test = new MultivariativeTest<bool>(false, "CasinoEnabled", GameSaveKeys.get_save_key(GameSaveKeys.Ids.CasinoEnabled),
                new[] { new VariativeCase<bool>("Disabled", 0, false, 75), new VariativeCase<bool>("Enabled", 1, true, 25) }, true);
            m_casino_enabled.Value = casino_enabled_test.Value;
            setup_metrics_requirements();
#if UNITY_EDITOR
        }
#endif
    }

    private void setup_metrics_requirements()
    {
        if ( ! m_casino_enabled.Value )
        {
            return;
        }

        InCasinoABTestNewPlayer = PlayerPrefHelper.load_bool(IN_CASINO_AB_TEST_NEW_PLAYER_SAVE_KEY, false);
        InCasinoABTestUnder25 = PlayerPrefHelper.load_bool(IN_CASINO_AB_TEST_UNDER_25_SAVE_KEY, false);
        InCasinoABTest25AndOver = PlayerPrefHelper.load_bool(IN_CASINO_AB_TEST_25_AND_OVER_SAVE_KEY, false);
        if (InCasinoABTestNewPlayer || InCasinoABTestUnder25 || InCasinoABTest25AndOver)
        {
            return;
        }

        if (StateScript.IsNewPlayer)
        {
            InCasinoABTestNewPlayer = true;
        }
        else if (m_progression.CurrentLevel < m_lowest_dozer_unlocked_level)
        {
            InCasinoABTestUnder25 = true;
        }
        else if (m_progression.CurrentLevel >= m_lowest_dozer_unlocked_level)
        {
            InCasinoABTest25AndOver = true;
        }
        else
        {
            return;
        }

        PlayerPrefHelper.save_bool(IN_CASINO_AB_TEST_NEW_PLAYER_SAVE_KEY, InCasinoABTestNewPlayer);
        PlayerPrefHelper.save_bool(IN_CASINO_AB_TEST_UNDER_25_SAVE_KEY, InCasinoABTestUnder25);
        PlayerPrefHelper.save_bool(IN_CASINO_AB_TEST_25_AND_OVER_SAVE_KEY, InCasinoABTest25AndOver);

        if (on_casino_ab_test_decided_event != null)
        {
            on_casino_ab_test_decided_event(m_casino_ab_test_state);
        }
    }

    private void on_level_change_listener(int current_level, int previous_level)
    {
        refresh_conditions(current_level);

        if (m_need_to_show_dozers_added_dialog || m_need_to_show_dozers_unlocked_dialog)
        {
            try_to_show_dialogs();
        }

        save();
    }

    private void refresh_conditions(int current_level)
    {
        bool show_button_badge = current_level >= m_dozers_added_level;

        m_machine_selection_button_active.Value = show_button_badge;
        
        if (!m_ever_shown_dozers_added_dialog && current_level >= m_dozers_added_level && current_level < m_lowest_dozer_unlocked_level)
        {
            m_need_to_show_dozers_added_dialog = true;
            m_machine_selection_badge_active.Value = show_button_badge;
        }

        if (InCasinoABTestNewPlayer && !m_ever_fired_casino_ab_test_new_player_level_8_event &&
            current_level >= m_dozers_added_level)
        {
            if (on_casino_ab_test_new_player_level_8_event != null)
            {
                on_casino_ab_test_new_player_level_8_event();
            }

            m_ever_fired_casino_ab_test_new_player_level_8_event = true;
        }
        
        foreach (MachineUnlockInfo unlock_info in m_unlock_info_list)
        {
            if (current_level >= unlock_info.unlock_level)
            {
                m_can_change_machines.Value = true;
                if (!unlock_info.DialogShown)
                {
                    m_need_to_show_dozers_unlocked_dialog = true;
                    m_machine_selection_badge_active.Value = show_button_badge;
                    foreach (Activator activator in unlock_info.activate_these_when_unlocked)
                    {
                        activator.request();
                    }
                    break;
                }
            }
        }
    }

    public void try_to_show_dialogs()
    {
        if (!MachineProxy.HasCurrentMachine || ABVariables.HUD_MENU_ENABLED.Value)
        {
            return;
        }
        
        if (m_unlock_info_list.Count == 0) return;
        
        if ( ! m_casino_enabled.Value )
        {
            return;
        }

        if (MachineProxy.CurrentMachine.IsAutodropOn)
        {
            return;
        }

        bool is_in_main_screen = Menus.CurrentScreen == ScreenType.Main && m_dialog_manager.NumDialogs == 0;
        if (!is_in_main_screen || Menus.IsScreenChanging)
        {
            return;
        }

        if (m_need_to_show_dozers_added_dialog)
        {
            m_dialog_manager.open_from_id(Legacy.ResourceManager.ResourceId.NewMachinesAddedDialog, null);
            m_need_to_show_dozers_added_dialog = false;
            m_ever_shown_dozers_added_dialog = true;
            save();
        }
        else if (m_need_to_show_dozers_unlocked_dialog)
        {
            foreach (MachineUnlockInfo unlock_info in m_unlock_info_list)
            {
                if (!unlock_info.DialogShown)
                {
                    m_dialog_manager.open_from_id(unlock_info.dialog_resource_id, null);
                    unlock_info.DialogShown = true;
                    break;
                }
            }
            m_need_to_show_dozers_unlocked_dialog = false;
            save();
        }
    }

    public void machine_selection_badge_pressed_receiver(int index_in, GameObject object_in)
    {
        m_machine_selection_badge_active.Value = false;
        save();
    }

    private void load()
    {
        m_ever_shown_dozers_added_dialog = PlayerPrefHelper.load_bool(EVER_SHOWN_DOZERS_ADDED_SAVE_KEY, false);
        m_need_to_show_dozers_added_dialog = PlayerPrefHelper.load_bool(NEED_TO_SHOW_DOZERS_ADDED_SAVE_KEY, false);
        m_machine_selection_badge_active.Value = PlayerPrefHelper.load_bool(SHOWING_MACHINE_SELECT_BADGE_SAVE_KEY, false);
        m_need_to_show_dozers_unlocked_dialog = PlayerPrefHelper.load_bool(NEED_TO_SHOW_DOZERS_UNLOCKED_SAVE_KEY, false);
        foreach (MachineUnlockInfo info in m_unlock_info_list)
        {
            info.DialogShown = PlayerPrefHelper.load_bool(info.save_key, false);
        }
        
        m_ever_fired_casino_ab_test_new_player_level_8_event =
            PlayerPrefHelper.load_bool(EVER_FIRED_CASINO_AB_TEST_NEW_PLAYER_LEVEL_8_EVENT_SAVE_KEY, false);

        refresh_conditions(m_progression.CurrentLevel);
    }

    private void save()
    {
        PlayerPrefHelper.save_bool(EVER_SHOWN_DOZERS_ADDED_SAVE_KEY, m_ever_shown_dozers_added_dialog);
        PlayerPrefHelper.save_bool(NEED_TO_SHOW_DOZERS_ADDED_SAVE_KEY, m_need_to_show_dozers_added_dialog);
        PlayerPrefHelper.save_bool(SHOWING_MACHINE_SELECT_BADGE_SAVE_KEY, m_machine_selection_badge_active.Value);
        PlayerPrefHelper.save_bool(NEED_TO_SHOW_DOZERS_UNLOCKED_SAVE_KEY, m_need_to_show_dozers_unlocked_dialog);
        foreach (MachineUnlockInfo info in m_unlock_info_list)
        {
            PlayerPrefHelper.save_bool(info.save_key, info.DialogShown);
        }

        PlayerPrefHelper.save_bool(EVER_FIRED_CASINO_AB_TEST_NEW_PLAYER_LEVEL_8_EVENT_SAVE_KEY, m_ever_fired_casino_ab_test_new_player_level_8_event);
    }
}
