/*
 * Counts cash, tokens and XP up from zero to their targets in about tallyDuration seconds, then
 * calls a completion callback. TallyRewards sets the targets and starts the count, and Update
 * advances each value every frame.
 */
using System;
using Velrilix.Framework.Casual.Bingo;
using UnityEngine;
using UnityEngine.UI;

public class DetailedGameSummaryViewTotals : MonoBehaviour
{
   public BPText cashText;
   public BPText tokensText;
   public BPText xpText;


   public float tallyDuration = 0.5f;

   // some variables that track where each reward var is at right now vs. where it's going to be
   private float currentCash;
   private float currentTokens;
   private float currentXp;
   private int totalCash;
   private int totalTokens;
   private int totalXp;

   private bool isTallying = false;

   Action onTallyComplete;

   void Awake()
   {
      cashText.SetText("0", true, false);
      tokensText.SetText("0", true, false);
      xpText.SetText("0", true, false);
   }

   public void TallyRewards(int cash, int tokens, int xp, Action onCompleteCallback)
   {
      this.totalCash = cash;
      this.totalTokens = tokens;
      this.totalXp = xp;

      this.onTallyComplete = onCompleteCallback;

      this.isTallying = true;
   }

   protected void Update()
   {
      if (isTallying)
      {
         // This stays true only when every non-zero total has been reached. Zero totals are
         // skipped, so their text stays at 0.
         bool tallyComplete = true;

         // CASH
         if (totalCash > 0 && currentCash < totalCash)
         {
            tallyComplete = false;
            // The step rate is the total divided by tallyDuration, e.g. 1000 cash over 0.5 s is
            // 2000 per second, about 33 per frame at 60 fps. Mathf.Min stops the value at the
            // total.
            float frameIncrement = (totalCash / tallyDuration) * Time.deltaTime;
            currentCash = Mathf.Min(currentCash + frameIncrement, totalCash);

            cashText.SetText(TextHelper.AddThousandsSeperators(Mathf.FloorToInt(currentCash)),false, true);
         }

         // TOKENS
         if (totalTokens > 0 && currentTokens < totalTokens)
         {
            tallyComplete = false;
            float frameIncrement = (totalTokens / tallyDuration) * Time.deltaTime;
            currentTokens = Mathf.Min(currentTokens + frameIncrement, totalTokens);

            tokensText.SetText(TextHelper.AddThousandsSeperators(Mathf.FloorToInt(currentTokens)), false, true);
         }

         // XP
         if (totalXp > 0 && currentXp < totalXp)
         {
            tallyComplete = false;
            float frameIncrement = (totalXp / tallyDuration) * Time.deltaTime;
            currentXp = Mathf.Min(currentXp + frameIncrement, totalXp);

            xpText.SetText(TextHelper.AddThousandsSeperators(Mathf.FloorToInt(currentXp)), false, true);

         }

         // The callback fires once, on the first frame in which all counts are complete.
         if (tallyComplete && this.onTallyComplete != null)
         {
            isTallying = false;
            this.onTallyComplete();
         }
      }

   }

}
