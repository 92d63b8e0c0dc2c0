/*
 * Reference data record for a leaderboard's repeat length, which LeaderboardConfigs combines into
 * a TimeSpan.
 */
using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
    [Group("Leaderboards")]
    public class RDLeaderboardInterval : BaseEntityDocument
    {
        public int seconds;
        public int minutes;
        public int hours;
        public int days;

        public RDLeaderboardInterval(string _ref)
        {
            reference = _ref;
        }
    }
}
