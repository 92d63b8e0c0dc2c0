using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// An offer: a price for a list of products, limited to players in all the listed segments.
	/// </summary>
	[Group("Purchasing")]
	public class RDBaseSaleItem : BaseEntityDocument
	{
		[EntityReference("Products", false)]
		public List<string> productReferences = new List<string>();
		[EntityReference("UserSegments", true)]
		public List<string> userSegmentReferences = new List<string>();
		public float price;
		public string currency;
		public string vendorProductID;
		public bool showsBadge;
		public string displayNameSingular;
		public string displayNamePlural;
		public string headerFormatString;
		public string priceDescriptionFormatString;
		public string percentSavingsDisplayString;
		public string badgeTextTopFormatString;
		public string badgeTextBottomFormatString;
		public string descriptionShortFormatString;
		public string descriptionMediumFormatString;
		public string descriptionLongFormatString;
		public ImageSourceType backgroundImageSourceType;
		public string backgroundImageSourcePath;

		public virtual int PrefabType()
		{
			return 0;
		}

		public virtual int PaymentType()
		{
			return 0;
		}

		/// <summary>
		/// An offer needs at least one product, a segment list (may be empty), a positive price and
		/// a currency.
		/// </summary>
		public virtual bool IsValid()
		{
			return productReferences != null && productReferences.Count > 0 && userSegmentReferences != null
				&& price > 0f && !string.IsNullOrEmpty(currency);
		}
	}
}
