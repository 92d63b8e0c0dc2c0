using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// A set of limited time offers: dynamic sales shown together, with the window prefab that
	/// replaces theirs.
	/// </summary>
	[Group("Purchasing")]
	public class RDLTOSet : BaseEntityDocument
	{
		[EntityReference("DynamicSaleItems", false)]
		public List<string> dynamicSaleItemReferences = new List<string>();
		[Description("Window prefab shown for the sales of this set; empty keeps the sale's own")]
		public string prefabPath;
	}
}
