/*
 * Decides which bonus toast (slide-in button) is shown, and when. Awake gathers the BonusTest
 * children and creates the timers, which init relies on; init then subscribes to button, purchase,
 * gutter, collection, dialog and offer events and starts the interval timer. When that timer
 * fires, the highest-priority test whose conditions hold is shown through a coroutine, which
 * starts a duration timer that hides it. Presses, purchases, cancellations and dialogs clear the
 * active test, while gutter and speed collections force specific toasts.
 */
using UnityEngine;
using System.Collections;

public class BonusTestTimer : MonoBehaviour
{
    private const float IMPULSE_SAVE_BUTTON_DELAY = 0.5f;
    /// <summary>
    /// Pause between hiding an old toast and showing its replacement.
    /// </summary>
    private const float HIDE_TOAST_DELAY = 0.5f;

    /// <summary>
    /// Seconds between attempts to show a toast; init replaces this with TOAST_GLOBAL_COOLDOWN when
    /// the HUD menu variable is on.
    /// </summary>
    [SerializeField] private float m_bonus_interval = 5f;

    private Timer m_show_bonus_timer;
    /// <summary>
    /// Each one-shot timer gets its callback only once; these flags stop it being initialised
    /// again, after which only reset is used.
    /// </summary>
    private bool m_is_show_bonus_timer_initialized;

    private Timer m_hide_bonus_timer;
    private bool m_is_hide_bonus_timer_initialized;

    private BonusTest[] m_bonus_tests;
    private BonusTest m_active_test;

    /// <summary>
    /// Set while a pressed test waits for a purchase; it blocks new toasts until a purchase, a
    /// cancel, an ad, a dialog resolution or another button press clears it.
    /// </summary>
    private bool m_awaiting_confirmation;

    private NamedValueFloat m_toast_timer_fill;

    /// <summary>
    /// Stops a second show coroutine from starting while one is waiting; the later request is
    /// dropped, not queued.
    /// </summary>
    private bool m_show_toast_coroutine_started;

    public static int ToastCounter { get; set; }

    public void init()
    {
        ToastCounter = 0;

        BonusItemSlideInButtonsManager.on_button_pressed_event += bonus_button_pressed_listener;
        BonusItemSlideInButtonsManager.on_purchase_made_event += bonus_purchased_listener;
        BonusItemSlideInButtonsManager.on_confirmation_cancelled_event += confirmation_cancelled_listener;
        BonusItemSlideInButtonsManager.on_ad_watch_event += watch_ad_listener;
        Singleton<ItemCollector>.Instance.on_item_guttered_event += on_item_guttered_listener;
        Singleton<ItemCollector>.Instance.on_item_collected_event += on_item_collected_listener;
        ImpulseSaveDialog.on_dialog_resolved_event += on_impulse_save_dialog_resolved_listener;
        OfferPackBase.on_offer_awarded_event += on_offer_awarded_listener;

        if (ABVariables.HUD_MENU_ENABLED.Value)
        {
            m_bonus_interval = ABVariables.TOAST_GLOBAL_COOLDOWN.Value;
        }

        start_interval_timer();

        // The fill starts full; Update then sets it to remaining time over duration, so 3 of 6
        // seconds left gives 0.5.
        m_toast_timer_fill = NamedValueRegistry.Root.set_float("BonusTest.ToastTimerFill", 1f);
    }

    private void Awake()
    {
        m_bonus_tests = GetComponentsInChildren<BonusTest>();

        m_show_bonus_timer = new Timer();
        m_hide_bonus_timer = new Timer();
    }

    private void Update()
    {
        // Timers freeze outside the main screen, during mini games and while the machine is
        // paused, so toast timing counts only play time.
        if (Menus.CurrentScreen == ScreenType.Main &&
            !MonoBehaviourSingleton<MiniGameManager>.Instance.IsMiniGameShowing && 
            !MachineProxy.CurrentMachine.IsPaused)
        {
            m_show_bonus_timer.update();
            m_hide_bonus_timer.update();
        
            if (m_active_test != null)
            {
                m_toast_timer_fill.Value = m_hide_bonus_timer.get_remaining_time() / m_active_test.Duration;
            }
        }
    }

    private void OnDestroy()
    {
        BonusItemSlideInButtonsManager.on_button_pressed_event -= bonus_button_pressed_listener;
        BonusItemSlideInButtonsManager.on_purchase_made_event -= bonus_purchased_listener;
        BonusItemSlideInButtonsManager.on_confirmation_cancelled_event -= confirmation_cancelled_listener;
        BonusItemSlideInButtonsManager.on_ad_watch_event -= watch_ad_listener;
        Singleton<ItemCollector>.Instance.on_item_guttered_event -= on_item_guttered_listener;
        Singleton<ItemCollector>.Instance.on_item_collected_event -= on_item_collected_listener;
        ImpulseSaveDialog.on_dialog_resolved_event -= on_impulse_save_dialog_resolved_listener;
        OfferPackBase.on_offer_awarded_event -= on_offer_awarded_listener;
    }

    /// <summary>
    /// Every branch of show_bonus_listener either calls this or starts the show coroutine, which
    /// calls it at the end, so attempts keep being scheduled.
    /// </summary>
    private void start_interval_timer()
    {
        if (!m_is_show_bonus_timer_initialized)
        {
            m_is_show_bonus_timer_initialized = true;
            m_show_bonus_timer.init_one_shot_timer(m_bonus_interval, show_bonus_listener);
        }

        m_show_bonus_timer.reset();
    }

    private void start_duration_timer()
    {
        if (!m_is_hide_bonus_timer_initialized)
        {
            m_is_hide_bonus_timer_initialized = true;
            m_hide_bonus_timer.init_one_shot_timer(m_active_test.Duration, hide_bonus_listener);
        }

        m_hide_bonus_timer.reset(m_active_test.Duration);
    }

    /// <summary>
    /// The toast is rescheduled without showing while the FTUE tutorial is active, while a
    /// non-overridable toast still has time left, or while a confirmation is awaited.
    /// </summary>
    private void show_bonus_listener()
    {
        if (MonoBehaviourSingleton<TutorialPopup>.Instance.FTUETutorialActive)
        {
            start_interval_timer();
        }
        else if (m_active_test != null &&
                 !m_active_test.AllowsOverride && 
                 !m_hide_bonus_timer.is_expired())
        {
            start_interval_timer();
        }
        else if (m_awaiting_confirmation)
        {
            start_interval_timer();
        }
        else
        {
            BonusTest new_test = get_valid_bonus();

            if (new_test != null)
            {
                // A new toast replaces the active one only if the active test reports that the new
                // one overrides it.
                if (m_active_test == null ||
                    m_active_test.is_overridden_by(new_test))
                {
                    // If a toast is already up, it is hidden first and the new one waits
                    // HIDE_TOAST_DELAY; otherwise the new one shows at once.
                    float delay = m_active_test == null ? 0 : HIDE_TOAST_DELAY;
                    StartCoroutine(show_new_toast_coroutine(new_test, delay));
                }
                else
                {
                    start_interval_timer();
                }
            }
            else
            {
                start_interval_timer();
            }
        }
    }

    private IEnumerator show_new_toast_coroutine(BonusTest new_test, float delay)
    {
        if (m_show_toast_coroutine_started)
        {
            yield break;
        }

        m_show_toast_coroutine_started = true;

        if (m_active_test != null)
        {
            hide_bonus_listener();
        }

        yield return new WaitForSeconds(delay);

        // The test becomes active only after the delay, so while waiting, m_active_test is null
        // and the listeners see no toast.
        m_active_test = new_test;

        MonoBehaviourSingleton<BonusItemSlideInButtonsManager>.Instance.
            show_bonus_button(m_active_test.Identifier, m_active_test.PremiumItem);

        m_active_test.bonus_shown();
        // Example: with ToastCounter at 4, this test records 4 and the counter becomes 5.
        m_active_test.LastDisplayCountValue = ToastCounter;
        ++ToastCounter;

        start_duration_timer();
        start_interval_timer();

        m_show_toast_coroutine_started = false;
    }

    private BonusTest get_valid_bonus()
    {
        // The lowest nonzero Priority wins, and 0 marks a test for legacy selection. Example:
        // valid tests with priorities 3, 0 and 1 pick the 1, and ties keep the earlier child.
        int max_priority = int.MaxValue;
        BonusTest max_priority_test = null;

        for (int i = 0, cnt = m_bonus_tests.Length; i < cnt; ++i)
        {
            BonusTest current_test = m_bonus_tests[i];

            if (current_test.conditions_are_met() &&
                current_test.Priority != 0 &&
                current_test.Priority < max_priority)
            {
                max_priority_test = current_test;
                max_priority = max_priority_test.Priority;
            }
        }

        if (max_priority_test == null)
        {
            max_priority_test = get_legacy_valid_bonus();
        }

        return max_priority_test;
    }

    private BonusTest get_legacy_valid_bonus()
    {
        // Among priority-0 tests, the highest LegacyPriority wins and ties keep the earlier child;
        // presses and purchases raise LegacyPriority, which changes later picks.
        int max_priority = int.MinValue;
        BonusTest max_priority_test = null;

        for (int i = 0, cnt = m_bonus_tests.Length; i < cnt; ++i)
        {
            BonusTest current_test = m_bonus_tests[i];

            if (current_test.conditions_are_met() &&
                current_test.Priority == 0 &&
                current_test.LegacyPriority > max_priority)
            {
                max_priority_test = current_test;
                max_priority = max_priority_test.LegacyPriority;
            }
        }

        return max_priority_test;
    }

    private void hide_bonus_listener()
    {
        if (m_active_test != null)
        {
            MonoBehaviourSingleton<BonusItemSlideInButtonsManager>.Instance.hide_bonus_button_immediate(m_active_test.Identifier);
            m_active_test = null;

            m_show_bonus_timer.reset(0f);
        }
    }

    /// <summary>
    /// Pressing the active toast hides it. Tests with WaitForPurchased stay active and block new
    /// toasts, while others are released at once. Pressing any other button clears the wait flag.
    /// </summary>
    private void bonus_button_pressed_listener(string button_name, bool confirmation_opened)
    {
        if (m_active_test != null && m_active_test.Identifier == button_name)
        {
            MonoBehaviourSingleton<BonusItemSlideInButtonsManager>.Instance.hide_bonus_button_immediate(m_active_test.Identifier);

            if (m_active_test.WaitForPurchased)
            {
                // Example: a LegacyPriority of 3 becomes 4 on the press, and a later purchase adds
                // 2 to reach 6; a test that does not wait goes straight to 5.
                m_active_test.LegacyPriority = m_active_test.LegacyPriority + 1;
                m_awaiting_confirmation = true;
            }
            else
            {
                m_active_test.LegacyPriority = m_active_test.LegacyPriority + 2;
                m_active_test = null;
                m_awaiting_confirmation = false;
            }
        }
        else
        {
            m_awaiting_confirmation = false;
        }
    }

    private void bonus_purchased_listener(string button_name, string source)
    {
        if (m_active_test != null && m_active_test.Identifier == button_name)
        {
            m_active_test.LegacyPriority = m_active_test.LegacyPriority + 2;
            m_active_test = null;
        }

        m_awaiting_confirmation = false;
    }

    /// <summary>
    /// Cancelling drops the active test without raising its LegacyPriority.
    /// </summary>
    private void confirmation_cancelled_listener(string button_name)
    {
        if (m_active_test != null && m_active_test.Identifier == button_name)
        {
            m_active_test = null;
        }

        m_awaiting_confirmation = false;
    }

    private void watch_ad_listener(string button_name)
    {
        m_active_test = null;
        m_awaiting_confirmation = false;
    }

    /// <summary>
    /// A guttered puzzle or prize forces the ImpulseSave toast after IMPULSE_SAVE_BUTTON_DELAY,
    /// skipping the priority and override checks, unless that toast is already active.
    /// </summary>
    private void on_item_guttered_listener(ItemCollectable item)
    {
        if (!ABVariables.IsImpulseSaveEnabled)
        {
            return;
        }

        BonusTest impulse_save_bonus_test = get_bonus_test_by_name("ImpulseSave");
        if (item.SystemId == "Puzzle" || item.SystemId == "Prize")
        {
            if (m_active_test != impulse_save_bonus_test)
            {
                StartCoroutine(show_new_toast_coroutine(impulse_save_bonus_test, IMPULSE_SAVE_BUTTON_DELAY));
            }
        }
    }

    /// <summary>
    /// Collecting an item in the Speed group forces the CoinWallsExtension toast, but not over a
    /// non-overridable toast that still has time left.
    /// </summary>
    private void on_item_collected_listener(ItemCollectable item)
    {
        if (m_active_test != null && 
            !m_active_test.AllowsOverride  && 
            !m_hide_bonus_timer.is_expired())
        {
            return;
        }

        BonusTest coin_wall_bonus_test = get_bonus_test_by_name("CoinWallsExtension");
        if (item.GroupId == "Speed" && m_active_test != coin_wall_bonus_test)
        {
            StartCoroutine(show_new_toast_coroutine(coin_wall_bonus_test, 0f));
        }
    }

    private void on_impulse_save_dialog_resolved_listener()
    {
        m_active_test = null;
        m_awaiting_confirmation = false;
    }

    /// <summary>
    /// An offer awarded while a special-offer toast is up ends that toast's duration early, unless
    /// a product sale is active.
    /// </summary>
    private void on_offer_awarded_listener()
    {
        if (m_active_test != null && m_active_test is BonusTestSpecialOffer && !ProductSaleManager.IsAnySaleActive)
        {
            m_hide_bonus_timer.force_expiration_of_one_shot_timer();
        }
    }

    private BonusTest get_bonus_test_by_name(string name)
    {
        for (int i = 0, cnt = m_bonus_tests.Length; i < cnt; ++i)
        {
            if (m_bonus_tests[i].Identifier == name)
            {
                return m_bonus_tests[i];
            }
        }

        return null;
    }
}
