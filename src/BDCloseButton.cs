/*
 * Closes a dialog when the button is clicked or Escape is pressed. Closing runs the optional
 * completion callback first, then hides the dialog controller if one is assigned.
 */
using System;
using UnityEngine;

public class BDCloseButton : ButtonDelegate
{
  public DialogController dialogController;
  public Action completion;
  public bool closeOnExitPressed = true;

  void Update()
  {
    if(!closeOnExitPressed)
    {
      return;
    }

    // Escape only counts while this object is in front of every overlay. The completion is cleared
    // first, so closing with Escape never runs the callback.
    if (InputHelper.isEscapedPressed() && BingoPop.Get().overlayManager.IsObjectInFrontOfAllOverlays(gameObject))
    {
      completion = null;
      CloseDialogView();
    }
  }

  public override void OnClick()
  {
    CloseDialogView();
    BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnButtonClick);
  }
  
	private void CloseDialogView()
	{
    if (completion != null)
    {
      completion();
    }

    if (dialogController != null)
    {
      dialogController.Hide();
    }
  }
}
