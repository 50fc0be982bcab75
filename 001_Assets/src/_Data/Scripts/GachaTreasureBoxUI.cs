using UnityEngine;

/// <summary>
/// Treasure box screen of the treasure collection (KompuGacha): its open button collects the treasure that is waiting,
/// closes the screen, and lets the next waiting treasure show once it has closed.
/// </summary>
public static class GachaTreasureBoxUI
{
	private static DialogManager s_dialog_manager = null;
	private static Sound s_sound = null;

	public static void init(DialogManager dialog_manager, Sound sound)
	{
		s_dialog_manager = dialog_manager;
		s_sound = sound;

		DefaultCallbackRegistry.Instance.register_callback("GachaTreasureBoxUI.open_box_button_pressed_receiver", open_box_button_pressed_receiver);
	}

	private static void open_box_button_pressed_receiver(int index, GameObject button)
	{
		KompuGacha kompu_gacha = MonoBehaviourSingleton<KompuGacha>.Instance;
		if (kompu_gacha == null || kompu_gacha.CurrentReward == KompuGacha.Treasure.None)
		{
			return;
		}

		s_sound.play_sfx(Sound.SoundFX.PrizeReceived);
		kompu_gacha.collect_treasure();

		s_dialog_manager.close_parent_dialog(button);

		// the next waiting treasure is shown once this screen is gone
		kompu_gacha.show_treasure_box_screen();
	}
}
