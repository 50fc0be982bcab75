/// <summary>
/// This manager handles any seasonal content that provides
/// a prize to the player, and it is designed to be extensible.
/// New types and groups can be added easily by adding the proper
/// prefabs and linking them via the inspector.
/// </summary>
public class SeasonalPrizeManager : MonoBehaviourSingleton<SeasonalPrizeManager>
{
	public const string ITEM_SYSTEM_IDENTIFIER = "SeasonalPrize";
		
	/// <summary>
	/// Default position to spawn the prize.
	/// </summary>
	private static readonly UnityEngine.Vector3 DEFAULT_SPAWN_POSITION = new UnityEngine.Vector3(0.1865917f, 0.2784545f, -1.350929f);
	
	/// <summary>
	/// Stores all of the seasonal content scripts for quick look up.
	/// </summary>
	private SeasonalContentBase[] m_seasonal_content;
	
	/// <summary>
	/// A getter for accessing thes seasonal content scripts.
	/// </summary>
	public SeasonalContentBase[] SeasonalContent
	{
		get
		{
			return m_seasonal_content;
		}
	}

	/// <summary>
	/// Event called whenever the user collects the seasonal prize.
	/// </summary>
	public static event System.Action<ItemCollectable> on_seasonal_prize_collected_event = null;
	
	/// <summary>
	/// Event called whenever the user guttered the seasonal prize.
	/// </summary>
	public static event System.Action<string> on_seasonal_prize_guttered_event = null;
	
	/// <summary>
	/// Event called whenever the seasonal prize is spawned.
	/// </summary>
	public static event System.Action<string> on_seasonal_prize_spawned_event = null;
	
	/// <summary>
	/// Inits the event system by adding itself as an interface so that
	/// the player's gesture actions are correctly routed. Also inits
	/// all the seasonal content scripts so that they can respond
	/// to any events or changes.
	/// </summary>
	public void init()
	{
        // hookup event handlers
        ItemInterface seasonal_prize_itf = new ItemInterface();
        seasonal_prize_itf.on_item_collected_event += MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.collect_item;
        seasonal_prize_itf.on_item_guttered_event += MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.gutter_item;
        seasonal_prize_itf.on_item_discarded_event += MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.discard_item;
        seasonal_prize_itf.on_item_created_event += MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.create_item;
        seasonal_prize_itf.on_item_delist_event += MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable;

        // this allows our functions to work correctly with collection events
        Singleton<ItemCollector>.Instance.add_interface(ItemInterface.SystemType.SeasonalPrize, seasonal_prize_itf);
		
		// get all the seasonal content scripts
		m_seasonal_content = GetComponentsInChildren<SeasonalContentBase>();
		foreach(SeasonalContentBase content in m_seasonal_content)
		{
			content.init();
		}
	}
	
	/// <summary>
	/// Collects the item and excutes any of the attached activators.
	/// Fires an event so any outside listeners can react.
	/// </summary>
	public void collect_item(ItemCollectable item)
    {
        if (item == null)
            return;

        Activator.activate_all_activators(item, Activator.TriggerType.OnCollection);
        MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable(item);

        Destroy(item.gameObject);

		if(on_seasonal_prize_collected_event != null)
		{
			on_seasonal_prize_collected_event(item);
		}
    }

	/// <summary>
	/// Gutters the item and excutes any of the attached activators.
	/// Fires an event so any outside listeners can react.
	/// </summary>
	public void gutter_item(ItemCollectable item)
    {
        if (item == null)
            return;

        Activator.activate_all_activators(item, Activator.TriggerType.OnGutter);
        MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable(item);

        Destroy(item.gameObject);
		
		if(on_seasonal_prize_guttered_event != null)
		{
			on_seasonal_prize_guttered_event(item.MetricsId);
		}
    }
	
	/// <summary>
	/// Retrieve the prefab reference for the seasonal prize
	/// that matched the name.
	/// </summary>
	/// <param name="group_id">The name of the new seasonal prize.</param>
	/// <returns>The prefab for that seasonal prize.</returns>
	private ItemCollectable get_seasonal_prize_prefab(string group_id)
	{
		SeasonalContentThemeType type = (SeasonalContentThemeType)System.Enum.Parse(typeof(SeasonalContentThemeType), group_id);
		
		foreach(SeasonalContentBase content in m_seasonal_content)
		{
			if(content.ThemeType == type)
			{
                UnityEngine.GameObject prefab = MonoBehaviourSingleton<ResourceManager>.Instance.load_prefab(content.ResourceID);
				return prefab.GetComponent<ItemCollectable>();
			}
		}

		return null;
	}
    
	/// <summary>
	/// Create the item for collection.
	/// </summary>
	public ItemCollectable create_item(string group_id, string item_id, bool display_only = false)
    {
        if (!MachineProxy.HasCurrentMachine)
            return null;
		
        ItemCollectable prefab = get_seasonal_prize_prefab(group_id);
		if(prefab == null)
		{
			return null;
		}
		
		// return current item prefabs for display only purposes
		if(display_only)
		{
			return prefab;
		}
		
		UnityEngine.Transform spawn_transform_from_machine;
        UnityEngine.Vector3 spawn_position;
        spawn_transform_from_machine = MachineProxy.CurrentMachine.get_named_transform("TrinketSpawnTransform");
        spawn_position = spawn_transform_from_machine != null ? spawn_transform_from_machine.position : DEFAULT_SPAWN_POSITION;

        UnityEngine.Quaternion spawn_rotation = prefab.gameObject.transform.rotation;

        UnityEngine.GameObject go = Instantiate(prefab.gameObject, spawn_position, spawn_rotation) as UnityEngine.GameObject;

        return go.GetComponent<ItemCollectable>();
    }

	/// <summary>
	/// Remove this item from the game.
	/// </summary>
	public void discard_item(ItemCollectable item)
    {
        if (item == null)
            return;

        Destroy(item.gameObject);
    }
	
	/// <summary>
	/// Retrieves the active seasonal content.
	/// </summary>
	/// <returns>The active seasonal content script.</returns>
	public SeasonalContentBase get_active_seasonal_content()
	{
		SeasonalContentThemeType theme_type = MonoBehaviourSingleton<SeasonalContentManager>.Instance.ActiveTheme;
		return get_specific_seasonal_content(theme_type);
	}
	
	/// <summary>
	/// Retrieves the specific seasonal content for the seasonal theme
	/// type supplied.
	/// </summary>
	/// <param name="theme_type">The seasonal theme.</param>
	/// <returns></returns>
	public SeasonalContentBase get_specific_seasonal_content(SeasonalContentThemeType theme_type)
	{
		foreach(SeasonalContentBase content in MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.SeasonalContent)
		{
			if(content.ThemeType == theme_type)
			{
				return content;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Get the item collectable from the active seasonal content.
	/// </summary>
	/// <returns></returns>
	private ItemCollectable get_active_seasonal_prize_prefab()
	{
		SeasonalContentBase active_seasonal_content = get_active_seasonal_content();
		if(active_seasonal_content != null && active_seasonal_content.ResourceID.IsValid)
		{
			return MonoBehaviourSingleton<ResourceManager>.Instance.load_prefab(active_seasonal_content.ResourceID).GetComponent<ItemCollectable>();
		}
		
		return null;
	}
	
	/// <summary>
	/// Spawn the seasonal prize.
	/// </summary>
	public void spawn_seasonal_prize()
    {		
        ItemCollectable seasonal_prize = get_active_seasonal_prize_prefab();
		if(seasonal_prize != null)
		{
			spawn_seasonal_prize(seasonal_prize);
		}
    }
	
	/// <summary>
	/// Spawn the seasonal prize based on the group passed in.
	/// </summary>
	/// <param name="group_id"></param>
	public void spawn_seasonal_prize(string group_id)
	{
		ItemCollectable seasonal_prize = get_seasonal_prize_prefab(group_id);
		if(seasonal_prize != null)
		{
			spawn_seasonal_prize(seasonal_prize);
		}
	}
	
	/// <summary>
	/// Check the item storage if the seasonal prize is already
	/// on the field.
	/// </summary>
	public bool SeasonalPrizeOnField
	{
		get
		{
			foreach(ItemCollectable item_collectable in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField)
			{
				if(item_collectable.SystemId == SeasonalPrizeManager.ITEM_SYSTEM_IDENTIFIER)
				{
					return true;
				}
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Spawn the seasonal prize in the machine.
	/// </summary>
	/// <param name="seasonal_prize"></param>
	public void spawn_seasonal_prize(ItemCollectable seasonal_prize)
    {
        if (!MachineProxy.HasCurrentMachine)
            return;
		
		if(!MonoBehaviourSingleton<SeasonalContentManager>.Instance.IsUnlocked)
		{
			return;
		}
		
		// check if prize is already on the field or the game is being played
		if(SeasonalPrizeOnField ||
		   MonoBehaviourSingleton<SeasonalContentManager>.Instance.IsGameShowing)
		{
			return;
		}

		ItemCollectable go = create_item(seasonal_prize.GroupId, seasonal_prize.ItemId, false);

        if (go == null)
            return;

        MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(go);
        Activator.activate_all_activators(go, Activator.TriggerType.OnSpawn);
		
		if(on_seasonal_prize_spawned_event != null)
		{
			on_seasonal_prize_spawned_event(go.MetricsId);
		}
    }
    
	/// <summary>
	/// Set the instance and configure this class to be singleton shared
	/// code.
	/// </summary>
	private void Awake()
	{
        MonoBehaviourSingleton<SeasonalPrizeManager>.Instance = this;		
	}
}
