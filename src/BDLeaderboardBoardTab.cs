/*
 * Tab button that switches the leaderboards window to the board assigned in the inspector.
 */
using UnityEngine;

public class BDLeaderboardBoardTab : ButtonDelegate
{
   public LeaderboardsWindowState leaderboardController;
   public LeaderboardsWindowState.Board board;

   public override void OnClick()
   {
      leaderboardController.SetBoard(board);
   }
}
