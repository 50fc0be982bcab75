using UnityEngine;
using System.Collections;

/// <summary>
/// Slot mini game. Spins come from ConsumableCount, the lever is pulled by touch or by autodrop,
/// and a win shows the same reward on every reel.
/// </summary>
public class MiniGameSlots : MiniGame
{
    #region Public events

    public static event System.Action                                   on_reels_start_spinning_event;         ///< invoked when reels start spinning
    public static event System.Action<string, string, string, int>     on_slots_payout_event;                 ///< invoked when a spin pays out a reward
    public static event System.Action                                   on_spin_purchase_dialog_shown_event;   ///< invoked when the spin purchase dialog is shown

    #endregion
    #region Public properties / functions

    public bool IsCameraTweeningOut { get; private set; }

    #endregion
    #region Private constants

    private const string INITIATE_GAME_ANIMATION_CLIP_NAME  = "SlotSpinTransition";
    private const string DISPLAY_GAME_ANIMATION_CLIP_NAME   = "SlotTreeTransition";
    private const string LIGHTS_IDLE_ANIMATION              = "idleLightTrace_Reels";
    private const string LIGHTS_REEL_SPIN_START             = "Lights_3ReelsSpin";
    private const string LIGHTS_REEL_FLASH                  = "AllCasinoLightsOn";
    private const string LIGHTS_RESET                       = "Lights_reset";
    private const float  MIN_TOUCH_DRAG_TO_ACTIVATE_LEVER   = 0.15f;
    private const float  PERCENT_DRAG_TO_ROTATE_LEVER       = 0.3f;

    private readonly string[]         LIGHTS_REEL_STOP_ANIMATION = new string[] { "Lights_2ReelsSpin", "Lights_1ReelsSpin", "Lights_0ReelsSpin" };
    private readonly Sound.SoundFX[]  REEL_STOP_SOUNDS           = new Sound.SoundFX[] { Sound.SoundFX.CasinoSlotReelStop1, Sound.SoundFX.CasinoSlotReelStop2, Sound.SoundFX.CasinoSlotReelStop3 };

    #endregion
    #region Private types

    /// <summary>
    /// Values stored as ints in the "LightStatus" named value.
    /// </summary>
    private enum LightStatusValue : int
    {
        NONE = 0,
        ODD  = 1,
        EVEN = 2,
        ALL  = 3,
    }

    #endregion
    #region Serialized private variables

    [SerializeField] private float              m_total_spin_time               = 7.0f;     ///< time in seconds that the reels would take to spin through all the options
    [SerializeField] private float              m_time_between_reel_startups    = 0.5f;     ///< time in seconds between the start of each reel spinning  
    [SerializeField] private float              m_time_between_reel_shutdowns   = 1.0f;     ///< time in seconds between the shutdown of each reel          
    [SerializeField] private float              m_time_before_last_reel_shutdown= 1.5f;     ///< time in seconds before the LAST reel slows down            
    [SerializeField] private float              m_time_before_play_lever_up_sound = 0.75f;     ///< time in seconds before the lever goes back up when a spin is initiated        
    [SerializeField] private float              m_visual_blocker_hide_game_delay = 1.65f;    ///< time in seconds before the casino objects will deactivate (to reduce overdraw). Used to allow lights to fade.
    [SerializeField] private float              m_display_game_animation_show_delay = 1.3f;    ///< time in seconds before the game animation will begin in order to give other animations time to complete

    [SerializeField] private int                m_number_of_light_changes       = 4;        ///< minimum changes of the lights if there is a win       
    [SerializeField] private float              m_time_between_light_changes    = 0.5f;     ///< time before the lights change                          
    [SerializeField] private float              m_time_between_reward_drops     = 1.0f;     ///< time between each currency drop                        
    [SerializeField] private float              m_time_before_rewards           = 2.0f;     ///< time before starting rewards dropped b/c of win
    [SerializeField] private float              m_time_before_flash_animation   = 1.0f;     ///< time before flash animation starts                                 
    [SerializeField] private float              m_dark_plane_time_to_fade_in_out = 0.5f;    ///< time in seconds it takes the dark plane to fade in or out
    [SerializeField] private float              m_gradient_time_to_fade_in_out  = 2.0f;     ///< time in seconds it takes the green gradient to fade in/out
    [SerializeField] private float              m_show_hud_delay                = 1.25f;    ///< time in seconds before HUD is shown (the time it takes the lever to turn off)

    [SerializeField] private GameObject         m_slots_camera             = null;  ///< the camera used for the slots game
    [SerializeField] private GameObject         m_camera_tween_controller  = null;  ///< object which is responsible for tweening the camera in and out for the slots game
    [SerializeField] private Reel[]             m_reels                    = null;  ///< the reels that will be spinning
    [SerializeField] private GameObject[]       m_reel_spin_effect         = null;  ///< reel spin effects for each reel
    [SerializeField] private GameObject[]       m_reel_stop_effect         = null;  ///< reel stop effects for each reel (which plays particle effects when reel stops)

    [SerializeField] private GameObject m_dark_plane           = null;  ///< dim anything that is not part of the light path of the lever
    [SerializeField] private GameObject m_gradient_ramp        = null;  ///< the main highlight that gives a visual cue that game is active
    [SerializeField] private GameObject m_visual_blocker       = null;  ///< object that covers the casino objects while the game is not showing
    [SerializeField] private Animation  m_light_animation      = null;  ///< controls the animations for the lights on the bottom (plays the flash when spin is a winner)
    [SerializeField] private Animation  m_initiate_game_animation = null; ///< animation played to bring the casino floor game closer, used to hide the cloud effect
    [SerializeField] private ParticleSystem m_initiate_game_particles = null; ///< the special effects emanating from the lights on the ball containment

    [SerializeField] private ResourceID                                     m_purchase_spins_dialog_resource_id = default(ResourceID); ///< the dialog that appears after there are 0 consumable totals
    
    #endregion
    #region Private variables

    private Lever               m_lever;                    ///< the lever on the slots HUD
    private GameObject          m_lever_button;             ///< the touchable object of the lever
    private MiniGameSlotsHUD    m_slots_hud;                ///< the loaded slots HUD
    private GameObject          m_down_button;              ///< the object touched when the touch began
    private float               m_touch_start_position;     ///< normalized vertical position where the lever drag started
    private float               m_touch_delta_position;     ///< normalized vertical distance the lever has been dragged
    private bool                m_are_reels_spinning;       ///< true while the reels are spinning

    private string                                      m_winning_reward        = string.Empty;                                     ///< the reward won by the current spin
    private System.Collections.Generic.Queue<string>    m_winning_reward_queue  = new System.Collections.Generic.Queue<string>();   ///< won rewards waiting to be activated
    private SmartValue<int>                             m_light_status_svalue   = new SmartValue<int>("LightStatus");               ///< the current status of the lights

    private LightStatusValue LightStatus
    {
        get { return (LightStatusValue)m_light_status_svalue.Value; }
        set { m_light_status_svalue.Value = (int)value; }
    }

    #endregion
    #region Overriden MonoBehaviour functions

    public override void init(Machine machine, Sound sound_manager, BonusSystem bonus_system)
    {
        base.init(machine, sound_manager, bonus_system);

        // Registered so the light status can be read and changed through the named values by name.
        m_named_values.register_value("LightStatus", (CDNamedValue)m_light_status_svalue);

        // subscribe to events
        InputManager.OnTouchResultEvent += on_touched_event_listener;
        m_bonus_system.SlotsRewardAmounts.on_level_changed_event += on_crown_level_change_listener;

        // setup reels
        for (int i = 0; i < m_reels.Length; i++)
        {
            // use a random reward identifier during setup so different reels show different icons initially
            int reward = UnityEngine.Random.Range(0, AvailableRewards.Count);
            m_reels[i].init(this, sound_manager, reward, REEL_STOP_SOUNDS[i]);

            m_reels[i].on_reel_stopped_event += single_reel_complete_listener;
        }

        // save the initial values for the camera
        var tween_position = m_slots_camera.GetComponent<TweenPosition>();
        if (tween_position != null)
        {
            // The camera's current position becomes the tween's starting point.
            tween_position.from = Camera.main.transform.position;
        }

        if (m_light_animation != null)
        {
            // stop all lighting effects
            m_light_animation.Play(LIGHTS_IDLE_ANIMATION);
        }

        if (m_dark_plane != null)
        {
            // turn off dark plane
            m_dark_plane.GetComponent<Renderer>().enabled = false;
        }


        // turn off the gradient ramp
        m_gradient_ramp.GetComponent<Renderer>().enabled = false;

        IsCameraTweeningOut = false;

        load_data();

        // Starts dropping any rewards restored by load_data after the usual delay.
        StartCoroutine(process_wins_coroutine());
        return;
    }

    /// Responsibe for shutting down the minigame when modal is destroyed.
    public override void shutdown()
    {
        InputManager.OnTouchResultEvent -= on_touched_event_listener;

        m_bonus_system.SlotsRewardAmounts.on_level_changed_event -= on_crown_level_change_listener;

        unload();
    }

    // destroys the HUD object that is loaded
    private void unload()
    {
        ResourceLoader l = ResourceLoader.find_loader(m_hud_loader_name);
        if (l != null)
            l.unload();
    }

    /// Loads the data from the user's preferences.
    protected override void load_data()
    {
        ConsumableCount          = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameSlotsConsumable), 0);

        // regular save data
        var winning_reward_queue_count = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameSlotsRewardQueueCount), 0);
        for(var i = 0; i < winning_reward_queue_count; i++)
        {
            // Item keys are the base key plus a two-digit index, e.g. item 3 is base + "03" (from
            // 100 on it is three digits). save_data must use the same "00" format or saved items
            // will not be found.
            var winning_reward_queue_item = PlayerPrefs.GetString(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameSlotsRewardQueueItem) + i.ToString("00"), string.Empty);
            if (!string.IsNullOrEmpty(winning_reward_queue_item))
            {
                m_winning_reward_queue.Enqueue(winning_reward_queue_item);
            }
        }

        // forced reward queue
        var forced_reward_queue_count = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameSlotsForcedRewardQueueCount), 0);
        for(var i = 0; i < forced_reward_queue_count; i++)
        {
            var forced_reward_queue_item = PlayerPrefs.GetString(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameSlotsForcedRewardQueueItem) + i.ToString("00"), string.Empty);
            if (!string.IsNullOrEmpty(forced_reward_queue_item))
            {
                m_forced_reward_result_queue.Enqueue(forced_reward_queue_item);
            }
        }
    }

    /// Saves the data to the user's preferences.
    protected override void save_data()
    {
        PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameSlotsConsumable), ConsumableCount);

        // winning rewards
        var count = 0;
        foreach (string reward in m_winning_reward_queue)
        {
            PlayerPrefs.SetString(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameSlotsRewardQueueItem) + count.ToString("00"), reward);
            count++;
        }
        // The count is written after the items. Leftover item keys above the count from an
        // earlier, longer queue are never read, because loading stops at the count.
        PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameSlotsRewardQueueCount), count);

        // forced reward queue
        count = 0;
        foreach (string reward in m_forced_reward_result_queue)
        {
            PlayerPrefs.SetString(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameSlotsForcedRewardQueueItem) + count.ToString("00"), reward);
            count++;
        }
        PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.MiniGameSlotsForcedRewardQueueCount), count);
    }

    public override void enable_game()
    {

        // do nothing if there are no spins remaining
        if (ConsumableCount <= 0)
        {
            return;
        }

        // the user should not be allowed to access the minigame casino during a storyboard
        if (IsGameShowing || Menus.CurrentScreen != ScreenType.Main)
        {
            return;
        }

        IsGameShowing = true;

        // pause the game
        m_machine.pause(true, false);

        // disable banner and tap here arrow which disrupt the visual aesthetic of Drop Zone.
        MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.disable_banner();
        MonoBehaviourSingleton<TapHereIndicator>.Instance.TapHereHidden = true;

        // close any other dialogs
        MonoBehaviourSingleton<DialogManager>.Instance.close_all_dialogs();

        // show background gradient
        StartCoroutine(animate_game_object_alpha_coroutine(m_gradient_ramp, 0.0f, 1.0f, m_gradient_time_to_fade_in_out));

        // display the game and the lever
        display_game();

        // hide regular HUD
        MonoBehaviourSingleton<HUDManager>.Instance.hide_hud();

        // start Casino Music
        m_sound_manager.play_sfx(Sound.SoundFX.CasinoSlotMusicStart, 0f);

        // hide any gameobjects that block the camera animation no longer needed
        if (m_visual_blocker != null)
        {
            m_visual_blocker.SetActive(false);
        }

        // animate the game camera (casino floor)
        if (m_initiate_game_animation != null)
        {
            // The clip is rewound and set to play forward because hide_game_internal leaves it at
            // speed -1.
            var state = m_initiate_game_animation[DISPLAY_GAME_ANIMATION_CLIP_NAME];
            state.time = 0.0f;
            state.speed = 1.0f;

            // Delayed so other animations can finish first.
            GameHelper.wait_to_call(this, () => m_initiate_game_animation.Play(DISPLAY_GAME_ANIMATION_CLIP_NAME), m_display_game_animation_show_delay);
        }

        // subscribe to changes in screens (stop if the screen changes)
        Menus.on_before_screen_change_event += on_before_screen_change_event_listener;

        return;
    }

    protected override void display_game()
    {
        ResourceLoader resource_loader = ResourceLoader.find_loader(m_hud_loader_name);
        // The HUD is loaded only when nothing is cached. Lever and HUD references therefore come
        // from the first load after each unload in camera_movement_complete.
        if (resource_loader != null && resource_loader.CachedResource == null)
        {
            GameObject hud = resource_loader.load();

            // reference the lever and store event
            m_lever = hud.GetComponentInChildren<Lever>();
            m_lever_button = m_lever.m_lever_button;

            m_lever.on_lever_visible_event += on_lever_visible_listener;

            m_slots_hud = hud.GetComponent<MiniGameSlotsHUD>();
            m_slots_hud.init(this);
        }

        // turn on camera
        m_slots_camera.SetActive(true);
        m_camera_tween_controller.SetActive(true);

        m_lever.show_lever();
    }

    protected override void initiate_game()
    {
        if (ConsumableCount <= 0)
        {
            return;
        }

        m_are_reels_spinning = true;

        // A spin is used up before the result is known. It is persisted by save_data in end_game.
        ConsumableCount--;

        bool is_winning_reward_invalid = false;

        // see if the user has a reward in the forced result queue
        if (m_forced_reward_result_queue.Count > 0)
        {
            m_winning_reward = m_forced_reward_result_queue.Dequeue();
            // A forced reward that get_reward_by_name cannot find is dropped. The spin then uses
            // the normal win chance instead.
            is_winning_reward_invalid = (get_reward_by_name(m_winning_reward) == null);
        }

        // invalid reward... make it nothing so it will use a random reward
        if (is_winning_reward_invalid)
        {
            m_winning_reward = null;
        }

        // if no reward determined
        if (string.IsNullOrEmpty(m_winning_reward) || is_winning_reward_invalid)
        {
            // determine chance of winning
            bool won = m_bonus_system.SlotsWinRate.get_random_chance();

            // if so determine what they should win
            if (won)
            {
                m_winning_reward = determine_reward();
            }
        }

        // determine what the reels will show (pass the winning reward, will set all reels to spin to the correct reward)
        start_spinning();

        // dim any other parts of the casino floor
        StartCoroutine(animate_game_object_alpha_coroutine(m_dark_plane, 0.0f, 1.0f, m_dark_plane_time_to_fade_in_out));

        // play SFX initiate
        m_sound_manager.play_sfx(Sound.SoundFX.CasinoSlotLeverDown, 0);
        m_sound_manager.play_sfx(Sound.SoundFX.CasinoSlotLeverUp, m_time_before_play_lever_up_sound);

        if (m_initiate_game_particles != null)
        {
            m_initiate_game_particles.Play();

        }
    }

    protected override void end_game()
    {
        // stop spinning reels looping sound
        m_sound_manager.stop_sfx_looping(Sound.SoundFX.CasinoSlotSpinningLoop);

        // remove the dark plane
        StartCoroutine(animate_game_object_alpha_coroutine(m_dark_plane, 1.0f, 0.0f, m_dark_plane_time_to_fade_in_out));

        if (!string.IsNullOrEmpty(m_winning_reward))
        {
            // see if it can drop immediately
            if (m_winning_reward == "SlotChips" ||
                m_winning_reward == "CoinSlot")
            {
                activate_reward(m_winning_reward);
                save_data();
            }
            else
            {
                m_winning_reward_queue.Enqueue(m_winning_reward);
            }

            // The reward name must resolve here; a name that is not found makes Reward throw.
            int amount = get_reward_by_name(m_winning_reward).Reward.get_reward_amount();

            m_slots_hud.play_reward_animation(m_winning_reward, amount);

            // let people know the result
            if (on_slots_payout_event != null)
            {
                on_slots_payout_event("SpinResult", m_winning_reward, string.Empty, amount);
            }

            // Clearing here is what stops a win from repeating, because initiate_game keeps the
            // old value when the forced queue is empty and the random roll loses.
            m_winning_reward = string.Empty;
        }

        save_data();

        // determine if reset is need (if 0 - autodrop should reset and ask for money... else... game can continue)
        if (ConsumableCount <= 0)
        {
            if (m_machine.IsAutodropOn)
            {
                hide_game_internal();
            }
            else
            {
                // show payment option
                StartCoroutine(wait_to_show_spin_purchase_dialog(m_slots_hud.get_reward_animation_time()));
            }
        }
        else
        {
            // Shows the lever again for the next spin while spins remain.
            display_game();
        }

        m_are_reels_spinning = false;

        // reverse the game start animation (move the camera back)
        if (m_initiate_game_animation != null)
        {
            // Plays the camera clip backwards from its end to return the camera.
            var state           = m_initiate_game_animation[ INITIATE_GAME_ANIMATION_CLIP_NAME ];
            state.time   = state.length;
            state.speed  = -1.0f;

            m_initiate_game_animation.Play(INITIATE_GAME_ANIMATION_CLIP_NAME);
        }

        return;
    }

    /// Shows the spin purchase dialog and listens for when it is closed.
    IEnumerator wait_to_show_spin_purchase_dialog(float time)
    {        
        // Waits for the reward animation so the dialog does not cover it.
        yield return new WaitForSeconds(time);

        GameObject spin_purchase_gameobject = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_purchase_spins_dialog_resource_id);
        DialogBase spin_purchase_dialog     = spin_purchase_gameobject.GetComponent<DialogBase>();

        spin_purchase_dialog.on_destroy_event += on_spin_purchase_dialog_destroy_event_listener;

        if( on_spin_purchase_dialog_shown_event != null )
            on_spin_purchase_dialog_shown_event();
    }

    private void on_spin_purchase_dialog_destroy_event_listener(DialogBase obj)
    {
        // A dialog closed after the game has already gone away does nothing.
        if (IsGameShowing)
        {
            if (ConsumableCount <= 0)
            {
                hide_game_internal();
            }
            else
            {
                display_game();
            }
        }
    }

    public override void hide_game()
    {
        // do not put away the game if spinning
        if (m_are_reels_spinning)
        {
            return;
        }

        hide_game_internal();
    }

    protected override void hide_game_internal()
    {
        if (m_initiate_game_animation != null)
        {
            var state           = m_initiate_game_animation[ DISPLAY_GAME_ANIMATION_CLIP_NAME ];
            state.time   = state.length;
            state.speed  = -1.0f;

            m_initiate_game_animation.Play(DISPLAY_GAME_ANIMATION_CLIP_NAME);
        }

        // de-pause the game
        m_machine.pause(false, false);

        // re-enable banner and tap here
        MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.enable_banner(true);
        MonoBehaviourSingleton<TapHereIndicator>.Instance.TapHereHidden = false;

        // turn off lever
        m_lever.hide_lever();

        // turn off camera
        m_camera_tween_controller.SetActive(false);

        // bring back regular HUD
        GameHelper.wait_to_call(this, MonoBehaviourSingleton<HUDManager>.Instance.show_hud, m_show_hud_delay);

        // Touches are ignored from here until camera_movement_complete clears the flag.
        IsCameraTweeningOut = true;

        return_to_idle_animation();

        LightStatus = LightStatusValue.NONE;

        // unsubscribe from changes in screens (stop if the screen changes)
        Menus.on_before_screen_change_event -= on_before_screen_change_event_listener;

        // fade out the green shadow behind the action covering the floor
        StartCoroutine(animate_game_object_alpha_coroutine(m_gradient_ramp, 1.0f, 0.0f, m_gradient_time_to_fade_in_out));

        // display any hidden unactivated rewards
        StartCoroutine(process_wins_coroutine());

        // hide any gameobjects remaining to reduce overdraw
        if (m_visual_blocker != null)
        {
            // Delayed so the lights can fade before the blocker covers them.
            GameHelper.wait_to_call(this, () => m_visual_blocker.SetActive(true), m_visual_blocker_hide_game_delay);
        }
    }

    #endregion
    #region Private functions
    private IEnumerator process_wins_coroutine()
    {
        // wait after lever down before play the drops (makes it look more realistic)
        yield return new WaitForSeconds(m_time_before_rewards);

        while (m_winning_reward_queue.Count > 0)
        {
            var reward = m_winning_reward_queue.Dequeue();

            if (!string.IsNullOrEmpty(reward))
            {
                activate_reward(reward);
                save_data();

                // pause between currency drops
                yield return new WaitForSeconds(m_time_between_reward_drops);
            }
        }

        yield break;
    }

    private IEnumerator animate_game_object_alpha_coroutine(GameObject fade_object, float start_alpha, float end_alpha, float total_time)
    {
        if (fade_object == null)
        {
            yield break;
        }

        // The renderer is enabled first because init and earlier fade-outs leave it disabled.
        fade_object.GetComponent<Renderer>().enabled = true;

        Color plane_color = fade_object.GetComponent<Renderer>().material.color;
        // Progress runs from 0 to 1 at deltaTime / total_time per frame, e.g. 0.5 s at 60 fps is
        // about 30 steps. A total_time of zero ends after one frame, because the step becomes
        // infinite.
        float inverse_total_time = 1.0f / total_time;

        for (var t = 0.0f; t < 1.0f; t += (Time.deltaTime * inverse_total_time))
        {
            plane_color.a = Mathf.Lerp(start_alpha, end_alpha, t);
            fade_object.GetComponent<Renderer>().material.color = plane_color;
            yield return new WaitForEndOfFrame();
        }

        plane_color.a = end_alpha;
        fade_object.GetComponent<Renderer>().material.color = plane_color;

        // A fade to zero also disables the renderer so the invisible object is not drawn.
        if (Mathf.Approximately(end_alpha, 0.0f))
        {
            fade_object.GetComponent<Renderer>().enabled = false;
        }
    }

    private void on_before_screen_change_event_listener(ScreenType old_screen, ScreenType new_screen, bool forced_change)
    {
        if (m_slots_hud != null)
        {
            if (new_screen == ScreenType.Main)
            {
                m_slots_hud.gameObject.SetActive(true);
            }
            else
            {
                m_slots_hud.gameObject.SetActive(false);
            }
        }
    }

    private void camera_movement_complete()
    {
        // Acts only at the end of a tween out. Clearing IsGameShowing here is what lets
        // enable_game open the game again.
        if (IsCameraTweeningOut)
        {

            unload();

            m_slots_camera.SetActive(false);
            IsCameraTweeningOut = false;

            IsGameShowing = false;
        }
    }

    private void start_spinning()
    {
        // determine what to show on the reels
        MiniGameReward[] rewards = new MiniGameReward[m_reels.Length];

        // if the winning reward not empty, set all reels to that
        if (!string.IsNullOrEmpty(m_winning_reward))
        {
            for (int i = 0; i < rewards.Length; i++)
            {
                rewards[i] = get_reward_by_name(m_winning_reward);

                if (rewards[i] == null)
                {
                    Debug.LogError("reward not found/unlocked yet! " + m_winning_reward, this);
                    return;
                }
            }
        }
        else
        {
            int[] random_reward_identifiers = new int[m_reels.Length];
            bool same = true;
            for (int i = 0; i < random_reward_identifiers.Length; i++)
            {
                random_reward_identifiers[i] = UnityEngine.Random.Range(0, AvailableRewards.Count);
                if (i > 0)
                {
                    if (random_reward_identifiers[i] != random_reward_identifiers[i - 1])
                    {
                        same = false;
                    }
                }
            }

            // Ensures a losing spin never shows a matching line by rerolling only the last reel
            // until it differs from the one before it. A single reel cannot match anything, so the
            // loop exits at once.
            while (same)
            {
                if (random_reward_identifiers.Length < 2)
                {
                    same = false;
                    break;
                }
                else
                {
                    random_reward_identifiers[random_reward_identifiers.Length - 1] = UnityEngine.Random.Range(0, AvailableRewards.Count);
                    if (random_reward_identifiers[random_reward_identifiers.Length - 1] != random_reward_identifiers[random_reward_identifiers.Length - 2])
                    {
                        same = false;
                    }
                }
            }

            for (int i = 0; i < random_reward_identifiers.Length; i++)
            {
                rewards[i] = AvailableRewards[random_reward_identifiers[i]];
            }
        }

        // spin reels
        if (on_reels_start_spinning_event != null)
        {
            on_reels_start_spinning_event();
        }

        StartCoroutine(start_spinning(rewards));
    }

    private IEnumerator start_spinning(MiniGameReward[] rewards)
    {
        float time_spinning = 0.0f;
        var rewards_final = rewards;

        // reset the lights first so that the player knows the game is initiated
        yield return StartCoroutine(play_reset_animation());

        if (m_light_animation != null)
        {
            m_light_animation.Play(LIGHTS_REEL_SPIN_START);
        }

        // animate the game camera (casino floor)
        if (m_initiate_game_animation != null)
        {
            // Only the speed is reset. end_game's reverse play ended at time 0, so the clip starts
            // from the beginning again.
            var state = m_initiate_game_animation[INITIATE_GAME_ANIMATION_CLIP_NAME];
            state.speed = 1.0f;

            m_initiate_game_animation.Play(INITIATE_GAME_ANIMATION_CLIP_NAME);

            // The reels wait for the camera move-in to finish before spinning.
            yield return new WaitForSeconds(state.length);
        }

        // begin spinning the reels after camera is moved closer.
        m_sound_manager.play_sfx_looping(Sound.SoundFX.CasinoSlotSpinningLoop, 0f);

        // With 0.5 s spacing and three reels, this phase lasts about 1.5 s. The reels start at 0,
        // 0.5 and 1.0 s. The remaining spin time is then about 7.0 - 1.5 = 5.5 s.
        while (time_spinning <= m_time_between_reel_startups * m_reels.Length)
        {
            for (int i = 0; i < m_reels.Length; i++)
            {
                if (time_spinning >= m_time_between_reel_startups * i)
                {
                    if (!m_reels[i].IsSpinning)
                    {
                        m_reels[i].start_spin(rewards_final[i]);
                    }
                }

                if (m_reel_spin_effect.is_index_valid(i))
                {
                    m_reel_spin_effect[i].SetActive(true);
                }
            }

            time_spinning += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // count how much time is remaining to spin
        float time_remaining = m_total_spin_time - time_spinning;

        // The win flag compares only the first three entries, so this needs at least three reels;
        // the three-entry stop sound and stop light arrays also cap the reel count at three.
        StartCoroutine(handle_spin_down(time_remaining, rewards_final[0] == rewards_final[1] && rewards_final[0] == rewards_final[2]));

        yield break;
    }

    private IEnumerator handle_spin_down(float time_remaining, bool win)
    {
        // wait until the spin is complete
        yield return new WaitForSeconds(time_remaining);

        // Reels stop one after another. The gap after reel 0 is m_time_between_reel_shutdowns (1.0
        // s), after reel 1 it is m_time_before_last_reel_shutdown (1.5 s), and after the last reel
        // it is that reel's own SpinDownTime. Only then does its stop light play.
        for (int i = 0; i < m_reels.Length; i++)
        {
            m_reels[i].start_spin_down();

            if (i == 0)
            {
                yield return new WaitForSeconds(m_time_between_reel_shutdowns);
            }
            else if (i == 1)
            {
                yield return new WaitForSeconds(m_time_before_last_reel_shutdown);
            }
            else
            {
                yield return new WaitForSeconds(m_reels[i].SpinDownTime);
            }

            // play lights reel effect
            if (m_light_animation != null)
            {
                m_light_animation.Play(LIGHTS_REEL_STOP_ANIMATION[i]);

            }

            if (m_reel_spin_effect.is_index_valid(i))
            {
                m_reel_spin_effect[i].SetActive(false);
            }

            if (m_reel_stop_effect.is_index_valid(i))
            {
                m_reel_stop_effect[i].SetActive(true);
            }
        }

        // pause before starting flash
        yield return new WaitForSeconds(m_time_before_flash_animation);

        // start flash animation
        StartCoroutine(play_flash_animation(win));

        // turn off particle effects
        for (int i = 0; i < m_reel_stop_effect.Length; i++)
        {
            m_reel_stop_effect[i].SetActive(false);
        }
    }

    private IEnumerator play_flash_animation(bool win)
    {
        // only play "winning sfx" if user won
        if (win)
        {
            m_sound_manager.play_sfx(Sound.SoundFX.CasinoSlotWinning);
        }

        // cycle the lights first
        yield return StartCoroutine(play_reset_animation());

        if (m_light_animation != null)
        {
            m_light_animation.Play(LIGHTS_REEL_FLASH);
            var flash_animation = m_light_animation.GetClip(LIGHTS_REEL_FLASH);

            // play the animation
            yield return new WaitForSeconds(flash_animation.length);
        }

        // blink for winning reward
        if (win)
        {
            for (int i = 0; i < m_number_of_light_changes; i++)
            {
                // Alternates EVEN and ODD, starting with EVEN from NONE. The defaults give 4
                // changes at 0.5 s, about 2 s of blinking.
                LightStatus = LightStatus == LightStatusValue.EVEN ? LightStatusValue.ODD : LightStatusValue.EVEN;
                yield return new WaitForSeconds(m_time_between_light_changes);

                // ALL means the lever was grabbed during the blink, so the blinking stops.
                if (LightStatus == LightStatusValue.ALL)
                {
                    break;
                }
            }
        }

        // if the lights somehow got changed, put them back
        if (LightStatus != LightStatusValue.ALL)
        {
            m_sound_manager.play_sfx(Sound.SoundFX.CasinoSlotMusicStart, 0f);
            LightStatus = LightStatusValue.NONE;
            return_to_idle_animation();
        }
    }

    private IEnumerator play_reset_animation()
    {
        if (m_light_animation != null)
        {
            m_light_animation.Play(LIGHTS_RESET);

            var reset_animation = m_light_animation.GetClip(LIGHTS_RESET);

            // play the animation
            yield return new WaitForSeconds(reset_animation.length);

        }
    }

    private void return_to_idle_animation()
    {
        if (m_light_animation != null)
        {
            m_light_animation.Play(LIGHTS_IDLE_ANIMATION);
        }

        if (m_initiate_game_particles != null)
        {
            m_initiate_game_particles.Stop();
        }
    }

    private void single_reel_complete_listener()
    {
        bool is_done = true;

        for (int i = 0; i < m_reels.Length; i++)
        {
            if (m_reels[i].IsSpinning)
            {
                is_done = false;
                break;
            }
        }

        if (is_done)
        {
            end_game();
        }
    }

    /// Resets the lever position and sets all values back to their defaults.
    /// <param name="initiated_spin"> if the spin was initiated by pulling the lever down far enough.  If so, the lever will retract down into casino floor</param>
    private void reset_lever(bool initiated_spin)
    {
        m_lever.reset_lever_animation(initiated_spin);
        m_down_button = null;
        m_touch_start_position = 0.0f;
        m_touch_delta_position = 0.0f;
    }

    private void on_crown_level_change_listener(int level)
    {
        // Copied before the update so that newly unlocked rewards can be detected.
        var previous_rewards = new System.Collections.Generic.List<MiniGameReward>(AvailableRewards);

        // update the list of available rewards
        update_available_rewards();

        // check for any new rewards
        if (previous_rewards.Count < AvailableRewards.Count)
        {
            // was the save required
            var save_required = false;

            // compare the lists
            for (int i = 0; i < AvailableRewards.Count; i++)
            {
                if (!previous_rewards.Contains(AvailableRewards[i]))
                {
                    // add to the queue the reward was just unlocked
                    m_forced_reward_result_queue.Enqueue(AvailableRewards[i].Reward.Identifier);

                    // mark save
                    save_required = true;
                }
            }

            if (save_required)
            {
                save_data();
            }
        }

        // Reel icons are rebuilt to reflect the changed reward list.
        for (int i = 0; i < m_reels.Length; i++)
        {
            m_reels[i].reset_reel_icons();
        }
    }

    private void on_touched_event_listener(System.Collections.Generic.List<TouchResult> touch_results)
    {
        // do nothing if not displayed and during spin
        if (!IsGameShowing || m_are_reels_spinning || IsCameraTweeningOut)
        {
            return;
        }

        // began touch event
        if (touch_results[0].Phase == TouchPhase.Began)
        {
            m_down_button   = touch_results[0].TouchedObject;

            // ignore every touch guy that isn't the lever
            if( m_down_button != m_lever_button )
                return;

            m_touch_start_position = NormalizedScreenCoordinates.from_pixel(touch_results[0].ScreenTouchPosition).y;

            // stop the game idle... bring spotlight down
            LightStatus = LightStatusValue.ALL;
            // Stops every coroutine on this component: the reward drops, fades, flash and blink
            // sequences. Rewards still in the queue stay there, and hide_game_internal starts
            // process_wins_coroutine again.
            StopAllCoroutines();

            StartCoroutine(play_reset_animation());

            if (m_initiate_game_particles != null)
            {
                m_initiate_game_particles.Play();
            }
        }
        // ended touch event
        else if (touch_results[0].Phase == TouchPhase.Ended)
        {
            if (m_down_button == m_lever_button)
            {
                if (m_touch_delta_position > MIN_TOUCH_DRAG_TO_ACTIVATE_LEVER)
                {
                    initiate_game();
                }
                else
                {
                    return_to_idle_animation();
                }

                LightStatus = LightStatusValue.NONE;

                // Passes whether the pull started a spin, which decides if the lever retracts into
                // the floor.
                reset_lever(m_touch_delta_position > MIN_TOUCH_DRAG_TO_ACTIVATE_LEVER);
            }
        }
        // stationary or moved event
        else
        {
            // not touching lever
            if (m_down_button != m_lever_button)
            {
                return;
            }

            // touch moved outside lever object
            if (touch_results[0].TouchedObject != m_down_button)
            {
                if (m_touch_delta_position > MIN_TOUCH_DRAG_TO_ACTIVATE_LEVER)
                {
                    initiate_game();
                }
                else
                {
                    return_to_idle_animation();
                }

                LightStatus = LightStatusValue.NONE;

                reset_lever(m_touch_delta_position > MIN_TOUCH_DRAG_TO_ACTIVATE_LEVER);

                return;
            }

            // Grows as the touch moves to a lower normalized y than where the drag was anchored.
            // Rotation is delta / 0.3, so a drag of 0.15 gives 0.5 and a drag of 0.3 gives 1.0.
            // The lever only fires when the drag is strictly greater than 0.15.
            m_touch_delta_position = m_touch_start_position - NormalizedScreenCoordinates.from_pixel( touch_results[0].ScreenTouchPosition ).y;

            // Moving back past the anchor moves the anchor to the current point, so the next drag
            // is measured from there rather than from the first touch.
            if (m_touch_delta_position <= 0)
            {
                m_touch_start_position = NormalizedScreenCoordinates.from_pixel( touch_results[0].ScreenTouchPosition ).y;
            }

            m_lever.set_lever_rotation(m_touch_delta_position / PERCENT_DRAG_TO_ROTATE_LEVER);
        }
    }

    private void on_lever_visible_listener(bool showing_lever)
    {
        // initiate the game on autodrop when lever first appears
        if (showing_lever && m_machine.IsAutodropOn)
        {
            initiate_game();
            // true retracts the lever as it does after a real pull.
            reset_lever(true);
        }
    }

    #endregion
}
