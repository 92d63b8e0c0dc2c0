/*
 * Redeems the map of the window passed to SetUpButton, if one was set, before running the base
 * click handling.
 */
using UnityEngine;

public class BDTreasureChestRedeem : ButtonDelegate
{	
	private TreasureChestRedeemWindow window;

	public override void OnClick ()
	{
		if(window != null)
		{
			window.RedeemMap();			
		}
		base.OnClick ();
	}

	public void SetUpButton(TreasureChestRedeemWindow _win)
	{
		window = _win;
	}
}
