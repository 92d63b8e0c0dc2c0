/*
 * Presentation settings for a collection event: images, prefab path, display names, asset bundle
 * and the inventory item used as event currency, each with a default used when the data leaves it
 * unset.
 */
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	[Group("Events")]
	public class RDCollectionEventArt : BaseEntityDocument
	{
		public string hudIconReference = "default";

		public string popupWindow = string.Empty;

		public List<string> mountainImages = new List<string>();
		public string assetBundle = string.Empty;

		// popup theme data
		public string collectibleBackgroundImage = string.Empty;
		public string rewardTabImage = string.Empty;
		public string backgroundImage = string.Empty;

		public string mountainName = "Mountain";
		public string currencyDisplayName = "Items";
		public string displayName = "Event";
		/// <summary>
		/// Inventory item that AddItems credits with points and ClearOldIterationItems clears on
		/// rollover.
		/// </summary>
		public string currency = "event_points";

		public string viewPrefab = "Prefabs/CollectionEvent/Visualizers/DefaultMountain";

		// More specific visualizer elements
		public string adventurePathBingusBody = string.Empty;
		public string adventurePathRoad = string.Empty;
		public string builderBaseImagePath = string.Empty;
		public string adventurePathRoadDetail = string.Empty;
		public string stageShortcut;

		public bool showRewards = true;

		public RDCollectionEventArt(string _refName)
		{
			reference = _refName;
			mountainImages = new List<string> ();
		}
	}
}
