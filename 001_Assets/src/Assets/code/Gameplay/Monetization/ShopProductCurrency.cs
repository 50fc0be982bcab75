/*
 * Base class for coin and dollar shop products whose offer names and amounts, regular and sale,
 * come from A/B variables named by serialized ids. init registers three named values under
 * serialized keys, subscribes to purchases, and fills the values. If IAP is not ready, the values
 * are filled again once it initializes. A successful purchase whose offer name matches the regular
 * or sale name calls award_product or award_sale_product, which subclasses implement.
 */
using UnityEngine;

public abstract class ShopProductCurrencyBase : ShopProductBase
{
    // ******** SERIALIZED MEMBERS ********
    [SerializeField]
    private string m_offer_name_leanplum_id;
    [SerializeField]
    private string m_value_leanplum_id;
    [SerializeField]
    private string m_sale_offer_name_leanplum_id;
    [SerializeField]
    private string m_sale_value_leanplum_id;

    [SerializeField]
    private string m_price_named_value_key;
    [SerializeField]
    private string m_value_named_value_key;
    [SerializeField]
    private string m_sale_value_named_value_key;

    // ******** INVISIBLE MEMBERS ********
    private NamedValueString m_price;
    private NamedValueInt m_value;
    private NamedValueInt m_sale_value;

    // ******** SERIALIZED PROPERTIES ********
    public string OfferName { get { return ABVariables.get_string(m_offer_name_leanplum_id); } }
    public int Value { get { return ABVariables.get_int(m_value_leanplum_id); } }
    public string SaleOfferName { get { return ABVariables.get_string(m_sale_offer_name_leanplum_id); } }
    public int SaleValue { get { return ABVariables.get_int(m_sale_value_leanplum_id); } }

    // ******** C# FUNCTIONS ********
    public override void init()
    {
        // These are registered before base.init, because base.init calls refresh_named_values,
        // which writes these fields.
        m_price = NamedValueRegistry.Root.set_string(m_price_named_value_key, string.Empty);
        m_value = NamedValueRegistry.Root.set_int(m_value_named_value_key, 0);
        m_sale_value = NamedValueRegistry.Root.set_int(m_sale_value_named_value_key, 0);

        IAPManager.Instance.on_purchase_successful_event += on_purchase_successful_listener;
        if (!IAPManager.Instance.Initialized)
        {
            IAPManager.Instance.on_initialized_event += on_initialized_listener;
        }
        
        base.init();
    }

    private void on_initialized_listener()
    {
        refresh_named_values();   
    }
    private void on_purchase_successful_listener(IAPOffer offer)
    {
        // The regular name is checked first, so if both names are equal only award_product runs.
        if (offer.Name == OfferName)
        {
            award_product();
        }
        else if (offer.Name == SaleOfferName)
        {
            award_sale_product();
        }
    }
    public override void refresh_named_values()
    {
        m_value.Value = Value;
        m_sale_value.Value = SaleValue;
        // The price keeps its previous value until IAP is initialized and knows the offer.
        if (IAPManager.Instance.Initialized)
        {
            IAPOffer offer = IAPManager.Instance.get_offer_by_name(OfferName);
            if (offer != null)
            {
                m_price.Value = offer.Price;
            }
        }
    }
    // Used when award is based on leanplum tweakable
    public abstract void award_sale_product();
}
