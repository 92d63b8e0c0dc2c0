/*
 * Shows the player's level and how far their XP has filled the current level's band. SetValue
 * either snaps the bar with UpdateXpUnanimated or animates it with OnXPChanged. OnXPChanged works
 * out the target fill within the new level and hands it to AnimateProgressBar through the shared
 * startCutoff and desiredCutoff fields. When the level went up, AnimateProgressBar fills to full,
 * shows the next level, then calls itself with equal levels to fill to the target.
 */
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;
using Velrilix.Library.Animation;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class DetailedGameSummaryXpBar : MonoBehaviour
{
   private int currentXP;

   private int newLevel = 1;

   public BPText xpLabel;
   public float animateSpeed = 0.5f;
   private float desiredCutoff;
   private float startCutoff;
   public Image xpFill;

   protected virtual void Start()
   {
      InitProgressFill();
   }

   //Use to animate or not
   public void SetValue( int value, bool animate)
   {
      if(animate)
      {
         OnXPChanged(value, currentXP);
      }
      else
      {
         currentXP = value;
         InitProgressFill();
      }
   }

   private void InitProgressFill()
   {
      UpdateXpUnanimated(currentXP);
   }

   public void Update()
   {

   }

   private void AnimateProgressBar(float currentLevel, float newLevel, float startCutoff = 0.0f)
   {
      if(xpFill == null)
      {
         return;
      }
      if(currentLevel == newLevel)
      {
         // Only the duration uses startCutoff; FillImage is given only the target.
         if(desiredCutoff < startCutoff)
         {
            startCutoff =0.0f;
         }
         // A target of 0 becomes 0.01, so an empty level still shows a sliver and the tween has a
         // non-zero length.
         if(desiredCutoff == 0.0f)
         {
            desiredCutoff = 0.01f;
         }
         // The duration is sqrt(animateSpeed × distance). Moving from 0 to 0.5 at speed 0.5 gives
         // sqrt(0.25), which is 0.5 seconds.
         VelrilixAnim.Get().FillImage(xpFill, desiredCutoff, Mathf.Sqrt(animateSpeed * (desiredCutoff - startCutoff)), delegate
         {
            xpLabel.SetText("" + this.newLevel, false, true);
            this.startCutoff = desiredCutoff;
         },0.0f, VelrilixAnimEaseType.EaseOutCubic, null);
      }
      else
      {
         // The bar fills once to full however many levels were gained, then recurses so that the
         // second pass fills to desiredCutoff and shows this.newLevel.
         VelrilixAnim.Get().FillImage(xpFill, 1.0f, Mathf.Sqrt(animateSpeed * (1.0f - this.startCutoff)), delegate
         {
            xpLabel.SetText("" + (currentLevel+1), false, false);
            this.startCutoff = 0.0f;
            AnimateProgressBar(newLevel, newLevel);
         },0.0f, VelrilixAnimEaseType.EaseInCubic, null);
      }
   }

   public void OnXPChanged( int quantity, int oldQuantity)
   {
      LevelRequirements levelReqs = BingoPop.Get().levelRequirements;

      currentXP = quantity;

      int oldLevel = levelReqs.GetLevelForXP(oldQuantity);
      newLevel = levelReqs.GetLevelForXP(quantity);
      int currentLevelStartXP = levelReqs.GetXPForLevel(newLevel);
      int nextLevelStartXP = levelReqs.GetXPForLevel(newLevel + 1);

      if( xpFill == null)
      {
         InitProgressFill();
      }
      if( xpLabel != null)
      {
         xpLabel.SetText("" + oldLevel, false, true);
      }

      // Example: the level starts at 100 XP, the next level at 200, and quantity is 150, so the
      // target is 0.5.
      desiredCutoff = (float)(quantity - currentLevelStartXP) / (nextLevelStartXP - currentLevelStartXP);
      startCutoff = xpFill.fillAmount;

      if( newLevel > oldLevel)
      {
         // Any whole part is removed so the target stays a fraction of one level; 1.25 becomes
         // 0.25.
         desiredCutoff -= (float)System.Math.Truncate(desiredCutoff);
         var stageData =  BingoPop.Get().userController.StageUnlockedAtLevel(newLevel);
         if (stageData != null)
         {
            // If the new level unlocks a stage, its reference is saved under "FOCUS_STAGE" in
            // PlayerPrefs.
            PlayerPrefs.SetString("FOCUS_STAGE", stageData.stageRef);
         }
      }

      if(desiredCutoff != startCutoff)
      {
         AnimateProgressBar(oldLevel, newLevel, startCutoff);
      }
   }

   public void UpdateXpUnanimated(double newXp)
   {
      LevelRequirements levelReqs = BingoPop.Get().levelRequirements;

      newLevel = levelReqs.GetLevelForXP((int)newXp);
      int currentLevelStartXP = levelReqs.GetXPForLevel(newLevel);
      int nextLevelStartXP = levelReqs.GetXPForLevel(newLevel + 1);

      xpLabel.SetText("" + levelReqs.GetLevelForXP((int)newXp), false, true);

      // The same fraction as in OnXPChanged, but set directly with no tween.
      xpFill.fillAmount = (float)(newXp - currentLevelStartXP)/ (nextLevelStartXP-currentLevelStartXP);
   }
}
