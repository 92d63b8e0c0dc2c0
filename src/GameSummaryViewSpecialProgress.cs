/*
 * Animates a star-progress bar between reward tiers, with a text label showing stars and band
 * size. SetPrize sets the starting fill within the band from the previous tier's stars to the next
 * tier's stars. AnimateToTarget then works out the fill for a new star total, and StartAnimating
 * (also run on OnEnable) runs FillBar. When a tier has been crossed, the first fill goes to full,
 * and then TriggerAnimateAgain empties the bar and fills it to the remainder in the next band. The
 * methods expect to be called in that order: SetPrize, AnimateToTarget, StartAnimating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velrilix.Core;

public class GameSummaryViewSpecialProgress : MonoBehaviour
{
   public BPText ProgressText;
   public BPText PrizeText;
   public BPDynamicImage PrizeImage;
   public UnityEngine.UI.Image ProgressMeter;
   public float animationTime = 1.0f;

   private int savedTargetValue;
   private const string progressString = "{0}/{1}";
   private Stage m_stageData;
   private List<SpecialObjectStarTier> starsForReward;
   private int StarOffsetValue;
   private float ProgressBarAnimatetarget;
   private System.Action OnFillComplete;
   private float ValueToAnimateTo;
   private int ActualStarValue;
   private bool atMax;

   public void SetPrize(int _earned, int nextReward, Stage stageData)
   {
      m_stageData = stageData;
      starsForReward = m_stageData.GetStarTiers();

      if (nextReward >=1 )
      {
          // Example: tiers at 10, 25 and 45 stars, with nextReward 1. The offset is 10 and the
          // band is 25-10=15, so 16 earned shows 6/15 and a fill of 0.4.
          StarOffsetValue = starsForReward[nextReward - 1].m_starsForReward;
      }

      if( nextReward < starsForReward.Count)
      {  
         atMax = false;
         savedTargetValue = starsForReward[nextReward].m_starsForReward - StarOffsetValue;
         _earned -= StarOffsetValue;
      }
      else
      {
        // Past the last tier, the band is the gap between the last two tiers. With tiers 10, 25
        // and 45, the band is 20 and 25 is taken off the earned stars.
        atMax = true;
        savedTargetValue = starsForReward[nextReward - 1].m_starsForReward - starsForReward[nextReward - 2].m_starsForReward;
        _earned -= starsForReward[nextReward - 2].m_starsForReward;
      }

      float fillValue = (float) _earned / (float) savedTargetValue;
      ProgressMeter.fillAmount = fillValue; 

      ProgressText.SetText(string.Format(progressString, _earned, savedTargetValue), false, false);
      string spritePath = InventoryHelper.GetInventoryItemSpritePath("dailybonus", false);
      BingoPop.Get().Resources.LoadSprite(spritePath, PrizeImageLoaded);
      // The prize label always reads "+1".
      PrizeText.SetText(string.Format("+{0}",1.ToString()), false, false);

   }

   //Bounces between rewards changing the target per step
   public bool AnimateToTarget(int _newStarValue, int nextReward)
   {
      ValueToAnimateTo = _newStarValue;
      int tsrStarValue = 0;

      if (nextReward >= 1)
      {
           tsrStarValue = starsForReward[nextReward - 1].m_starsForReward;
      }
      // Beyond the last tier the bar fills to full. The method returns true only if the bar was
      // not already at the maximum when SetPrize ran.
      if( nextReward >= starsForReward.Count)
      {
         ActualStarValue = _newStarValue - starsForReward[nextReward - 2].m_starsForReward;
         ProgressBarAnimatetarget = 1.0f;
         return !atMax;
      }
      // A changed offset means a tier was crossed since SetPrize. Example: offset 10, then 30
      // stars with nextReward 2 gives an offset of 25. The first fill goes to full, the second
      // fill goes to 5/20 = 0.25, and the final label reads 5/20.
      if( StarOffsetValue != tsrStarValue)
      {
         ProgressBarAnimatetarget =1.0f;
         // Added once for each crossing and removed when it fires, so the second fill does not
         // chain again.
         OnFillComplete += TriggerAnimateAgain;
         StarOffsetValue = tsrStarValue;

         ValueToAnimateTo -= (float)StarOffsetValue;
         ActualStarValue = (int) ValueToAnimateTo;

         savedTargetValue = starsForReward[nextReward].m_starsForReward - StarOffsetValue;
         ValueToAnimateTo = ValueToAnimateTo / (float) savedTargetValue;

         return true;
      }
      else
      {
         // Same band: with offset 10, band 15 and 19 stars, the target is 9/15 = 0.6.
         _newStarValue -= StarOffsetValue;
         ActualStarValue = _newStarValue;
         
         ProgressBarAnimatetarget = (float)_newStarValue / (float) savedTargetValue;
         
         return false;
      }
   }

   private void TriggerAnimateAgain()
   {
      OnFillComplete -= TriggerAnimateAgain;
      ProgressMeter.fillAmount = 0.0f;
      VelrilixSubroutineController.StartCoroutine(FillBar(ValueToAnimateTo));
   }

   public void StartAnimating()
   {
      // A target of 0 starts no animation, which is also the case before AnimateToTarget has run.
      if(ProgressBarAnimatetarget>0.0f)
      {
         VelrilixSubroutineController.StartCoroutine(FillBar(ProgressBarAnimatetarget));
      }
   }

   void OnEnable()
   {
      StartAnimating();
   }

   private IEnumerator FillBar(float _target)
   {
      float _current = ProgressMeter.fillAmount;
      float counter = 0.0f;
      float countToFill = 0.0f;
      // If animationTime is 0 or less, the loop is skipped and the bar jumps straight to the
      // target.
      while(counter < animationTime)
      {
         countToFill = counter / animationTime;
         ProgressMeter.fillAmount = Mathf.Lerp(_current,_target,countToFill);
         // During the fill, the label shows fill × band, rounded. The final label below uses
         // ActualStarValue instead.
         float textValue = ProgressMeter.fillAmount * savedTargetValue;
         ProgressText.SetText(string.Format(progressString, Mathf.RoundToInt(textValue), savedTargetValue), false, false);
         counter += Time.deltaTime;
         yield return null;
      }

      ProgressMeter.fillAmount = _target;
      ProgressText.SetText(string.Format(progressString, ActualStarValue.ToString(), savedTargetValue), false, false);
      if(OnFillComplete != null)
      {
         OnFillComplete.Invoke();
      }
   }

   private void PrizeImageLoaded(bool success, UnityEngine.Object sprite)
   {
      if (success)
      {
         PrizeImage.SetSprite(sprite as Sprite);
      }
   }
}
