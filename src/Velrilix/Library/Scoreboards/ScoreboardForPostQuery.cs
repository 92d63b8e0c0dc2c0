/*
 * Builds a POST request that submits a score and sends it for an entity to a list of leaderboards,
 * together with an absolute flag and segments. Validate in the base class checks the stored
 * "leaderboards" list. The response type holds one post-score data item per scoreboard.
 */
using System;
using Velrilix.Core;
using System.Collections.Generic;

namespace Velrilix.Library.Scoreboards
{
    /// <summary>
    /// ScoreboardPostScoreRequest
    /// Submit a score query
    /// </summary>
    public class ScoreboardPostScoreRequest : ScoreboardBaseQuery
    {
        public ScoreboardPostScoreRequest(string url, 
            List<ScoreboardDefinition> leaderboards, 
            ScoreboardEntity entity,
            int score,
            bool absolute,
            List<string> segments,
            Action<WebResponse, WebRequest> onComplete): base(url,onComplete)
        {
            // The key and the list type must stay as they are, because Validate reads this entry
            // by name and casts it to List<ScoreboardDefinition>.
            m_parameters["leaderboards"] = leaderboards;
            m_parameters["entity"] = entity;
            m_parameters["score"] = score;
            m_parameters["absolute"] = absolute;
            m_parameters["segments"] = segments;

            this.sendType = VelrilixRequestType.POST;
        }         
    }

    /// <summary>
    /// Response class for PostQueries
    /// </summary>
    public class ScoreboardPostScoreResponse : ScoreboardQueryObject
    {
        public List<ScoreboardPostScoreData> scoreboards;
        
        public ScoreboardPostScoreResponse()
        {
            // A fresh response starts with an empty list, not null; IsValid is inherited and
            // always returns true.
            scoreboards = new List<ScoreboardPostScoreData>();
        }
    }
}
