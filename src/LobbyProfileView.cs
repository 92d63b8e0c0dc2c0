/*
 * Lobby profile button. Every frame it passes a non-empty Facebook id to the profile picture. A
 * click opens the profile window when the new_profile_page feature is on. Otherwise it shows a
 * tooltip below the picture with the user's name and XP progress. Each path sends its own
 * analytics log.
 */
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Framework.Casual;

public class LobbyProfileView : MonoBehaviour
{
    public BPProfilePicture profilePicture;

    void Update()
    {
        // Because this runs every frame, the picture picks up the id whenever authentication sets
        // it.
        if (Authenticator.facebookId != null && Authenticator.facebookId.Length > 0)
        {
            profilePicture.SetFacebookId(Authenticator.facebookId);
        }
    }

    public void OnClick()
    {
        if (BingoPop.Get().features.GetValue("new_profile_page"))
        {
            // Profile window
            BingoPop.Get().analytics.SendLegacyLog("lobby", "profile_open");

            ProfileWindowView profileWindowView = WindowController.InstantiateWindowController(ProfileWindowView.WindowPrefab) as ProfileWindowView;
            profileWindowView.Setup();
            profileWindowView.Show();
        }
        else
        {
            // Tooltip
            BingoPop.Get().analytics.SendLegacyLog("stage_select", "profile_pressed");
            Tooltip t = Tooltip.InstantiateTooltip(new Vector2(180, 80));
            t.direction = Tooltip.Direction.Below;
            FacebookUserData userData = BingoPop.Get().userController.facebookUserData;
            string name = userData.fullName;

            // A missing Facebook id means a guest, so the localized Guest label replaces the name.
            if (userData.id == null)
            {
                name = LM.Text("BP#Guest");
            }

            var curXP = BingoPop.Get().Inventory.Xp;
            // The level is derived from XP here instead of being read from the inventory. The
            // tooltip shows current XP over the XP required for the next level. For example, 450
            // XP at a level whose next level needs 600 reads XP: 450/600.
            var curLevel = BingoPop.Get().levelRequirements.GetLevelForXP(curXP);
            var nextXP = BingoPop.Get().levelRequirements.GetXPForLevel(curLevel + 1);

            t.text = name + "\n" + LM.Text("BP#XP") + ": " + curXP + "/" + nextXP;
            t.AdjustPosition(profilePicture.profilePicture.GetRectTransform());
        }
    }
}
