/*
 * Shows two one-time tutorials: a jackpot letter popup when a jackpot plaque plays, and
 * spin-button content when the camera finishes moving from the slot machine back to the main
 * screen. Each pauses the game with Time.timeScale = 0. Each is dismissed by a callback registered
 * under a string key, which saves its PlayerPrefHelper flag and resumes default game speed. init
 * subscribes unconditionally, and the saved flag is checked on every event.
 */
using UnityEngine;

public class JackpotTutorialManager : MonoBehaviourSingleton<JackpotTutorialManager>
{
    #region const
    private const string SLOT_MACHINE_BUTTON_TUTORIAL_SAVE_KEY   =   "Tutorial::SlotMachineButton";
    private const string JACKPOT_PLAQUE_TUTORIAL_SAVE_KEY        =   "Tutorial::JackpotPlaque";
    #endregion

    #region seri
    [SerializeField] LeanplumResourceSelector m_slot_machine_spin_button_tutorial;
    [SerializeField] ResourceID m_jackpot_letter_tutorial_resource_id;
    [SerializeField] float m_jackpot_letter_tutorial_delay  =   1.5f;

    private GameObject m_jackpot_letter_tutorial;
    #endregion

    #region public
    public void init()
    {
        // These events stay subscribed after the tutorials finish; the flag check inside each
        // listener keeps the tutorials from showing again.
        JackpotPlaque.on_play_event                     +=  on_jackpot_plaque_play_listener;
        JackpotCameraAnimation.on_slot_machine_to_main_screen_finished_event    +=  on_slot_machine_to_main_screen_finished_listener;

        DefaultCallbackRegistry.Instance.register_callback("JackpotTutorialManager.OnSpinButtonTutorialClicked", on_spin_button_tutorial_clicked);
        DefaultCallbackRegistry.Instance.register_callback("JackpotTutorialManager.OnJackpotTutorialClicked", on_jackpot_letter_tutorial_clicked);

    }
    #endregion

    #region private
    #region listeners
    private void on_jackpot_plaque_play_listener()
    {
		if(MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
			return;

        if(PlayerPrefHelper.load_bool(JACKPOT_PLAQUE_TUTORIAL_SAVE_KEY, false) == false)
        {
			// The popup appears after m_jackpot_letter_tutorial_delay seconds, which defaults to
			// 1.5.
			GameHelper.wait_to_call(this, () =>
				{
					Time.timeScale = 0f;
					m_jackpot_letter_tutorial = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_jackpot_letter_tutorial_resource_id, transform);
				}, 
				m_jackpot_letter_tutorial_delay);
        }
    }

    private void on_jackpot_letter_tutorial_clicked(int index, GameObject button)
    {
        // Once the flag is saved, later plaque plays stop at the load_bool check.
        PlayerPrefHelper.save_bool(JACKPOT_PLAQUE_TUTORIAL_SAVE_KEY, true);
        Destroy(m_jackpot_letter_tutorial);

        MonoBehaviourSingleton<Main>.Instance.GameSpeed.resume_default_game_speed();
    }

    private void on_slot_machine_to_main_screen_finished_listener()
    {
		if(MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
			return;

        if(PlayerPrefHelper.load_bool(SLOT_MACHINE_BUTTON_TUTORIAL_SAVE_KEY, false) == false)
        {
            // Loads the spin-button content, then pauses; on_spin_button_tutorial_clicked unloads
            // it.
            m_slot_machine_spin_button_tutorial.Loader.load();
            Time.timeScale = 0f;
        }
    }

    private void on_spin_button_tutorial_clicked(int index, GameObject button)
    {
        PlayerPrefHelper.save_bool(SLOT_MACHINE_BUTTON_TUTORIAL_SAVE_KEY, true);
        m_slot_machine_spin_button_tutorial.Loader.unload();

        MonoBehaviourSingleton<Main>.Instance.GameSpeed.resume_default_game_speed();
    }
    #endregion

    #region unity
    private void Awake()
    {
        MonoBehaviourSingleton<JackpotTutorialManager>.Instance = this;
    }
    #endregion
    #endregion
}
