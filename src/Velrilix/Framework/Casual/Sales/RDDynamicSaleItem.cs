using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// A dynamic sale of the bingo game: the base sale plus its schedule reference, the surface
	/// points (BPDynamicSaleItemSurfacePoint values) where it may pop up, and its HUD icon.
	/// </summary>
	public class RDDynamicSaleItem : RDBaseDynamicSaleItem
	{
		[EntityReference("Schedules", false)]
		public string eventSchedule;
		public List<int> surfacePoints = new List<int>();
		[EntityReference("M25_HudIcons", true)]
		public string hudIconReference = "default";

		public override List<int> SurfacePoints()
		{
			return new List<int>(surfacePoints);
		}

		public override bool IsValid()
		{
			return base.IsValid() && !string.IsNullOrEmpty(eventSchedule) && surfacePoints != null && surfacePoints.Count > 0;
		}
	}
}
