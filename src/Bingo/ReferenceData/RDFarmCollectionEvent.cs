/*
 * Reference data for a farm collection event: its schedule, plots, crops, reward tiers and display
 * assets. FarmCollectionReward entries give per-mountain, per-tier thresholds and the reward group
 * granted. Each entry scales its threshold by the points scale factor of the FarmCollectionEvent
 * passed in. As the EntityReference attributes show, many string fields name records in other
 * reference-data groups.
 */
using System;
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    public class FarmCollectionReward
    {
        public int mountain;
        public int tier;
        public int amountRequired;

        [EntityReference("RewardGroups", true)]
        public string rewardGroupName = string.Empty;
        
        public string cropUnlock = string.Empty;

        public FarmCollectionReward() {}

        /// <summary>
        /// Rounds the scaled threshold up, so any fraction costs a whole point. amountRequired 7
        /// with pointsScaleFactor 1.5 gives 10.5, which is returned as 11.
        /// </summary>
        public int GetScaledAmountRequired(FarmCollectionEvent collection)
        {
            return (int)Math.Ceiling(amountRequired * collection.pointsScaleFactor);
        }
    }
    
    [Group("Events")]
    public class RDFarmCollectionEvent : BaseEntityDocument
    {
        [EntityReference("M25_RewardDistributors",false)]
        public string rewardDistributor = null;
        
        public int plotCount;
        public string plotImagePath = string.Empty;

        [EntityReference("CollectionItems",false)]
        public string collectionItem;
        
        public int iteration;
        
        public string summaryDisplayName = "bucks";
        
        public string pointsItemImage = string.Empty;
        public string progressItemImage = string.Empty;
        
        /// <summary>
        /// Marked deprecated in favour of eventSchedule, the required reference for the event's
        /// timing.
        /// </summary>
        [Deprecated("Use eventSchedule")]
        public DateTime collectionStart;
        [Deprecated("Use eventSchedule")]
        public DateTime collectionEnd;
        
        [Required(true)]
        [EntityReference("Schedules", true)]
        public string eventSchedule;

        public List<FarmCollectionReward> collectionRewards;

        public string plotsMetadataItemName = string.Empty;

        [EntityReference("M25_FarmCrops",true)]
        public List<string>  crops; 
        
        public string farmCropSetName = string.Empty;

        [EntityReference("M25_LeaderboardConfigs",true)]
        public string leaderboardConfig = null;

        [EntityReference("M25_HudIcons", true)]
        public string hudIconReference = "default";

        public string versionReference = string.Empty;

        public string timerReference = string.Empty;

        /// <summary>
        /// Static, so it is shared by every instance rather than being part of one event's data.
        /// </summary>
        public static string PlotTypeEmpty =  "empty";
        
        [Description("The number of days before the EndTime that the event will stop distributing collectibles")]
        public int RewardCutoffDays = 1;

        /// <summary>
        /// Both scale factors default to 1, which leaves amounts unchanged unless the data sets
        /// them.
        /// </summary>
        public float rewardScaleFactor = 1.0f;
        public float pointsScaleFactor = 1.0f;

        public string popupWindow = string.Empty;
        public string hudImage = string.Empty;
        public string bundle = string.Empty;
        public string backgroundImage = string.Empty;
        public string stageShortcut = string.Empty;
        public string progressItemName = string.Empty;
        public string farmBucksItemName = string.Empty;

        public RDFarmCollectionEvent(string _refValue)
        {
            reference = _refValue;
        }

        /// <summary>
        /// The loop runs once, so the array holds a single event named farm_collection_event_0 with
        /// every other field at its default.
        /// </summary>
        public static RDFarmCollectionEvent[] GenerateTestData()
        {
            var list = new List<RDFarmCollectionEvent>();
            for (int i = 0; i < 1; i++)
            {
                list.Add(new RDFarmCollectionEvent("farm_collection_event_" + i));
            }
            return list.ToArray();
        }
    }
}
