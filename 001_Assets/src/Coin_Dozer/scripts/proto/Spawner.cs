using UnityEngine;

public class Spawner : MonoBehaviourSingleton<Spawner>
{
	#region Constants
    private const string NO_BOX_COINS_COUNT_SAVE_KEY = "s_nb_coins_saved";
    private const string NO_BOX_COINS_TX_SAVE_KEY_PREFIX = "s_nbCoinx";
    private const string NO_BOX_COINS_TY_SAVE_KEY_PREFIX = "s_nbCoiny";
    private const string NO_BOX_COINS_TZ_SAVE_KEY_PREFIX = "s_nbCoinz";
    private const string NO_BOX_COINS_RX_SAVE_KEY_PREFIX = "s_nbCoinax";
    private const string NO_BOX_COINS_RY_SAVE_KEY_PREFIX = "s_nbCoinay";
    private const string NO_BOX_COINS_RZ_SAVE_KEY_PREFIX = "s_nbCoinaz";
    private const string BOX_COINS_COUNT_SAVE_KEY = "s_b_coins_saved";
    private const string BOX_COINS_TX_SAVE_KEY_PREFIX = "s_bCoinx";
    private const string BOX_COINS_TY_SAVE_KEY_PREFIX = "s_bCoiny";
    private const string BOX_COINS_TZ_SAVE_KEY_PREFIX = "s_bCoinz";
    private const string BOX_COINS_RX_SAVE_KEY_PREFIX = "s_bCoinax";
    private const string BOX_COINS_RY_SAVE_KEY_PREFIX = "s_bCoinay";
    private const string BOX_COINS_RZ_SAVE_KEY_PREFIX = "s_bCoinaz";
    private const string SPECIAL_COINS_COUNT_SAVE_KEY = "sp_coins_saved";
    private const string SPECIAL_COINS_TYPE_SAVE_KEY_PREFIX = "s_sp_coin_type";
    private const string SPECIAL_COINS_TX_SAVE_KEY_PREFIX = "s_sp_coin_x";
    private const string SPECIAL_COINS_TY_SAVE_KEY_PREFIX = "s_sp_coin_y";
    private const string SPECIAL_COINS_TZ_SAVE_KEY_PREFIX = "s_sp_coin_z";
    private const string SPECIAL_COINS_RX_SAVE_KEY_PREFIX = "s_sp_coin_ax";
    private const string SPECIAL_COINS_RY_SAVE_KEY_PREFIX = "s_sp_coin_ay";
    private const string SPECIAL_COINS_RZ_SAVE_KEY_PREFIX = "s_sp_coin_az";
    private const float LOADED_SPECIAL_COIN_SPAWN_Y_POS = 0.17f;
    private const float FINAL_SILVER_COIN_SCALE = 1.070745f;
    private const float LOAD_MIN_X = -1.3f;
    private const float LOAD_MAX_X = 1.3f;
    private const float LOAD_MIN_Y = -1.1f;
    private const float LOAD_MAX_Y = 1.5f;
    private const float LOAD_MIN_Z = -4.5f;
    private const float LOAD_MAX_Z = 1.6f;
    private const float DISTANCE_BETWEEN_COIN_SPAWNS_ANDROID = 0.33f;
    private const float DISTANCE_BETWEEN_COIN_SPAWNS_IPHONE = 0.33f;
    private const float DISTANCE_BETWEEN_COIN_SPAWNS_IPAD = 0.31f;
    private const int NUM_OF_SILVER_COINS_SPAWNED_FROM_LEVEL_BONUS = 7;
    
    //Initial spawn constants (used by all types)
    private const int INITIAL_SPAWN_TOTAL_COINS_ANDROID = 45;
    private const int INITIAL_SPAWN_TOTAL_COINS_IPAD = 53;
    private const int INITIAL_SPAWN_TOTAL_COINS_IPHONE = 45;
    private const int INITIAL_SPAWN_SIXTH_ROW_ANDROID = 36; //36 = 0 through 35
    private const int INITIAL_SPAWN_SIXTH_ROW_IPAD = 42; //42 = 0 through 41
    private const int INITIAL_SPAWN_SIXTH_ROW_IPHONE = 36; //36 = 0 through 35
    private const int INITIAL_SPAWN_SEVENTH_ROW_ANDROID = 41; //41 = 0 through 40
    private const int INITIAL_SPAWN_SEVENTH_ROW_IPAD = 48;
    private const int INITIAL_SPAWN_SEVENTH_ROW_IPHONE = 41; //41 = 0 through 40
    private const int INITIAL_SPAWN_ROW_WIDTH_ANDROID = 6; //6 = 0 through 5
    private const int INITIAL_SPAWN_ROW_WIDTH_IPAD = 7;
    private const int INITIAL_SPAWN_ROW_WIDTH_IPHONE = 6; //6 = 0 through 5
	#endregion
	
	#region Variables	
	[SerializeField] public PlatformFloat SPECIAL_COIN_SCALE_MODIFIER;
	[SerializeField] private GameObject m_puzzle_item_fx_prefab;
	#endregion
		
    #region Unity Functions
    private void Awake()
    {
        // Assign singleton instance.
        MonoBehaviourSingleton<Spawner>.Instance = this;
    }
    
    /// <summary>
    /// Calls to this method are stripped from non-editor builds, so the null check only logs in the
    /// editor.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (m_puzzle_item_fx_prefab == null)
        {
            Debug.LogError("Spawner: m_puzzle_item_fx_prefab is null!", this);
        }
    }
    #endregion
	
    #region Layout Functions
    /// <summary>
    /// Returns without spawning when no machine is current. A machine with starting layout data
    /// builds its own board, and the collider and unified-layout flags are then not used. Otherwise
    /// the fixed grid is spawned only while ItemStorage holds no "Coin" items, so calling this on a
    /// board that already holds coins adds nothing.
    /// </summary>
    public void init_game_board(
        bool use_box_colliders,
        bool use_unified_layout,
        bool spawn_basic_coins_only = true,
        int layout_index = -1)
    {
        if (!MachineProxy.HasCurrentMachine)
            return;

		//setup the game board
        if (MachineProxy.CurrentMachine.StartingBasicCoinLayoutData != null &&
            MachineProxy.CurrentMachine.StartingBasicCoinLayoutData.Length > 0)
        {
            MachineProxy.CurrentMachine.setup_game_board(spawn_basic_coins_only, layout_index);
            return;
        }
        
        //Used to initialize the board used in electro coins, spawning a simple
        //grid of tiles instead of using a complex layout based on a ConnectionModel

        //Check against Collectables Count.
        if (MonoBehaviourSingleton<ItemStorage>.Instance.count_items("Coin") == 0)
            spawn_initial_coins(use_box_colliders,use_unified_layout);
    }

    #endregion //Layout Functions
	
	/// <summary>
	/// Spawn initial items (coins) on the board for the android platform, using the hard coded constants above as inputs
	/// </summary>
    private void spawn_initial_coins_android(bool use_box_colliders)
    {
    	Transform spawn_transform = MachineProxy.CurrentMachine.get_named_transform("InitialItemSpawnTransform");
        Quaternion spawn_rotation = spawn_transform.rotation;
        
        // Each index i falls into one of three bands. The else-if order depends on
        // INITIAL_SPAWN_SIXTH_ROW_ANDROID < INITIAL_SPAWN_SEVENTH_ROW_ANDROID <
        // INITIAL_SPAWN_TOTAL_COINS_ANDROID (36 < 41 < 45).
        for (int i = 0; i < INITIAL_SPAWN_TOTAL_COINS_ANDROID; i++)
        {
            Vector3 new_spawn_pos = spawn_transform.position; 

            // Indices 0-35 fill a 6-wide grid of 6 rows at 0.33 spacing. For example, i = 14 gives
            // column 2 and row 2, so x += 0.66 and z += 0.66. The last grid row sits at z + 1.65.
            if (i < INITIAL_SPAWN_SIXTH_ROW_ANDROID)
            {
                new_spawn_pos.x += ((i % INITIAL_SPAWN_ROW_WIDTH_ANDROID) * DISTANCE_BETWEEN_COIN_SPAWNS_ANDROID);                
                new_spawn_pos.z += ((i / INITIAL_SPAWN_ROW_WIDTH_ANDROID) * DISTANCE_BETWEEN_COIN_SPAWNS_ANDROID);                            
            }
            else if (i < INITIAL_SPAWN_SEVENTH_ROW_ANDROID)
            {
                int reduced_count = i - INITIAL_SPAWN_SIXTH_ROW_ANDROID;
                // Indices 36-40 give reduced_count 0-4, so % 6 never wraps. Each coin is shifted
                // half a spacing (0.165) to sit between grid columns, from x + 0.165 to x + 1.485.
                new_spawn_pos.x += ((reduced_count  % 6) * DISTANCE_BETWEEN_COIN_SPAWNS_ANDROID + (DISTANCE_BETWEEN_COIN_SPAWNS_ANDROID / 2.0f));
                new_spawn_pos.z += 1.954f;
            }
            else
            {
                int reduced_count = i - INITIAL_SPAWN_SEVENTH_ROW_ANDROID;
                // Indices 41-44 give reduced_count 0-3, so % 5 never wraps. These four coins start
                // one full spacing in, from x + 0.33 to x + 1.32.
                new_spawn_pos.x += ((reduced_count % 5) * DISTANCE_BETWEEN_COIN_SPAWNS_ANDROID + DISTANCE_BETWEEN_COIN_SPAWNS_ANDROID);
                new_spawn_pos.z += 2.2440002f;
            }

            GameObject coin_prefab = MachineProxy.CurrentMachine.get_default_coin_prefab();
            GameObject item_instance = Instantiate(coin_prefab, new_spawn_pos, spawn_rotation) as GameObject;
			
			if (item_instance != null)
			{
				Coin item_collectable = item_instance.GetComponent<Coin>();
				if (item_collectable != null)
				{
					MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(item_collectable);
					
					//Hack to make these items shake like they've been dropped. We need this so that the shake sequences no longer need extreme time
					//synchronization when the machines are being thrown together in sequences.
					item_collectable.HasLanded = true;
                    
                    item_collectable.enable_box_collider(use_box_colliders);
                    // An ItemId already set on the prefab is kept. "Box" is assigned only when box
                    // colliders are on and the id is empty.
                    if (use_box_colliders && string.IsNullOrEmpty(item_collectable.ItemId))
                    {
                        item_collectable.ItemId = "Box";
                    }
				}
			}
        }		
    }
	
	/// <summary>
	/// Spawn initial items (coins) on the board for the ipad platform, using the hard coded constants above as inputs
	/// </summary>
    private void spawn_initial_coins_ipad(bool use_box_colliders)
    {
        Transform spawn_transform = MachineProxy.CurrentMachine.get_named_transform("InitialItemSpawnTransform");
        Quaternion spawn_rotation = spawn_transform.rotation;

        for (int i = 0; i < INITIAL_SPAWN_TOTAL_COINS_IPAD; i++)
        {
            Vector3 new_spawn_pos = spawn_transform.position;

        // Indices 0-41 fill a 7-wide grid of 6 rows at 0.31 spacing. For example, i = 20 gives
        // column 6 and row 2, so x += 1.86 and z += 0.62.
        if (i < INITIAL_SPAWN_SIXTH_ROW_IPAD)
        {    
            //7 columns
            new_spawn_pos.x += ((i % INITIAL_SPAWN_ROW_WIDTH_IPAD) * DISTANCE_BETWEEN_COIN_SPAWNS_IPAD);
            new_spawn_pos.z += ((i / INITIAL_SPAWN_ROW_WIDTH_IPAD) * DISTANCE_BETWEEN_COIN_SPAWNS_IPAD);
        }
        else if (i < INITIAL_SPAWN_SEVENTH_ROW_IPAD)
        {   
            //6 columns
            int reduced_count = i - INITIAL_SPAWN_SIXTH_ROW_IPAD;
            // Indices 42-47 give reduced_count 0-5, so % 7 never wraps. The six coins run from x +
            // 0.155 to x + 1.705.
            new_spawn_pos.x += ((reduced_count  % 7) * DISTANCE_BETWEEN_COIN_SPAWNS_IPAD + (DISTANCE_BETWEEN_COIN_SPAWNS_IPAD  / 2.0f)); /* 0.31 is the scale of the coin so 0.155 is half the width */
            // Row depth is derived from INITIAL_SPAWN_ROW_WIDTH_IPAD, so changing the width also
            // moves this row: (7 - 1) * 0.31 = 1.86.
            new_spawn_pos.z += ((INITIAL_SPAWN_ROW_WIDTH_IPAD - 1) * DISTANCE_BETWEEN_COIN_SPAWNS_IPAD);
        }
        else
        {
            //7 columns
            int reduced_count = i - INITIAL_SPAWN_SEVENTH_ROW_IPAD;
            new_spawn_pos.x += ((reduced_count % 7) * DISTANCE_BETWEEN_COIN_SPAWNS_IPAD + DISTANCE_BETWEEN_COIN_SPAWNS_IPAD);
            // 7 * 0.31 = 2.17, one spacing beyond the row above. Indices 48-52 sit from x + 0.31
            // to x + 1.55.
            new_spawn_pos.z += (INITIAL_SPAWN_ROW_WIDTH_IPAD * DISTANCE_BETWEEN_COIN_SPAWNS_IPAD);
        }        


            GameObject coin_prefab = MachineProxy.CurrentMachine.get_default_coin_prefab();

            GameObject item_instance = Instantiate(coin_prefab, new_spawn_pos, spawn_rotation) as GameObject;
						
			if (item_instance != null)
			{
                // Ipads are rotation symetrical, so starting rotation off with some random rotation just for visual sake
                item_instance.transform.Rotate(0, Utility.random_euler_angle(), 0, Space.World);

				Coin item_collectable = item_instance.GetComponent<Coin>();
				if (item_collectable != null)
				{							
					MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(item_collectable);
					
					//Hack to make these items shake like they've been dropped. We need this so that the shake sequences no longer need extreme time
					//synchronization when the machines are being thrown together in sequences.
					item_collectable.HasLanded = true;
                    item_collectable.enable_box_collider(use_box_colliders);
                    if (use_box_colliders && string.IsNullOrEmpty(item_collectable.ItemId))
                    {
                        item_collectable.ItemId = "Box";
                    }
				}
			}
        }
    }
	
	/// <summary>
	/// Spawn initial items (coins) on the board for the iphone platform, using the hard coded constants above as inputs
	/// </summary>
	private void spawn_initial_coins_iphone(bool use_box_colliders)
    {       
        Transform spawn_transform = MachineProxy.CurrentMachine.get_named_transform("InitialItemSpawnTransform");		
		Quaternion spawn_rotation = spawn_transform.rotation;
		
        // Uses the same bands and offsets as the Android layout, with 0.33 spacing.
        for (int i = 0; i < INITIAL_SPAWN_TOTAL_COINS_IPHONE; i++)
        {
            Vector3 new_spawn_pos =spawn_transform.position; 
            
            if (i < INITIAL_SPAWN_SIXTH_ROW_IPHONE)
            {
                new_spawn_pos.x += ((i % INITIAL_SPAWN_ROW_WIDTH_IPHONE) * DISTANCE_BETWEEN_COIN_SPAWNS_IPHONE);          
                new_spawn_pos.z += ((i / INITIAL_SPAWN_ROW_WIDTH_IPHONE) * DISTANCE_BETWEEN_COIN_SPAWNS_IPHONE);                            
            }
            else if (i < INITIAL_SPAWN_SEVENTH_ROW_IPHONE)
            {
                int reduced_count = i - INITIAL_SPAWN_SIXTH_ROW_IPHONE;
                new_spawn_pos.x += ((reduced_count  % 6) * DISTANCE_BETWEEN_COIN_SPAWNS_IPHONE + (DISTANCE_BETWEEN_COIN_SPAWNS_IPHONE / 2.0f));
                new_spawn_pos.z += 1.954f;
            }
            else
            {
                int reduced_count = i - INITIAL_SPAWN_SEVENTH_ROW_IPHONE;
                new_spawn_pos.x += ((reduced_count % 5) * DISTANCE_BETWEEN_COIN_SPAWNS_IPHONE + DISTANCE_BETWEEN_COIN_SPAWNS_IPHONE);
                new_spawn_pos.z += 2.2440002f;
            }

            GameObject coin_prefab = MachineProxy.CurrentMachine.get_default_coin_prefab();
			
			GameObject item_instance = Instantiate(coin_prefab, new_spawn_pos, spawn_rotation) as GameObject;
			if (item_instance != null)
			{
				// Ipads are rotation symetrical, so starting rotation off with some random rotation just for visual sake
				item_instance.transform.Rotate(0, Utility.random_euler_angle(), 0, Space.World);

				Coin item_collectable = item_instance.GetComponent<Coin>();
                if (item_collectable != null)
				{
					MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(item_collectable);
					
					// Only the iPhone layout raises drag on its initial coins.
					item_collectable.temporarily_increase_drag();
					//Hack to make these items shake like they've been dropped. We need this so that the shake sequences no longer need extreme time
					//synchronization when the machines are being thrown together in sequences.
					item_collectable.HasLanded = true;
                    item_collectable.enable_box_collider(use_box_colliders);
                    if (use_box_colliders && string.IsNullOrEmpty(item_collectable.ItemId))
                    {
                        item_collectable.ItemId = "Box";
                    }
				}
			}
        }		
    }

    /// <summary>
    /// Spawns a set number of initial coins based on the platform and the 'use_unified_layout'
    /// </summary>
    /// <param name="use_unified_layout">will use Android layout regardless of platform if true</param>
    private void spawn_initial_coins(bool use_box_colliders, bool use_unified_layout)
    {
        // The unified flag forces the Android layout on every platform. A platform other than the
        // three listed spawns no initial coins.
        if (use_unified_layout || Platforms.platform == Platform.ANDROID)
        {
    		spawn_initial_coins_android(use_box_colliders);
    	}
    	else if (Platforms.platform == Platform.IPAD)
    	{
    		spawn_initial_coins_ipad(use_box_colliders);
    	}
    	else if (Platforms.platform == Platform.IPHONE)
    	{
    		spawn_initial_coins_iphone(use_box_colliders);
    	}
    }
}
