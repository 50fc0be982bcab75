/*
 * Builds a nested in-game debug menu tree for the coin pusher game and, in the editor only, maps a
 * few hotkeys to the same effects. Every menu method follows one pattern: it creates a
 * FunctionMenu with a callback that rebuilds that same menu, inserts labelled entries whose
 * actions call into game singletons, and then passes the menu to open_sub_menu from the base
 * widget. Submenus are reached by entries whose actions call the next menu method, so navigation
 * is just a chain of these calls. Labels that show live values are string snapshots taken when the
 * menu is built, so they change only when the rebuild callback runs. Branches on Platforms flags
 * and on an AB variable decide which entries appear for the current game variant.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;


public class WidgetDebugCoinDozer : WidgetDebug {
    /// <summary>
    /// Editor hotkeys assigned in the inspector; a field left at KeyCode.None turns that hotkey
    /// off, because Update tests for None before polling the key.
    /// </summary>
    [SerializeField] private KeyCode m_hotkey_spawn_giant_coin;
    [SerializeField] private KeyCode m_hotkey_spawn_prize;
    [SerializeField] private KeyCode m_hotkey_coin_shower;
    [SerializeField] private KeyCode m_hotkey_shake;
    [SerializeField] private KeyCode m_hotkey_coin_walls;
    [SerializeField] private KeyCode m_hotkey_full_moon;

    /// <summary>
    /// Shared world position where debug spawns appear (dice, jackpot letters and coins from the
    /// coins menu), so they all land at one known spot on the field.
    /// </summary>
    private static readonly Vector3 DEBUG_SPAWN_POSITION = new Vector3(.08f, 1f, -1.17f);

    /// <summary>
    /// Root of the menu tree, which the base widget calls when it opens the main menu; each
    /// bracketed entry leads to one category submenu built by the matching method below.
    /// </summary>
    protected override void create_main_menu() {
        // The lambda rebuilds this same root menu, the pattern every menu in this class repeats so
        // the base widget can regenerate a menu with fresh values.
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { create_main_menu(); });

        menu.insert("[Machine]", () => { machine_menu(); });
        menu.insert("[Resources]", () => { resources_menu(); });
        menu.insert("[Effects]", () => { effects_menu(); });
        menu.insert("[Spawn]", () => { spawn_menu(); });
        menu.insert("[UI]", () => { ui_menu(); });
        // The minigames category is offered only on the Vanilla and Pirates variants;
        // mini_game_menu then narrows its entries further by machine type.
        if (Platforms.IsVanilla || Platforms.IsPirates) menu.insert("[Minigames]", () => { mini_game_menu(); });
        menu.insert("[IAP]", () => { iap_menu(); });
        menu.insert("[Plugins]", () => { plugins_menu(); });
        menu.insert("[Gift / Mystery]", () => { daily_gift_mystery_box_menu(); });
        menu.insert("[Settings]", () => { settings_menu(); });
        menu.insert("[Info]", () => { info_menu(); });

        // Hands the finished menu to the base widget; items inserted after this call would not be
        // in the menu it shows.
        open_sub_menu(menu);
    }

    /// <summary>
    /// Runs the base widget's per-frame work first, then checks the editor-only hotkeys, so player
    /// builds never react to these keys.
    /// </summary>
    protected override void Update() {
        base.Update();

        if (Application.isEditor) {
            // Each hotkey is tested in its own if rather than an else-if chain, so pressing two
            // assigned keys in the same frame fires both effects.
            if (m_hotkey_spawn_giant_coin != KeyCode.None && Input.GetKeyDown(m_hotkey_spawn_giant_coin)) {
                Singleton<CoinEffectDropGiant>.Instance.apply_immediately();
            }
            if (m_hotkey_spawn_prize != KeyCode.None && Input.GetKeyDown(m_hotkey_spawn_prize)) {
                // Same call as the Random Prize entry in prize_menu, tagged with the Debug spawn
                // type and the identifier of the machine currently loaded.
                MonoBehaviourSingleton<CollectionsManager>.Instance.spawn_random_prize(MachineProxy.CurrentMachineIdentifier, CollectionsManager.PrizeSpawnType.Debug);
            }
            if (m_hotkey_coin_shower != KeyCode.None && Input.GetKeyDown(m_hotkey_coin_shower)) {
                Singleton<CoinEffectShower>.Instance.apply();
            }
            if (m_hotkey_shake != KeyCode.None && Input.GetKeyDown(m_hotkey_shake)) {
                // Triggers the shake through the receiver used for the shake button, passing 0 and
                // null as that method's arguments.
                MonoBehaviourSingleton<ShakeSystem>.Instance.shake_points_button_pressed_receiver(0, null);
            }
            if (m_hotkey_coin_walls != KeyCode.None && Input.GetKeyDown(m_hotkey_coin_walls)) {
                MachineProxy.CurrentMachine.raise_walls();
            }
            // The full moon hotkey is ignored on every variant except Haunted, even when a key is
            // assigned.
            if (Platforms.IsHaunted && m_hotkey_full_moon != KeyCode.None && Input.GetKeyDown(m_hotkey_full_moon)) {
                // Adds 30 seconds of full moon time, the same amount as the +30 Seconds Full Moon
                // entry in full_moon_menu.
                MonoBehaviourSingleton<FullMoonMode>.Instance.add_full_moon_time(30f);
            }
        }
    }

    /// <summary>
    /// Information submenu; the coin weights entry exists only while the special coin rubberbanding
    /// AB variable is true, since the weight tables it shows are tied to that feature.
    /// </summary>
    private void info_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { info_menu(); });

        // The AB variable is read when this menu is built, so switching the variable takes effect
        // the next time the menu is opened or rebuilt.
        if (((ABVariable<bool>)ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED).Value) menu.insert("[Coin Weights]", () => { coin_weights_menu(); });
        menu.insert("[Stats]", () => { stats_menu(); });
        menu.insert("[AB Tests]", () => { ab_test_menu(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Groups three read-only views of the current machine's random coin selector, one per weight
    /// field.
    /// </summary>
    private void coin_weights_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { coin_weights_menu(); });

        menu.insert("[Adjusted Weights]", () => { coin_weights_adjusted_weights_menu(); });
        menu.insert("[Weights]", () => { coin_weights_weights_menu(); });
        menu.insert("[Max]", () => { coin_weights_max_weights_menu(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Lists each entry of the selector's weight table as "identifier: value" using the adjusted
    /// weight; for an entry keyed "Speed" with adjusted weight 2.5 the line reads "Speed: 2.5".
    /// </summary>
    private void coin_weights_adjusted_weights_menu() {
        // The second constructor argument is passed through to FunctionMenu; the weight views and
        // the stat views pass different values here.
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { coin_weights_adjusted_weights_menu(); }, 0.5f);

        // Reads the table of whichever machine is current at build time; after a machine change
        // the list reflects the new machine only once the menu is rebuilt.
        foreach (var kvp in MachineProxy.CurrentMachine.RandomCoinSelector.WeightTable) {
            string identifier = kvp.Key;
            WeightedRandomSelector.Item table_entry = kvp.Value;
            menu.insert(string.Format("{0}: {1}", identifier, table_entry.AdjustedWeight));
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Same layout as the adjusted view, but shows each entry's base Weight field.
    /// </summary>
    private void coin_weights_weights_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { coin_weights_weights_menu(); }, 0.5f);

        foreach (var kvp in MachineProxy.CurrentMachine.RandomCoinSelector.WeightTable) {
            string identifier = kvp.Key;
            WeightedRandomSelector.Item table_entry = kvp.Value;
            menu.insert(string.Format("{0}: {1}", identifier, table_entry.Weight));
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Same layout again, showing each entry's MaxWeight field.
    /// </summary>
    private void coin_weights_max_weights_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { coin_weights_max_weights_menu(); }, 0.5f);

        foreach (var kvp in MachineProxy.CurrentMachine.RandomCoinSelector.WeightTable) {
            string identifier = kvp.Key;
            WeightedRandomSelector.Item table_entry = kvp.Value;
            menu.insert(string.Format("{0}: {1}", identifier, table_entry.MaxWeight));
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Hub for the statistics views; each entry opens a read-only page of counters from the static
    /// Statistics class.
    /// </summary>
    private void stats_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { stats_menu(); });

        menu.insert("[Coin Drops]", () => { stats_coin_drop_menu(); });
        menu.insert("[Video Ads]", () => { stats_video_ads_menu(); });
        menu.insert("[XP]", () => { stats_xp_menu(); });
        menu.insert("[Primary Currency]", () => { stats_primary_currency_menu(); });
        menu.insert("[Premium Currency]", () => { stats_premium_currency_menu(); });
        menu.insert("[Offerwall]", () => { stats_offerwall_menu(); });
        menu.insert("[Prizes]", () => { stats_prizes_menu(); });
        menu.insert("[Puzzle]", () => { stats_puzzle_menu(); });
        menu.insert("[Coin Drop]", () => { stats_coin_drop_menu(); });
        menu.insert("[IAP]", () => { stats_iap_menu(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Coins dropped, broken down by session, level, version and lifetime; this is the only page
    /// with a per-version counter.
    /// </summary>
    private void stats_coin_drop_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { stats_coin_drop_menu(); }, 0.25f);

        // Lines with no action serve as headings or values; the ">" prefix marks the heading line
        // of a group.
        menu.insert(">Coins Dropped");
        menu.insert("Session: " + Statistics.CoinsDroppedThisSession.ToString());
        menu.insert("Level: " + Statistics.CoinsDroppedThisLevel.ToString());
        menu.insert("Version: " + Statistics.CoinsDroppedThisVersion.ToString());
        menu.insert("Lifetime: " + Statistics.CoinsDroppedLifetime.ToString());

        open_sub_menu(menu);
    }

    /// <summary>
    /// Completed video ad counts for session, level and lifetime, each converted to text when the
    /// page is built.
    /// </summary>
    private void stats_video_ads_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { stats_video_ads_menu(); }, 0.25f);

        menu.insert(">Video Ads Completed");
        menu.insert("Session: " + Statistics.VideoAdsCompletedThisSession.ToString());
        menu.insert("Level: " + Statistics.VideoAdsCompletedThisLevel.ToString());
        menu.insert("Lifetime: " + Statistics.VideoAdsCompletedLifetime.ToString());

        open_sub_menu(menu);

    }

    /// <summary>
    /// XP earned across the same three scopes as the other stat pages.
    /// </summary>
    private void stats_xp_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { stats_xp_menu(); }, 0.25f);

        menu.insert(">XP Earned");
        menu.insert("Session: " + Statistics.XpEarnedThisSession.ToString());
        menu.insert("Level: " + Statistics.XpEarnedThisLevel.ToString());
        menu.insert("Lifetime: " + Statistics.XpEarnedLifetime.ToString());

        open_sub_menu(menu);
    }

    /// <summary>
    /// Primary currency page; only the earned counters are shown, with no spent group unlike the
    /// premium page.
    /// </summary>
    private void stats_primary_currency_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { stats_primary_currency_menu(); }, 0.25f);

        menu.insert(">Primary Currency");

        menu.insert(">Earned");
        menu.insert("Session: " + Statistics.CoinsEarnedThisSession.ToString());
        menu.insert("Level: " + Statistics.CoinsEarnedThisLevel.ToString());
        menu.insert("Lifetime: " + Statistics.CoinsEarnedLifetime.ToString());

        open_sub_menu(menu);
    }

    /// <summary>
    /// Two groups: the number of offer wall completions and the coins those completions earned,
    /// each by session, level and lifetime.
    /// </summary>
    private void stats_offerwall_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { stats_offerwall_menu(); }, 0.25f);

        menu.insert(">Completed");
        menu.insert("Session: " + Statistics.OfferwallsCompletedThisSession.ToString());
        menu.insert("Level: " + Statistics.OfferwallsCompletedThisLevel.ToString());
        menu.insert("Lifetime: " + Statistics.OfferwallsCompletedLifetime.ToString());

        menu.insert(">Coins Earned");
        menu.insert("Session: " + Statistics.CoinsEarnedOfferwallThisSession.ToString());
        menu.insert("Level: " + Statistics.CoinsEarnedOfferwallThisLevel.ToString());
        menu.insert("Lifetime: " + Statistics.CoinsEarnedOfferwallLifetime.ToString());

        open_sub_menu(menu);
    }

    /// <summary>
    /// Premium currency page with both an earned and a spent group, read from the dozer dollar
    /// counters in Statistics.
    /// </summary>
    private void stats_premium_currency_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { stats_premium_currency_menu(); }, 0.25f);

        menu.insert(">Premium Currency");

        menu.insert(">Earned");
        menu.insert("Session: " + Statistics.DozerDollarsEarnedThisSession.ToString());
        menu.insert("Level: " + Statistics.DozerDollarsEarnedThisLevel.ToString());
        menu.insert("Lifetime: " + Statistics.DozerDollarsEarnedLifetime.ToString());

        menu.insert(">Spent");
        menu.insert("Session: " + Statistics.DozerDollarsSpentThisSession.ToString());
        menu.insert("Level: " + Statistics.DozerDollarsSpentThisLevel.ToString());
        menu.insert("Lifetime: " + Statistics.DozerDollarsSpentLifetime.ToString());

        open_sub_menu(menu);
    }

    /// <summary>
    /// Prizes collected and prize lines completed, each by session, level and lifetime.
    /// </summary>
    private void stats_prizes_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { stats_prizes_menu(); }, 0.25f);

        menu.insert(">Prizes Collected");
        menu.insert("Session: " + Statistics.PrizesCollectedThisSession.ToString());
        menu.insert("Level: " + Statistics.PrizesCollectedThisLevel.ToString());
        menu.insert("Lifetime: " + Statistics.PrizesCollectedLifetime.ToString());

        menu.insert(">Prize Lines Completed");
        menu.insert("Session: " + Statistics.PrizeLinesCompletedThisSession.ToString());
        menu.insert("Level: " + Statistics.PrizeLinesCompletedThisLevel.ToString());
        menu.insert("Lifetime: " + Statistics.PrizeLinesCompletedLifetime.ToString());

        open_sub_menu(menu);
    }

    /// <summary>
    /// Puzzle stats have only a lifetime counter, so this page has a single value line.
    /// </summary>
    private void stats_puzzle_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { stats_puzzle_menu(); }, 0.25f);

        menu.insert(">Puzzles Completed");
        menu.insert("Lifetime: " + Statistics.PuzzleBoardsCompletedLifetime.ToString());

        open_sub_menu(menu);
    }

    /// <summary>
    /// Completed purchases by session, level and lifetime.
    /// </summary>
    private void stats_iap_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { stats_iap_menu(); }, 0.25f);

        menu.insert(">IAP");
        menu.insert("Session: " + Statistics.PurchasesCompletedThisSession.ToString());
        menu.insert("Level: " + Statistics.PurchasesCompletedThisLevel.ToString());
        menu.insert("Lifetime: " + Statistics.PurchasesCompletedLifetime.ToString());

        open_sub_menu(menu);
    }

    /// <summary>
    /// AB test helpers; the two version entries both route through set_bonus_system_version so the
    /// bonus system and progression get the same version number.
    /// </summary>
    private void ab_test_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { ab_test_menu(); });

        menu.insert("Bonus System: Version 1", () => { set_bonus_system_version(1); });
        menu.insert("Bonus System: Version 2", () => { set_bonus_system_version(2); });
        menu.insert("Log Bonus System Values", () => { });

        // Writes the current AB variable values to the log through the AB test manager.
        menu.insert("Log Leanplum Variables", () => { ABTestManager.debug_log_variable_values(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Sets the version on both the bonus system and progression in one step; changing only one of
    /// them would leave the two singletons on different versions.
    /// </summary>
    private void set_bonus_system_version(int version) {
        MonoBehaviourSingleton<BonusSystem>.Instance.Version = version;
        MonoBehaviourSingleton<Progression>.Instance.Version = version;
    }

    /// <summary>
    /// Settings for the debug tools themselves and for rendering quality.
    /// </summary>
    private void settings_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { settings_menu(); });

        menu.insert("Toggle FPS Counter", () => { toggle_fps_counter(); });
        menu.insert("[Menu Size]", () => { menu_size_menu(); });
        menu.insert("[Quality]", () => { quality_menu(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Each entry passes its label's value to set_menu_size, from 0.4 to 1.0 in steps of 0.1.
    /// </summary>
    private void menu_size_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { menu_size_menu(); });

        menu.insert("0.4", () => { set_menu_size(0.4f); });
        menu.insert("0.5", () => { set_menu_size(0.5f); });
        menu.insert("0.6", () => { set_menu_size(0.6f); });
        menu.insert("0.7", () => { set_menu_size(0.7f); });
        menu.insert("0.8", () => { set_menu_size(0.8f); });
        menu.insert("0.9", () => { set_menu_size(0.9f); });
        menu.insert("1.0", () => { set_menu_size(1.0f); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Switches Unity's quality level; the enum value is cast to int because SetQualityLevel takes
    /// an index, and true asks Unity to apply the expensive changes such as anti-aliasing
    /// immediately.
    /// </summary>
    private void quality_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { quality_menu(); });

        menu.insert("Quality: Fastest", () => { QualitySettings.SetQualityLevel((int)QualityLevel.Fastest, true); });
        menu.insert("Quality: Fast", () => { QualitySettings.SetQualityLevel((int)QualityLevel.Fast, true); });
        menu.insert("Quality: Simple", () => { QualitySettings.SetQualityLevel((int)QualityLevel.Simple, true); });
        menu.insert("Quality: Good", () => { QualitySettings.SetQualityLevel((int)QualityLevel.Good, true); });
        menu.insert("Quality: Beautiful", () => { QualitySettings.SetQualityLevel((int)QualityLevel.Beautiful, true); });
        menu.insert("Quality: Fantastic!", () => { QualitySettings.SetQualityLevel((int)QualityLevel.Fantastic, true); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Flips the counter's visibility and then copies the new visibility into the tracker, so FPS
    /// tracking runs exactly while the counter is shown.
    /// </summary>
    private void toggle_fps_counter() {
        MonoBehaviourSingleton<FpsTrackerUI>.Instance.IsFPSCounterVisible = !MonoBehaviourSingleton<FpsTrackerUI>.Instance.IsFPSCounterVisible;
        // This line must come after the flip above; reading the flag before it would set tracking
        // to the old, opposite state.
        MonoBehaviourSingleton<FpsTracker>.Instance.IsTrackingFPS = MonoBehaviourSingleton<FpsTrackerUI>.Instance.IsFPSCounterVisible;
    }

    /// <summary>
    /// Machine controls; Jackpot and Haunted each add their own submenus, and the flush wall and
    /// plow entries appear on every variant.
    /// </summary>
    private void machine_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { machine_menu(); });

        // The branches are exclusive, so a variant gets either the Jackpot entries or the Haunted
        // entries, never both.
        if (Platforms.IsJackpot) {
            menu.insert("[Slot Machine]", () => { jackpot_slots_menu(); });
            menu.insert("[Lights]", () => { jackpot_lights_menu(); });
            menu.insert("Jackpot Effect", () => { MonoBehaviourSingleton<JackpotEffect>.Instance.activate(); });
            menu.insert("Coin Wave", () => { MonoBehaviourSingleton<JackpotEffect>.Instance.coin_wave_effect(); });
        } else if (Platforms.IsHaunted) {
            menu.insert("[Ghost Hunt]", () => { ghost_hunt_menu(); });
            menu.insert("[Full Moon]", () => { full_moon_menu(); });
        }

        menu.insert("Activate Flush Walls", () => { MachineProxy.CurrentMachine.activate_flush_surface(true); });
        menu.insert("Deactivate Flush Walls", () => { MachineProxy.CurrentMachine.activate_flush_surface(false); });
        // The plow entries skip the call when no machine is loaded; the flush wall entries above
        // do not make that check.
        menu.insert("Disable Plow", () => { if (MachineProxy.CurrentMachine != null) MachineProxy.CurrentMachine.Plow.disable(); });
        menu.insert("Enable Plow", () => { if (MachineProxy.CurrentMachine != null) MachineProxy.CurrentMachine.Plow.enable(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Plays one light sequence on the jackpot machine animation per entry, passing
    /// SlotMachineLightsType.Invalid as the second sequence for every choice.
    /// </summary>
    private void jackpot_lights_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_lights_menu(); });

        menu.insert("Celebration Small", () => {
            MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.CelebrationSmall, SlotMachineLightsType.Invalid);
        });
        menu.insert("Celebration medium", () => {
            MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.CelebrationMedium, SlotMachineLightsType.Invalid);
        });
        menu.insert("Celebration large", () => {
            MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.CelebrationLarge, SlotMachineLightsType.Invalid);
        });

        menu.insert("Idle", () => {
            MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.Idle, SlotMachineLightsType.Invalid);
        });
        menu.insert("Spinning", () => {
            MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.Spinning, SlotMachineLightsType.Invalid);
        });
        menu.insert("Slot Machine In", () => {
            MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.MainToSlotMachine, SlotMachineLightsType.Invalid);
        });
        menu.insert("Slot Machine Out", () => {
            MonoBehaviourSingleton<JackpotMachineAnimation>.Instance.play_lights(SlotMachineLightsType.SlotMachineToMain, SlotMachineLightsType.Invalid);
        });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Jackpot slot machine tools: adding spins, a guided custom spin, read-only value and payout
    /// views, and letter state.
    /// </summary>
    private void jackpot_slots_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_slots_menu(); });

        menu.insert("Force Free Spins", () => { });
        menu.insert("Clear Queued Spins", () => { });
        // Adds the given number of spins to the slot machine singleton, 1 or 5 depending on the
        // entry.
        menu.insert("+1 Spins", () => { MonoBehaviourSingleton<JackpotSlotMachine>.Instance.add_spins(1); });
        menu.insert("+5 Spins", () => { MonoBehaviourSingleton<JackpotSlotMachine>.Instance.add_spins(5); });

        // Starts the custom spin chain: zoom-in type, then zoom-out type, then end type, then
        // payout, each step a menu that carries the earlier choices forward as parameters.
        menu.insert("[Spin Custom]", () => { jackpot_camera_zoom_in_type_selection_menu(); });

        menu.insert("[Values]", () => { jackpot_slot_machine_values_menu(); });
        menu.insert("[Payouts]", () => { jackpot_slot_machine_payouts_menu(); });
        menu.insert("[Jackpot Letters]", () => { jackpot_letters_menu(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Ghost hunt tools for the Haunted variant; the ghost entries grant GhostHunt consumables
    /// through the mini game manager.
    /// </summary>
    private void ghost_hunt_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { ghost_hunt_menu(); });

        menu.insert("Skip FTUE Ghost values", () => { });
        menu.insert("Skip FTUE Chest Rewards", () => { });

        menu.insert("+1 Ghost", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("GhostHunt", 1); });
        menu.insert("+10 Ghosts", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("GhostHunt", 10); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Full moon tools: add time, toggle the near-miss debug display, and one toggle line per entry
    /// of the static near-miss toggle table.
    /// </summary>
    private void full_moon_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { full_moon_menu(); });

        menu.insert("+30 Seconds Full Moon", () => { MonoBehaviourSingleton<FullMoonMode>.Instance.add_full_moon_time(30f); });
        // The label shows the state as it was when the menu was built; after toggling, the text
        // stays stale until the menu is rebuilt.
        menu.insert("Near Miss Debug Display : " + (MonoBehaviourSingleton<FullMoonMode>.Instance.m_near_miss_display_result ? "On" : "Off"), () => {
            // Comparing with false negates the flag, so each selection flips it between on and
            // off.
            MonoBehaviourSingleton<FullMoonMode>.Instance.m_near_miss_display_result = MonoBehaviourSingleton<FullMoonMode>.Instance.m_near_miss_display_result == false;
            StatusMessage.show_message("FMNM Debug Messages Toggled");
        });

        // One line per key in the shared toggle table; the helper is needed so each entry's lambda
        // captures its own key.
        foreach (var toggle in FullMoonMode.NEAR_MISS_DEBUG_TOGGLES) {
            full_moon_near_miss_debug_option(menu, toggle.Key);
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Adds one On/Off line for a single key of the near-miss toggle table; the key arrives as a
    /// parameter, so each lambda flips only that key's value.
    /// </summary>
    private void full_moon_near_miss_debug_option(WidgetDebug.FunctionMenu menu, string which_toggle) {
        menu.insert("Check " + which_toggle + " : " + (FullMoonMode.NEAR_MISS_DEBUG_TOGGLES[which_toggle] ? "On" : "Off"), () => {
            // Writes back into the same static dictionary the label read from, so the change is
            // visible to anything else reading that table.
            FullMoonMode.NEAR_MISS_DEBUG_TOGGLES[which_toggle] = FullMoonMode.NEAR_MISS_DEBUG_TOGGLES[which_toggle] == false;
        });
    }

    /// <summary>
    /// Second step of the custom spin chain; the rebuild callback passes the already chosen zoom-in
    /// type so a rebuilt menu keeps that choice.
    /// </summary>
    private void jackpot_camera_zoom_out_type_selection_menu(SlotMachineZoomInType zoom_in_type) {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_camera_zoom_out_type_selection_menu(zoom_in_type); });

        menu.insert("Select Zoom Out");

        menu.insert("Normal", () => { jackpot_spin_end_type_selection_menu(zoom_in_type, SlotMachineZoomOutType.Default); });
        menu.insert("Snap", () => { jackpot_spin_end_type_selection_menu(zoom_in_type, SlotMachineZoomOutType.Snap); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// First step of the custom spin chain, reached from the Spin Custom entry; each choice opens
    /// the zoom-out menu with the chosen zoom-in type.
    /// </summary>
    private void jackpot_camera_zoom_in_type_selection_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_camera_zoom_in_type_selection_menu(); });

        menu.insert("Select Zoom In");

        menu.insert("Normal", () => { jackpot_camera_zoom_out_type_selection_menu(SlotMachineZoomInType.Default); });
        menu.insert("Anticipation", () => { jackpot_camera_zoom_out_type_selection_menu(SlotMachineZoomInType.Anticipation); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Third step; the end types offered depend on the zoom-in type: Anticipation offers
    /// Anticipation01 and Anticipation02, while any other zoom-in type offers only Default.
    /// </summary>
    private void jackpot_spin_end_type_selection_menu(SlotMachineZoomInType zoom_in_type, SlotMachineZoomOutType zoom_out_type) {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_spin_end_type_selection_menu(zoom_in_type, zoom_out_type); });

        menu.insert("Select End Type");

        if (zoom_in_type == SlotMachineZoomInType.Anticipation) {
            menu.insert("Anticipation 1", () => { jackpot_payout_selection_menu(zoom_in_type, zoom_out_type, SlotMachineAnimationEndType.Anticipation01); });
            menu.insert("Anticipation 2", () => { jackpot_payout_selection_menu(zoom_in_type, zoom_out_type, SlotMachineAnimationEndType.Anticipation02); });
        } else {
            menu.insert("Normal", () => { jackpot_payout_selection_menu(zoom_in_type, zoom_out_type, SlotMachineAnimationEndType.Default); });
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Last step of the custom spin chain, listing payouts with all three earlier choices held in
    /// the parameters and in the rebuild callback.
    /// </summary>
    private void jackpot_payout_selection_menu(SlotMachineZoomInType zoom_in_type, SlotMachineZoomOutType zoom_out_type, SlotMachineAnimationEndType end_type) {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_payout_selection_menu(zoom_in_type, zoom_out_type, end_type); });

        menu.insert("Select Payout");

        // Walks the payouts from the last index down to 0, so the array's last payout is listed
        // first; with three payouts the order is 2, 1, 0.
        for (int i = MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Payouts.Length - 1; i >= 0; --i) {
            JackpotSlotMachinePayout payout = MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Payouts[i];
            // Payouts whose ID is null or empty get no line, the same filter used by every payout
            // view in this class.
            if (!string.IsNullOrEmpty(payout.LeanplumID))
                menu.insert(payout.LeanplumID, () => { });
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Read-only snapshot of the slot machine's win tracking; the percentage and average lines use
    /// the "0.00" format, so 0.456 is shown as 0.46.
    /// </summary>
    private void jackpot_slot_machine_values_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_slot_machine_values_menu(); }, 0.5f);

        menu.insert("Spins: " + MonoBehaviourSingleton<JackpotSlotMachine>.Instance.SpinCount.ToString());
        menu.insert("Wins: " + MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinningSpinCount.ToString());
        menu.insert("Win%: " + MonoBehaviourSingleton<JackpotSlotMachine>.Instance.LastWinPercentageCalibration.ToString("0.00"));
        menu.insert("DesWin%: " + MonoBehaviourSingleton<JackpotSlotMachine>.Instance.DesiredWinPercentage.ToString("0.00"));
        menu.insert("Actual Win%: " + MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinPercentage.ToString("0.00"));
        menu.insert("WinValAvg: " + MonoBehaviourSingleton<JackpotSlotMachine>.Instance.WinValueAverage.ToString("0.00"));
        // These two values use the default ToString with no fixed decimal format.
        menu.insert("DesWinValAvg: " + MonoBehaviourSingleton<JackpotSlotMachine>.Instance.DesiredWinValueAverage.ToString());
        menu.insert("WinValMod: " + MonoBehaviourSingleton<JackpotSlotMachine>.Instance.LastWinValueModifier.ToString());

        open_sub_menu(menu);
    }

    /// <summary>
    /// Hub for three payout views: one payout in detail, all weights, and all win values.
    /// </summary>
    private void jackpot_slot_machine_payouts_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_slot_machine_payouts_menu(); });

        menu.insert("[Specific Payout]", () => { jackpot_slot_machine_payouts_list_menu(); });
        menu.insert("[Weights]", () => { jackpot_slot_machine_payout_weights_menu(); });
        menu.insert("[WinValues]", () => { jackpot_slot_machine_payout_win_values_menu(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// One entry per payout with a non-empty ID, each opening that payout's detail page.
    /// </summary>
    private void jackpot_slot_machine_payouts_list_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_slot_machine_payouts_list_menu(); });

        for (int i = 0; i < MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Payouts.Length; ++i) {
            // The payout is a local declared inside the loop, so each lambda captures its own
            // payout rather than the loop counter.
            JackpotSlotMachinePayout payout = MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Payouts[i];
            if (!string.IsNullOrEmpty(payout.LeanplumID))
                menu.insert("[" + payout.LeanplumID + "]", () => { jackpot_slot_machine_payouts_specifics_menu(payout); });
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Detail page for a single payout; the payout object is kept in the rebuild callback so a
    /// rebuild shows the same payout's current values.
    /// </summary>
    private void jackpot_slot_machine_payouts_specifics_menu(JackpotSlotMachinePayout payout) {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_slot_machine_payouts_specifics_menu(payout); });

        menu.insert(payout.LeanplumID);
        menu.insert("WinValue: " + payout.WinValue);
        menu.insert("Weight: " + payout.Weight);

        open_sub_menu(menu);
    }

    /// <summary>
    /// Lists "ID: weight" for each payout with a non-empty ID, in array order.
    /// </summary>
    private void jackpot_slot_machine_payout_weights_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_slot_machine_payout_weights_menu(); });

        foreach (JackpotSlotMachinePayout payout in MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Payouts) {
            if (!string.IsNullOrEmpty(payout.LeanplumID))
                menu.insert(payout.LeanplumID + ": " + payout.Weight);
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Lists "ID: win value" for each payout with a non-empty ID, in array order.
    /// </summary>
    private void jackpot_slot_machine_payout_win_values_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_slot_machine_payout_win_values_menu(); });

        foreach (JackpotSlotMachinePayout payout in MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Payouts) {
            if (!string.IsNullOrEmpty(payout.LeanplumID))
                menu.insert(payout.LeanplumID + ": " + payout.WinValue);
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Read-only jackpot letter state: the next letter, its cooldown, whether a letter is on the
    /// field and whether a letter spin result is queued on the slot machine.
    /// </summary>
    private void jackpot_letters_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_letters_menu(); }, 1f);

        menu.insert("Next: " + MonoBehaviourSingleton<JackpotLetterManager>.Instance.NextLetter);
        menu.insert("Countdown: " + MonoBehaviourSingleton<JackpotLetterManager>.Instance.Cooldown);
        menu.insert("Field? " + (MonoBehaviourSingleton<JackpotLetterManager>.Instance.IsLetterInField ? "Yes" : "No"));
        // The queued flag comes from the slot machine singleton, not the letter manager, so this
        // page reads from two singletons.
        menu.insert("Queued? " + (MonoBehaviourSingleton<JackpotSlotMachine>.Instance.is_any_letter_spin_result_queued() ? "Yes" : "No"));
        menu.insert("Skip Cooldown", () => { });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Spawns one die and moves its transform to DEBUG_SPAWN_POSITION; the spawn menu calls it
    /// directly, so no submenu opens despite the bracketed label.
    /// </summary>
    private void jackpot_dice_spawn() {
        Transform dice = MonoBehaviourSingleton<DiceManager>.Instance.spawn_die();
        dice.position = DEBUG_SPAWN_POSITION;
    }

    /// <summary>
    /// Jackpot letter spawning; Spawn Letter places the letter manager's next letter at
    /// DEBUG_SPAWN_POSITION.
    /// </summary>
    private void jackpot_letter_spawn_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_letter_spawn_menu(); }, 1f);

        menu.insert("Collect Letters", () => { });
        menu.insert("Gutter Letters", () => { });
        menu.insert("Discard Letters", () => { });
        menu.insert("Spawn Letter", () => { MonoBehaviourSingleton<JackpotLetterManager>.Instance.spawn_next_letter_debug(DEBUG_SPAWN_POSITION); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Grants player resources through their managers, each tagged with a debug source or earn
    /// type, plus links to the shake, coin drop, gift and treasure submenus.
    /// </summary>
    private void resources_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { resources_menu(); });

        menu.insert("[Prizes]", () => { resources_prizes_submenu_menu(); });

        menu.insert("Unlock All Prize Tiers", () => { });
        menu.insert("Toggle Machines Unlocked", () => { toggle_machine_unlock(); });

        // Adds 100 XP through progression; false is passed as add_xp's second argument.
        menu.insert("+100 XP", () => { MonoBehaviourSingleton<Progression>.Instance.add_xp(100, false); });
        menu.insert("+1 Level", () => { });
        menu.insert("+10 Levels", () => { });
        menu.insert("+100 Levels", () => { });

        // Dozer dollars are added with DozerDollarEarnType.Debug and a null third argument.
        menu.insert("+1 Dozer $", () => { MonoBehaviourSingleton<DozerDollarManager>.Instance.add_dozer_dollars(1, DozerDollarEarnType.Debug, null); });
        menu.insert("+50 Dozer $", () => { MonoBehaviourSingleton<DozerDollarManager>.Instance.add_dozer_dollars(50, DozerDollarEarnType.Debug, null); });

        // Coins go through the coin manager with PlayerResourceChangeSource.Debug; the four
        // entries differ only in the amount, 1, 10, 100 or 1000.
        menu.insert("+1 Coin", () => { MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(1, PlayerResourceChangeSource.Debug); });
        menu.insert("+10 Coin", () => { MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(10, PlayerResourceChangeSource.Debug); });
        menu.insert("+100 Coin", () => { MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(100, PlayerResourceChangeSource.Debug); });
        menu.insert("+1000 Coin", () => { MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(1000, PlayerResourceChangeSource.Debug); });
        menu.insert("Force 1 Coin", () => { });
        menu.insert("Force 0 Dozer $", () => {
            // Reads the current balance first and spends exactly that much, so the balance reaches
            // 0; with 40 dollars held, 40 are spent, and with 0 held the spend amount is 0.
            int amount_to_spend = MonoBehaviourSingleton<DozerDollarManager>.Instance.PlayerDozerDollars;   // Spend all dozer dollars.
            MonoBehaviourSingleton<DozerDollarManager>.Instance.spend_dozer_dollars(amount_to_spend, DozerDollarSpendType.Debug);
        });

        menu.insert("[Shake]", () => { shake_menu(); });
        menu.insert("[Coin Dropping]", () => { coin_dropping_menu(); });
        menu.insert("[Gifts]", () => { gifts_menu(); });
        menu.insert("[Treasure]", () => { treasure_menu(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Prize grant entries; the variant-specific lines depend on Platforms, with Vanilla getting
    /// two and Pirates or Jackpot one each.
    /// </summary>
    private void resources_prizes_submenu_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { resources_prizes_submenu_menu(); });

        menu.insert("+1 All Prizes", () => { });

        if (Platforms.IsVanilla) {
            menu.insert("+1 RedBrick Prizes", () => { });
            menu.insert("+1 Casino Prizes", () => { });
        } else if (Platforms.IsPirates) {
            menu.insert("+1 Pirates Prizes", () => { });
        } else if (Platforms.IsJackpot) {
            menu.insert("+1 Jackpot Prizes", () => { });
        }

        open_sub_menu(menu);
    }

    private void shake_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { shake_menu(); });

        menu.insert("Small Shake", () => { });
        menu.insert("Medium Shake", () => { });
        menu.insert("Large Shake", () => { });
        menu.insert("+50 Shake Points", () => { });
        menu.insert("+Up to Small Shake", () => { });
        menu.insert("+Up to Medium Shake", () => { });
        menu.insert("+Up to Large Shake", () => { });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Sets the current machine's automatic coin drop mode through the helpers in the Helpers
    /// region, which close the debug menu first.
    /// </summary>
    private void coin_dropping_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { coin_dropping_menu(); });

        menu.insert("Enable random auto coin drop", () => { enable_random_auto_coin_drop(); });
        menu.insert("Enable intelligent auto coin drop", () => { enable_intelligent_auto_coin_drop(); });
        menu.insert("Disable auto coin drop", () => { disable_auto_coin_drop(); });
        menu.insert("Toggle instant coin regen", () => { });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Field and coin effects applied to the current machine, its items or the coin effect
    /// singletons.
    /// </summary>
    private void effects_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { effects_menu(); });

        menu.insert("Collect Field", () => { });
        menu.insert("Gutter Field", () => { });
        menu.insert("[Reset Field]", () => { reset_menu(); });
        // Freezes or unfreezes every item held by the item storage singleton, chosen by the
        // boolean argument.
        menu.insert("Freeze Field", () => { MonoBehaviourSingleton<ItemStorage>.Instance.freeze_all_items(true); });
        menu.insert("Unfreeze Field", () => { MonoBehaviourSingleton<ItemStorage>.Instance.freeze_all_items(false); });
        // Turns a random coin on the field into a random special coin prefab from the current
        // machine, tagged with the DEBUG spawn type.
        menu.insert("Random Coin", () => { CoinConverter.convert_random_coin_to_specific_special(MachineProxy.CurrentMachine.get_random_special_coin_prefab(), true, Coin.CoinSpawnType.DEBUG); });

        menu.insert("Coin Shower", () => { Singleton<CoinEffectShower>.Instance.apply(); });
        menu.insert("Spawn Giant Coin", () => { Singleton<CoinEffectDropGiant>.Instance.apply_immediately(); });
        // Passed as a method group, so the earthquake singleton instance is looked up when this
        // menu is built and the entry stays bound to that instance.
        menu.insert("Earthquake", MonoBehaviourSingleton<EarthquakeSystem>.Instance.do_earthquake_effect);
        menu.insert("Coin Walls", () => { MachineProxy.CurrentMachine.raise_walls(); });
        menu.insert("Gift Coin Effect", () => { Singleton<CoinEffectGift>.Instance.apply(); });
        menu.insert("Silver Burst Effect", () => { Singleton<CoinEffectSilverBurst>.Instance.apply(); });

        // Uses the helper below, which picks the premium currency coin prefab for the current
        // variant.
        menu.insert("Dozer Dollar Coin", spawn_premium_currency_coin);
        // Converts a random coin into the prefab the machine returns for the "Speed" type.
        menu.insert("Speed Coin", () => { CoinConverter.convert_random_coin_to_specific_special(MachineProxy.CurrentMachine.get_coin_prefab_from_type("Speed"), true, Coin.CoinSpawnType.DEBUG); });
        menu.insert("Speed Up Plow", () => { MachineProxy.CurrentMachine.speed_up_plow(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Spawning tools; the first two lines show the names of the next prize and coin queued by the
    /// FTUE spawn manager at build time.
    /// </summary>
    private void spawn_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { spawn_menu(); });

        menu.insert("Next FTUE Prize: " + MonoBehaviourSingleton<FTUESpawnManager>.Instance.NextPrizeName);
        menu.insert("Next FTUE Coin: " + MonoBehaviourSingleton<FTUESpawnManager>.Instance.NextCoinName);
        menu.insert("[Convert Coin]", () => { convert_coin_menu(); });
        menu.insert("[Prize]", () => { prize_menu(); });
        menu.insert("[Puzzle]", () => { puzzle_menu(); });
        menu.insert("[Coins]", () => { coins_menu(); });
        
        // Letter spawning and dice exist only on the Jackpot variant.
        if (Platforms.IsJackpot) {
            menu.insert("[Jackpot Letter]", () => { jackpot_letter_spawn_menu(); });
            menu.insert("[Dice]", () => { jackpot_dice_spawn(); });
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// One entry per coin prefab in the current machine's coin list, labelled with the prefab's
    /// transform name.
    /// </summary>
    private void convert_coin_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { convert_coin_menu(); });

        for (int i = 0; i < MachineProxy.CurrentMachine.CoinList.Count; ++i) {
            Coin coin = MachineProxy.CurrentMachine.CoinList[i];
            menu.insert(coin.gameObject.transform.name, () => {
                // Unlike the other debug conversions, this one uses the Normal spawn type rather
                // than DEBUG.
                CoinConverter.convert_random_coin_to_specific_special(coin.gameObject, true, Coin.CoinSpawnType.Normal);
            });
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// One entry per coin prefab; selecting one spawns that coin at DEBUG_SPAWN_POSITION with no
    /// rotation.
    /// </summary>
    private void coins_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { coins_menu(); });

        for (int i = 0; i < MachineProxy.CurrentMachine.CoinList.Count; ++i) {
            Coin coin = MachineProxy.CurrentMachine.CoinList[i];
            menu.insert(coin.gameObject.transform.name, () => {
                // When rubberbanding is enabled, the selector's weights are updated for this
                // coin's group before the spawn, so debug spawns are counted like a selection of
                // that group; the flag is read at click time, not build time.
                if (((ABVariable<bool>)ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED).Value)
                    MachineProxy.CurrentMachine.RandomCoinSelector.update_weights(coin.GroupId);
                Coin.spawn(coin.gameObject, DEBUG_SPAWN_POSITION, Quaternion.identity, Coin.CoinSpawnType.DEBUG);
            });
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Prize spawning: a random prize for the current machine, then one submenu per machine name
    /// found among the collections.
    /// </summary>
    private void prize_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { prize_menu(); });

        menu.insert("Collect Prizes", () => { });
        menu.insert("Gutter Prizes", () => { });
        menu.insert("Discard Prizes", () => { });

        menu.insert("Random Prize", () => { MonoBehaviourSingleton<CollectionsManager>.Instance.spawn_random_prize(MachineProxy.CurrentMachineIdentifier, CollectionsManager.PrizeSpawnType.Debug); });

        // Reduces the collections to their machine names with duplicates removed; collections
        // named A, A and B give two entries, A and B.
        List<string> distinct_machine_names = MonoBehaviourSingleton<CollectionsManager>.Instance.Collections.Select(x => x.MachineName).Distinct().ToList();
        for (int i = 0; i < distinct_machine_names.Count; ++i) {
            // Copied into a local inside the loop, so each lambda keeps its own machine name.
            string machine = distinct_machine_names[i];
            menu.insert(string.Format("[{0} Prize]", machine), () => { machine_prizes_menu(machine); });
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Lists only the collections whose MachineName equals the chosen name, each opening a menu for
    /// that collection's prize prefabs.
    /// </summary>
    private void machine_prizes_menu(string machine) {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { machine_prizes_menu(machine); });

        for (int i = 0; i < MonoBehaviourSingleton<CollectionsManager>.Instance.Collections.Length; ++i) {
            Collection prize_line = MonoBehaviourSingleton<CollectionsManager>.Instance.Collections[i];
            if (prize_line.MachineName == machine)
                menu.insert(string.Format("[{0}]", prize_line.CollectionDisplayInfo.collection_name), () => { prize_line_menu(prize_line.ItemPrefabs); });
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// One entry per prize prefab in the line, labelled with its item ID and group ID, spawning
    /// that prize by group and position in the array.
    /// </summary>
    private void prize_line_menu(ItemTypePrize[] item_prefabs) {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { prize_line_menu(item_prefabs); });

        menu.insert("Collect Prizes", () => { });
        menu.insert("Gutter Prizes", () => { });
        menu.insert("Discard Prizes", () => { });

        for (int i = 0; i < item_prefabs.Length; ++i) {
            // The for counter is one variable shared by every iteration, so without this copy
            // every lambda would see the final value, item_prefabs.Length, instead of its own
            // index.
            int index = i;
            ItemTypePrize prefab = item_prefabs[i];
            menu.insert(string.Format("{0} {1}", prefab.ItemId, prefab.GroupId), () => { MonoBehaviourSingleton<CollectionsManager>.Instance.spawn_specific_prize(prefab.GroupId, index, CollectionsManager.PrizeSpawnType.Debug); });
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Minigame tools; which minigame submenus appear depends on the variant and on the current
    /// machine's type.
    /// </summary>
    private void mini_game_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { mini_game_menu(); });

        // Slots are offered on Pirates, or on Vanilla when a machine is loaded and its type is
        // MachineType.Second; the null check keeps MachineType from being read on a missing
        // machine.
        if ((Platforms.IsVanilla && MachineProxy.CurrentMachine != null && MachineProxy.CurrentMachine.MachineType == MachineType.Second) || Platforms.IsPirates)
            menu.insert("[Slots]", () => { slots_menu(); });

        // Chance chip is offered only in the Vanilla case of the condition above.
        if (Platforms.IsVanilla && MachineProxy.CurrentMachine != null && MachineProxy.CurrentMachine.MachineType == MachineType.Second)
            menu.insert("[Chance Chip]", () => { chance_chip_menu(); });

        menu.insert("Hide Current Game", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.hide_game(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Slot machine minigame controls; Show and Hide look up the "SlotMachine" minigame by name
    /// each time they are selected.
    /// </summary>
    private void slots_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { slots_menu(); });

        menu.insert("Show", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.get_mini_game_by_name("SlotMachine").enable_game(); });
        menu.insert("Hide", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.get_mini_game_by_name("SlotMachine").hide_game(); });
        menu.insert("[Slot Winnings]", () => { slots_winnings_menu(); });
        menu.insert("Force 0 Spins", () => { });
        // Spins are granted as consumables of the "SlotMachine" minigame through the manager, 1, 5
        // or 10 at a time.
        menu.insert("Award 1 Spin", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("SlotMachine", 1); });
        menu.insert("Award 5 Spins", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("SlotMachine", 5); });
        menu.insert("Award 10 Spins", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("SlotMachine", 10); });

        menu.insert("Hide Current Game", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.hide_game(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Chance chip controls; chips are granted as "ChanceChip" consumables, and the jackpot entry
    /// goes through award_chance_chip_reward.
    /// </summary>
    private void chance_chip_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { chance_chip_menu(); });

        menu.insert("Force 0 Chips", () => { });
        menu.insert("Award 1 Chip", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("ChanceChip", 1); });
        menu.insert("Award 5 Chips", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("ChanceChip", 5); });
        menu.insert("Award 10 Chips", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("ChanceChip", 10); });
        menu.insert("Award Jackpot", () => { award_chance_chip_reward("CoinShowerJackpot"); });

        menu.insert("Hide Current Game", () => { MonoBehaviourSingleton<MiniGameManager>.Instance.hide_game(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Lists one award entry per available slot reward that has a Reward set; if the "SlotMachine"
    /// minigame is not found, it returns before creating or opening a menu.
    /// </summary>
    private void slots_winnings_menu() {
        var mini_game = MonoBehaviourSingleton<MiniGameManager>.Instance.get_mini_game_by_name("SlotMachine");
        if (mini_game == null) {
            return;
        }

        // Passes this method itself as the rebuild callback, so a rebuild repeats the lookup and
        // the early return.
        var menu = new WidgetDebug.FunctionMenu(slots_winnings_menu);

        foreach (var reward in mini_game.AvailableRewards) {
            if (reward.Reward != null) {
                // The identifier is copied to a local before the lambda, so each entry awards its
                // own reward.
                var reward_identifier = reward.Reward.Identifier;
                menu.insert("Award Slots " + reward_identifier, () => { award_slot_machine_prize(reward_identifier); });
            }
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Puzzle tools; the first line shows the puzzle manager's spawn counter against 20 at build
    /// time.
    /// </summary>
    private void puzzle_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { puzzle_menu(); });

        menu.insert("SpawnCounter: " + PuzzleManager.Instance.SpawnCounter.ToString() + " of " + 20.ToString());
        menu.insert("Collect Puzzle Items", () => { });
        menu.insert("Gutter Puzzle Items", () => { });
        menu.insert("Discard Puzzle Items", () => { });
        // Spawns the next puzzle item with PuzzleSpawnType.Cheat.
        menu.insert("Spawn Puzzle Item", () => { MonoBehaviourSingleton<PuzzleManager>.Instance.spawn_next_puzzle_item(PuzzleManager.PuzzleSpawnType.Cheat); });
        menu.insert("Spawn Ride Puzzle Item", () => { });
        menu.insert("Try To Increase Counters", () => { increment_puzzle_spawn_counters_debug(); });
        menu.insert("Unlock Puzzle System", () => { });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Treasure rewards; the free coins entry sends a reward of 50 through award_offerwall_coins.
    /// </summary>
    private void treasure_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { treasure_menu(); });

        menu.insert("Award Free Coins (50)", () => { award_offerwall_coins(50); });
        menu.insert("Award Common Treasure", () => { });
        menu.insert("Award Uncommon Treasure", () => { });
        menu.insert("Award Rare Treasure", () => { });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Gift tools, all going through the GiftManager instance; the "+" entries call
    /// record_gift_received with 1 or 10, while the Force entry calls update_gift_amount with 1.
    /// </summary>
    private void gifts_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { gifts_menu(); });

        menu.insert("+1 Inbox Gift", () => { GiftManager.get_instance().add_gift_debug(); });
        menu.insert("Unlimited Gifting", () => { GiftManager.get_instance().enable_unlimited_gifting_debug(); });
        menu.insert("+1 Gift Coin", () => { GiftManager.get_instance().record_gift_received(GiftManager.GiftType.FriendCoin, 1); });
        menu.insert("Force 1 Gift Coin", () => { GiftManager.get_instance().update_gift_amount(GiftManager.GiftType.FriendCoin, 1); });
        menu.insert("+10 Gift Coins", () => { GiftManager.get_instance().record_gift_received(GiftManager.GiftType.FriendCoin, 10); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// UI tests; the plaque and HUD submenus appear only on the Jackpot variant.
    /// </summary>
    private void ui_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { ui_menu(); });

        if (Platforms.IsJackpot) {
            menu.insert("[Jackpot Plaque]", () => { jackpot_plaque_menu(); });
            menu.insert("[HUD]", () => { jackpot_hud_menu(); });
        }

        menu.insert("Pulse Coin Counter", () => { DisplayValueManager.pulse_coin_counter(); });
        // Resources.Load with an "as Texture" cast gives null if the asset is missing or not a
        // texture; the coroutine runs on this widget, so Unity stops it if this object is disabled
        // or destroyed.
        menu.insert("Draw Internal Banner", () => { StartCoroutine(InternalBanner.debug_display_placeholder_banner(Resources.Load("AdBanners/BannerAtlas1", typeof(Texture)) as Texture)); });
        menu.insert("Rate Us", () => { });
        // Sets FeaturedNewPrizeLineDialogEnabled on every collection and then asks the collections
        // UI to try showing the new prize line dialog.
        menu.insert("New Prize Line Dialog", () => { Array.ForEach(MonoBehaviourSingleton<CollectionsManager>.Instance.Collections, x => { x.FeaturedNewPrizeLineDialogEnabled = true; }); MonoBehaviourSingleton<CollectionsManagerUI>.Instance.try_show_new_prizeline_dialog(); });

        menu.insert("[Toasts]", () => { ui_toasts_menu(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Each entry passes a layout index to set_hud: 0 for Set Default, then 1 to 3 for the numbered
    /// layouts.
    /// </summary>
    private void jackpot_hud_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_hud_menu(); });

        menu.insert("Set Default", () => {
            set_hud(0);
        });
        menu.insert("Set Layout 1", () => {
            set_hud(1);
        });
        menu.insert("Set Layout 2", () => {
            set_hud(2);
        });
        menu.insert("Set Layout 3", () => {
            set_hud(3);
        });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Shows the jackpot plaque for each letter of the word on the labels, with indices 0 to 6
    /// following the label order from J to T.
    /// </summary>
    private void jackpot_plaque_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { jackpot_plaque_menu(); });

        menu.insert("J", () => {
            MonoBehaviourSingleton<JackpotPlaque>.Instance.show(0);
        });

        menu.insert("A", () => {
            MonoBehaviourSingleton<JackpotPlaque>.Instance.show(1);
        });

        menu.insert("C", () => {
            MonoBehaviourSingleton<JackpotPlaque>.Instance.show(2);
        });

        menu.insert("K", () => {
            MonoBehaviourSingleton<JackpotPlaque>.Instance.show(3);
        });

        menu.insert("P", () => {
            MonoBehaviourSingleton<JackpotPlaque>.Instance.show(4);
        });

        menu.insert("O", () => {
            MonoBehaviourSingleton<JackpotPlaque>.Instance.show(5);
        });

        menu.insert("T", () => {
            MonoBehaviourSingleton<JackpotPlaque>.Instance.show(6);
        });

        open_sub_menu(menu);
    }

    /// <summary>
    /// One entry per slide-in bonus button, labelled with its identifier; with a null button array
    /// the menu opens with no entries.
    /// </summary>
    private void ui_toasts_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { ui_toasts_menu(); });

        BonusItemSlideInButton[] bonus_item_buttons = MonoBehaviourSingleton<BonusItemSlideInButtonsManager>.Instance.BonusItemSlideInButtons;
        if (bonus_item_buttons != null) {
            for (int i = 0; i < bonus_item_buttons.Length; i++) {
                // Copied into a local per iteration so each lambda shows its own button.
                string button_id = bonus_item_buttons[i].Identifier;
                // The identifier is passed as both the button ID and the premium item name, so
                // this relies on each button sharing its identifier with a premium item of the
                // current machine.
                menu.insert(button_id, () => { show_bonus_button(button_id, button_id); });
            }
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Purchase tools; the two flag lines show whether remove ads has been bought and whether any
    /// purchase was ever made, as of build time.
    /// </summary>
    private void iap_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { iap_menu(); });

        menu.insert("[Offer Packs]", () => { offer_pack_menu(); });

        menu.insert("RemoveAdsPurchased: " + IAPOfferActionRemoveAds.HasPurchased);
        menu.insert("MadePurchaseEver: " + IAPManager.Instance.MadePurchaseEver);
        // Goes through a helper that does nothing outside debug builds.
        menu.insert("Purchase Remove Ads", () => { apply_remove_ads_effect_debug(); });
        menu.insert("Restore Ads", () => { });
        menu.insert("Force Activate Sale", () => { });
        menu.insert("Force Deactivate Sale", () => { });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Lists every offer pack except the default shop pack, plus a line naming the current pack, or
    /// "None" when there is none.
    /// </summary>
    private void offer_pack_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { offer_pack_menu(); }, 0.5f);

        menu.insert("Current: " + (MonoBehaviourSingleton<OfferPackManager>.Instance.CurrentPack == null ? "None" : MonoBehaviourSingleton<OfferPackManager>.Instance.CurrentPack.name));
        for (int i = 0; i < MonoBehaviourSingleton<OfferPackManager>.Instance.Packs.Length; ++i) {
            OfferPackBase pack = MonoBehaviourSingleton<OfferPackManager>.Instance.Packs[i];
            // Reference comparison against the manager's DefaultShopPack, so only that exact
            // object is left out.
            if (pack != MonoBehaviourSingleton<OfferPackManager>.Instance.DefaultShopPack) {
                menu.insert("[" + pack.name + "]", () => { specific_offer_pack_menu(pack); });
            }
        }
        menu.insert("[Deactivate Current Pack]", () => { deactivate_current_offer_pack(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Wrapper so the menu entry deactivates whichever pack the offer pack manager holds as
    /// current.
    /// </summary>
    private void deactivate_current_offer_pack() {
        MonoBehaviourSingleton<OfferPackManager>.Instance.deactivate_current_pack();
    }

    /// <summary>
    /// Detail page for one offer pack showing its status, dates and offer names, with an entry to
    /// show it immediately.
    /// </summary>
    private void specific_offer_pack_menu(OfferPackBase pack) {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { specific_offer_pack_menu(pack); }, 0.5f);

        menu.insert("Status: " + pack.Status);
        menu.insert("Show Now", () => {
            // Stops every coroutine running on the pack component before asking the manager to
            // show it.
            pack.StopAllCoroutines();
            MonoBehaviourSingleton<OfferPackManager>.Instance.show(pack);
        });

        menu.insert("StartDate: " + pack.StartDate);
        menu.insert("DefaultDuration: " + pack.DefaultDuration);
        menu.insert("OfferName: " + pack.OfferName);
        menu.insert("DecoyOfferName: " + pack.DecoyOfferName);

        open_sub_menu(menu);
    }

    /// <summary>
    /// Third-party plugin tools for banners, the offer wall and rewarded videos; the
    /// banner-disabled flag is read at build time.
    /// </summary>
    private void plugins_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { plugins_menu(); });

        menu.insert("[Interstitials]", () => { interstitials_menu(); });
        menu.insert("[Achievements]", () => { achievements_menu(); });
        menu.insert("AreBannersTempDisabled: " + AdSystemCoinDozer.AreBannersTempDisabled);
        menu.insert("Show Banner", () => { MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.show_banner(); });
        menu.insert("Hide Banner", () => { MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.hide_banner(); });
        menu.insert("Next Banner", () => { MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.next_banner(); });
        menu.insert("Show OfferWall", () => { MonoBehaviourSingleton<OfferWallManagerCoinDozer>.Instance.show_offerwall(); });
        // Sends a single reward point through the same path as the treasure menu's free coins.
        menu.insert("+1 TapJoy Points", () => { award_offerwall_coins(1); });
        menu.insert("Show Video (coins)", () => { show_video_ad_coins(); });
        menu.insert("Show Video (DD)", () => { show_video_ad_dozer_dollars(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Interstitial overview: the ad system status, a global settings page and one page per
    /// placement in the interstitial placement table.
    /// </summary>
    private void interstitials_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { interstitials_menu(); }, 0.25f);

        menu.insert(">" + AdSystemCoinDozer.Status);
        menu.insert("[Global]", () => { global_interstitial_menu(); });
        foreach (KeyValuePair<string, Interstitial> entry in InterstitialInfo.InterstitialPlacements) {
            // The value is copied into a local inside the foreach, so each lambda opens its own
            // placement.
            var i = entry.Value;
            menu.insert("[" + i.Name + "]", () => { interstitial_menu(i); });
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Read-only page of the global interstitial cooldown and frequency cap values.
    /// </summary>
    private void global_interstitial_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { global_interstitial_menu(); }, 0.25f);

        menu.insert("GlobCooldown: " + InterstitialInfo.GlobalCooldown.ToString());
        menu.insert("GlobFreqCapTimesShown: " + InterstitialInfo.GlobalFrequencyCapTimesShown.ToString());
        menu.insert("GlobFreqCapTimeBlock: " + InterstitialInfo.GlobalFrequencyCapTimeBlock.ToString());
        menu.insert("GlobFreqCap: " + InterstitialInfo.GlobalFrequencyCap.ToString());

        open_sub_menu(menu);
    }

    /// <summary>
    /// Detail page for one interstitial placement: status, a Show Now entry and its cooldown and
    /// cap settings.
    /// </summary>
    private void interstitial_menu(Interstitial interstitial) {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { interstitial_menu(interstitial); }, 0.25f);

        // Only the placement named "IdleInterstitial" gets an extra line, showing its counter
        // against its show threshold, for example "3 / 10".
        if (interstitial.Name == "IdleInterstitial") {
            var idle_interstitial = interstitial as IdleInterstitial;
            menu.insert(idle_interstitial.Counter + " / " + idle_interstitial.ShowTimeThreshold);
        }

        menu.insert(">" + interstitial.Status);
        // Shows this placement through the ad system with true and false as the last two arguments
        // of show_interstitial.
        menu.insert("Show Now", () => { MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.show_interstitial(interstitial, true, false); });
        menu.insert("Leanplum: " + interstitial.VariableID);
        menu.insert("Enabled: " + interstitial.Enabled);
        menu.insert("LastShown: " + interstitial.LastShownDate);
        menu.insert("Cooldown: " + interstitial.CooldownTimeSpan);
        menu.insert("GlobalCooldown? " + (interstitial.GlobalCooldownEnabled ? "Yes" : "No"));
        menu.insert("GlobalCap? " + (interstitial.GlobalFrequencyCapEnabled ? "Yes" : "No"));
        menu.insert("NewUserCooldown: " + interstitial.NewUserCooldownTimeSpan);
        menu.insert("UpdUserCooldown: " + interstitial.UpdatingUserCooldownTimeSpan);
        menu.insert("NewUserCooldownCoin: " + interstitial.NewUserCooldownCoins);
        menu.insert("UpdUserCooldownCoin: " + interstitial.UpdatingUserCooldownCoins);

        open_sub_menu(menu);
    }

    /// <summary>
    /// Adds progress to two achievements: the coins-dropped entries add 50, 100, 1000 or 10000, and
    /// the ghost hunt entries add 10, 50 or 100.
    /// </summary>
    private void achievements_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { achievements_menu(); }, 0.25f);

        menu.insert("Add Coins Dropped 50", () => { MonoBehaviourSingleton<Achievements>.Instance.debug_increment_achievement_value(Achievements.ACHIEVEMENT_COINS_COLLECTED_1000000.Id, 50); });
        menu.insert("Add Coins Dropped 100", () => { MonoBehaviourSingleton<Achievements>.Instance.debug_increment_achievement_value(Achievements.ACHIEVEMENT_COINS_COLLECTED_1000000.Id, 100); });
        menu.insert("Add Coins Dropped 1000", () => { MonoBehaviourSingleton<Achievements>.Instance.debug_increment_achievement_value(Achievements.ACHIEVEMENT_COINS_COLLECTED_1000000.Id, 1000); });
        menu.insert("Add Coins Dropped 10000", () => { MonoBehaviourSingleton<Achievements>.Instance.debug_increment_achievement_value(Achievements.ACHIEVEMENT_COINS_COLLECTED_1000000.Id, 10000); });

        // Ghost hunt achievement IDs come from AchievementsHaunted but still go through the shared
        // Achievements singleton.
        menu.insert("Add GhostHunt Completed 10", () => { MonoBehaviourSingleton<Achievements>.Instance.debug_increment_achievement_value(AchievementsHaunted.ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_1000.Id, 10); });
        menu.insert("Add GhostHunt Completed 50", () => { MonoBehaviourSingleton<Achievements>.Instance.debug_increment_achievement_value(AchievementsHaunted.ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_1000.Id, 50); });
        menu.insert("Add GhostHunt Completed 100", () => { MonoBehaviourSingleton<Achievements>.Instance.debug_increment_achievement_value(AchievementsHaunted.ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_1000.Id, 100); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Hub linking the daily gift and mystery box pages.
    /// </summary>
    private void daily_gift_mystery_box_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { daily_gift_mystery_box_menu(); });

        menu.insert("[Daily Gift]", () => { daily_gift_menu(); });
        menu.insert("[Mystery Box]", () => { mystery_box_menu(); });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Shows the daily gift system's status as of build time, followed by the daily gift control
    /// entries.
    /// </summary>
    private void daily_gift_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { daily_gift_menu(); });

        menu.insert("Status: " + MonoBehaviourSingleton<DailyGiftSystem>.Instance.SystemStatus, () => { });
        menu.insert("Force Video Complete", () => { });
        menu.insert("Force Video Failed", () => { });
        menu.insert("Reset Daily Gift", () => { });

        open_sub_menu(menu);
    }

    /// <summary>
    /// Shows the mystery box manager's status as of build time, followed by the box control
    /// entries.
    /// </summary>
    private void mystery_box_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { mystery_box_menu(); });

        menu.insert("Status: " + MonoBehaviourSingleton<MysteryBoxManager>.Instance.SystemStatus, () => { });
        menu.insert("Spawn", () => { });
        menu.insert("Collect", () => { });
        menu.insert("Gutter", () => { });
        menu.insert("Reset", () => { });

        open_sub_menu(menu);
    }
    #region Helpers

    /// <summary>
    /// Picks the premium coin prefab for the variant: Pirates asks the machine for type "Gem", any
    /// other variant calls the two-argument lookup with "Dollar" and "DozerDollar"; a random field
    /// coin is then converted to that prefab.
    /// </summary>
    private void spawn_premium_currency_coin() {
        GameObject premium_currency_prefab;

        if (Platforms.IsPirates) premium_currency_prefab = MachineProxy.CurrentMachine.get_coin_prefab_from_type("Gem");
        else premium_currency_prefab = MachineProxy.CurrentMachine.get_coin_prefab_from_type("Dollar", "DozerDollar");

        CoinConverter.convert_random_coin_to_specific_special(premium_currency_prefab, true, Coin.CoinSpawnType.DEBUG);
    }

    /// <summary>
    /// Field reset options: basic coins, plus one entry per stored layout that holds collectable
    /// data.
    /// </summary>
    private void reset_menu() {
        WidgetDebug.FunctionMenu menu = new WidgetDebug.FunctionMenu(() => { reset_menu(); });

        menu.insert("Basic Coins", () => { reset_field_basic_coins(); });

        for (int i = 0; i < MachineProxy.CurrentMachine.VariableLayoutDataSets.Count; ++i) {
            ItemCollectableSaveDataCollection layout_data = MachineProxy.CurrentMachine.VariableLayoutDataSets[i];
            // Skips null layouts and layouts with missing or empty data; labels keep the original
            // index, so with index 0 empty and indices 1 and 2 filled the entries read "Layout 1"
            // and "Layout 2".
            if (layout_data != null && layout_data.CollectableSaveData != null && layout_data.CollectableSaveData.Length > 0) {
                // Copied because the for counter is shared across iterations; capturing i would
                // make every entry reset layout Count.
                int layout_index = i;
                menu.insert("Layout " + i.ToString(), () => { reset_field_layout(layout_index); });
            }
        }

        open_sub_menu(menu);
    }

    /// <summary>
    /// Rebuilds the board with the current machine's initial layout settings, passing true as the
    /// third argument.
    /// </summary>
    private void reset_field_basic_coins() {
        MonoBehaviourSingleton<Spawner>.Instance.init_game_board(MachineProxy.CurrentMachine.InitialLayoutUsesBoxColliders, MachineProxy.CurrentMachine.InitialLayoutPlatformUnified, true);
    }

    /// <summary>
    /// Same call as the basic coin reset but with false as the third argument and the chosen layout
    /// index.
    /// </summary>
    private void reset_field_layout(int index) {
        MonoBehaviourSingleton<Spawner>.Instance.init_game_board(MachineProxy.CurrentMachine.InitialLayoutUsesBoxColliders, MachineProxy.CurrentMachine.InitialLayoutPlatformUnified, false, index);
    }

    /// <summary>
    /// Closes the debug menu before switching the current machine's autodrop mode; the three
    /// autodrop helpers differ only in the mode they set.
    /// </summary>
    private void enable_random_auto_coin_drop() {
        close_menu();
        MachineProxy.CurrentMachine.AutodropMode = AutoCoinDropper.DropMode.Random;
    }

    private void enable_intelligent_auto_coin_drop() {
        close_menu();
        MachineProxy.CurrentMachine.AutodropMode = AutoCoinDropper.DropMode.Intelligent;
    }

    private void disable_auto_coin_drop() {
        close_menu();
        MachineProxy.CurrentMachine.AutodropMode = AutoCoinDropper.DropMode.Off;
    }

    /// <summary>
    /// Flips the static force-unlock flag read by MachineSelectButton; selecting the entry again
    /// restores the previous state.
    /// </summary>
    private void toggle_machine_unlock() {
        MachineSelectButton.ForceUnlockedMachines = !MachineSelectButton.ForceUnlockedMachines;
    }

    /// <summary>
    /// Queues the named reward as forced for one play of the slot machine minigame, then grants
    /// exactly one play, so one forced result is queued for the one play added.
    /// </summary>
    private void award_slot_machine_prize(string reward) {
        MonoBehaviourSingleton<MiniGameManager>.Instance.enqueue_forced_reward("SlotMachine", 1, reward);
        MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("SlotMachine", 1);
    }

    /// <summary>
    /// Same pairing as above for the chance chip minigame: one forced reward and one chip.
    /// </summary>
    private void award_chance_chip_reward(string reward) {
        MonoBehaviourSingleton<MiniGameManager>.Instance.enqueue_forced_reward("ChanceChip", 1, reward);
        MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("ChanceChip", 1);
    }

    /// <summary>
    /// Sets the current incentive to coins before showing the "FreeCoins" rewarded placement; the
    /// two video helpers differ only in the incentive type and the placement name.
    /// </summary>
    private void show_video_ad_coins() {
        MonoBehaviourSingleton<IncentiveManager>.Instance.set_current_incentive(IncentiveRewardType.Coins, null);
        MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.show_incentivized("FreeCoins");
    }

    private void show_video_ad_dozer_dollars() {
        MonoBehaviourSingleton<IncentiveManager>.Instance.set_current_incentive(IncentiveRewardType.DozerDollars, null);
        MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.show_incentivized("FreeDozerDollars");
    }

    /// <summary>
    /// Debug.isDebugBuild is true in the editor and in development builds, so in a release build
    /// this returns without unlocking.
    /// </summary>
    private void apply_remove_ads_effect_debug() {
        if (!Debug.isDebugBuild)
            return;
        IAPOfferActionRemoveAds.unlock();
    }

    /// <summary>
    /// Hides every bonus button immediately first so only the requested one slides in, then shows
    /// it with the premium item the current machine returns for the given name.
    /// </summary>
    private void show_bonus_button(string button_identifier, string premium_item_name) {
        MonoBehaviourSingleton<BonusItemSlideInButtonsManager>.Instance.hide_all_bonus_buttons_immediate();
        MonoBehaviourSingleton<BonusItemSlideInButtonsManager>.Instance.show_bonus_button(button_identifier, MachineProxy.CurrentMachine.get_premium_item(premium_item_name));
    }

    /// <summary>
    /// Asks the puzzle manager to try a counter-based spawn, the call behind the Try To Increase
    /// Counters entry.
    /// </summary>
    private void increment_puzzle_spawn_counters_debug() {
        MonoBehaviourSingleton<PuzzleManager>.Instance.try_to_spawn_item_via_counter();
    }

    /// <summary>
    /// Builds a small JSON reward message and sends it as "rewardGranted" to the GameObject named
    /// "AdSystem"; when no such object exists, nothing is sent.
    /// </summary>
    private void award_offerwall_coins(int amount) {
        GameObject adsystem = GameObject.Find("AdSystem");
        if (adsystem != null) {
            const string field_quantity_key = "REWARD_AMOUNT";
            const string field_provider_key = "PROVIDER_NAME";
            // The amount is written as a quoted string, so 50 becomes "REWARD_AMOUNT":"50", and
            // the provider field is set to a fixed provider name.
            string message = "{\"" + field_quantity_key + "\":\"" + amount + "\",\"" + field_provider_key + "\":\"Tapjoy\"}";
            // DontRequireReceiver keeps Unity from logging an error when no component on the
            // object has a rewardGranted method.
            adsystem.SendMessage("rewardGranted", message, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Receives the HUD layout index from jackpot_hud_menu, 0 for the default layout and 1 to 3 for
    /// the numbered layouts.
    /// </summary>
    private void set_hud(int index) {
    }

    #endregion
}
