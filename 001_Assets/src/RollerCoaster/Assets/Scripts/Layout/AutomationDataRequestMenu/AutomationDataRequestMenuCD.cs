/*
 * Gathers game state into nested string-keyed dictionaries for an automation data request menu. It
 * does this by overriding two hooks of the base menu. The general hook collects settings, shop and
 * connectivity flags. The resources hook collects currencies, goblets, shake points, regen rates
 * and coin wall state, then calls four private helpers that build the boost, prize, puzzle and
 * ride groups. The class keeps no state of its own; every value is read from singletons, static
 * statistics or the current machine at call time. Values are a mix of ToString results and raw
 * booleans or numbers, so consumers must accept both.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used to connect to Cdash tools.
/// </summary>
public class AutomationDataRequestMenuCD : AutomationDataRequestMenu
{
	/// <summary>
	/// Constructor.
	/// </summary>
	public AutomationDataRequestMenuCD()
	{
		// Nothing to do here.
	}

	/// <summary>
	/// Class for handling "General" data, such as settings, shop, and AppIds.
	/// </summary>
	/// <returns>The data.</returns>
	protected override Dictionary<string, object> on_general_status_menu()
	{		
		// Settings group, nested under the "Settings" key of the returned map.
		Dictionary<string, object> settings = new Dictionary<string, object>{
			{
				"NotificationsEnabled", NotificationsManager.Instance.NotificationsEnabled
			},
			{
				"VibrationEnabled", Utility.VibrationEnabled
			},
			{
				"SoundVolumeLevel", MonoBehaviourSingleton<Sound>.Instance.MasterVolume
			}			
		};
		
		// Shop group, nested under "Shop" in the returned map.
		Dictionary<string, object> actions = new Dictionary<string, object>{
			{
				"RemovedAds", ShopManager.RemoveAdsPurchased
			}			
		};
		
		// Top-level result: the two groups above as nested maps, plus connectivity flags stored
		// directly as raw values.
		Dictionary<string, object> platform = new Dictionary<string, object>{
			{
				"Settings", settings
			},
			{
				"Shop", actions
			},
			{
				"TapjoyConnectivity", TapjoyUnity.Tapjoy.IsConnected
			},
			{
				"GoogleConnected", GCGooglePlayGamesManager.Instance.IsLoggedIn
			},
			{
				"NetworkConnectivity", NetworkStateManager.isConnected
			},
			{
				"AppIDs", "CD needs to update AppIDs to see this."
			}
			
		};
		
		return platform;
	}
	
	/// <summary>
	/// Class for handling data regarding resources (coins, dozers, etc.).
	/// </summary>
	/// <returns>The data.</returns>
	protected override Dictionary<string, object> on_resources_menu()
	{
		// Each currency group pairs the current balance with its lifetime total, both converted to
		// strings.
		Dictionary<string, object> coinData = new Dictionary<string, object>{
			{
				"CurrentCoins", MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins.ToString()
			},
			{
				"TotalCoins", Statistics.CoinsEarnedLifetime.ToString()
			}
		};
		
		Dictionary<string, object> dozerDollarData = new Dictionary<string, object>{
			{
				"CurrentDozerDollars", MonoBehaviourSingleton<DozerDollarManager>.Instance.PlayerDozerDollars.ToString()
			},
			{
				"TotalDozerDollars", Statistics.DozerDollarsEarnedLifetime.ToString()
			}
		};
		
		// Goblet groups store the current count as a string but the lifetime total as its raw
		// value, so the types differ within one group.
		Dictionary<string, object> gobletBronzeData = new Dictionary<string, object>{
			{
				"CurrentGobletsBronze", MonoBehaviourSingleton<KompuGacha>.Instance.CommonCount.ToString()
			},
			{
				"TotalGobletsBronze", Statistics.CommonTreasureCollectedLifetime
			}
		};
		
		Dictionary<string, object> gobletSilverData = new Dictionary<string, object>{
			{
				"CurrentGobletsSilver", MonoBehaviourSingleton<KompuGacha>.Instance.UncommonCount.ToString()
			},
			{
				"TotalGobletsSilver", Statistics.UncommonTreasureCollectedLifetime
			}
		};
		
		Dictionary<string, object> gobletGoldData = new Dictionary<string, object>{
			{
				"CurrentGobletsGold", MonoBehaviourSingleton<KompuGacha>.Instance.RareCount.ToString()
			},
			{
				"TotalGobletsGold", Statistics.RareTreasureCollectedLifetime
			}
		};
		
		// Shake points come from the root named value registry under the key "CurrentShakePoints".
		Dictionary<string, object> gachaData = new Dictionary<string, object>{
			{
				"CurrentShake", NamedValueRegistry.Root.get_int("CurrentShakePoints").ToString()
			}
		};
		
		
		Dictionary<string, object> coinRegenData = new Dictionary<string, object>{
			{
				"CoinRegenRateOnline", MonoBehaviourSingleton<RegenManager>.Instance.OnlineRegenRate.ToString()
			},
			{
				"CoinRegenRateOffline", MonoBehaviourSingleton<RegenManager>.Instance.OfflineRegenRate.ToString()
			}
		};
		
				
		// This text remains only when no machine is current; otherwise it is replaced with the
		// machine's coin wall status.
		Dictionary<string, object> coinWallStateData = new Dictionary<string, object>{
			{
				"CurrentCoinWallStatus", "No Current Active Machine!"
			}
		};
		// The null check keeps get_coin_wall_status from being called when no machine is active.
		if(null != MachineProxy.CurrentMachine)
		{
			coinWallStateData["CurrentCoinWallStatus"] = MachineProxy.CurrentMachine.get_coin_wall_status().ToString();
		}
		
		
		// The helper calls in this initializer run while it is being built, so each group reflects
		// state at this moment.
		Dictionary<string, object> resources = new Dictionary<string, object>{
			{
				"Level", MonoBehaviourSingleton<Progression>.Instance.CurrentLevel
			},
			{
				"XP", Statistics.XpEarnedLifetime
			},
			{
				"Coins", coinData
			},
			{
				"DozerDollars", dozerDollarData
			},
			{
				"TreasureGoblet(Bronze)", gobletBronzeData
			},
			{
				"TreasureGoblet(Silver)", gobletSilverData
			},
			{
				"TreasureGoblet(Gold)", gobletGoldData
			},
			{
				"ShakePoints", gachaData
			},
			{
				"CoinWall ActiveStatus", coinWallStateData
			},
			{
				"CoinWall Count", Statistics.CoinWallActivationsLifetime
			},
			{
				"MaxCoinRegenLimit", MonoBehaviourSingleton<RegenManager>.Instance.RegenLimit.ToString()
			},
			{
				"CoinRegen Rate", coinRegenData
			},
			{
				"BoostsCount", get_boosts_data()
			},
			{
				"Prizes", get_prizes_data()
			},
			{
				"Puzzles", get_puzzles_data()
			},
			{
				"Rides", get_rides_data()
			}
		};
		
		// If available, include slot spins.
		MiniGameSlots slotsMiniGame = null;
		// The as cast gives null when no mini game has that name or it is not a MiniGameSlots, and
		// then "Spins" is left out entirely.
		slotsMiniGame = MonoBehaviourSingleton<MiniGameManager>.Instance.get_mini_game_by_name("SlotMachine") as MiniGameSlots;
		if(null != slotsMiniGame)
		{
			Dictionary<string, object> spinsData = new Dictionary<string, object>{
				{
					"CurrentSpins", slotsMiniGame.ConsumableCount.ToString()
				},
				{
					"TotalSpins", Statistics.SlotMiniGameConsumablesLifetime.ToString()
				}
			};
				
			// "Spins" is not among the initializer keys, so Add cannot hit a duplicate here.
			resources.Add("Spins", spinsData);
		}
		
		return resources;
	}
	
	/// <summary>
	/// Get details regarding boosts.
	/// </summary>
	/// <returns>The boosts data.</returns>
	private Dictionary<string, object> get_boosts_data()
	{
		// Stays empty when no machine is current.
		Dictionary<string, object> boostsData = new Dictionary<string, object>();
		
		if(null != MachineProxy.CurrentMachine)
		{
			foreach(PremiumItem premiumPower in MachineProxy.CurrentMachine.AvailablePremiumPowers)
			{
				// Each key wraps the identifier; for example identifier "X" becomes
				// "TotalBoostXCount". Repeated identifiers overwrite one another through the
				// indexer.
				boostsData["TotalBoost" + premiumPower.Identifier + "Count"] = premiumPower.ActivationsLifetime.ToString();
			}			
		}

		return boostsData;
	}
	
	/// <summary>
	/// Get the status of all normally-obtained in-game prizes.
	/// </summary>
	/// <returns>The prizes data.</returns>
	private Dictionary<string, object> get_prizes_data()
	{
		Dictionary<string, object> prizesData = new Dictionary<string, object>();
		
		// One entry per collection, keyed by display name, so collections sharing a name overwrite
		// one another.
		foreach(Collection collection in MonoBehaviourSingleton<CollectionsManager>.Instance.Collections)
		{
			Dictionary<string, object> collectionData = new Dictionary<string, object>();
			
			for(int i = 0; i < collection.ItemPrefabs.Length; ++i)
			{
				Dictionary<string, object> itemData = new Dictionary<string, object>();
				
				// The index i addresses both the prize counts and ItemPrefabs[i]; current count is
				// a string, total is raw.
				itemData["CurrentCount"] = collection.get_prize_count(i).ToString();
				itemData["TotalCount"] = collection.get_total_prizes_ever_collected(i);
				
				// The metadata keys below are written after the items, so they win if an item's
				// MetricsId equals one of them.
				collectionData[collection.ItemPrefabs[i].MetricsId] = itemData;
			}
			
			collectionData["Machine"] = collection.MachineName;
			collectionData["Name"] = collection.CollectionDisplayInfo.collection_name;
			collectionData["Tier"] = collection.Tier;
			collectionData["TierBonus"] = collection.BonusIdentifier;
			// True when the collection's TierLimit exceeds the first entry of UNLOCKED_MAX_TIER.
			collectionData["Upgraded"] = collection.TierLimit > Collection.UNLOCKED_MAX_TIER[0];
			
			prizesData[collection.CollectionDisplayInfo.collection_name] = collectionData;
		}

		return prizesData;
	}
	
	/// <summary>
	/// Get the status of normal puzzle pieces (not rides).
	/// </summary>
	/// <returns>The puzzles data.</returns>
	private Dictionary<string, object> get_puzzles_data()
	{
		Dictionary<string, object> puzzleBoardsData = new Dictionary<string, object>();
		
		
		Dictionary<string, object> allPuzzleBoardsData = new Dictionary<string, object>();
		PuzzleBoardSet puzzleBoardSet = MonoBehaviourSingleton<PuzzleManager>.Instance.CurrentPuzzleBoardSet;
		for(int puzzleBoardIndex = 0; puzzleBoardIndex < puzzleBoardSet.NumBoards; ++puzzleBoardIndex)
		{
			PuzzleBoard puzzleBoard = puzzleBoardSet.get_board_by_index(puzzleBoardIndex);
			Dictionary<string, object> allPuzzleBoardPiecesData = new Dictionary<string, object>();
			Dictionary<string, object> boardPiecesData = new Dictionary<string, object>();
			for(int pieceIndex = 0; pieceIndex < puzzleBoard.NumPieces; ++pieceIndex)
			{
				PuzzlePiece puzzlePiece = puzzleBoard.get_piece_by_index(pieceIndex);
				// Pieces that can be collected more than once are reported by get_rides_data; this
				// keeps only pieces with a maximum of 0 or 1.
				if(puzzlePiece.NumCollectedMax > 1)
				{
					continue;
				}
				
				Dictionary<string, object> boardPieceData = new Dictionary<string, object>();
				boardPieceData["CurrentlyOnField"] = puzzlePiece.IsOnField;
				boardPieceData["Collected"] = puzzlePiece.NumCollected;
				boardPieceData["Guttered"] = Statistics.get_puzzle_piece_guttered_total(puzzleBoard.Identifier, puzzlePiece.Identifier);
				
				
				allPuzzleBoardPiecesData[puzzlePiece.Identifier] = boardPieceData;
			}
			
			// Boards with no qualifying pieces are left out, so they are not counted in TotalCount
			// either.
			if(0 == allPuzzleBoardPiecesData.Count)
			{
				continue;
			}
			
			// The literal "Machine" remains when no machine is current.
			boardPiecesData["Machine"] = "Machine";
			if(null != MachineProxy.CurrentMachine)
			{
				boardPiecesData["Machine"] = MachineProxy.CurrentMachine.Identifier;
			}
			boardPiecesData["Unlocked"] = !puzzleBoard.IsLocked;
			boardPiecesData["Complete"] = puzzleBoard.IsComplete;
			boardPiecesData["PercentComplete"] = puzzleBoard.PercentCompleteValue.Value;
			
			boardPiecesData["PuzzlePieces"] = allPuzzleBoardPiecesData;
			
			allPuzzleBoardsData[puzzleBoard.Identifier] = boardPiecesData;
		}
		// Counted before this key exists, so it equals the number of boards kept; for example, 3
		// kept boards give 3.
		allPuzzleBoardsData["TotalCount"] = allPuzzleBoardsData.Count;
		
		puzzleBoardsData["PuzzleBoards"] = allPuzzleBoardsData;
		
		return puzzleBoardsData;
	}
	
	/// <summary>
	/// Get the status of all ride pieces.
	/// </summary>
	/// <returns>The rides data.</returns>
	private Dictionary<string, object> get_rides_data()
	{
		Dictionary<string, object> ridesData = new Dictionary<string, object>();
				
		// Walks the same board set as get_puzzles_data, but keeps the opposite subset of pieces.
		PuzzleBoardSet puzzleBoardSet = MonoBehaviourSingleton<PuzzleManager>.Instance.CurrentPuzzleBoardSet;
		for(int puzzleBoardIndex = 0; puzzleBoardIndex < puzzleBoardSet.NumBoards; ++puzzleBoardIndex)
		{
			PuzzleBoard puzzleBoard = puzzleBoardSet.get_board_by_index(puzzleBoardIndex);
			Dictionary<string, object> allRidePiecesData = new Dictionary<string, object>();
			for(int pieceIndex = 0; pieceIndex < puzzleBoard.NumPieces; ++pieceIndex)
			{
				PuzzlePiece puzzlePiece = puzzleBoard.get_piece_by_index(pieceIndex);
				// Keeps only pieces whose NumCollectedMax is above 1, the complement of the filter
				// in get_puzzles_data.
				if(puzzlePiece.NumCollectedMax <= 1)
				{
					continue;
				}
				
				Dictionary<string, object> ridePieceData = new Dictionary<string, object>();
				ridePieceData["CurrentlyOnField"] = puzzlePiece.IsOnField;
				ridePieceData["Collected"] = puzzlePiece.NumCollected;
				ridePieceData["Guttered"] = Statistics.get_puzzle_piece_guttered_total(puzzleBoard.Identifier, puzzlePiece.Identifier);
				ridePieceData["Machine"] = "Machine";
				if(null != MachineProxy.CurrentMachine)
				{
					ridePieceData["Machine"] = MachineProxy.CurrentMachine.Identifier;
				}
				ridePieceData["Unlocked"] = "False";
				// The first piece depends on board 0 of the set being complete, whichever board is
				// being walked.
				if(0 == pieceIndex)
				{
					ridePieceData["Unlocked"] = puzzleBoardSet.get_board_by_index(0).IsComplete;
				}
				else
				{
					// 100 / NumPieces is integer division. With 4 pieces the step is 25, so piece
					// 2 needs at least 50 percent; with 3 pieces the step is 33, so piece 2 needs
					// 66.
					ridePieceData["Unlocked"] = puzzleBoard.PercentCompleteValue.Value >= (100 / puzzleBoard.NumPieces) * pieceIndex;
				}
				
				
				allRidePiecesData[puzzlePiece.Identifier] = ridePieceData;
			}
			
			if(0 == allRidePiecesData.Count)
			{
				continue;
			}
			
			// Each board with ride pieces overwrites "Rides", so only the last such board in index
			// order remains.
			ridesData["Rides"] = allRidePiecesData;
		}
		
		return ridesData;
	}
}
