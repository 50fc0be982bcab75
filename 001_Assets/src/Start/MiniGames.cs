// The machines' mini-game parts, built on the machine prefab's part objects (Machines.cs): the ghost hunt of Haunted
// (its reward chests Tier0..Tier3 with their icons, the chest, the windows, the mini-game machine and input blocker)
// and Jackpot's slot machine (its payouts parent, the reels' icons).
using UnityEngine;

public static class MiniGames
{
	private const int GHOST_HUNT_TIERS = 4;
	private const int GHOST_HUNT_WINDOWS = 6;

	// fills the mini-game parts found on a machine prefab
	public static void build(GameObject machine)
	{
		MiniGamesSlots.build(machine);
		MiniGameGhostHunt ghost_hunt = machine.GetComponentInChildren<MiniGameGhostHunt>(true);
		if (ghost_hunt != null)
		{
			build_ghost_hunt(ghost_hunt);
		}
		JackpotSlotMachine slot_machine = machine.GetComponentInChildren<JackpotSlotMachine>(true);
		if (slot_machine != null)
		{
			StartBuilder.set_field(slot_machine, "m_payout_parent", StartBuilder.child(slot_machine.gameObject, "Payouts"));
		}
		JackpotMachineAnimation animation = machine.GetComponentInChildren<JackpotMachineAnimation>(true);
		if (animation != null)
		{
			StartBuilder.set_fields(animation, "m_primary_reel_icons", reel_icons(animation.gameObject, "Primary"),
				"m_secondary_reel_icons", reel_icons(animation.gameObject, "Secondary"));
		}
	}

	// the three icons of a reel row, each scaled by a tween when it wins
	private static SpriteRenderer[] reel_icons(GameObject parent, string row)
	{
		SpriteRenderer[] icons = new SpriteRenderer[3];
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i] = StartBuilder.child<SpriteRenderer>(parent, row + "ReelIcon" + i);
			icons[i].gameObject.AddComponent<TweenScale>().enabled = false;
		}
		return icons;
	}

	private static void build_ghost_hunt(MiniGameGhostHunt ghost_hunt)
	{
		GameObject root = ghost_hunt.gameObject;
		for (int tier = 0; tier < GHOST_HUNT_TIERS; tier++)
		{
			GameObject reward_object = StartBuilder.child(root, "Tier" + tier, typeof(MiniGameRewardGhostHuntBox), typeof(MiniGameReward));
			MiniGameRewardGhostHuntBox box = reward_object.GetComponent<MiniGameRewardGhostHuntBox>();
			// coins in a chest grow with its tier (plain: 10, 20, 30, 40 up to twice that)
			StartBuilder.set_fields(box, "m_identifier", "Tier" + tier, "m_coin_reward_amount_min", 10 * (tier + 1), "m_coin_reward_amount_max", 20 * (tier + 1));
			StartBuilder.set_fields(reward_object.GetComponent<MiniGameReward>(), "m_reward", box,
				"m_reward_icon_prefab", StartBuilder.template("ChestIconTier" + tier), "m_metrics_identifier", "Tier" + tier);
		}
		GhostHuntWindow[] windows = new GhostHuntWindow[GHOST_HUNT_WINDOWS];
		for (int i = 0; i < windows.Length; i++)
		{
			windows[i] = StartBuilder.child<GhostHuntWindow>(root, "Window" + i);
			StartBuilder.set_field(windows[i], "m_window_identifier", "Window" + i);
		}
		GameObject machine = StartBuilder.child(root, "GhostHuntMachine");
		machine.SetActive(false);
		GameObject blocker = StartBuilder.child(root, "InputBlocker");
		blocker.SetActive(false);
		StartBuilder.set_fields(ghost_hunt, "m_game_name", "GhostHunt", "m_metrics_identifier", "GhostHunt",
			"m_game_chest", StartBuilder.child<GhostHuntChest>(root, "Chest"), "m_game_windows", windows,
			"m_mini_game_machine", machine, "m_input_blocker", blocker, "m_tap_fx_prefab", StartBuilder.template("GhostTapFx"),
			"m_tap_fx_pool_parent", root.transform);
	}
}
