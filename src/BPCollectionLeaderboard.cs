/*
 * A component holding an inspector-assigned collection view, with a public leaderboard-progress
 * method that other components can call.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Events.Collections;
using Velrilix.Framework.Casual.Leaderboards;
using Velrilix.Framework.Casual;

public class BPCollectionLeaderboard : MonoBehaviour
{
    #region Public members
    public CollectionView collectionView = null;
    #endregion

    #region Public methods
    public void PostLeaderboardProgress()
    {
      return;
    }
    #endregion
}
