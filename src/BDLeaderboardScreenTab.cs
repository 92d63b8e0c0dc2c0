/*
 * Leaderboard screen tab: clicking asks the window state to switch screens, and OnScreenChange
 * restyles each tab for the screen now shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDLeaderboardScreenTab : ButtonDelegate
{
   public bool initialized;
   public Image buttonSprite;
   public BPText titleText;

   public LeaderboardsWindowState leaderboardController;
   public LeaderboardsWindowState.Screen screen;

   public override void OnClick()
   {
      leaderboardController.SetScreen(screen);
   }

   /// <summary>
   /// The tab matching the new screen gets a brown outline, white text and size 28; every other tab
   /// loses the outline and uses brown text at 24.
   /// </summary>
   public void OnScreenChange(object sender, LeaderboardsWindowState.Screen newScreenType)
   {
      if (newScreenType == screen)
      {
         titleText.SetOutlineColor(BPColor.Brown);
         titleText.SetColor(Color.white);
         titleText.GetTextComponent().fontSize= 28;
      }
      else
      {
         titleText.SetOutlineColor(Color.clear);
         titleText.SetColor(BPColor.Brown);
         titleText.GetTextComponent().fontSize = 24;
      }
   }
}
