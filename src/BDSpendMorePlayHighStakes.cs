/*
 * Forwards play clicks to the spend-more view, passing whether the bid should be updated.
 */
using UnityEngine;

public class BDSpendMorePlayHighStakes : ButtonDelegate
{
   public HighStakesSpendMoreView highStakesSpendMoreView;

   public bool updateBid;

   public override void OnClick()
   {
      highStakesSpendMoreView.PlayButtonClicked(updateBid);
   }
}
