// Shaking the board: the app's shake system (the Pirates' ShakeSystemCannon fires coins from its cannon: the cannon,
// its fire position and its fire particles, named parts of the machine, and the sparkle of the coins it fires; the
// Jackpot's ShakeSystemDice launches the dice (Jackpot.cs), with the same sparkle), the
// game camera that the shake and the earthquake shake, and the shake prompt a shake shows once: TutorialPromptManager's
// shake parent loading "FTUE/ShakePrompt" (a ShakePromptBinding that a tap closes). (The HUD's shake button calling
// OnShakeButtonClicked is in Hud.cs.)
// MainScene.cs takes the system's type and calls build, Machines.cs build_machine per machine prefab.
using UnityEngine;

public static class Shaking
{
	private const string SHAKE_PROMPT = "FTUE/ShakePrompt";
	private const string SHAKE_PROMPT_TEXT = "Shake your device or tap Shake to push the coins!";

	// the Pirates' cannon parts: name, component, position
	private static readonly object[][] CANNON_PARTS =
	{
		new object[] { "CannonObject", typeof(Animation), new Vector3(-0.9f, 1.2f, 1.2f) },
		new object[] { "CannonFirePosition", null, new Vector3(-0.8f, 1.2f, 1.0f) },
		new object[] { "CannonFireParticles", typeof(ParticleSystem), new Vector3(-0.8f, 1.2f, 1.0f) },
	};

	// the shake system of the app's Main scene
	public static System.Type system_type()
	{
		return Platforms.IsPirates ? typeof(ShakeSystemCannon) : Platforms.IsJackpot ? typeof(ShakeSystemDice) : typeof(ShakeSystem);
	}

	public static void register()
	{
		GameObject prompt = StartBuilder.template("ShakePrompt", typeof(UIPanel));
		prompt.layer = Ui.LAYER;
		GameObject step = Ui.button(prompt, "ShakePromptStep", Dialogs.DIALOG_WIDTH, 200, 5);
		Ui.label(step, "ShakePromptText", SHAKE_PROMPT_TEXT, 6);
		StartBuilder.set_field(step.AddComponent<ShakePromptBinding>(), "m_is_starting_prompt", true);
		step.SetActive(false);
		StartBuilder.register(SHAKE_PROMPT, prompt);
	}

	// the cameras to shake, the Pirates' cannon coin sparkle and the shake prompt's loader (the prompts are in the UI)
	public static void build(GameObject managers, GameObject ui, Camera game_camera)
	{
		ShakeSystem shake_system = managers.GetComponentInChildren<ShakeSystem>(true);
		StartBuilder.set_field(shake_system, "m_camera_to_shake", game_camera);
		StartBuilder.set_field(managers.transform.Find("EarthquakeSystem").GetComponent<EarthquakeSystem>(), "m_camera_to_shake", game_camera);
		if (shake_system is ShakeSystemCannon || shake_system is ShakeSystemDice)
		{
			StartBuilder.set_field(shake_system, "m_prize_particle_system_prefab",
				StartBuilder.template("CannonCoinSparkle", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
		}

		GameObject parent = ui.transform.Find("Prompts/ShakePrompt").gameObject;
		ResourceLoader loader = StartBuilder.child<ResourceLoader>(parent, "ShakePromptLoader");
		StartBuilder.set_fields(loader, "m_or_resource_path", SHAKE_PROMPT, "m_unload_on_machine_switch", false);
		LeanplumResourceSelector selector = parent.AddComponent<LeanplumResourceSelector>();
		StartBuilder.set_field(selector, "m_resource_loader_list", new ResourceLoader[] { loader });
		StartBuilder.set_field(parent.GetComponent<ShakePromptParent>(), "m_shake_resource_selector", selector);
	}

	// the Pirates machine's cannon parts
	public static void build_machine(GameObject machine_root)
	{
		if (!(machine_root.GetComponent<Machine>() is MachinePirates))
		{
			return;
		}
		foreach (object[] part in CANNON_PARTS)
		{
			GameObject spot = StartBuilder.child(machine_root, (string)part[0], typeof(NamedTransform));
			if (part[1] != null)
			{
				spot.AddComponent((System.Type)part[1]);
			}
			spot.transform.localPosition = (Vector3)part[2];
			StartBuilder.set_field(spot.GetComponent<NamedTransform>(), "m_name", spot.name);
		}
		Animation cannon = machine_root.transform.Find("CannonObject").GetComponent<Animation>();
		cannon.clip = AnimationClip.create_blank("CannonFire", 0.5f);
		cannon.playAutomatically = false;
	}
}
