/*
 * HUD item whose click only writes a debug message, in place of the onMouseUp callback call.
 */
using UnityEngine;

public class BDHudGifts : BDHudItem
{
   public override void OnClick()
   {
      Debug.Log("Show Gifts");
   }
}
