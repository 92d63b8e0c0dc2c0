/*
 * Builds a POST request asking for the top entries and the given number of entries above and below
 * each listed entity on the listed leaderboards. The response maps string keys to lists of score
 * data.
 */
using System;
using Velrilix.Core;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Velrilix.Library.Scoreboards
{
    /// <summary>
    /// ScoreboardScoreQuery
    /// Request for grabbing the top entries and the people ahead of and behind the given entities
    /// on the given leaderboards.
    /// </summary>
    public class ScoreboardScoreQueryRequest : ScoreboardBaseQuery
    {
        public ScoreboardScoreQueryRequest(string url, List<ScoreboardDefinition> scoreboards, List<string> entityIDs, int top, int above, int below, Action<WebResponse, WebRequest> onComplete):base(url,onComplete)
        {
            // Storing the list under "leaderboards" means Validate checks each definition before
            // sending.
            m_parameters["leaderboards"] = scoreboards;
            m_parameters["entityIDs"] = entityIDs;
            m_parameters["top"] = top;            
            m_parameters["above"] = above;
            m_parameters["below"] = below;
            
            this.sendType = VelrilixRequestType.POST;
        }
    }

    public class ScoreboardScoreQueryResponse : ScoreboardQueryObject
    {
        [JsonProperty]
        public Dictionary<string, List<ScoreboardScoreData>> entityResults;

        public ScoreboardScoreQueryResponse()
        {
            // A fresh response has an empty dictionary, not null.
            entityResults = new Dictionary<string, List<ScoreboardScoreData>>();
        }
    }
}
