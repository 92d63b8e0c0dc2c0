/*
 * Reference data node in a leaderboard layer chain: it names the identifier type, the config that
 * builds the board, and the layer below it.
 */
using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
    [Group("Leaderboards")]
    public class RDLeaderboardLayer : BaseEntityDocument
    {
        public LeaderboardIdentifierType identifier;
        [EntityReference("LeaderboardConfigs", true)]
        public string leaderboard;
        /// <summary>
        /// An empty value ends the chain.
        /// </summary>
        [EntityReference("LeaderboardLayers", true)]
        public string subLeaderboard;

        public RDLeaderboardLayer(string _refName)
        {
            reference = _refName;
        }

        public RDLeaderboardLayer()
        { }
    }
}
