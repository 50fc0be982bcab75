// The HUD: HUDManager's object in the UI (it loads the machine type's HUD prefab under itself when a machine starts)
// and the HUD prefabs, one per machine type.
using UnityEngine;

public static class Hud
{
	private const string HUD_FIRST = "Screens/OriginalMachineHUDVersion02";
	private const string HUD_SECOND = "Screens/CasinoMachineHUDVersion02";

	public static void register()
	{
		StartBuilder.register(HUD_FIRST, build_hud("OriginalMachineHUDVersion02"));
		StartBuilder.register(HUD_SECOND, build_hud("CasinoMachineHUDVersion02"));
	}

	public static void build(GameObject ui)
	{
		GameObject hud = Ui.panel(ui, "HUD", 10);
		hud.AddComponent<UIPlayTweenGC>();
		HUDManager manager = hud.AddComponent<HUDManager>();
		System.Type reference_type = StartBuilder.element_type(typeof(HUDManager), "m_hud_references");
		StartBuilder.set_list(manager, "m_hud_references",
			StartBuilder.value(reference_type, "m_machine_type", MachineType.First, "m_resource_id", StartBuilder.resource_id(HUD_FIRST)),
			StartBuilder.value(reference_type, "m_machine_type", MachineType.Second, "m_resource_id", StartBuilder.resource_id(HUD_SECOND)));
	}

	private static GameObject build_hud(string name)
	{
		GameObject hud = StartBuilder.template(name);
		hud.layer = Ui.LAYER;
		Levels.build_hud(hud);
		MachineSelection.build_hud(hud);
		CoinLoop.build_counters(hud);
		BonusItems.build_hud(hud);
		Shaking.build_hud(hud);
		return hud;
	}
}
