/*
 * Turns leaderboard reference data into runtime LeaderboardConfig and LeaderboardEvent objects.
 * OnDataUpdated caches the config, interval and event depots from the data store. Get then reads a
 * config record and resolves its repeat interval, its reward scale set with rank overrides, and
 * its user segment through the injected controllers. A new LeaderboardConfig is built on every Get
 * call, so the overload that applies a custom source and schedule changes only the object it
 * returns.
 */
using System;

using UnityEngine;

using Velrilix.Framework.Casual;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
    public class LeaderboardConfigs : DepotController
    {
        /// <summary>
        /// These stay null until OnDataUpdated runs, which is why Get and IsReady check them.
        /// </summary>
        protected DepotEntity<RDLeaderboardConfig> m_Configs;
        protected DepotEntity<RDLeaderboardInterval> m_Intervals;
        protected DepotEntity<RDLeaderboardEvent> m_Events;

        private RewardScaleSets m_rewardScaleSetsCntrl;
        private RewardGroups m_rewardGroups;
        private UserProfilers.UserSegments m_userSegmentsCntrl;
        private EventSchedules m_scheduleCntrl;

        public LeaderboardConfigs(DataStoreController dataController, RewardScaleSets rewardScaleSets, RewardGroups rewardGroups, UserProfilers.UserSegments userSegments, EventSchedules schedules) : base(dataController)
        {
            m_rewardScaleSetsCntrl = rewardScaleSets;
            m_rewardGroups = rewardGroups;
            m_userSegmentsCntrl = userSegments;
            m_scheduleCntrl = schedules;
        }

        public override void OnDataUpdated()
        {
            base.OnDataUpdated();

            CasualDataStoreModel dataStore = m_dataStoreController.GetBaseStoreData() as CasualDataStoreModel;
            m_Configs = dataStore.LeaderboardConfigs;
            m_Intervals = dataStore.LeaderboardIntervals;
            m_Events = dataStore.LeaderboardEvents;
        }

        /// <summary>
        /// Pairs an event record with the schedule it names. Returns null when either the event or
        /// its schedule cannot be found.
        /// </summary>
        public LeaderboardEvent GetLeaderboardEvent(string reference)
        {
            RDLeaderboardEvent data = m_Events.Get(reference);
            if(data == null)
            {
                return null;
            }
            EventSchedule schedule = m_scheduleCntrl.Get(data.eventSchedule);
            if (schedule == null)
            {
                return null;
            }
            return new LeaderboardEvent(data, schedule);
        }

        /// <summary>
        /// Events are not required here. Only configs and intervals are checked, along with the
        /// base class's initialized flag.
        /// </summary>
        public bool IsReady()
        {
            return m_bInitialized && m_Configs != null && m_Intervals != null;
        }

        /// <summary>
        /// Builds the config the same way Get(sRef) does, then points it at customSource. When a
        /// schedule is given, the record's start and end dates are replaced with the schedule's
        /// resource times.
        /// </summary>
        public LeaderboardConfig Get(string sRef, string customSource, Events.IEvent customSchedule)
        {
            LeaderboardConfig sLeaderboard = Get(sRef);
            if (sLeaderboard == null)
            {
                return null;
            }
            sLeaderboard.SetLeaderboardSource(customSource);
            if (customSchedule != null)
            {
                sLeaderboard.startDate = customSchedule.ResourceStartTime();
                sLeaderboard.endDate = customSchedule.ResourceEndTime();
            }
            return sLeaderboard;
        }

        public LeaderboardConfig Get(string sRef)
        {
            if (m_Configs == null)
            {
                UnityEngine.Debug.LogError("Configs not init");
                return null;
            }

            RDLeaderboardConfig data = m_Configs.Get(sRef);
            if (data == null)
            {
                UnityEngine.Debug.LogError("Config " + sRef + " does not exist in refdata");
                return null;
            }

            LeaderboardConfig leaderboardConfig = new LeaderboardConfig(data.reference, data.startDate, data.endDate);
            if(leaderboardConfig == null)
            {
                UnityEngine.Debug.LogError("Config " + sRef + " has a linked LeaderboardEvent, but it could not be found.");
                return null;
            }

            // Non-repeating configs, and repeating ones without a usable interval, get a TimeSpan
            // of Int64.MaxValue ticks, which is the largest representable span.
            leaderboardConfig.repeats = data.repeats;
            if (data.repeats)
            {
                if (m_Intervals == null || string.IsNullOrEmpty(data.interval))
                {
                    UnityEngine.Debug.LogError("Interval not setup");
                    leaderboardConfig.interval = new System.TimeSpan(System.Int64.MaxValue);
                }
                else
                {
                    RDLeaderboardInterval intervalData = m_Intervals.Get(data.interval);
                    if (intervalData != null)
                    {
                        // Example: an interval record of 1 day, 12 hours, 0 minutes and 30 seconds
                        // gives 1.12:00:30, which is 36 hours and 30 seconds.
                        leaderboardConfig.interval = new System.TimeSpan(intervalData.days, intervalData.hours, intervalData.minutes, intervalData.seconds);
                    }
                    else
                    {
                        // An interval reference that is set but missing falls back to seven days,
                        // not to the maximum span used in the other failure case.
                        UnityEngine.Debug.LogError("Cant find interval -- defaulting to weekly");
                        leaderboardConfig.interval = new System.TimeSpan(7, 0, 0, 0);
                    }
                }
            }
            else
            {
                leaderboardConfig.interval = new System.TimeSpan(System.Int64.MaxValue);
            }

            AddLeaderboardRewards(data, leaderboardConfig);

            // Only a non-null reference triggers the segment lookup. Otherwise userSegment keeps
            // whatever value LeaderboardConfig starts with.
            if (data.userSegmentReference != null)
            {
                leaderboardConfig.userSegment = m_userSegmentsCntrl.GetUserSegment(data.userSegmentReference);
            }
            
            return leaderboardConfig;
        }

        /// <summary>
        /// Keeps data.rewards from ever being null. It starts as an empty RewardScaleSet and is
        /// replaced only when the record names a set that the scale-set controller returns.
        /// rewardType is copied in every case.
        /// </summary>
        protected void AddLeaderboardRewards(RDLeaderboardConfig config, LeaderboardConfig data)
        {
            data.rewards = new RewardScaleSet();

            if (!string.IsNullOrEmpty(config.rewards))
            {
                RewardScaleSet rewardScaleSet = CreateLeaderboardRewards(config);
                if (rewardScaleSet != null)
                {
                    data.rewards = rewardScaleSet;
                }
            }

            data.rewardType = config.rewardType;
        }

        /// <summary>
        /// Fetches the named scale set using the record's LeaderboardScale, then adds the rank
        /// overrides on top. A null result means the set is unknown, and AddLeaderboardRewards
        /// treats that as no rewards.
        /// </summary>
        protected RewardScaleSet CreateLeaderboardRewards(RDLeaderboardConfig config)
        {
            RewardScaleSet rewardScaleSet = m_rewardScaleSetsCntrl.Get(config.rewards, config.LeaderboardScale);
            if(rewardScaleSet != null && config.rewardOverrides != null && config.rewardOverrides.Count > 0)
            {
                AddOverrideRewards(rewardScaleSet, config);
            }
            return rewardScaleSet;
        }

        /// <summary>
        /// Each override becomes a rank-range entry from lowerRank to upperRank that points at its
        /// reward group, and entries are added in list order. An override whose group cannot be
        /// found is skipped without logging.
        /// </summary>
        protected void AddOverrideRewards(RewardScaleSet rewardScaleSet, RDLeaderboardConfig config)
        {
            for (int i = 0; i < config.rewardOverrides.Count; i++)
            {
                RDLeaderboardConfig.LeaderboardReward rewardOverride = config.rewardOverrides[i];
                RewardGroup rewardGroup = m_rewardGroups.GetRewardGroup(rewardOverride.rewardGroup);
                if(rewardGroup != null)
                {
                    rewardScaleSet.AddRewardGroupOverride(new RewardScaleSetEntry(rewardOverride.lowerRank, rewardOverride.upperRank, rewardGroup));
                }
            }
        }
    }
}
