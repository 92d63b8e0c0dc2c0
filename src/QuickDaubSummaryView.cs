/*
 * A window that sums up quick-daub performance after a game. Setup stores the summary and fills
 * the labels. The labels show the quick-daub XP reward and the Good, Great and Excellent counts,
 * and the percentage of manual daubs each count makes feeds a rating word and score. Once it is
 * shown, the window hides itself after autoContinueTime seconds, and the caller's onDialogHidden
 * takes the flow onward.
 */
using BingoPopGame;
using UnityEngine;
using Bingo.Game;
using Velrilix.Core;
using Velrilix.Library.Animation;
using Bingo.ReferenceData;

public class QuickDaubSummaryView : WindowController
{
   public static string Prefab = "Prefabs/GameSummary/QuickDaubSummaryView";

   public BPText summaryText;
   public BPText scoreText;
   public BPText totalXpText;
   public BPText goodDaubTotalText;
   public BPText greatDaubTotalText;
   public BPText excellentDaubTotalText;

   protected BPGameSummaryData m_gameSummary;
   private float autoContinueTime = 10f;

   public void Setup(BPGameSummaryData summaryData)
   {
      base.Setup();
      m_gameSummary = summaryData;
      SetupUI();
   }

   void SetupUI()
   {
      int xpTotal = 0;
      if (m_gameSummary.m_gameRewards.ContainsKey(EBPRewardType.QuickDaub)&&m_gameSummary.m_gameRewards[EBPRewardType.QuickDaub].Count > 0)
      {
         // Only the first QuickDaub reward entry's quantity is shown as the XP total.
         xpTotal = m_gameSummary.m_gameRewards[EBPRewardType.QuickDaub][0].GetReward().GetQuantity();
      }
      totalXpText.SetText(xpTotal.ToString(), true);

      float goodDaubPercentage = 0f, gretDaubPercentage = 0f, excellentDaubPercentage = 0f;
      int goodDaubTotal = 0, greatDaubTotal = 0, excellentDaubTotal = 0;

      if (m_gameSummary.quickDaubTotals.ContainsKey(QuickDaubType.Good))
      {
         goodDaubTotal = m_gameSummary.quickDaubTotals[QuickDaubType.Good];
         // Each tier is taken as a percentage of manual daubs; a tier missing from the totals
         // counts as 0.
         goodDaubPercentage = ((float)goodDaubTotal / (float)m_gameSummary.numManualDaubs) *100f;
      }
      if (m_gameSummary.quickDaubTotals.ContainsKey(QuickDaubType.Great))
      {
         greatDaubTotal = m_gameSummary.quickDaubTotals[QuickDaubType.Great];
         gretDaubPercentage = ((float)greatDaubTotal / (float)m_gameSummary.numManualDaubs)*100f;
      }
      if (m_gameSummary.quickDaubTotals.ContainsKey(QuickDaubType.Excellent))
      {
         excellentDaubTotal = m_gameSummary.quickDaubTotals[QuickDaubType.Excellent];
         excellentDaubPercentage = ((float)excellentDaubTotal / (float)m_gameSummary.numManualDaubs)*100f;
      }

      goodDaubTotalText.SetText(goodDaubTotal.ToString(), true);
      greatDaubTotalText.SetText(greatDaubTotal.ToString(), true);
      excellentDaubTotalText.SetText(excellentDaubTotal.ToString(), true);

      SetScoreText(goodDaubPercentage, gretDaubPercentage, excellentDaubPercentage);

   }

   private void SetScoreText(float goodDaubPercentage, float greatDaubPercentage, float excellentDaubPercentage)
   {
     // The rating weights Excellent fully, Great by half and Good by a third. For example, 40%,
     // 30% and 30% give 40+15+10=65, which is "GREAT!". The thresholds are strict, so exactly 70
     // is still "GREAT!".
     int quickDaubRating = Mathf.FloorToInt(excellentDaubPercentage + ((greatDaubPercentage / 2f) + (goodDaubPercentage / 3f)));
     string ratingText = "OK!";
     if (quickDaubRating > 70)
     {
       ratingText = "EXCELLENT!";
     }
     else if (quickDaubRating > 50)
     {
       ratingText = "GREAT!";
     }
     else if(quickDaubRating > 30)
     {
       ratingText = "GOOD!";
     }
     summaryText.SetText(ratingText, true);
     scoreText.SetText(quickDaubRating.ToString(), true);
   }

   protected override void Update()
   {
      base.Update();
      // The countdown runs every frame from the 10-second start, so the window closes by itself if
      // the player does nothing.
      autoContinueTime -= Time.deltaTime;

      if(autoContinueTime <= 0f)
      {
         Hide(0f);
      }
   }
}
