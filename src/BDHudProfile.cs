/*
 * HUD profile button that, on click, sends an analytics log and shows a tooltip below the profile
 * picture with the player's name and XP progress.
 */
using UnityEngine;

public class BDHudProfile : BDHudItem
{
   public BPProfilePicture bPProfilePicture;

   public override void OnClick()
   {
      BingoPop.Get().analytics.SendLegacyLog("stage_select", "profile_pressed");

      Tooltip tooltip = Tooltip.InstantiateTooltip(new Vector2(180, 80));
      tooltip.direction = Tooltip.Direction.Below;

      FacebookUserData facebookData = BingoPop.Get().userController.facebookUserData;
      string name = facebookData.fullName;
      // A missing Facebook id means no linked account, so the localized guest label replaces the
      // full name.
      if (facebookData.id == null)
      {
         name = LM.Text("BP#Guest");
      }

      int xp = BingoPop.Get().Inventory.Xp;
      int level = BingoPop.Get().levelRequirements.LevelForXp(xp);
      // The target is the XP threshold of the next level: at level 4 the tooltip shows xp over the
      // requirement for level 5.
      int xpNext = BingoPop.Get().levelRequirements.XpForLevel(level + 1);

      tooltip.text = name + "\n" + LM.Text("BP#XP") + ": " + xp + "/" + xpNext;

      tooltip.AdjustPosition(bPProfilePicture.profilePicture.GetRectTransform());
   }
}
