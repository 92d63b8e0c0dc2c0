/*
 * List view over a leaderboard's leaders. GetObservableCollection picks the friend or world list
 * for the configured board. Each created item receives the screen, board and ellipsis flag before
 * SetupLeader. Layout updates refresh the window's tabs and quantity label.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderListView : ObservableCollectionView<LeaderboardData.Leader>
{
   public LeaderboardsWindowState view;
   public LeaderboardsWindowState.Screen leaderboardType;
   public LeaderboardsWindowState.Board leaderboardBoard;

   protected override void Start()
   {
      base.Start();
   }

   protected override void OnDestroy()
   {
      base.OnDestroy();
   }

   protected void OnSelfLeaderChange(object sender, object key, LeaderboardData.Leader value, LeaderboardData.Leader oldValue)
   {
      // Only marks the list for refresh through the base class flag; no rebuild happens here.
      listRefreshScheduled = true;
   }

   public override ObservableCollection<LeaderboardData.Leader> GetObservableCollection()
   {
      string board = LeaderboardsWindowState.GetBoardKeyFromBoardType(leaderboardBoard);

      // Null while the window has no leaderboard loaded; the board key is looked up in
      // leaderboardBoardData only after this check.
      if (view.leaderboard == null)
      {
         return null;
      }

      switch (leaderboardType)
      {
         case LeaderboardsWindowState.Screen.Friends:
            return view.leaderboard.leaderboardBoardData[board].friendLeaders;
         case LeaderboardsWindowState.Screen.World:
            return view.leaderboard.leaderboardBoardData[board].worldLeaders;
         // Screens other than Friends fall back to the world list.
         default:
            return view.leaderboard.leaderboardBoardData[board].worldLeaders;
      }
   }

   public override string PrefabPath()
   {
      return "Prefabs/Leaderboards/GenericLeaderListViewItem";
   }

   protected override ListViewItem InstantiateListViewItem(int index, object item)
   {
      LeaderListViewItem itemController = (LeaderListViewItem)base.InstantiateListViewItem(index, item);

      itemController.screenType = leaderboardType;
      itemController.boardType = leaderboardBoard;

      LeaderboardData.Leader leader = item as LeaderboardData.Leader;
      // Set before SetupLeader, which reads isDotDotDot to toggle the ellipsis and profile
      // objects.
      itemController.isDotDotDot = leader.isEllipsis;

      itemController.SetupLeader();

      return itemController;
   }

   protected override void UpdateLayout(List<object> list)
   {
      if (view.leaderboard == null)
      {
         return;
      }

      base.UpdateLayout(list);

      view.tabController.UpdateTabLayout();

      view.quantityNameLabel.SetText(view.leaderboard.quantityLabel, true);
   }
}
