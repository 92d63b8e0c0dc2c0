/*
 * Reference-data document describing one collection event: its timing, currency item, scaling
 * factors, assets and the references of its tier rows. Fields carry defaults for anything the data
 * omits, and ConvertFromND builds one from deprecated data.
 */
using System;
using System.Collections.Generic;
using Bingo.Deprecated;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    public class RDCollectionEventData : BaseEntityDocument
    {
        /// <summary>
        /// Read by IsActive and GetAllActiveCollections, separately from the time window.
        /// </summary>
        public bool active = false;
        /// <summary>
        /// Appended to the reference in event names and passed to the old-iteration item cleanup.
        /// </summary>
        public int iteration = 0;
        public string collectibleRewardGroup = string.Empty;
        public string versionReference = string.Empty;
        /// <summary>
        /// Multiplies scalable rewards of tiers marked useScale.
        /// </summary>
        public float rewardScaleFactor = 1.0f;
        /// <summary>
        /// Multiplies every tier's amountRequired before rounding up in
        /// RDCollectionRewardData.GetScaledAmountRequired.
        /// </summary>
        public float pointsScaleFactor = 1.0f;
        public float leaderboardRewardScale = 0.24f;
        public bool hasLeaderboard = false;
        public string popupWindow = string.Empty;
        public string hudImagePath = string.Empty;
        public List<string> mountainImages = new List<string>();
        public string bundle = string.Empty;
        public string collectibleBackgroundImage = string.Empty;

        /// <summary>
        /// Resolved against CollectionRewardData. The order here does not matter, because
        /// CollectionEvents re-sorts the resolved rows by amountRequired.
        /// </summary>
        [EntityReference("CollectionRewardData")]
        public List<string> collectionRewards;

        public string rewardTabImage = string.Empty;
        public string backgroundImage = string.Empty;
        public string mountainName = "Mountain";
        public string currencyDisplayName = "Items";
        public string displayName = "Event";
        /// <summary>
        /// Inventory item whose quantity is the event's progress and which receives redeemed
        /// collectible points.
        /// </summary>
        public string currency = "event_points";
        public string rewardTimerReference = string.Empty;
        public string timerReference = string.Empty;
        public string visualizerPath = "Prefabs/CollectionEvent/Visualizers/DefaultMountain";
        public string stageShortcut = string.Empty;
        public bool showRewards = true;
        /// <summary>
        /// The event is active from collectionStart until one second after collectionEnd.
        /// </summary>
        public DateTime collectionStart;
        public DateTime collectionEnd;
        /// <summary>
        /// Reported as the HUD icon's end time.
        /// </summary>
        public DateTime distributorEnd;

        public float dauberRewardFraction = 1.0f;//if this is less than 1.0f, then when you win the expedition you get fragments of rewards

        public string adventurePathBingusBody = string.Empty;
        public string adventurePathRoadDetail = string.Empty;
        public string adventurePathRoad = string.Empty;

        public RDCollectionEventData(string _refValue)
        {
            reference = _refValue;
        }

        /// <summary>
        /// Produces a single inactive event named "collection_event_0".
        /// </summary>
        public static RDCollectionEventData[] GenerateTestData()
        {
            List<RDCollectionEventData> result = new List<RDCollectionEventData>();
            for (int i = 0; i < 1; i++)
            {
                result.Add(new RDCollectionEventData("collection_event_" + i));
                result[0].active = false;
            }

            return result.ToArray();
        }

        /// <summary>
        /// Copies the deprecated fields, renaming several (adventurePathDetail, hudImage,
        /// collectiblesRewardGroupName), and marks the event active and enabled. It copies
        /// collectibleNames into a new list, so later changes to the caller's list are not shared.
        /// versionReference and both timer references keep their defaults.
        /// </summary>
        public static RDCollectionEventData ConvertFromND(ClassicCollectionData oldData, List<string> collectibleNames)
        {
            return new RDCollectionEventData(oldData.reference)
            {
                adventurePathBingusBody = oldData.adventurePathBingusBody,
                adventurePathRoad = oldData.adventurePathRoad,
                adventurePathRoadDetail = oldData.adventurePathDetail,
                backgroundImage = oldData.backgroundImage,
                bundle = oldData.bundle,
                collectibleBackgroundImage = oldData.collectibleBackgroundImage,
                collectibleRewardGroup = oldData.collectiblesRewardGroupName,
                collectionEnd = oldData.collectionEnd,
                collectionStart = oldData.collectionStart,
                currency = oldData.currency,
                currencyDisplayName = oldData.currencyDisplayName,
                displayName = oldData.displayName,
                distributorEnd = oldData.distributorEnd,
                hasLeaderboard = oldData.hasLeaderboard,
                hudImagePath = oldData.hudImage,
                iteration = oldData.iteration,
                leaderboardRewardScale = oldData.leaderboardRewardScale,
                mountainImages = oldData.mountainImages,
                mountainName = oldData.mountainName,
                pointsScaleFactor = oldData.pointsScaleFactor,
                popupWindow = oldData.popupWindow,
                rewardScaleFactor = oldData.rewardScaleFactor,
                rewardTabImage = oldData.rewardTabImage,
                showRewards = oldData.showRewards,
                stageShortcut = oldData.stageShortcut,
                visualizerPath = oldData.visualizerPath,
                collectionRewards = new List<string>(collectibleNames),
                active = true,
                dauberRewardFraction = oldData.dauberRewardFraction,
                enabled = true
            };
        }
    }
}
