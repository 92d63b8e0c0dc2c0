using System;
using System.Collections.Generic;
using Velrilix.Core;

namespace Velrilix.Library.Scoreboards
{
    public class ScoreboardResultRequest : ScoreboardBaseQuery
    {
        public ScoreboardResultRequest(string url, List<string> entityIDs ,double lastResultTime, Action<WebResponse, WebRequest> onComplete) : base(url, onComplete)
        {
            // No "leaderboards" entry is added, so Validate always leaves this request validated.
            m_parameters["entityIDs"] = entityIDs;
            m_parameters["lastResultTime"] = lastResultTime;
            this.sendType = VelrilixRequestType.POST;
        }
    }
}
