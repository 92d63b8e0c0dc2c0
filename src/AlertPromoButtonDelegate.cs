/*
 * Button handler that awards the alert window's promo items and then runs the base click
 * behaviour.
 */
using UnityEngine;

public class AlertPromoButtonDelegate : ButtonDelegate
{
	public AlertWindowController alertWindowController;

	public override void OnClick()
	{
		alertWindowController.AwardPromoItems();
		base.OnClick();
	}
}
