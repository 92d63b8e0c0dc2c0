/*
 * Button handler that runs the assigned cancel callback; a click with no callback set does
 * nothing.
 */
using System;

public class BDCancelPiggyBankPurchase : ButtonDelegate
{
	public Action cancelPurchaseAction;
	
	public override void OnClick()
	{
		if (cancelPurchaseAction != null)
		{
			cancelPurchaseAction();
		}
	}
}
