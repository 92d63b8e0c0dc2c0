/*
 * Pairs a leaderboard definition with an entity for one posted score. Json.NET fills both through
 * their [JsonProperty] private setters. The parameterless constructor fills both with empty
 * instances, so neither starts as null. The base IsValid is not overridden here, so it returns
 * true.
 */
using Newtonsoft.Json;

namespace Velrilix.Library.Scoreboards
{
    /// <summary>
    /// ScoreboardPostScoreData
    /// </summary>
    public class ScoreboardPostScoreData : ScoreboardQueryObject
    {
        /// <summary>
        /// COnstructor
        /// </summary>
        public ScoreboardPostScoreData()
        {
            leaderboard = new ScoreboardDefinition();
            // A new ScoreboardEntity has an empty id, so its own IsValid is false.
            entity = new ScoreboardEntity();
        }
        /// <summary>
        /// ScoreboardPostScoreData
        /// </summary>
        /// <param name="_scoreboard"></param>
        /// <param name="_entity"></param>
        public ScoreboardPostScoreData(ScoreboardDefinition _scoreboard,ScoreboardEntity _entity)
        {
            this.leaderboard = _scoreboard;
            this.entity = _entity;
        }

        [JsonProperty]
        public ScoreboardDefinition leaderboard { get; private set; }
        [JsonProperty]
        public ScoreboardEntity entity { get; private set; }
    }

}
