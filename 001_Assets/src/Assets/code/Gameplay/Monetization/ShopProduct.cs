using UnityEngine;

public abstract class ShopProductBase : MonoBehaviour
{
    // ******** SERIALIZED MEMBERS ********
    // This is used so the shop button can be passed back to the ShopManager.
    // Each ShopProduct child needs to have their respective ProductType.
    [SerializeField]
    private ShopProductType m_shop_product_type;

    public abstract void award_product();
    public abstract void on_attempt_purchase();

    // ******** SERIALIZED PROPERTIES ********
    public ShopProductType ShopProductType { get { return m_shop_product_type; } }

    // ******** C# FUNCTIONS ********
    public virtual void init()
    {
        refresh_named_values();
    }
    /// <summary>
    /// Initialize and refresh values is separate functions
    ///  in order to call it at different times like when IAPManager.Instance.initialized
    /// </summary>
    public virtual void refresh_named_values() {}
}
