/*
 * Scoreboard entity carrying an id, free-form data, a score and a rank. The Json.NET attributes
 * let these private-set properties be filled from JSON, while SetSubmissionScore is the public way
 * to set a score in code. IsValid passes only when the id is not the empty string.
 */
using System;
using Newtonsoft.Json;

namespace Velrilix.Library.Scoreboards
{
    /// <summary>
    /// Container class for users.
    /// </summary>
    public class ScoreboardEntity : ScoreboardQueryObject
    {
        const int NO_SCORE = 0;
        const int UNRANKED = 0;
        const string NO_DATA = "";
        const string NO_ENTITY = "";
        /// <summary>
        /// These defaults match the private constants, so Unranked and Score are both 0 and Data
        /// and Entity are both empty.
        /// </summary>
        public static class Defaults
        {
            public static readonly int Unranked = 0;
            public static readonly int Score = NO_SCORE;
            public static readonly string Data = String.Empty;
            public static readonly string Entity = String.Empty;
        }

        /// <summary>
        /// COnstructor
        /// </summary>
        public ScoreboardEntity()
        {
            this.entityId = String.Empty;
            this.data = String.Empty;
            this.rank = 0;
            this.score = 0;
        }

        /// <summary>
        /// Rank and score are not set here, so they keep the int default of 0.
        /// </summary>
        public ScoreboardEntity(string _entityID,string _data)
        {
            entityId = _entityID;
            data = _data;
        }

        [JsonProperty]
        public string entityId { get;private set; }
        [JsonProperty]
        public string data { get; private set; } 
        [JsonProperty]
        public int score { get; private set; }
        [JsonProperty]
        public int rank { get; private set; }

        /// <summary>
        /// Returns a bool indicating that this instance is valid
        /// </summary>
        public override bool IsValid()
        {
            // The check compares by value, so "" fails; null is not equal to String.Empty, so a
            // null id passes.
            return entityId != String.Empty;
        }

        /// <summary>
        /// Sets the value used for submitting a score.
        /// </summary>
        /// <param name="value"></param>
        public void SetSubmissionScore(int value)
        {
            this.score = value;
        }

    }
}
