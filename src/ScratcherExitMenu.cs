/*
 * Confirmation dialog opened by ScratchCard.Hide when leaving a card that already spent a
 * scratcher. Every hide reports back through OnExitWindowHidden so the card can open it again, and
 * quitting also closes the card through OnHide.
 */
using Bingo;
using UnityEngine;
using Newtonsoft.Json;

public class ScratcherExitMenu : WindowController
{

	private ScratchCard scratcherView;

    public static string PrefabPath = "Prefabs/Scratchers/ScratcherExitMenu";

	public void Setup(ScratchCard sc)
	{
		scratcherView = sc;
        Setup();
	}
    
	public override void Hide(float delay = 0)
	{
		scratcherView.OnExitWindowHidden ();
		base.Hide (delay);
	}

	public void OnCancelButtonClick()
	{
		this.Hide ();
	}

	public void OnQuitButtonClick()
	{
		this.Hide ();
		scratcherView.OnHide();
	}
}
