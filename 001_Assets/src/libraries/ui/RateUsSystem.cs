using UnityEngine;

/// <summary>
/// Asks the player to rate the game. The rate-us dialog opens on the level-up that reaches RATE_US_FIRST_LEVEL,
/// then on the level-ups RATE_US_LEVEL_INTERVAL levels after the last ask, until the player presses "rate us"
/// (RateUsDialog): that opens the game's store page and the game never asks again. While the system is disabled
/// (a camera animation or a mini-game is playing) an ask that came due waits until it is enabled again.
/// </summary>
public class RateUsSystem : MonoBehaviourSingleton<RateUsSystem>
{
	private const int RATE_US_FIRST_LEVEL = 5;
	private const int RATE_US_LEVEL_INTERVAL = 5;
	private const string RATED_SAVE_KEY = "RateUsSystem::Rated";
	private const string LAST_ASKED_LEVEL_SAVE_KEY = "RateUsSystem::LastAskedLevel";

	[SerializeField]
	private ResourceID m_rate_us_dialog_resource_id = null;

	private bool m_is_enabled = true;
	private bool m_is_ask_pending = false;

	public bool IsEnabled
	{
		get { return m_is_enabled; }
		set
		{
			m_is_enabled = value;
			if (m_is_enabled && m_is_ask_pending)
			{
				ask();
			}
		}
	}

	public void init()
	{
		Progression.on_level_change_event += on_level_change_listener;
		RateUsDialog.on_rate_us_event += on_rate_us_listener;
	}

	private void on_level_change_listener(int current_level, int previous_level)
	{
		if (current_level <= previous_level || PlayerPrefHelper.load_bool(RATED_SAVE_KEY, false))
		{
			return;
		}

		int last_asked_level = PlayerPrefs.GetInt(LAST_ASKED_LEVEL_SAVE_KEY, 0);
		int next_ask_level = (last_asked_level <= 0) ? RATE_US_FIRST_LEVEL : last_asked_level + RATE_US_LEVEL_INTERVAL;
		if (current_level < next_ask_level)
		{
			return;
		}

		PlayerPrefs.SetInt(LAST_ASKED_LEVEL_SAVE_KEY, current_level);
		m_is_ask_pending = true;
		if (m_is_enabled)
		{
			ask();
		}
	}

	private void ask()
	{
		m_is_ask_pending = false;
		MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_rate_us_dialog_resource_id);
	}

	private void on_rate_us_listener()
	{
		PlayerPrefHelper.save_bool(RATED_SAVE_KEY, true);
		m_is_ask_pending = false;
		Application.OpenURL(URLData.Instance.get_url_by_app_type(AppType.DEFAULT));
	}

	private void Awake()
	{
		Instance = this;
	}
}
