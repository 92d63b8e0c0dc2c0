using System.Collections.Generic;
using Newtonsoft.Json;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// A timed sale: the sale items it offers, where it surfaces, and its view and purchase limits.
	/// The schedule is not part of the document; the sale is given it when built.
	/// </summary>
	[Group("Purchasing")]
	public class RDBaseDynamicSaleItem : BaseEntityDocument
	{
		[EntityReference("SaleItems", false)]
		public List<string> saleItemReferences = new List<string>();
		public int displayPriority;
		public bool allowShowFromHudFirst;
		public bool isUnlimited;
		public int purchaseLimit = 1;
		public int viewLimit = 1;
		public int viewIntervalInMinutes;
		public string timerDescriptionFormatString = string.Empty;
		[JsonIgnore]
		public EventSchedule schedule;

		public virtual List<int> SurfacePoints()
		{
			return new List<int>();
		}

		public virtual bool IsValid()
		{
			return saleItemReferences != null && saleItemReferences.Count > 0 && timerDescriptionFormatString != null;
		}
	}
}
