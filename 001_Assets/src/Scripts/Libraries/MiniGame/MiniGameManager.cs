using UnityEngine;
using UnityEngine.Serialization;

public class MiniGameManager : MonoBehaviourSingleton<MiniGameManager>
{
	MiniGame[] m_mini_games;

	Sound        m_sound_manager;
	BonusSystem  m_bonus_system;
	
	// Specifically for the plinko explosion 
	MiniGameSlots        m_slots_game;
	MiniGameGamblers m_chance_chip_game;

	// This is to prevent any updating unless needed to prevent
	// errant crashing on main game
	bool m_has_a_minigame_been_triggered;
	
	public bool IsMiniGameShowing
	{
		get
		{
			if (m_mini_games == null)
			{
				return false;
			}
			
			for (int i = 0; i < m_mini_games.Length; ++i)
			{	
				if (m_mini_games[i].IsGameShowing)
				{
					return true;
				}
			}
			
			return false;
		}
	}

	// api function --------------
	void Awake()
	{
		MonoBehaviourSingleton<MiniGameManager>.Instance = this;
	}

	// Set up the needed handlers for initialization
	public void set_handlers(Sound sound_manager, BonusSystem bonus_system)
	{
		m_sound_manager = sound_manager;
		m_bonus_system  = bonus_system;
	}
	
	// Create all the minigames available in this game (except battles since that is based on simulator data)
	public void set_mini_games(Machine machine, MiniGame[] mini_games)
	{
		// The games being replaced are shut down first; null entries are skipped.
		if(m_mini_games != null)
		{
			foreach (MiniGame game in m_mini_games)
			{
				if(game != null)
				{
					game.shutdown();
				}
			}
		}
		m_mini_games = mini_games;
		// A null array leaves no games, so IsMiniGameShowing reports false.
		if (m_mini_games == null)
		{
			return;
		}
		
		// Initialize each minigame including the handlers
		for(int i = 0; i < m_mini_games.Length; ++i)
		{
			if (m_mini_games[i] != null)
			{
				MiniGame mini_game = m_mini_games[i];
				mini_game.init(machine, m_sound_manager, m_bonus_system);
			}
		}

		// set up plinko if the machine is casino
		if (machine.Identifier == "Casino")
		{
			// Find it in minigames
			m_slots_game			= get_mini_game_by_name("SlotMachine") as MiniGameSlots;
			m_chance_chip_game		= get_mini_game_by_name("ChanceChip") as MiniGameGamblers;
		}
	}

	public MiniGame get_mini_game_by_name(string game_name)
	{
		if (m_mini_games == null)
		{
			return null;
		}
		
		// The first game whose Name matches wins.
		for (int i = 0; i < m_mini_games.Length; ++i)
		{	
			if (m_mini_games[i].Name == game_name)
			{
				return m_mini_games[i];
			}
		}
		
		return null;
	}

	public void shutdown_all_games()
	{
		if(m_mini_games != null)
		{
			foreach(MiniGame current_minigame in m_mini_games) {
				current_minigame.shutdown();
			}
		}

		m_slots_game = null;
		m_chance_chip_game = null;
		// Clearing this stops Update until a game is activated or awarded again.
		m_has_a_minigame_been_triggered = false;
	}

	// hides the game
	public void hide_game()
	{
		if (m_mini_games != null)
		{
			for(int i = 0; i < m_mini_games.Length; ++i)
			{
				if(m_mini_games[i].IsGameShowing)
				{
					m_mini_games[i].hide_game();
				}
			}
		}
	}

	// activates the minigame
	public void activate_mini_game(string game_name)
	{	
		MiniGame mg = get_mini_game_by_name(game_name);
		// sanity check
		if(mg == null)
		{
			return;
		}
		
		mg.enable_game();
		m_has_a_minigame_been_triggered = true;
	}

	public void award_mini_game_consumable(string game_name, int num_consumables)
	{	
		MiniGame mg = get_mini_game_by_name(game_name);
		// sanity check
		if(mg == null)
		{
			return;
		}
		mg.award_consumable(num_consumables);
		m_has_a_minigame_been_triggered = true;
	}

	public void enqueue_forced_reward(string game_name, int num_to_enqueue, string winning_reward)
	{	
		MiniGame mg = get_mini_game_by_name(game_name);
		// sanity check
		if(mg == null)
		{
			return;
		}
		// Unlike activate and award, this does not set the triggered flag, so Update stays idle.
		mg.enqueue_forced_reward(num_to_enqueue, winning_reward);
	}

	private void Update()
	{
		// Update does nothing until activate_mini_game or award_mini_game_consumable has run.
		if (m_mini_games == null || !m_has_a_minigame_been_triggered)
		{
			return;
		}

		// update the plinko explosion if the machine is casino
		if (m_chance_chip_game == null || m_slots_game == null)
		{
			return;
		}

		// The chance chip opens by itself when it has consumables and the slots game is neither
		// showing nor tweening its camera out.
		if (!m_chance_chip_game.IsGameShowing && m_chance_chip_game.ConsumableCount > 0 && !m_slots_game.IsGameShowing && !m_slots_game.IsCameraTweeningOut)
		{
			m_chance_chip_game.enable_game();
		}

		// If both are up, the slots game wins and the chance chip is hidden.
		if (m_chance_chip_game.IsGameShowing && m_slots_game.IsGameShowing)
		{
			m_chance_chip_game.hide_game();
		}
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public void force_set_consumable_count(string game_name, int num_consumables)
	{
		MiniGame mg = get_mini_game_by_name(game_name);
		// sanity check
		if(mg == null)
		{
			return;
		}
	}
}
