/*
 * Window showing the top three collection event leaders, each with prize icons for their rank.
 * Setup(LeaderboardData) stores the data and runs Setup, which reads the "collection_event" board,
 * picks up to three leaders, fills the fixed leader views, and fills the matching prize container
 * with one prize item per non-zero reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionLeaderboardNoPrizeView : WindowController
{
   public static string collectionLeaderboardPrefab = "Prefabs/Leaderboards/CollectionLeaderboardNoPrizeView";

   public static string prizePrefab = "Prefabs/Leaderboards/CollectionLeaderboardPrizeItem_V2";

   public RectTransform[] prizeContainers;

   public LeaderListViewItem[] leaderViews;

   public LeaderboardData leaderboardData;


   /// <summary>
   /// Use this overload; the parameterless Setup reads leaderboardData and expects it to be set.
   /// </summary>
   public void Setup(LeaderboardData leaderboard)
   {
      leaderboardData = leaderboard;
      Setup();
   }

   public override void Setup()
   {
      base.Setup();


      List<LeaderboardData.Leader> leaders = leaderboardData.leaderboardBoardData["collection_event"].worldLeaders.ToList();

      // find an offset to snap the top ranks to the 3 visible views when the player is not #1 on the leaderboard
      int offset = 0;
      if (leaders.Count > 0)
      {
         // Example: if the list starts with the player at rank 57, followed by ranks 1, 2 and 3,
         // offset 1 shows the entries at indices 1 to 3; an unranked first entry is skipped the
         // same way.
         if (leaders[0].rank > 3 || leaders[0].unranked)
         {
            offset = 1;
         }
      }

      for (int i = 0; i < 3; i++)
      {
         int index = i + offset;

         // Slots past the end of the list hide both the leader view and its prize container;
         // leaderViews and prizeContainers need at least three entries each.
         if (index >= leaders.Count)
         {
            leaderViews[i].gameObject.SetActive(false);
            prizeContainers[i].gameObject.SetActive(false);
            continue;
         }
         
         leaderViews[i].data = leaders[index];
         leaderViews[i].SetupLeader();

         // prizes
         List<LeaderboardData.RewardInfo> rewards = leaderboardData.leaderboardBoardData["collection_event"].GetRewardsForRank(leaders[index].rank);
         foreach (LeaderboardData.RewardInfo reward in rewards)
         {
            int amount = reward.GetScaledAmount();
            // Rewards that scale to zero get no prize item.
            if (amount == 0)
            {
               continue;
            }

            GameObject rewardObject = (GameObject)Instantiate(Resources.Load(prizePrefab));
            rewardObject.transform.SetParent(prizeContainers[i], false);

            string rewardPath = InventoryHelper.GetIconPath(reward.reward.ItemName, string.Empty);
            rewardObject.GetComponent<LeaderboardPrizeItemView>().Configure(rewardPath, amount);
         }
      }
   }
}
