/// <summary>
/// Define the type of product being purchased
/// </summary>
public enum BPPurchaseType
{
    /// <summary>
    /// Invalid is 0, so a purchase type that was never set reads as Invalid.
    /// </summary>
    Invalid,

    RewardGroup,
    SaleItem,
    DynamicSaleItem,
}
