using System;
using UnityEngine;

/// <summary>
/// Picks a single action button for the not-enough-currency dialog. It publishes the header, button
/// and quick-IAP product through NamedValueRegistry for the dialog to bind.
/// </summary>
public class NotEnoughCurrencyDialogManager : MonoBehaviourSingleton<NotEnoughCurrencyDialogManager>
{
	public enum CurrencyType
	{
		Primary,
		Premium
	}

	public enum ButtonType
	{
		Invalid,
		SpinWheelCurrency,
		SlotCurrency,
		SpinWheelVideo,
		DailyGift,
		SpecialOffer,
		QuickIAP,
		FreeCoins
	}

	[SerializeField] private ResourceID m_not_enough_currency_dialog_id;

	private NamedValueString m_dialog_header;
	private NamedValueInt m_active_button;
	private NamedValueBool m_is_premium_mode;
	private NamedValueInt m_quick_iap_shop_product_type;

	private ResourceBar m_resource_bar;

	// Declare events
	public static event Action<bool> on_not_enough_currency_dialog_dismissed_event; // Pass in true if dialog was dismissed to open another dialog (ie ResourceBar), false if dismissed via the confirmation button
	public static event Action<string, ButtonType> on_not_enough_currency_dialog_opened_event; // Pass in the id of the dialog and the type so we can capture both the dialog and button type in the same key

	public bool IsDialogOpen { get; private set; }

	private bool SlotSpinsAvailable
	{
		get
		{
			if (Platforms.IsJackpot)
			{
				return MonoBehaviourSingleton<JackpotSlotMachine>.Instance.Spins > 0;
			}
			else if (Platforms.IsPirates || (Platforms.IsVanilla && MachineProxy.CurrentMachineIdentifier == "Casino"))
			{
				return MonoBehaviourSingleton<MiniGameManager>.Instance.get_mini_game_by_name("SlotMachine").ConsumableCount > 0;
			}
			else
			{
				return false;
			}
		}
	}

	void Awake()
	{
		MonoBehaviourSingleton<NotEnoughCurrencyDialogManager>.Instance = this;
	}

	public void init()
	{
		// Set up default dialog parameters
		m_dialog_header = NamedValueRegistry.Root.set_string("NotEnoughCurrency.Header", "GET MORE COINS");
		m_active_button = NamedValueRegistry.Root.set_int("NotEnoughCurrency.ActiveButton", (int)ButtonType.FreeCoins);
		m_is_premium_mode = NamedValueRegistry.Root.set_bool("NotEnoughCurrency.IsPremiumMode", false);
		m_quick_iap_shop_product_type = NamedValueRegistry.Root.set_int("NotEnoughCurrency.QuickIAP.ShopProductType", (int)ShopManager.ProductType.TenPackCoinPack);

		NamedValueRegistry.Root.set_string("Shop.SaleText", ABVariables.SHOP_SALE_TEXT.Value);

		// Default listener for dismissing the dialog to open a different menu or jump to a game
		DefaultCallbackRegistry.Instance.register_callback("NotEnoughCurrency.on_dialog_dimissed", on_dialog_dimissed);
	}

	/// <summary>
	/// iap_only drops the daily gift, spin wheel and slot options. item_cost is only used for
	/// QuickIAP, and the default -1 turns QuickIAP into Invalid.
	/// </summary>
	public void open_not_enough_currency_dialog(CurrencyType currency_type, string source, int item_cost = -1, bool iap_only = false, ResourceBar resource_bar = null)
	{
		m_resource_bar = resource_bar;

		m_is_premium_mode.Value = currency_type == CurrencyType.Premium;

		if (m_is_premium_mode.Value)
		{
			m_dialog_header.Value = Platforms.IsVanilla ? "GET MORE DOZER DOLLARS" : "GET MORE GEMS";
		}
		else
		{
			m_dialog_header.Value = "GET MORE COINS";
		}

		// Must run after m_is_premium_mode is set, because the priority rules read it.
		set_active_button_by_priority(iap_only);

		// Quick IAP needs a product that covers the item cost
		if (m_active_button.Value == (int)ButtonType.QuickIAP)
		{
			// This can still change the button to Invalid, and the opened event below reports the
			// final value.
			set_quick_iap_values(item_cost);
		}

		// Actually open the dialog
		GameObject dialog_object = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_not_enough_currency_dialog_id);
		DialogBase dialog = dialog_object.GetComponent<DialogBase>();
		// IsDialogOpen and the resource bar are only reset when this dialog is destroyed.
		dialog.on_destroy_event += on_dialog_destroyed_listener;
		IsDialogOpen = true;

		// Broadcast that the dialog opened
		if (on_not_enough_currency_dialog_opened_event != null)
		{
			on_not_enough_currency_dialog_opened_event(dialog.Name, (ButtonType)m_active_button.Value);
		}
	}

	private void on_dialog_destroyed_listener(DialogBase dialog)
	{
		if (m_resource_bar != null)
		{
			m_resource_bar.dismiss();
		}

		IsDialogOpen = false;
	}

	public void on_dialog_dimissed(int index, GameObject button)
	{
		// If the arrow or action button is pressed, close the dialog and go back to the main screen as
		// they can go to various screens
		if (index > 0)
		{
			MonoBehaviourSingleton<DialogManager>.Instance.close_all_dialogs();
			Menus.set_screen(ScreenType.Main);
		}

		if (on_not_enough_currency_dialog_dismissed_event != null)
		{
			on_not_enough_currency_dialog_dismissed_event(index > 0);
		}
	}

	private void set_quick_iap_values(int item_cost)
	{
		// With no cost to cover, no product can be chosen, so the button is shown as Invalid.
		if (item_cost <= 0)
		{
			m_active_button.Value = (int)ButtonType.Invalid;
			return;
		}

		m_quick_iap_shop_product_type.Value = (int)MonoBehaviourSingleton<ShopManager>.Instance.get_premium_currency_product_to_pay_for(item_cost);
	}

	/// <summary>
	/// The option with the lowest AB priority value wins. Ties keep the earlier option because the
	/// comparison is strict. Example: offerwall 3 and daily gift 1 gives DailyGift. If no option
	/// passes its checks, the button stays Invalid.
	/// </summary>
	private void set_active_button_by_priority(bool iap_only)
	{
		ButtonType active_button = ButtonType.Invalid;
		int min_priority = int.MaxValue;

		// Offerwall (coins only and if enabled)
		if (!m_is_premium_mode.Value && ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_OFFERWALL.Value < min_priority)
		{
			min_priority = ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_OFFERWALL.Value;
			active_button = ButtonType.FreeCoins;
		}

		// Quick IAP (premium currency only)
		if (m_is_premium_mode.Value && ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_QUICK_IAP.Value < min_priority)
		{
			min_priority = ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_QUICK_IAP.Value;
			active_button = ButtonType.QuickIAP;
		}

		// Special offer (if an offer is available)
		if (MonoBehaviourSingleton<ShopManager>.Instance.IsOfferPackAvailable && ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_SPECIAL_OFFER.Value < min_priority)
		{
			min_priority = ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_SPECIAL_OFFER.Value;
			active_button = ButtonType.SpecialOffer;
		}

		// Daily Gift (if available)
		if (!iap_only && MonoBehaviourSingleton<DailyGiftSystem>.Instance.IsGiftAvailable && ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_DAILY_GIFT.Value < min_priority)
		{
			min_priority = ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_DAILY_GIFT.Value;
			active_button = ButtonType.DailyGift;
		}

		// Spin (if available)
		if (!iap_only && MonoBehaviourSingleton<SpinWheelManager>.Instance.IsEnabled && MonoBehaviourSingleton<SpinWheelManager>.Instance.CanWatchVideoForSpins && ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_SPIN_WHEEL_VIDEO.Value < min_priority)
		{
			min_priority = ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_SPIN_WHEEL_VIDEO.Value;
			active_button = ButtonType.SpinWheelVideo;
		}

		if (!iap_only && SlotSpinsAvailable && ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_SLOT_CURRENCY.Value < min_priority)
		{
			min_priority = ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_SLOT_CURRENCY.Value;
			active_button = ButtonType.SlotCurrency;
		}

		// Spin minigame if available and a spin is available in pmh
		if (!iap_only && MonoBehaviourSingleton<SpinWheelManager>.Instance.IsUnlocked && MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.SpinWheelSpins, 1) && ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_SPIN_WHEEL_CURRENCY.Value < min_priority)
		{
			min_priority = ABVariables.NOT_ENOUGH_CURRENCY_PRIORITY_SPIN_WHEEL_CURRENCY.Value;
			active_button = ButtonType.SpinWheelCurrency;
		}

		m_active_button.Value = (int)active_button;
	}
}
