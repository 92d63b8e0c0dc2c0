namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// A sale item of the bingo game: the base offer plus its prefab and payment types. Real-money
	/// offers also need a store product id.
	/// </summary>
	public class RDSaleItem : RDBaseSaleItem
	{
		public int bingoPrefabType;
		public SaleItemPaymentType paymentType;

		public override int PrefabType()
		{
			return bingoPrefabType;
		}

		public override int PaymentType()
		{
			return (int)paymentType;
		}

		public override bool IsValid()
		{
			if (!base.IsValid() || paymentType == SaleItemPaymentType.Invalid)
			{
				return false;
			}
			return paymentType != SaleItemPaymentType.RealMoney || !string.IsNullOrEmpty(vendorProductID);
		}
	}
}
