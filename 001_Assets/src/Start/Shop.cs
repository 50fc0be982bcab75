// The shop's parts: the IAPManager prefab loaded from Resources (its IAPOffer components are the store's products)
// and, under OfferPackManager in the Main scene, the offer packs (the default shop pack that shows the coin sale).
using UnityEngine;

public static class Shop
{
	public static void register()
	{
		StartBuilder.register(IAPManager.IAP_ASSET_NAME, StartBuilder.template(IAPManager.IAP_ASSET_NAME, typeof(IAPManager)));
	}

	public static void build(GameObject managers)
	{
		GameObject offer_packs = managers.transform.Find("OfferPackManager").gameObject;
		DefaultSalePack default_pack = StartBuilder.child<DefaultSalePack>(offer_packs, "DefaultSalePack");
		StartBuilder.set_fields(default_pack, "m_save_key", "DefaultSalePack", "m_title", "Coin Sale");
		StartBuilder.set_field(offer_packs.GetComponent<OfferPackManager>(), "m_default_shop_pack", default_pack);
	}
}
