/*
 * Base HUD button whose click invokes the onMouseUp callback, which must be assigned first or the
 * call throws.
 */
using UnityEngine;

public class BDHudItem : ButtonDelegate
{
   private System.Action _onMouseUp;

   public System.Action onMouseUp
   {
      get { return _onMouseUp; }
      set { _onMouseUp = value; }
   }

   public override void OnClick()
   {
      onMouseUp();
   }
}
