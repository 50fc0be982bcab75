// Impulse spawn and impulse save: the machines' premium items (ImpulseSpawnPremiumItem, the next puzzle piece bought
// from the puzzle board's impulse dialog; ImpulseSavePremiumItem, a guttered prize or piece bought back onto the board
// at the machine's "ImpulseSaveTransform"), the machines' BonusTestTimer with its impulse save test (BonusTestImpulse:
// after a prize or piece falls in the gutter, its toast offers the save), the HUD's slide-in button of that toast
// (BonusItemSlideInButton with its BonusButtonToast, sliding in; its button opens the save dialog) and the save dialog
// (ImpulseSaveDialog: the item shown, its cost, save or close; not enough dozer dollars opens that dialog).
using UnityEngine;

public static class Impulse
{
	private const string SAVE_DIALOG = "Dialogs/ImpulseSaveDialog";

	// premium item, its identifier, what the dozer dollars are spent on, its confirmation dialog ("" for none)
	private static readonly object[][] PREMIUM_ITEMS =
	{
		new object[] { typeof(ImpulseSpawnPremiumItem), ImpulseSpawnPremiumItem.IDENTIFIER, DozerDollarSpendType.ImpulseSpawnPuzzlePiece, "" },
		new object[] { typeof(ImpulseSavePremiumItem), ImpulseSavePremiumItem.IDENTIFIER, DozerDollarSpendType.ImpulseSavePuzzlePiece, SAVE_DIALOG },
	};

	// the toast's slide-in button on the HUD: where it slides in from and to
	private static readonly Vector3 TOAST_HIDDEN_POSITION = new Vector3(500f, -380f, 0f);
	private static readonly Vector3 TOAST_SHOWN_POSITION = new Vector3(250f, -380f, 0f);
	private const float TOAST_SLIDE_SECONDS = 0.5f;

	public static void register()
	{
		GameObject dialog = Dialogs.dialog("ImpulseSaveDialog");
		Dialogs.text(dialog, "Text", "Save it from the gutter?", 200f);
		UILabel cost = Ui.label(dialog, "ImpulseSaveCost", "", 2);
		cost.transform.localPosition = new Vector3(0f, 100f, 0f);
		StartBuilder.set_fields(cost.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", "ImpulseSave.Cost",
			"m_prefix", "For ", "m_postfix", " Dozer Dollars", "m_enable_count_up", false, "m_enable_count_down", false);
		StartBuilder.set_fields(dialog.AddComponent<ImpulseSaveDialog>(), "m_rotating_object_component", StartBuilder.child<RotatingObject>(dialog, "DisplayObject"),
			"m_cannot_afford_dialog_resource_id",
			StartBuilder.resource_id(Legacy.ResourceManager.resource_id_to_path(Legacy.ResourceManager.ResourceId.PuzzleNoDozerDollarsWithBox)));
		Dialogs.button(dialog, "SaveItemButton", "ImpulseSave.on_confirm_button_clicked_receiver", -100f, true);
		Dialogs.button(dialog, "NoThanksButton", "ImpulseSave.on_close_button_clicked_receiver", -250f, true);
		StartBuilder.register(SAVE_DIALOG, dialog);
	}

	// a machine's impulse premium items (after its others) and its BonusTestTimer with the impulse save test
	public static void build_machine(GameObject root)
	{
		Machine machine = root.GetComponent<Machine>();
		System.Collections.Generic.List<PremiumItem> items = new System.Collections.Generic.List<PremiumItem>();
		PremiumItem[] before = (PremiumItem[])StartBuilder.get_field(machine, "m_available_premium_powers");
		if (before != null)
		{
			items.AddRange(before);
		}
		foreach (object[] row in PREMIUM_ITEMS)
		{
			PremiumItem item = (PremiumItem)StartBuilder.child(root, (string)row[1], (System.Type)row[0]).GetComponent((System.Type)row[0]);
			StartBuilder.set_fields(item, "m_identifier", row[1], "m_spend_type", row[2],
				"m_confirmation_dialog_resource_id", ((string)row[3]).Length > 0 ? StartBuilder.resource_id((string)row[3]) : new ResourceID());
			items.Add(item);
		}
		StartBuilder.set_field(machine, "m_available_premium_powers", items.ToArray());

		GameObject timer = StartBuilder.child(root, "BonusTestTimer", typeof(BonusTestTimer));
		StartBuilder.set_fields(StartBuilder.child<BonusTestImpulse>(timer, "ImpulseSaveTest"), "m_identifier", ImpulseSavePremiumItem.IDENTIFIER,
			"m_premiumItem", machine.get_premium_item(ImpulseSavePremiumItem.IDENTIFIER));
	}

	// the impulse save toast's slide-in button on a HUD prefab
	public static void build_hud(GameObject hud)
	{
		GameObject slide_in = StartBuilder.child(hud, "ImpulseSaveSlideIn");
		slide_in.layer = Ui.LAYER;
		GameObject toast = StartBuilder.child(slide_in, "ImpulseSaveToast");
		toast.transform.localPosition = TOAST_HIDDEN_POSITION;
		TweenPosition slide = toast.AddComponent<TweenPosition>();
		slide.from = TOAST_HIDDEN_POSITION;
		slide.to = TOAST_SHOWN_POSITION;
		slide.duration = TOAST_SLIDE_SECONDS;
		slide.enabled = false;
		StartBuilder.set_field(toast.AddComponent<BonusButtonToast>(), "m_tweens", new UITweener[] { slide });
		GameObject button = Ui.button(toast, "ImpulseSaveButton", 200, 80, 6);
		Ui.label(button, "Label", "Save it!", 7);
		StartBuilder.set_field(button.AddComponent<OnClickUseCallbackRegistry>(), "m_callback_name", "ButtonClicked");
		StartBuilder.set_fields(slide_in.AddComponent<BonusItemSlideInButton>(), "m_premium_item_identifier", ImpulseSavePremiumItem.IDENTIFIER,
			"m_identifier", ImpulseSavePremiumItem.IDENTIFIER, "m_purchase_source", "ImpulseSaveToast", "m_show_confirmation", true, "m_button",
			toast.GetComponent<BonusButtonToast>());
	}
}
