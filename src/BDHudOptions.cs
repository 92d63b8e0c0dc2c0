/*
 * HUD item whose click only logs a debug message instead of invoking onMouseUp.
 */
using UnityEngine;

public class BDHudOptions : BDHudItem
{
   public override void OnClick()
   {
      Debug.Log("Show Options");
   }
}
