/*
 * Jackpot win window that starts hiding 3.5 seconds after it is shown and runs the caller's
 * callback once hiding completes.
 */
using UnityEngine;

using Velrilix.Library.Animation;

public class JackpotWinningView : WindowController
{
	public static string JackpotWinningPrefab = "Prefabs/GameView/JackpotWinnerView";
	private System.Action onHideComplete;
	public void Setup(System.Action onComplete)
	{
		onHideComplete = onComplete;
		base.Setup();
	}

	public override void Show()
	{
		base.Show();
		Hide(3.5f);
	}

	protected override void OnHideComplete()
	{
		// The callback runs before the base hide handling; a null callback is skipped.
		if(onHideComplete != null)
		{
			onHideComplete();
		}
		base.OnHideComplete();
	}
}
