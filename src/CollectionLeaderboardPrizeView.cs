/*
 * Reward window for the collection event: it instantiates items for up to three leaders into
 * leadersHolder, one prize item per non-zero reward into prizeHolder, and a placement message for
 * the player's own rank. Setup(leaderboard, rewards) must run first because the parameterless
 * Setup reads both fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CollectionLeaderboardPrizeView : WindowController
{
   public static string collectionLeaderboardViewPrefab = "Prefabs/Leaderboards/CollectionLeaderboardPrizeView_V2";
   public static string leaderPrefab = "Prefabs/Leaderboards/CollectionLeaderboardLeaderItem";
   public static string prizePrefab = "Prefabs/Leaderboards/CollectionLeaderboardPrizeItem";

   public Text rewardText;
   public RectTransform leadersHolder;
   public RectTransform prizeHolder;

   public LeaderboardData leaderboardData;
   public List<LeaderboardData.RewardInfo> rewards;

   public void Setup(LeaderboardData leaderboard, List<LeaderboardData.RewardInfo> Rewards)
   {
      leaderboardData = leaderboard;
      rewards = Rewards;
      Setup();
   }

   public override void Setup()
   {
      base.Setup();

      List<LeaderboardData.Leader> leaders = leaderboardData.leaderboardBoardData["collection_event"].worldLeaders.ToList();

      // find an offset to snap the top ranks to the 3 visible views when the player is not #1 on the leaderboard
      int offset = 0;
      // Unlike the no-prize view, an unranked first entry does not shift the list; only a first
      // rank above 3 does, so a list starting at rank 12 skips that entry.
      if (leaders.Count > 0 && leaders[0].rank > 3)
      {
         offset = 1;
      }

      for (int i = 0; i < 3; i++)
      {
         int index = i + offset;
         // With fewer leaders than needed, the loop stops and fewer leader items are created.
         if (index >= leaders.Count)
         {
            break;
         }

         GameObject leader = (GameObject)Instantiate(Resources.Load(leaderPrefab));
         leader.transform.SetParent(leadersHolder, false);

         LeaderListViewItem leaderInfo = leader.GetComponentInChildren<LeaderListViewItem>();
         leaderInfo.data = leaders[index];
         leaderInfo.SetupLeader();
      }

      
      // Rewards here come from the caller, not from the board's per-rank table; zero amounts are
      // skipped.
      foreach(LeaderboardData.RewardInfo reward in rewards)
      {
         int amount = reward.GetScaledAmount();
         if(amount == 0)
         {
            continue;
         }

         GameObject prize = (GameObject)Instantiate(Resources.Load(prizePrefab));
         prize.transform.SetParent(prizeHolder, false);
         
         string rewardPath = InventoryHelper.GetInventoryItemSpritePath(reward.reward.ItemName);
         prize.GetComponent<LeaderboardPrizeItemView>().Configure(rewardPath, amount);
      }

      // selfLeader.rank is formatted by TextHelper.GetRanking; the surrounding sentence is
      // hard-coded English.
      rewardText.text = "You placed " + TextHelper.GetRanking(leaderboardData.leaderboardBoardData["collection_event"].selfLeader.rank) + " overall in the event! Collect your rewards!";
   }
}
