/*
 * Button handler that runs the assigned confirm callback; a click with no callback set does
 * nothing.
 */
using System;

public class BDConfirmPiggyBankPurchase : ButtonDelegate
{
	public Action confirmPurchaseAction;

	public override void OnClick()
	{
		if (confirmPurchaseAction != null)
		{
			confirmPurchaseAction();
		}
	}
}
