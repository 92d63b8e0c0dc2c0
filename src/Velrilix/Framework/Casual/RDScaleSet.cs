/*
 * Reference-data record for a scale set: a list of rank ranges, each with inclusive lower and
 * upper bounds and a float scalar. ScaleSets copies these entries into runtime ScaleSetEntry
 * objects.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	public class RDScaleSet : BaseEntityDocument
	{
		[Description("A collection of ranges their scalar values.\n\nShould be " + 
			"mutually exclusive (no overlap) and without gaps.\n\nFor values above/below any defined " +
			"range, the nearest scalar will be returned (i.e, given ranges [10-19, 20-39, 40-59]: " +
			"input of 5 -> outputs scalar of 10-19, input of 99 -> outputs scalar of 40-59).")]
		public List<RDScaleSetEntry> scaleSetEntries;

		public RDScaleSet(string _refName)
		{
			reference = _refName;
		}
	}
	
	public class RDScaleSetEntry
	{
		[Description("The inclusive lower bound value of the range.")]
		public int lowerBound;
		
		[Description("The inclusive upper bound value of the range.")]
		public int upperBound;
		
		[Description("The scalar value associated with the defined range.")]
		public float scalar;
		
		//Be aware that if this constructor gets changed, the data importer guys may also have to be changed to sync
		[Newtonsoft.Json.JsonConstructor]
		public RDScaleSetEntry()
		{
			// Both bounds keep their default of 0, so a JSON entry missing any field reads as 0. A
			// scalar of 0 makes CreateScaledClone round scalable reward quantities to 0.
			scalar = 0f;
		}
		
		public RDScaleSetEntry(int lowerBound, int upperBound, float scalar)
		{
			this.lowerBound = lowerBound;
			this.upperBound = upperBound;
			this.scalar = scalar;
		}
	}
}
