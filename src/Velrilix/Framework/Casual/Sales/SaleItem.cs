/*
 * Enumerates where a sale item's image comes from and how it is paid for.
 */
using UnityEngine;

namespace Velrilix.Framework.Casual.Sales
{
    public enum ImageSourceType
    {
        Invalid,
        None,
        URL,
        Sprite
    }

    public enum SaleItemPaymentType
    {
        /// <summary>
        /// The values are set explicitly, so reordering the members does not change their integers.
        /// </summary>
        Invalid = 0,
        RealMoney = 1,
        HardCurrency = 2,
        SoftCurrency = 3,
    }
}
