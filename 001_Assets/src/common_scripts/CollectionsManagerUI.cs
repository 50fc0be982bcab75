/*
 * Handles the game-wide side of collections by publishing prize button particle, reward popup and
 * prize selection state as root named values and reacting to collection events. Each received
 * trinket or treasure turns the particles on for a fixed time, and a counter keeps them on while
 * any timer still runs. A tier increase enables a tier-complete interstitial and plays a timed
 * sequence: a redirect to the prizes screen, a tier gained popup, then a sound, with longer waits
 * on iOS. It also opens the unlock tiers dialog, either directly or behind a six-day cooldown, and
 * the featured new prize line dialog. set_handlers must be called before init, which subscribes to
 * events and reads the collections manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectionsManagerUI : MonoBehaviourSingleton<CollectionsManagerUI>
{
    private const float MAX_DELTA_Y_FOR_BUTTON_PRESS = 11.0f;

    const string TIER_GAINED_POPUP = "PrizeLineTierGained";

    const float REWARD_UNLOCK_DELAY_DEFAULT = 0.45f;
    const float REWARD_UNLOCK_DELAY_IPHONE = 1.75f;
    const float REWARD_UNLOCKED_POPUP_DELAY_DEFAULT = 0.35f;
    const float REWARD_UNLOCKED_POPUP_DELAY_IPHONE = 1.25f;
    const float REWARD_UNLOCKED_SOUND_FX_DELAY_DEFAULT = 0.25f;
    const float REWARD_UNLOCKED_SOUND_FX_DELAY_IPHONE = 1.13f;
    const float REWARD_UNLOCKED_TIER_SWITCH_DELAY_DEFAULT = 0.25f;
    const float REWARD_UNLOCKED_TIER_SWITCH_DELAY_IPHONE = 2.15f;
    const float REWARD_UNLOCKED_FINAL_DELAY = 0.4f;
    const float TRINKET_RECEIVED_PRIZE_BUTTON_PARTICLES_DURATION = 2.0f;
    const float TREASURE_RECEIVED_PRIZE_BUTTON_PARTICLES_DURATION = 3.0f;
    const float SELECTED_LOCK_BOX_Z_OFFSET = 0.001f;

	/// <summary>
	/// Static references given through set_handlers; of these, only s_dialog_manager is
	/// null-checked before use.
	/// </summary>
	private static CollectionsManager s_collections_manager = null;
    private static DialogManager s_dialog_manager = null;
    private static PopupManager s_popup_manager = null;
    private static DozerDollarManager s_dozer_dollar_manager = null;
    private static MiniGameManager s_mini_game_manager = null;
    [SerializeField] private GameObject m_unlock_tier_popup_dialog;
    [SerializeField] private GameObject m_new_prize_line_added_dialog_prefab = null;
    /// <summary>
    /// Count of particle timers still running from the trinket and treasure coroutines; particles
    /// switch off only when it drops to 0.
    /// </summary>
    private int m_prizes_received_queue;
    /// <summary>
    /// Makes init_collection_display_lists act only once.
    /// </summary>
    private bool m_display_lists_setup = false;

    /// <summary>
    /// Static root named values created in Awake; the static properties below read and write them,
    /// so they need Awake to have run.
    /// </summary>
    private static NamedValueBool m_prize_button_particles_active;
    public static bool PrizeButtonParticlesActive
    {
        get { return m_prize_button_particles_active.Value; }
        set
        { m_prize_button_particles_active.Value = value; }
    }

    private static NamedValueBool m_reward_unlocked_popup_active;
    public static bool RewardUnlockedPopupActive
    {
        get { return m_reward_unlocked_popup_active.Value; }
        set
        { m_reward_unlocked_popup_active.Value = value; }
    }

    private static NamedValueString m_reward_unlocked_popup_text;
    public static string RewardUnlockedPopupText
    {
        get { return m_reward_unlocked_popup_text.Value; }
        set
        { m_reward_unlocked_popup_text.Value = value; }
    }

    /// <summary>
    /// Plain static flag, not a named value; when true, the tier unlock sequence skips opening the
    /// prizes screen.
    /// </summary>
    private static bool s_ignore_player_redirects = false;
    public static bool IgnorePlayerRedirects
    {
        get { return s_ignore_player_redirects; }
        set
        { s_ignore_player_redirects = value; }
    }

    /// <summary>
    /// Backed by root named values that Awake creates under CollectionsManagerUI names.
    /// </summary>
    private NamedValueObject m_selected_prize_prefab;
    public GameObject SelectedPrizePrefab
    {
        get { return m_selected_prize_prefab.Value; }
        set
        { m_selected_prize_prefab.Value = value; }
    }

    private NamedValueBool m_show_info_box;
    public bool ShowInfoBox
    {
        get { return m_show_info_box.Value; }
        set { m_show_info_box.Value = value; }
    }

    private NamedValueBool m_is_prize_selected;
    public bool IsPrizeSelected
    {
        get { return m_is_prize_selected.Value; }
        set { m_is_prize_selected.Value = value; }
    }

    private NamedValueBool m_is_tier_selected;
    public bool IsTierSelected
    {
        get { return m_is_tier_selected.Value; }
        set { m_is_tier_selected.Value = value; }
    }

    /// <summary>
    /// Registers this object as the singleton and creates every root named value with its default
    /// of false, an empty string or null.
    /// </summary>
    void Awake()
    {
        MonoBehaviourSingleton<CollectionsManagerUI>.Instance = this;

        m_prize_button_particles_active = NamedValueRegistry.Root.set_bool("CollectionsManagerUI.PrizeButtonParticlesActive", false);
        m_reward_unlocked_popup_active = NamedValueRegistry.Root.set_bool("CollectionsManagerUI.RewardUnlockedPopupActive", false);
        m_reward_unlocked_popup_text = NamedValueRegistry.Root.set_string("CollectionsManagerUI.RewardUnlockedPopupText", string.Empty);
        m_selected_prize_prefab = NamedValueRegistry.Root.set_object("CollectionsManagerUI.SelectedPrizePrefab", null);
        m_show_info_box = NamedValueRegistry.Root.set_bool("CollectionsManagerUI.ShowInfoBox", false);
        m_is_prize_selected = NamedValueRegistry.Root.set_bool("CollectionsManagerUI.IsPrizeSelected", false);
        m_is_tier_selected = NamedValueRegistry.Root.set_bool("CollectionsManagerUI.IsTierSelected", false);
    }

    public static void set_handlers(CollectionsManager collections_manager, DialogManager dialog_manager, PopupManager popup_manager, DozerDollarManager dozer_dollar_manager, MiniGameManager mini_game_manager)
    {
        s_dialog_manager = dialog_manager;
        s_collections_manager = collections_manager;
        s_popup_manager = popup_manager;
        s_dozer_dollar_manager = dozer_dollar_manager;
        s_mini_game_manager = mini_game_manager;
    }

	/// <summary>
	/// Each call adds the handlers to the events again, so it should run once.
	/// </summary>
	public void init()
	{
        Collection.on_prize_bonus_level_changed_event += on_prize_bonus_level_changed_listener;

        CollectionsManager.on_trinket_received_event += on_trinket_received_listener;
        KompuGacha.Instance.on_treasure_collected_event += on_treasure_received_listener;
        init_collection_display_lists(s_collections_manager.Collections);
    }

    /// <summary>
    /// The Conditional attribute drops calls to this method unless UNITY_EDITOR is defined, so the
    /// check runs only in the editor.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (m_unlock_tier_popup_dialog == null)
        {
            Debug.LogError("m_unlock_tier_popup_dialog not hooked up!", this);
        }
    }

	/// <summary>
	/// Guarded by m_display_lists_setup, so only the first call gets past the check; its body just
	/// sets that flag.
	/// </summary>
	public void init_collection_display_lists(Collection[] collections)
	{
        if (m_display_lists_setup)
        {
            return;
        }
        m_display_lists_setup = true;
	}

    void on_trinket_received_listener()
	{
        StartCoroutine(trinket_received_coroutine());
    }

    /// <summary>
    /// Example: a trinket at 0 s and a treasure at 1 s raise the count to 2; at 2 s it falls to 1
    /// and particles stay on; at 4 s it reaches 0 and they turn off.
    /// </summary>
    IEnumerator trinket_received_coroutine()
    {
        m_prizes_received_queue++;
        PrizeButtonParticlesActive = true;
        yield return new WaitForSeconds(TRINKET_RECEIVED_PRIZE_BUTTON_PARTICLES_DURATION);
        m_prizes_received_queue--;
        if (m_prizes_received_queue <= 0)
        {
            PrizeButtonParticlesActive = false;
        }
    }

    void on_treasure_received_listener(KompuGacha.Treasure treasure)
    {
        StartCoroutine(treasure_received_coroutine());
    }

    /// <summary>
    /// Differs only in holding the particles for 3 seconds instead of 2.
    /// </summary>
    IEnumerator treasure_received_coroutine()
    {
        // Same as trinket.
        m_prizes_received_queue++;
        PrizeButtonParticlesActive = true;
        yield return new WaitForSeconds(TREASURE_RECEIVED_PRIZE_BUTTON_PARTICLES_DURATION);
        m_prizes_received_queue--;
        if (m_prizes_received_queue <= 0)
        {
            PrizeButtonParticlesActive = false;
        }
    }

    /// <summary>
    /// Minimum gap in days between popups opened by show_popup_for_bonus_button_hit;
    /// show_unlock_tiers_popup records the time they are measured from.
    /// </summary>
    const double TIER_POPUP_COOLDOWN_DAYS = 6.0;
	/// <summary>
	/// Opens the unlock tiers popup unless the collection is null, Dozer Dollars are locked, a tier
	/// unlock is already available, or the last popup was under six days ago.
	/// </summary>
	public void show_popup_for_bonus_button_hit(Collection collection)
	{
        if (collection == null)
        {
            return;
        }

        if (s_dozer_dollar_manager.DozerDollarsFeatureLocked)
        {
            return;
        }

        if (collection.is_tier_unlock_available())
        {
            return; // Don't show popup if purchasable.
        }

        // A stored date of DateTime.MinValue makes the span far over six days, so the popup can
        // show; a date 4 days ago gives 4 < 6 and skips it, while 7 days ago lets it through.
        System.DateTime time_since_last_pop = TimeUtility.get_date_from_key("tier_popup_time", System.DateTime.MinValue);
        System.TimeSpan span = System.DateTime.Now.Subtract(time_since_last_pop);        
        if (span.TotalDays < TIER_POPUP_COOLDOWN_DAYS)
        {
            return;
        }

        show_unlock_tiers_popup(collection);
    }

    /// <summary>
    /// Opens the dialog with the collection's prize line type and the tier unlock cost taken from
    /// ABVariables.
    /// </summary>
    public void show_unlock_tiers_popup(Collection collection)
    {
        if (collection == null)
        {
            return;
        }

        if (s_dialog_manager != null)
        {
            s_dialog_manager.open_from_prefab(m_unlock_tier_popup_dialog, new Dictionary<DialogParamType, object>()
				{
					{ DialogParamType.PrizeCollectionName, collection.PrizeLineType },
					{ DialogParamType.DozerDollarCost, ABVariables.PREMIUM_CURRENCY_COST_PRIZE_LINE_TIER_UNLOCK.Value }
				});
        }

        // Saved for any non-null collection, even with no dialog manager set, and restarts the
        // six-day cooldown whether the popup came from a direct tap or the automatic path.
        TimeUtility.save_date_with_key("tier_popup_time", System.DateTime.Now);
    }

    /// <summary>
    /// Returns true only when some collection is flagged for the featured dialog and the prefab is
    /// set; the first flagged collection in array order is used.
    /// </summary>
    public bool try_show_new_prizeline_dialog()
    {
        Collection featured = System.Array.Find(s_collections_manager.Collections, x => x.FeaturedNewPrizeLineDialogEnabled);
        if (featured == null)
        {
            return false;
        }

        if (m_new_prize_line_added_dialog_prefab == null)
        {
            return false;
        }

        // Expects the opened dialog to carry a FeaturedNewPrizeLineDialog and the collection to
        // have at least one item prefab, whose first entry is the display object.
        FeaturedNewPrizeLineDialog new_prize_dialog = MonoBehaviourSingleton<DialogManager>.Instance.open_from_prefab(m_new_prize_line_added_dialog_prefab, new Dictionary<DialogParamType, object>()
        {
            { DialogParamType.DisplayObjectPrefab, featured.ItemPrefabs[0].gameObject }
        }).GetComponent<FeaturedNewPrizeLineDialog>();
        new_prize_dialog.set_prize_line(featured);
        return true;
    }

    /// <summary>
    /// Acts only on tier increases; an equal or lower tier does nothing.
    /// </summary>
    private void on_prize_bonus_level_changed_listener(string prize_line_name, int tier_before, int tier_now)
    {
        if (tier_before < tier_now)
        {
            // The interstitial placement is enabled only if one is found under this name.
            Interstitial tier_complete = InterstitialInfo.get_placement("PrizeTierCompleteInterstitial");
            if (tier_complete != null)
            {
                tier_complete.enable();
            }

            Collection collection = s_collections_manager.find_collection_by_type(prize_line_name);
            if (collection != null)
            {
                // Passes the new tier and the collection's limit for the popup text; a prize line
                // that finds no collection gets no sequence.
                StartCoroutine(unlocking_display_coroutine(tier_now, collection.TierLimit));
            }
        }
    }

    /// <summary>
    /// Default waits total 0.45+0.35+0.25+0.25+0.4 = 1.7 s, and iOS waits total
    /// 1.75+1.25+1.13+2.15+0.4 = 6.68 s; nothing follows the last two waits, so they only delay the
    /// coroutine's end.
    /// </summary>
    IEnumerator unlocking_display_coroutine(int tier, int tier_limit)
    {
        if (Platforms.platform == Platform.IOS)
        {
            yield return new WaitForSeconds(REWARD_UNLOCK_DELAY_IPHONE);
        }
        else
        {
            yield return new WaitForSeconds(REWARD_UNLOCK_DELAY_DEFAULT);
        }
        // Skips the redirect when redirects are suppressed or a mini game is showing; the popup
        // and sound still follow.
        if (!IgnorePlayerRedirects && !s_mini_game_manager.IsMiniGameShowing)
        {
            MonoBehaviourSingleton<Menus>.Instance.open_prizes_screen(0);
        }

        if (Platforms.platform == Platform.IOS)
        {
            yield return new WaitForSeconds(REWARD_UNLOCKED_POPUP_DELAY_IPHONE);
        }
        else
        {
            yield return new WaitForSeconds(REWARD_UNLOCKED_POPUP_DELAY_DEFAULT);
        }
        // Example: tier 2 with limit 3 sets "Tier 2 of 3 unlocked!" before the popup is requested.
        RewardUnlockedPopupText = "Tier " + tier + " of " + tier_limit + " unlocked!";
        s_popup_manager.request_popup(false, PopupManager.PopupLocations.Center, TIER_GAINED_POPUP, "Generic");

        if (Platforms.platform == Platform.IOS)
        {
            yield return new WaitForSeconds(REWARD_UNLOCKED_SOUND_FX_DELAY_IPHONE);
        }
        else
        {
            yield return new WaitForSeconds(REWARD_UNLOCKED_SOUND_FX_DELAY_DEFAULT);
        }
        MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.CollectionUnlocked);

        if (Platforms.platform == Platform.IOS)
        {
            yield return new WaitForSeconds(REWARD_UNLOCKED_TIER_SWITCH_DELAY_IPHONE);
        }
        else
        {
            yield return new WaitForSeconds(REWARD_UNLOCKED_TIER_SWITCH_DELAY_DEFAULT);
        }

        yield return new WaitForSeconds(REWARD_UNLOCKED_FINAL_DELAY);
    }
}
