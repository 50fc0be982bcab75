// The start: in Unity, the build's scenes and prefabs start the program. They are not files here, so the start builds
// them in code, in their plainest working form, and registers them with the engine stand-in: the scene builders with
// SceneManager, the prefab templates with Resources, and the Java-side stand-ins with the Android bridge.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Startup
{
	public const string FIRST_SCENE = LoadingScene.NAME;

	public static void register()
	{
		AndroidPlugins.register_all();
		StartBuilder.register_records();
		LoadingScene.register();
		Settings.register();
		Shop.register();
		Ads.register();
		Items.register();
		CoinLoop.register();
		Machines.register();
		MiniGamesSlots.register();
		Gifts.register();
		SpinWheels.register();
		Hud.register();
		Dialogs.register();
		Tutorials.register();
		Levels.register();
		MachineSelection.register();
		BonusItems.register();
		Shaking.register();
		Options.register();
		Prizes.register();
		Puzzles.register();
		Impulse.register();
		Variants.register();
		SceneManager.register_scene(FIRST_SCENE, LoadingScene.build);
		SceneManager.register_scene(MainScene.NAME, MainScene.build);
	}
}
