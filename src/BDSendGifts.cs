/*
 * Sends gifts to the selected friends, and reflects the selection count on the button.
 */
using System;
using UnityEngine;

public class BDSendGifts : ButtonDelegate
{
    public GiftingWindowSendingState sendingState;

    public override void OnClick()
    {
        sendingState.SendGiftsToSelectedFriends();
    }

    /// <summary>
    /// A count of 0 passes false to SetState and any other count passes true; the count also fills
    /// the label's placeholder.
    /// </summary>
    void OnTotalSelectedChanged(System.Object sender, System.Object key, int value, int prevValue)
    {
        if (value == 0)
        {
            this.uiButton.SetState(false, BPButtonColor.BPButtonColors.Green);
        }
        else
        {
            this.uiButton.SetState(true, BPButtonColor.BPButtonColors.Green);
        }

        this.uiButton.SetText(String.Format(LM.Text("BP#Send Gifts ({0})"), value));
    }
}
