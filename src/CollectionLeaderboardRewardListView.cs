/*
 * Builds, once per component, a list of reward rows for a leaderboard: one row per rank range,
 * each holding one prize view per reward in that range.
 */
using UnityEngine;

public class CollectionLeaderboardRewardListView : MonoBehaviour
{
   private const string listPrefab = "Prefabs/Leaderboards/CollectionLeaderboardRewardListViewItem";
   private const string prizePrefab = "Prefabs/Leaderboards/MultiPrizeView";

   private bool populated;

   public void RefreshView(LeaderboardData.LeaderboardBoardData leaderboard)
   {
      // Null boards, boards without rewards, and repeat calls after a successful fill do nothing.
      if (leaderboard == null || !leaderboard.HasRewards() || populated)
      {
         return;
      }

      int rank = 1;

      while (true)
      {
         var rewards = leaderboard.GetRewardsForRank(rank);

         if (rewards.Count == 0)
         {
            break;
         }

         GameObject item = Instantiate(Resources.Load<GameObject>(listPrefab));
         item.transform.SetParent(transform, false);

         CollectionLeaderboardRewardListViewItem listItem = item.GetComponent<CollectionLeaderboardRewardListViewItem>();
         listItem.Setup(rewards[0].rangeLower, rewards[0].rangeUpper);

         foreach (var val in rewards)
         {
            GameObject prize = Instantiate(Resources.Load<GameObject>(prizePrefab));
            prize.transform.SetParent(listItem.prizeParent, false);

            prize.GetComponent<LeaderboardPrizeComponentView>().Setup(val);

            // The next rank is one past the range's upper bound, so a 4–10 range moves the search
            // to rank 11; an empty result ends the loop.
            rank = val.rangeUpper + 1;
         }
      }

      populated = true;
   }
}
