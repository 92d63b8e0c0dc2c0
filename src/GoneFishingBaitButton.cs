/*
 * Notifies the bait panel of the press, then runs the base click handling.
 */
using UnityEngine;

public class GoneFishingBaitButton : ButtonDelegate
{
   public GoneFishingBaitPanel BaitPanel;

   public override void OnClick ()
   {
      BaitPanel.BaitButtonPressed();
      base.OnClick();
   }
}
