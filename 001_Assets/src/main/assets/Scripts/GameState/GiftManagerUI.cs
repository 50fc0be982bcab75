/// <summary>
/// Keeps the gift coin counter of the HUD (CoinManagerUI.GiftCoinAmount) equal to the friend gift coins the
/// player holds (GiftManager).
/// </summary>
public static class GiftManagerUI
{
	public static void init()
	{
		GiftManager.on_gift_amounts_updated_event += on_gift_amounts_updated_listener;
		on_gift_amounts_updated_listener();
	}

	private static void on_gift_amounts_updated_listener()
	{
		GiftManager gift_manager = GiftManager.get_instance();
		CoinManagerUI.GiftCoinAmount = gift_manager != null ? gift_manager.get_gift_count_by_type(GiftManager.GiftType.FriendCoin) : 0;
	}
}
