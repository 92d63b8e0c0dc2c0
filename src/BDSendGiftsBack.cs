/*
 * A button that sends the opened gifts' data back. It starts disabled, becomes usable once opening
 * finishes, and is disabled again while a request is processing.
 */
using System;
using UnityEngine;

public class BDSendGiftsBack : ButtonDelegate
{
    public GiftingWindowController controller;
    public GiftingWindowOpeningState openingState;

    void Start()
    {
        if (this.button != null)
        {
            this.button.state = BPButton.State.Disabled;
        }
    }

    public override void OnClick()
    {
        // Does nothing unless both the controller and the opening state are assigned.
        if (this.controller != null && this.openingState != null)
        {
            this.controller.SendGiftsBack(this.openingState.giftData);
        }
    }

    /// <summary>
    /// Both event handlers return early when button is null.
    /// </summary>
    void OnFinishedOpeningGifts(System.Object sender, System.Object key)
    {
        if (this.button == null)
        {
            return;
        }
        this.button.state = BPButton.State.Normal;
    }

    void OnProcessingRequestChanged(System.Object sender, System.Object key, bool value, bool oldValue)
    {
        if (this.button == null)
        {
            return;
        }
        if (value)
        {
            this.button.state = BPButton.State.Disabled;
        }
        else
        {
            this.button.state = BPButton.State.Normal;
        }
    }
}
