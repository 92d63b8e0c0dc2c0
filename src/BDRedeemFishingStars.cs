/// <summary>
/// Redeem button for fishing star rewards: it compares the reward tiers for the starting and final
/// star counts, awards tier rewards for the final count, refreshes the daily bonus only when the
/// tier changed, then closes the view.
/// </summary>
public class BDRedeemFishingStars : ButtonDelegate
{
   public GoneFishingMilestoneRedeemView view;

   public override void OnClick()
   {
      Stage objectConfig = BingoPop.Get().m_GameSummaryData.GetBPGameLogicConfig().StageData;
      int finalStarCount = objectConfig.GetStarCount();
      int initialTier = objectConfig.GetRewardLevelForStarCount(BingoPop.Get().m_GameSummaryData.m_startingStarCount);
      int finalTier = objectConfig.GetRewardLevelForStarCount(finalStarCount);
      
      view.AwardStarTierRewardsForStarCount(finalStarCount);

      if (finalTier != initialTier)
      {
         BingoPop.Get().userController.RefreshDailyBonus();
      }

      view.CloseWindow();
   }
}
