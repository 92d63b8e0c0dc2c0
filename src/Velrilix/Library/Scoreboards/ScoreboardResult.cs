/*
 * Result models for scoreboard reads: one leaderboard with the caller's own entity, and a response
 * holding a list of such results with a last-result time. Each type overrides IsValid with its own
 * check.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Velrilix.Library.Scoreboards
{
    public class ScoreboardResult : ScoreboardQueryObject
    {
        [JsonProperty]
        public ScoreboardDefinition leaderboard;

        [JsonProperty]
        public ScoreboardEntity selfEntity;

        public ScoreboardResult()
        {
            selfEntity = new ScoreboardEntity();
            leaderboard = new ScoreboardDefinition();
        }

        public override bool IsValid()
        {
            // Both parts must pass, so a freshly built result fails, because its selfEntity has an
            // empty id.
            return leaderboard.IsValid() && selfEntity.IsValid();
        }
    }

    public class ScoreboardResultResponse : ScoreboardQueryObject
    {
        /// <summary>
        /// This -1.0 sentinel marks a response whose time was never set.
        /// </summary>
        const double NO_LAST_RESULT_TIME = -1.0;

        [JsonProperty]
        public List<ScoreboardResult> leaderboards;

        [JsonProperty]
        public double lastResultTime;

        /// <summary>
        /// Constructor
        /// </summary>
        public ScoreboardResultResponse()
        {
            lastResultTime = NO_LAST_RESULT_TIME;
            leaderboards = new List<ScoreboardResult>();
        }

        public override bool IsValid()
        {
            // The check is strict, so -1.0 fails while any larger value passes, such as 0.0.
            return lastResultTime > NO_LAST_RESULT_TIME;
        }
    }
}
