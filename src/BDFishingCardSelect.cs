/*
 * Starts the fishing game on click, first passing this selector's card count to the fishing view.
 */
using UnityEngine;

public class BDFishingCardSelect : BDCardSelect
{
    public GoneFishingCardSelectView FishCardSelectView;

    public override void OnClick() {
        this.FishCardSelectView.SetNumberOfCards(this.numberOfCards);
        this.FishCardSelectView.StartGame();
    }
}
