/*
 * Collection item reference data with a base image and an optional list of images that change as
 * the point value rises.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	[Group("Events")]
	public class RDCollectionItem : BaseEntityDocument 
	{
		[Obsolete("This has been replaced by quantity")]
		public int points;

		public string image = string.Empty;

		public string summary_name  = string.Empty;
		public string summary_icon = string.Empty;

		//List of images to show as more points are acquired
		public List<PointImage> pointImages = new List<PointImage>();

		public RDCollectionItem(string _refName)
		{
			reference = _refName;
		}

		public string GetImageForValue(int pointValue, int maxPointsOnCell)
		{
			if (pointImages.Count == 0)
			{
				return image;
			}

			// Splits 0 to maxPointsOnCell into one range per image, using integer division plus
			// one. With max 100 and 3 images, jump is 34 and the ranges are 0–34, 34–68 and
			// 68–102. Bounds are inclusive, so a boundary value such as 34 takes the earlier
			// image. Values outside every range, negatives included, fall back to image.
			int jump = (maxPointsOnCell / pointImages.Count) + 1;

			int lastValue = 0;
			foreach (PointImage pointImage in pointImages)
			{
				int curval = lastValue + jump;
				if (pointValue >= lastValue && 
				    pointValue <= (curval) )
				{
					return pointImage.imagePath;
				}

				lastValue = curval;
			}

			return image;
		}

		public class PointImage
		{
			public string imagePath;
			[Description("This doesn't do anything on 4.2+")]
			public int minPointValue;
			[Description("The nice name shown to describe this image")]
			public string description = string.Empty;
		}
	}
}
