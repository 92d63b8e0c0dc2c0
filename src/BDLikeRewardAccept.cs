/*
 * Accept button for a like reward: it updates the cherry HUD count, then closes the dialog.
 */
using UnityEngine;

public class BDLikeRewardAccept : ButtonDelegate
{
   public GameObject content;

   public DialogView dialogView;

   public int cherryCount;

   public HudItemView cherryHud;

   public override void OnClick()
   {
      AnimateLikeReward();

      if (content != null)
      {
         // A DialogController found under content takes precedence, and returning skips the
         // dialogView fallback below.
         DialogController dialogController = content.GetComponentInChildren<DialogController>();
         if (dialogController != null)
         {
            dialogController.Hide(0);
            return;
         }
      }

      dialogView.Hide(DialogView.Animation.None, 0f, 0.3f);
   }

   private void AnimateLikeReward()
   {
      if (cherryHud != null)
      {
         // The label is looked up on the HUD's bottom text object; with no AnimatedCountingLabel
         // there, nothing is updated.
         AnimatedCountingLabel cherryCountLabel = cherryHud.bottomTextMesh.gameObject.GetComponent<AnimatedCountingLabel>();
         if (cherryCountLabel != null)
         {
            cherryCountLabel.SetCount(cherryCount, true);
         }
      }
   }
}
