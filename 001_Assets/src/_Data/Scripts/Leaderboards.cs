/*
 * Keeps lifetime totals of prizes and puzzle pieces and posts their sum as a single leaderboard
 * score. initialize sets up the leaderboard manager, loads the saved totals and posts once. It
 * then reposts after every prize, every puzzle piece and, on platforms other than iOS and Amazon,
 * after a Google Play Games login. Collection listeners change the totals only in memory; they
 * reach PlayerPrefs only when save_data is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class Leaderboards : MonoBehaviourSingleton<Leaderboards>
{
	private const string TOTAL_PRIZES_COLLECTED_SAVE_KEY		= "Leaderboards::TotalPrizesCollected";
	private const string TOTAL_PUZZLE_PIECES_COLLECTED_SAVE_KEY	= "Leaderboards::TotalPuzzlePiecesCollected";
	
	public const string LEADERBOARD_TOTAL_PRIZES_AND_PUZZLE_PIECES		= "total_prize_and_puzzles_collected";
	
	/// <summary>
	/// Names of the adapters every post_score call targets; only the Google Play Games adapter is
	/// listed.
	/// </summary>
	private readonly List<string> LEADERBOARD_ADAPTERS = new List<string>()
	{
		"GooglePlayGamesLeaderboardsAdapter"
	};

	/// <summary>
	/// Maps leaderboard ids to the score to post. Its one entry is overwritten with the combined
	/// total before each post.
	/// </summary>
	private readonly Dictionary<string, int> LEADERBOARDS = new Dictionary<string, int>()
	{
		{ LEADERBOARD_TOTAL_PRIZES_AND_PUZZLE_PIECES,	0	},
	};

	public int TotalPrizesCollected			{ get; private set; }
	public int TotalPuzzlePiecesCollected	{ get; private set; }

	public void initialize()
	{
		// The manager must be initialized before the first post_score below.
		LeaderboardsManager.initialize();

		// Must run before the sum, or the first post would send 0.
		load_data();

		LEADERBOARDS[LEADERBOARD_TOTAL_PRIZES_AND_PUZZLE_PIECES] = TotalPrizesCollected + TotalPuzzlePiecesCollected;

		LeaderboardsManager.post_score(LEADERBOARDS, LEADERBOARD_ADAPTERS);
		
		CollectionsManager.on_prize_collected_event += on_prize_collected_listener;
		MonoBehaviourSingleton<PuzzleManager>.Instance.on_puzzle_piece_collected_event += on_puzzle_piece_collected_listener;
		
		if( !(Platforms.IsiOS || Platforms.IsAmazon) )
		{
			// Login reposts the last computed scores, so progress made before sign-in gets through
			// once a session exists.
			GCGooglePlayGamesManager.on_login_complete_event += on_login_complete_listener;
		}
	}

	public void save_data()
	{
		PlayerPrefs.SetInt(TOTAL_PRIZES_COLLECTED_SAVE_KEY,			TotalPrizesCollected);
		PlayerPrefs.SetInt(TOTAL_PUZZLE_PIECES_COLLECTED_SAVE_KEY,	TotalPuzzlePiecesCollected);
	}

	private void load_data()
	{
		TotalPrizesCollected =			PlayerPrefs.GetInt(TOTAL_PRIZES_COLLECTED_SAVE_KEY,			0);
		TotalPuzzlePiecesCollected =	PlayerPrefs.GetInt(TOTAL_PUZZLE_PIECES_COLLECTED_SAVE_KEY,	0);
	}

	private void on_login_complete_listener(bool silent)
	{
		LeaderboardsManager.post_score(LEADERBOARDS, LEADERBOARD_ADAPTERS);
	}

	private void on_prize_collected_listener(ItemCollectable prize, int xp_earned, bool rescued_from_gutter)
	{
		// In-memory only, and it is lost unless save_data runs afterwards. The whole dictionary is
		// reposted on every collection.
		++TotalPrizesCollected;
		
		LEADERBOARDS[LEADERBOARD_TOTAL_PRIZES_AND_PUZZLE_PIECES] = TotalPrizesCollected + TotalPuzzlePiecesCollected;

		LeaderboardsManager.post_score(LEADERBOARDS, LEADERBOARD_ADAPTERS);
	}

	private void on_puzzle_piece_collected_listener(string puzzle_board_id, string puzzle_piece_id, int num_collected, bool is_ride_piece, string metric_id)
	{
		++TotalPuzzlePiecesCollected;

		LEADERBOARDS[LEADERBOARD_TOTAL_PRIZES_AND_PUZZLE_PIECES] = TotalPrizesCollected + TotalPuzzlePiecesCollected;

		LeaderboardsManager.post_score(LEADERBOARDS, LEADERBOARD_ADAPTERS);
	}
}
