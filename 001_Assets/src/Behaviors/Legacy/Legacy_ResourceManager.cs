/*
 * Maps each ResourceId enum value to a prefab path under a Resources folder and loads assets by
 * that id or by a raw path through Unity's Resources.Load. The id-to-path table is a static
 * dictionary, so path lookup and loading work without a scene object. Unloading unused assets does
 * need one: Awake stores the component in s_instance, and unload_unused_assets_next_frame runs a
 * coroutine on it. That coroutine waits for the end of the frame before unloading, and a flag
 * collapses repeated requests into a single unload. An editor-only check loads every id to report
 * missing map entries or assets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Legacy
{
	/// <summary>
	/// Only the scene instance's coroutines and its use as log context depend on this object; path
	/// lookup and loading are static and work without it.
	/// </summary>
	public class ResourceManager : MonoBehaviour
	{
		/// <summary>
		/// All identifiers for resources that are encapsuled by this class. These IDs are used to query
		/// the resource manager to acquire resources from/through it.
		/// </summary>
		public enum ResourceId
		{
			/// <summary>
			/// Zero means "no resource": resource_id_to_path returns null for it before the lookup,
			/// so load_from_resources returns null without calling Resources.Load.
			/// </summary>
			Invalid = 0,
			/// <summary>
			/// Both aliases share the value zero, so they compare equal to Invalid and every
			/// Invalid check treats all three names the same.
			/// </summary>
			INVALID = Invalid,
			NO_RESOURCE_ID = Invalid,

			// 9001
			UIPrizePuzzleMenuBar = 0x2329,
		
			// 9002
			UIPuzzleBoardFrame = 0x232a,
			// 9003
			UIPuzzleMenuBar = 0x232b,
		
			// 9100
			UIPuzzleCarnivalScrollBase = 0x238c, 
			// 9101
			UIPuzzleCasinoScrollBase = 0x238d,
		
			// 9200 
			UIPuzzleCarnivalA = 0x23f0,
			// 9201 
			UIPuzzleCarnivalB = 0x23f1,
			// 9202 
			UIPuzzleCarnivalC = 0x23f2, 
			// 9203
			UIPuzzleCoinDozer = 0x23f3, 
			// 9204 
			UIPuzzleFrogToss  = 0x23f4,
			// 9205
			UIPuzzleHorseFrenzy = 0x23f5,
			// 9206 
			UIPuzzlePaplinko = 0x23f6,
			// 9207 
			UIPuzzlePrizeClaw = 0x23f7,
			// 9208 
			UIPuzzleSongz = 0x23f8,
			// 9209 
			UIPuzzleMoviez = 0x23f9,
			// 9210 
			UIPuzzlePrizeClawTwo = 0x23fa,
			
			// 9300
			UIPuzzleCasinoMapA = 0x2454,
			// 9301 
			UIPuzzleBlackjack = 0x2455,
			// 9302 
			UIPuzzleSlots  = 0x2456,
			// 9303
			UIPuzzleRoulette = 0x2457,
			// 9304 
			UIPuzzlePoker = 0x2458,
			// 9305 
			UIPuzzleCraps = 0x2459,

			// 11100 
			CasinoMapAMagician = 0x2b5c,
			// 11101 
			CasinoMapACoaster = 0x2b5d,
			// 11102 
			CasinoMapAPiano = 0x2b5e,
		
			// 30000
			InfoScreen = 0x7530,
            /// <summary>
            /// Values in this block have gaps (30001, 30005, 30010, ...). An int cast to ResourceId
            /// that falls in a gap has no map entry, so its path lookup gives null.
            /// </summary>
            ExitScreen = 30001,			
			ResourceBar = 30005, 
			BonusItemsScreen = 30010,
			CollectionInfoWidget = 30017,
			CollectionManagerDialog = 30018,
			PrizeScreenDialogCasino = 30019,
			MachineSelectionScrollBase = 30022, 
			BonusItemConfirmationDialog = 30026, 
			CasinoInfoScreen = 30029,
            WelcomeDialog = 30030,
			NewMachinesAddedDialog = 30031,
			PickADozerDialog = 30032,
			ChipDozerUnlockedDialog = 30033,
			CollectionInfoWidgetCasino = 30034,
            RemoveAdsInterstitial = 30038,
			VideoNotReady = 30042,
			PuzzleNoDozerDollarsWithBox = 30043,
			MysteryBoxRewardDialog = 30044,
			MainHUDRedBrickV2 = 30047,
			MainHUDCasinoV2 = 30048,

			// 32200
			FtueSection01Popup = 0x7dc8,
			// 32201
			FtueSection02Popup = 0x7dc9,
			// 32202
			FtueSection03Popup = 0x7dca,
			// 32203 
			CoinShopSectionPopup = 0x7dcb,
			// 32204
			FTUEChipDozerPopup = 0x7dcc,
			// 32205
			PromptYouHaveCoins = 0x7dcd,
			// 32206
			FtueSection04Popup = 0x7dce,

			// bonus button identifiers
			PrizeBoxBonusDialogButton 		= 32000,
			GiftCoinsBonusDialogButton 		= 32001,
			CoinWallsBonusDialogButton 		= 32002,
			
			// bonus confirmation dialog identifiers
			CoinWallsConfirmationButton		= 32100,
			GiantCoinConfirmationButton		= 32101,
			PrizeBoxConfirmationButton		= 32102,
			GiftCoinsConfirmationButton		= 32103,
			CoinShowerConfirmationButton	= 32104,
			ChanceChipConfirmationButton	= 32105,
			GiantChipConfirmationButton		= 32106,
			SpeedCoinConfirmationButton 	= 32109,

			// Machines
			MachineRedBrick = 45000,
			/// <summary>
			/// Every non-zero member above has an entry in RESOURCE_NAMES. A new member added
			/// without one makes resource_id_to_path return null, and load_all_resources_debug
			/// reports it.
			/// </summary>
			MachineCasino = 45001
		};	

		#region Static Xml - Resource - Mapping
		/// <summary>
		/// All paths for resources that are encapsuled in this class.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<ResourceId, string> RESOURCE_NAMES = new System.Collections.Generic.Dictionary<ResourceId, string> () 
		{ 	// Puzzle
			{ ResourceId.UIPrizePuzzleMenuBar,		"Screens/NavigationBar" }, 
			{ ResourceId.UIPuzzleBoardFrame,		"Puzzle/Original/Board/NGUIPuzzleBoardFrame" }, 
			{ ResourceId.UIPuzzleMenuBar,			"Screens/NavigationBarPuzzle" }, 
			{ ResourceId.UIPuzzleCarnivalScrollBase,"Puzzle/Original/Board/PuzzleCarnivalScrollBase" }, 
			{ ResourceId.UIPuzzleCarnivalA,			"Puzzle/Original/Board/NGUIPuzzleCarnivalA" }, 
			{ ResourceId.UIPuzzleCarnivalB,			"Puzzle/Original/Board/NGUIPuzzleCarnivalB" }, 
			{ ResourceId.UIPuzzleCarnivalC,			"Puzzle/Original/Board/NGUIPuzzleCarnivalC" }, 
			{ ResourceId.UIPuzzleCoinDozer,			"Puzzle/Original/Board/NGUIPuzzleCoinDozer" }, 
			{ ResourceId.UIPuzzleFrogToss,			"Puzzle/Original/Board/NGUIPuzzleFrogToss" }, 
			{ ResourceId.UIPuzzleHorseFrenzy,		"Puzzle/Original/Board/NGUIPuzzleHorseFrenzy" }, 
			{ ResourceId.UIPuzzlePaplinko,			"Puzzle/Original/Board/NGUIPuzzlePaplinko" }, 
			{ ResourceId.UIPuzzlePrizeClaw,			"Puzzle/Original/Board/NGUIPuzzlePrizeClaw" }, 
			{ ResourceId.UIPuzzleSongz,				"Puzzle/Original/Board/NGUIPuzzleSongz" }, 
			{ ResourceId.UIPuzzleMoviez,			"Puzzle/Original/Board/NGUIPuzzleMoviez" }, 
			{ ResourceId.UIPuzzlePrizeClawTwo,		"Puzzle/Original/Board/NGUIPuzzlePrizeClawTwo" }, 

			// screen
			{ ResourceId.InfoScreen,				"Screens/NGUI_SpecialCoinsScreen" },
			{ ResourceId.ExitScreen,				"Screens/NGUI_ExitScreen" },
            { ResourceId.WelcomeDialog, "Screens/WelcomeDialog" },
			{ ResourceId.ResourceBar,				"Screens/ResourceBar" },
			{ ResourceId.BonusItemsScreen,			"BonusItems/BonusItemsDialog" },
			{ ResourceId.CollectionInfoWidget,		"Screens/CollectionInfoWidget" },
			{ ResourceId.CollectionManagerDialog,	"Screens/CollectionsManagerDialogBaked" },
			{ ResourceId.MainHUDRedBrickV2,         "Screens/OriginalMachineHUDVersion02" }, 
			
			// 30022
			{ ResourceId.MachineSelectionScrollBase,"Screens/MachineSelectionScrollBase" },
			{ ResourceId.CollectionInfoWidgetCasino,"Screens/CollectionInfoWidgetCasino" }, 
			
			// 30031
			{ ResourceId.NewMachinesAddedDialog,	"Dialogs/NewMachinesAddedDialog" },
			{ ResourceId.PickADozerDialog,          "Dialogs/PickADozerDialog" }, 
			{ ResourceId.ChipDozerUnlockedDialog,	"Dialogs/ChipDozerUnlockedDialog" },
			{ ResourceId.RemoveAdsInterstitial,		"Dialogs/RemoveAdsInterstitial" }, 
			{ ResourceId.VideoNotReady, "Dialogs/VideoNotReadyDialog" },
			{ ResourceId.PuzzleNoDozerDollarsWithBox, "Dialogs/PuzzleInsufficientDozerDollarsWithBox" },
			{ ResourceId.MysteryBoxRewardDialog, "Dialogs/MysteryBoxDialog" }, 
			
			// 32200
			{ ResourceId.FtueSection01Popup,        "FTUE/FTUESection01" }, 
			{ ResourceId.FtueSection02Popup,        "FTUE/FTUESection02" }, 
			{ ResourceId.FtueSection03Popup,        "FTUE/FTUESection03" }, 
			{ ResourceId.CoinShopSectionPopup,      "FTUE/FTUEShopSection01" },
			{ ResourceId.FTUEChipDozerPopup,		"FTUE/FTUEChipDozerWelcome" },
			{ ResourceId.PromptYouHaveCoins,        "FTUE/PromptYouHaveCoins" }, 
			{ ResourceId.FtueSection04Popup,        "FTUE/FTUESection04" },
			
			// bonus item related
			{ ResourceId.BonusItemConfirmationDialog,	"BonusItems/BonusItemConfirmationDialog" },
			
			// Casino
			{ ResourceId.CasinoInfoScreen,			"Screens/NGUI_Casino_SpecialCoinsScreen" },
			
			// bonus buttons
			{ ResourceId.PrizeBoxBonusDialogButton,			"BonusItems/DialogButtons/PrizeBoxButton" },
			{ ResourceId.GiftCoinsBonusDialogButton,		"BonusItems/DialogButtons/GiftCoinsButton" },
			{ ResourceId.CoinWallsBonusDialogButton,		"BonusItems/DialogButtons/CoinWallsButton" },
			
			// bonus confirmation dialog identifiers
			{ ResourceId.CoinWallsConfirmationButton,		"BonusItems/DialogButtons/CoinWallsConfirmationButton" },
			{ ResourceId.GiantCoinConfirmationButton,		"BonusItems/DialogButtons/GiantCoinConfirmationButton" },
			{ ResourceId.PrizeBoxConfirmationButton,		"BonusItems/DialogButtons/PrizeBoxConfirmationButton" },
			{ ResourceId.GiftCoinsConfirmationButton,		"BonusItems/DialogButtons/GiftCoinsConfirmationButton" },
			{ ResourceId.CoinShowerConfirmationButton,		"BonusItems/DialogButtons/CoinShowerConfirmationButton" },
			{ ResourceId.ChanceChipConfirmationButton,		"BonusItems/DialogButtons/ChanceChipConfirmationButton" },
            { ResourceId.GiantChipConfirmationButton,       "BonusItems/DialogButtons/GiantChipConfirmationButton" },
			{ ResourceId.SpeedCoinConfirmationButton,		"BonusItems/DialogButtons/SpeedCoinConfirmationButton" },
			
			// Machine
			{ ResourceId.MachineRedBrick,					"Machines/OriginalMachine" }, 
			{ ResourceId.PrizeScreenDialogCasino,           "Screens/PrizeScreenDialog_Casino" },
			{ ResourceId.MainHUDCasinoV2,                   "Screens/CasinoMachineHUDVersion02" }, 
			 
			// Casino puzzle map
			{ ResourceId.UIPuzzleCasinoScrollBase,	"Puzzle/Casino/Board/PuzzleCasinoScrollBase" },
			{ ResourceId.UIPuzzleCasinoMapA,		"Puzzle/Casino/Board/UIPuzzleCasinoMapA" },
			{ ResourceId.UIPuzzleBlackjack,			"Puzzle/Casino/Board/UIPuzzleBoardBlackjack" },
			{ ResourceId.UIPuzzleSlots,				"Puzzle/Casino/Board/UIPuzzleBoardSlots" },
			{ ResourceId.UIPuzzleRoulette,			"Puzzle/Casino/Board/UIPuzzleBoardRoulette" }, 
			{ ResourceId.UIPuzzlePoker,				"Puzzle/Casino/Board/UIPuzzleBoardPoker" },
			{ ResourceId.UIPuzzleCraps,				"Puzzle/Casino/Board/UIPuzzleBoardCraps" }, 
			
			// Casino puzzle items 11100~
			{ ResourceId.CasinoMapAMagician,		"Puzzle/Casino/Item/CasinoMapA/CasinoMagician" }, 
			{ ResourceId.CasinoMapACoaster,		    "Puzzle/Casino/Item/CasinoMapA/CasinoCoaster" }, 
			{ ResourceId.CasinoMapAPiano,		    "Puzzle/Casino/Item/CasinoMapA/CasinoPiano" }, 
			{ ResourceId.MachineCasino, 			"Machines/CasinoMachine" }
		};		
		
		/// <summary>
		/// Written by Awake and read by unload_unused_assets_next_frame and the debug log calls; if
		/// several components wake, the last Awake's instance is kept.
		/// </summary>
		private static ResourceManager s_instance = null;

		/// <summary>
		/// True from the moment a coroutine starts waiting until it has called UnloadUnusedAssets,
		/// so requests made in between add no second unload.
		/// </summary>
		private bool m_unload_unused_assets_coroutine_active = false;

		#endregion
		
		// -------------------------------------------------------------------------------
		// Core
 		// -------------------------------------------------------------------------------
		void Awake()
		{
			// unload_unused_assets_next_frame dereferences this field, so this Awake must have run
			// before that static method is called.
			s_instance = this;
		}

		/// <summary>
		/// Calls to this method take effect only where UNITY_EDITOR is defined; in other builds
		/// they are dropped together with their arguments.
		/// </summary>
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		void validity_checks()
		{
			// Loading every prefab proves each mapped path resolves, but it also pulls all of
			// those assets into memory.
			load_all_resources_debug();
			// Queues an unload for the end of the frame, so the assets loaded just for the check
			// can be released again.
			unload_unused_assets_next_frame();
		}

		// -------------------------------------------------------------------------------
		// Public
		// -------------------------------------------------------------------------------
		/// <summary>
		/// Returns the associated resource path for the given Resource Id.
		/// </summary>
		/// <returns>The resource path.</returns>
		/// <param name="resource_id">Resource identifier.</param>
		public static string resource_id_to_path(ResourceId resource_id) 
		{
			if (resource_id == ResourceId.Invalid)
				return null;
		
			string path = null;
			// On a miss TryGetValue leaves path null, so an id with no entry, e.g.
			// (ResourceId)30002, returns null exactly like Invalid.
			if (!RESOURCE_NAMES.TryGetValue(resource_id, out path))
			{
				return null;
			}
				
			return path;
		}
	
		/// <summary>
		/// Loads the object of type T at the given location.
		/// </summary>
		/// <returns>loaded object of the requested type or null on failure.</returns>
		/// <param name="resource_id">Resource identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T load_from_resources<T>(ResourceId resource_id) where T : UnityEngine.Object
		{
			// An unknown or Invalid id becomes a null path, which the string overload's empty
			// check turns into a null result.
			return load_from_resources<T>( resource_id_to_path(resource_id) );
		}
		/// <summary>
		/// The path is relative to a Resources folder and carries no file extension, e.g.
		/// "Screens/ResourceBar".
		/// </summary>
		public static T load_from_resources<T>(string resource_path) where T : UnityEngine.Object
		{
			if (string.IsNullOrEmpty(resource_path))
				return null;
			
			// The typed Load returns an asset only if one of type T exists at the path; a missing
			// asset yields null here.
			T result = Resources.Load(resource_path, typeof(T)) as T;
				
			return result;
		}
		
		
		/// <summary>
		/// Calls UnloadUnusedAssets() at the end of the frame (next frame when called from the application
		/// or current frame when called in the editor).
		/// </summary>
		public static void unload_unused_assets_next_frame()
		{
			// The coroutine belongs to s_instance, so it stops if that component's GameObject is
			// disabled or destroyed before the frame ends.
			s_instance.StartCoroutine ( s_instance.unload_unused_assets_next_frame_coroutine() );
		}
		
		private IEnumerator unload_unused_assets_next_frame_coroutine()
		{
			// if there's already a coroutine, return
			if(m_unload_unused_assets_coroutine_active)
			{
				// A request arriving while another is pending ends here, because the pending
				// unload already covers it.
				yield break;
			}
			
			m_unload_unused_assets_coroutine_active = true;
			
			// Resumes after the current frame has rendered, so objects released during this frame
			// are already unreferenced at unload time.
			yield return new WaitForEndOfFrame();
			
			Resources.UnloadUnusedAssets();

			// Clearing the flag after the unload lets the next request schedule a fresh one.
			m_unload_unused_assets_coroutine_active = false;
		}

		/// <summary>
		/// Load all resources within the resource manager to check their validity (editor of development build only).
		/// </summary>
		public static void load_all_resources_debug()
		{ 
			// enumerate all possible ids
			Array ids = Enum.GetValues(typeof(ResourceId));
			// Enum.GetValues yields every named constant, including the zero aliases, which the
			// next check filters out.
			foreach(ResourceId id in ids) 
			{
				if (id == ResourceId.Invalid)
					continue;
				
				// A member with no path is logged with s_instance as context and skipped, so it is
				// not also reported as a failed load.
				if (RESOURCE_NAMES.ContainsKey(id) == false) 
				{
					Debug.LogError("RESOURCE_NAMES does not contain " + id.ToString(), s_instance); 
					continue;
				}
					
				// Each resource is loaded as a GameObject, so an asset that exists but is not a
				// GameObject is also reported as a failure.
				GameObject result = load_from_resources<GameObject>(id);
				if (result == null)
				{
					Debug.LogError("Could not load Object from id " + id.ToString (), s_instance); 
				}
			}
		}
	}	
}
