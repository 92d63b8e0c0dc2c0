/*
 * A button that opens all received gifts. It hides itself and shows the opening button while a
 * request is processing (newValue true), and swaps back when processing ends.
 */
using System;
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;

public class BDOpenGifts : ButtonDelegate
{
    public GiftingWindowController controller;
    public Button openingButton;

    public override void OnClick()
    {
        this.controller.FinishReceivingAndOpenAllGifts();
    }

    void onProcessingRequestChanged(System.Object sender, System.Object key, bool newValue, bool oldValue)
    {
        if (newValue)
        {
            this.gameObject.SetActive(false);
            this.openingButton.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(true);
            this.openingButton.gameObject.SetActive(false);
        }
    }
}
