/*
 * Builds a client-side view of one leaderboard from a config and a score snapshot. The config
 * supplies the timing, rewards and display text. A valid snapshot then replaces the times and
 * fills in the name, the player's own entry and the top, above and below lists. Each entry is
 * built with a metadata query chosen by the config's identifier type, which routes to the
 * controller's user or club lookup. Rewards can be replaced from another leaderboard, and
 * GetRewards orders them according to the reward type.
 */
using System;
using System.Collections.Generic;

using Velrilix.Library.Scoreboards;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Framework.Casual.Leaderboards {
    //Not thread safe.
    public class Leaderboard {
        /// <summary>
        /// Starts as a default config so the text properties still read values when the constructor
        /// gets a null config and returns early.
        /// </summary>
        LeaderboardConfig               m_config                    = new LeaderboardConfig();
        bool                            isSelfTopRanked;

        public string                   customMessage               { get; protected set; }
        /// <summary>
        /// Both times default to the epoch, so GetTimeIntervalInSeconds returns zero until a config
        /// or a valid score sets them.
        /// </summary>
        public DateTime                 startTime                   = VelrilixTimeController.Epoch;
        public DateTime                 endTime                     = VelrilixTimeController.Epoch;
        public string                   leaderboardName             { get; protected set; }
        public List<LeaderboardEntity>  top                         = new List<LeaderboardEntity>();
        public List<LeaderboardEntity>  above                       = new List<LeaderboardEntity>();
        public List<LeaderboardEntity>  below                       = new List<LeaderboardEntity>();
        public LeaderboardEntity        self                        = new LeaderboardEntity();

        public RewardScaleSet           rewards                     { get; protected set; }
        public LeaderboardRewardType    RewardType                  { get; protected set; }

        public Leaderboard(ScoreboardScoreData score, LeaderboardConfig config, LeaderboardController leaderboardController) {
            if (config == null) {
                // With no config, every list stays empty, rewards stays null and the self entry
                // keeps its default.
                return;
            }

            m_config = config;
            startTime = config.GetCurrentStartTime();
            endTime = config.GetCurrentEndTime();
            rewards = config.rewards;
            RewardType = config.rewardType;

            // The config's times remain when the score or its leaderboard is invalid; otherwise
            // the snapshot's second offsets from the epoch take over.
            if(score == null || !score.IsValid() || !score.leaderboard.IsValid()) {
                return;
            }

            startTime = VelrilixTimeController.Epoch.AddSeconds(score.leaderboard.startTime);
            endTime = VelrilixTimeController.Epoch.AddSeconds(score.leaderboard.endTime);
            leaderboardName = score.leaderboard.name;

            // GetMetaDataQuery reads identifierType from m_config, so it must run after m_config
            // has been assigned above.
            LeaderboardEntityMetaDataQuery metaDataQuery = GetMetaDataQuery(leaderboardController);
            self = new LeaderboardEntity(score.selfEntity, metaDataQuery);

            foreach(ScoreboardEntity topEntity in score.topEntities) {
                LeaderboardEntity topLeaderboardEntity = new LeaderboardEntity(topEntity, metaDataQuery);
                top.Add(topLeaderboardEntity);

                // A match by user ID marks the player as appearing among the top entries.
                if(topLeaderboardEntity.userID == self.userID) {
                    isSelfTopRanked = true;
                }
            }

            foreach(ScoreboardEntity aboveEntity in score.aboveEntities) {
                LeaderboardEntity aboveLeaderboardEntity = new LeaderboardEntity(aboveEntity, metaDataQuery);
                above.Add(aboveLeaderboardEntity);
            }

            foreach(ScoreboardEntity belowEntity in score.belowEntities) {
                LeaderboardEntity belowLeaderboardEntity = new LeaderboardEntity(belowEntity, metaDataQuery);
                below.Add(belowLeaderboardEntity);
            }
        }

        public double GetTimeIntervalInSeconds() {
            return (endTime - startTime).TotalSeconds;
        }

        public string DataType {
            get { return m_config.dataType; }
        }

        public string Title {
            get { return m_config.title; }
        }

        public string Description {
            get { return m_config.description; }
        }

        public string UnrankedMessage {
            get { return m_config.unrankedMessage; }
        }

        public LeaderboardIdentifierType identifierType {
            get { return m_config.identifierType; }
        }

        public bool HasRewards() {
            return GetRewards().Count > 0;
        }

        public void OverrideRewards(Leaderboard leaderboard) {
            rewards = leaderboard.rewards;
            RewardType = leaderboard.RewardType;
        }

        public void SetCustomMessage(string message) {
            customMessage = message;
        }

        public bool IsSelfTopRanked() {
            return isSelfTopRanked;
        }

        public List<RewardScaleSetEntry> GetRewards() {
            // Score rewards are listed from high to low, and every other reward type from low to
            // high.
            if(RewardType == LeaderboardRewardType.Score) {
                return rewards.GetEntriesSortedHighToLow();
            }
            return rewards.GetEntriesSortedLowToHigh();
        }

        public void QueryUserEntityData(LeaderboardEntity entity, Action<LeaderboardEntityMetaData> onComplete) {
            if(onComplete == null) {
                return;
            }

			// Answers at once with the entity's own ID and data and a null third argument; a null
			// callback means nothing is done.
			onComplete (new LeaderboardEntityMetaData (entity.GetEntityID (), entity.GetEntityData(), null));
        }

        protected LeaderboardEntityMetaDataQuery GetMetaDataQuery(LeaderboardController leaderboardController) {
            switch (identifierType) {
                case LeaderboardIdentifierType.User:
                // Unknown identifier types fall through to the user lookup.
                default:
                    return new LeaderboardEntityMetaDataQuery(leaderboardController.QueryUserEntityData);
                case LeaderboardIdentifierType.Club:
                    return new LeaderboardEntityMetaDataQuery(leaderboardController.QueryClubEntityData);
            }
        }
    }
}
