/*
 * Shows an integer total, count plus offset, on the sibling BPText. When the total changes, it
 * counts the shown number toward it in steps of a repeating BPTimer, and each step pulses the
 * text's scale and the optional icon's scale. The setters and incrementers store a value and go
 * through RefreshData, which either snaps the display or starts the timer. UpdateDisplayed moves
 * the float `displayed` one step per tick, and UpdateText formats it and runs the pulse. The
 * component disables itself in Awake, so changes arrive only through these calls and the timer.
 */
using Velrilix.Library.Animation;
using System;
using UnityEngine;

[RequireComponent(typeof(BPText))]
public class AnimatedCountingLabel : MonoBehaviour
{
   public int maxAnimateTicks = 5;
   public float animateInterval = 0.5f;
   public float durationOfEachAnimation = 0.1f;
   public float initialAnimationDelay = 2f;
   public float textScaleFactor = 1.3f;
   public float iconScaleFactor = 1.23f;

    public enum TextAnimateAnchor
    {
        TopLeft,
        Center
    }

    public TextAnimateAnchor textAnimateAnchor = TextAnimateAnchor.TopLeft;
    public GameObject icon;

   /// <summary>
   /// Single.MinValue marks a label that has never been shown, so RefreshData snaps the first value
   /// instead of animating from it.
   /// </summary>
   private float displayed = Single.MinValue;

   private BPTimer animationTimer;
   private Vector3 baseTextScale;
   private Vector3 baseIconScale;

   private int count;

   private int offset;
   private float animationIncrement;

   void Awake()
   {
      this.enabled = false;
      // Captured before any pulse runs, so the base scales are the untouched prefab scales.
      baseTextScale = transform.localScale;
      if (icon != null)
      {
         baseIconScale = icon.transform.localScale;
      }
   }

   void OnDestroy()
   {
      // Stops a pending timer so no tick calls back into this destroyed label.
      if(animationTimer != null)
      {
         animationTimer.Cancel();
      }
   }

   public void SetCount(int count, bool animated=true)
   {
      this.count = count;
      RefreshData(animated);
   }

   public void IncrementCount(int increment, bool animated=true)
   {
      SetCount(count + increment, animated);
   }

   public void SetCountOffset(int offset, bool animated=true)
   {
      this.offset = offset;
      RefreshData(animated);
   }

   public void IncrementCountOffset(int increment, bool animated=true)
   {
      SetCountOffset(offset + increment, animated);
   }

   private void RefreshData(bool animated)
   {
         // Any running count is dropped first, so a new value restarts the timing from the initial
         // delay.
         CancelAnimation();

         if(!animated || displayed == Single.MinValue)
         {
            displayed = count + offset;
            UpdateText(false);
         }
         else
         { 
             StartAnimation();
         }
   }

   private void StartAnimation()
   {
      if (count + offset != displayed)
      {
         // The step is float because displayed is float. Example: displayed 40, target 100,
         // maxAnimateTicks 5 gives a step of 12, so the ticks show 52, 64, 76, 88 and then 100.
         animationIncrement = ((count + offset) - displayed) / maxAnimateTicks;

         // A gap smaller than maxAnimateTicks would give a fractional step, so it becomes ±1. A
         // gap of 3 gives 0.6, which becomes 1, so the count takes three ticks.
         if (Mathf.Abs(animationIncrement) < 1)
         {
            animationIncrement = Math.Sign(animationIncrement);
         }


         CancelAnimation();

         // With the defaults, the first tick comes after 2.5 seconds and each later tick comes
         // every 0.5 seconds.
         animationTimer = BPTimerController.ScheduleTimer(
             initialAnimationDelay + animateInterval, //First interval takes longer
             UpdateDisplayed,
             animateInterval, //Subsequent intervals take the animate rate
             "_timer");
      }
   }

   private void CancelAnimation()
   {
      if (animationTimer != null)
      {
         animationTimer.Cancel();
         animationTimer = null;
      }
   }

   private void UpdateDisplayed()
   {
      float newDisplayedValue = displayed + animationIncrement;

      float distanceRemaining = (count + offset) - newDisplayedValue;

      // The count stops and snaps to the target once under one unit remains or the step would pass
      // the target, since then the remaining distance changes sign.
      if (Mathf.Abs(distanceRemaining) < 1 || Math.Sign(distanceRemaining) != Math.Sign(animationIncrement))
      {
         CancelAnimation();
         displayed = count + offset;
      }
      else
      {
         displayed = newDisplayedValue;
      }

      UpdateText(true);
   }

   protected void UpdateText(bool animated)
   {
      string text = string.Empty;
      // Values from one million up use the abbreviated form. Smaller values are truncated to int
      // and get thousands separators.
      if (displayed >= 1000000)
      {
         text = TextHelper.AbbreviateWithThousandsThreshold(displayed, 1000000, 2);
      }
      else
      {
         text = TextHelper.AddThousandsSeperators((int)displayed);
      }

      GetComponent<BPText>().SetText(text);

      if (animated)
      {
        if (icon != null)
        {
          // The icon pulse always starts from baseIconScale, while the text pulse below starts
          // from the current scale, so a text pulse begun mid-pulse continues from wherever it is.
          VelrilixAnim.Get().Scale(icon.gameObject, baseIconScale, baseIconScale * iconScaleFactor, durationOfEachAnimation, delegate
          {
            VelrilixAnim.Get().Scale(icon.gameObject, baseIconScale * iconScaleFactor, baseIconScale, durationOfEachAnimation, null, 0f, VelrilixAnimEaseType.BounceOut, null);
          }, 0f, VelrilixAnimEaseType.BounceIn, null);
        }

        VelrilixAnim.Get().Scale(gameObject, gameObject.transform.localScale, baseTextScale * textScaleFactor, durationOfEachAnimation, delegate
        {
          // The text shrinks back to baseTextScale, so the prefab scale is kept after each
          // pulse.
          VelrilixAnim.Get().Scale(gameObject, baseTextScale * textScaleFactor, baseTextScale, durationOfEachAnimation, null, 0f, VelrilixAnimEaseType.BounceOut, null);
        }, 0f, VelrilixAnimEaseType.BounceIn, null);

      }
   }
}
