namespace Velrilix.Framework.Casual.Sales
{
    public enum ProductDisplayTextType 
    {
        BadgeTop,       // BUY ME!
        BadgeBottom,    // BEST DEAL EVER!
        DisplayNameSingular,
        DisplayNamePlural,
        DescriptionShort,
        DescriptionMedium,
        DescriptionLong
    }

    /// <summary>
    /// BadgeTop is 1 here but 0 in ProductDisplayTextType; convert by name.
    /// </summary>
    public enum SaleItemDisplayText
    {
        DescriptionLong,
        BadgeTop,        // BUY ME!
        BadgeBottom,     // BEST DEAL EVER!
        Price,
        TimeRemaining,
        TimerDescription // Ends in
    }
}
