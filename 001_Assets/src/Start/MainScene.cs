// The Main scene: the Main component with its serialized parts, the "Managers" parent with a child per manager
// singleton that Main.init() and the jobs reach through Instance (and the automation data request menu, which starts
// when the automation setting is on), the machine parent (MachineProxy beside one
// ResourceLoader per machine, see Machines.cs) with the prize lines and offer packs, the game camera, and the NGUI root
// (Ui.cs) with the HUD, the screens, the tutorials and prompts (Hud.cs, Dialogs.cs, Tutorials.cs); the bonus items'
// and the shaking's parts (BonusItems.cs, Shaking.cs).
using System;
using UnityEngine;

public static class MainScene
{
	public const string NAME = "Main";

	// the manager singletons of the scene, each on its own child of "Managers"
	private static readonly Type[] MANAGERS =
	{
		typeof(Sound), typeof(ResourceManager), typeof(InputManager), typeof(HardwareButtonInputManager),
		typeof(BonusSystem), typeof(CoinManager), typeof(DozerDollarManager), typeof(Progression), typeof(RegenManager),
		typeof(RegenManagerUI), typeof(Menus),
		typeof(ItemStorage), typeof(Spawner), typeof(CollectionsManager), typeof(CollectionsManagerUI), typeof(PuzzleManager),
		typeof(KompuGacha), typeof(MiniGameManager),
		typeof(FTUESpawnManager), typeof(EarthquakeSystem), Shaking.system_type(), typeof(CoinEffectGiant),
		typeof(CoinEffectPrizeBox), typeof(GameCenterScript), typeof(GameCenterItemHandler),
		typeof(OfferWallManagerCoinDozer), typeof(IncentiveManager), typeof(IAPHelper), typeof(ShopManager),
		typeof(OfferPackManager), typeof(ProductSaleManager), typeof(RateUsSystem), typeof(MachineUnlockEvents),
		typeof(DailyGiftSystem), typeof(MysteryBoxManager), typeof(MenuNotifications),
		typeof(CoinDozerMetricsHandler), typeof(BonusItemsManager), typeof(BonusItemSlideInButtonsManager),
		typeof(CoinDropLimiter), typeof(FlyoffManager), typeof(FXPoolManager), typeof(TapHereIndicator),
		typeof(NotEnoughCurrencyDialogManager), typeof(FpsTracker), typeof(AutomationDataRequestMenuCD),
		typeof(GooglePlayGamesManager),
	};

	public static void build()
	{
		GameObject root = StartBuilder.template(NAME);
		GameObject managers = StartBuilder.child(root, "Managers");
		foreach (Type type in MANAGERS)
		{
			StartBuilder.child(managers, type.Name, type);
		}
		build_sound(managers.transform.Find("Sound").gameObject);
		Machines.build_parent(root, managers);
		MachineSelection.build(managers);
		Shop.build(managers);
		Ads.build(managers);
		CoinLoop.build(managers);
		Gifts.build(managers);
		SpinWheels.build(managers);
		Options.build(managers);
		Items.build_prize_lines(managers.transform.Find("CollectionsManager").gameObject, Machines.identifiers());
		Prizes.build(managers);

		// the game camera looks at the board from above its front edge
		GameObject game_camera = StartBuilder.child(root, "GameCamera", typeof(Camera));
		game_camera.tag = "MainCamera";
		game_camera.transform.localPosition = new Vector3(0f, 2.6f, -3.4f);
		game_camera.transform.localRotation = Quaternion.Euler(40f, 0f, 0f);
		game_camera.GetComponent<Camera>().cullingMask = ~(1 << Ui.LAYER);

		GameObject ui = Ui.build_root(root);
		Hud.build(ui);
		MiniGamesSlots.build_ui(ui);
		SpinWheels.build_ui(ui);
		Dialogs.build_screens(ui);
		Shop.build_ui(ui, managers);
		Dialogs.build_menus(managers);
		Tutorials.build(ui, managers);
		BonusItems.build(managers);
		Shaking.build(managers, ui, game_camera.GetComponent<Camera>());
		Variants.build(ui);

		GameObject parts = StartBuilder.child(root, "MainParts");
		Main main = root.AddComponent<Main>();
		StartBuilder.set_fields(main,
			"m_app_name", "Coin Dozer",
			"m_state_script", part<StateScript>(parts),
			"m_s_game", part<sGame>(parts),
			"m_level_bonus_manager", part<LevelBonusManager>(parts),
			"m_level_bonus_manager_ui", part<LevelBonusManagerUI>(parts),
			"m_progression_ui", part<ProgressionUI>(parts),
			"m_item_handler", part<ItemHandler>(parts),
			"m_item_handler_ui", part<ItemHandlerUI>(parts),
			"m_puzzle_manager_ui", part<PuzzleManagerUI>(parts),
			"m_coin_manager_ui", part<CoinManagerUI>(parts),
			"m_coin_bonus_system", part<CoinBonusSystem>(parts),
			"m_manager_parent", managers,
			"m_physic_material_settings_initializer", part<PhysicMaterialSettingsInitializer>(parts),
			"m_item_bomb_explosion_target", Items.bomb_explosion_target(root),
			"m_coin_drop_system", part<CoinDropSystem>(parts),
			"m_display_value_manager", part<DisplayValueManager>(parts));
		Puzzles.build(managers, parts.transform.Find("PuzzleManagerUI").GetComponent<PuzzleManagerUI>());
		StartBuilder.load(root);
	}

	// Sound: its channel prefab (an AudioSource) and its music source; its clips get blank placeholders
	private static void build_sound(GameObject sound)
	{
		AudioSource channel = StartBuilder.template("AudioChannel", typeof(AudioSource)).GetComponent<AudioSource>();
		StartBuilder.set_fields(sound.GetComponent<Sound>(), "m_audio_channel_prefab", channel,
			"m_music_source", StartBuilder.child<AudioSource>(sound, "Music"));
	}

	private static T part<T>(GameObject parent) where T : Component
	{
		return StartBuilder.child<T>(parent, typeof(T).Name);
	}
}
