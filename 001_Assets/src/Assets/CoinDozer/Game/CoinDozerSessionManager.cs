using System;

/// <summary>
/// Game-specific session layer: on_post_init_event is raised once Main has initialized every manager, so that
/// prerequisites and other scene objects can hook up to them. A handler added after that point runs at once.
/// </summary>
public static class CoinDozerSessionManager
{
	private static Action s_on_post_init_event = null;
	private static bool s_is_post_init = false;

	static CoinDozerSessionManager()
	{
		Main.on_initialized_event += on_main_initialized_listener;
	}

	public static event Action on_post_init_event
	{
		add
		{
			s_on_post_init_event += value;
			if (s_is_post_init && value != null)
			{
				value();
			}
		}
		remove
		{
			s_on_post_init_event -= value;
		}
	}

	private static void on_main_initialized_listener(float init_complete_time)
	{
		s_is_post_init = true;

		if (s_on_post_init_event != null)
		{
			s_on_post_init_event();
		}
	}
}
