/*
 * Chains hidden buttons into a click sequence. Each counts clicks only once its predecessor
 * reaches that predecessor's clicksForCrash, and an early click resets it and every predecessor.
 * The last button calls TryToCrash at its threshold.
 */
using UnityEngine;

public class BDCrashHidden : ButtonDelegate
{
	public BDCrashHidden buttonBefore;

	public BDCrashHidden buttonAfter;

	private int clicksSoFar;

	public int clicksForCrash = 10;

	public void ResetClicks()
	{
		this.clicksSoFar = 0;
		if (this.buttonBefore != null)
		{
			this.buttonBefore.ResetClicks();
		}
	}

	public override void OnClick()
	{
		if (this.buttonBefore != null && this.buttonBefore.clicksSoFar < this.buttonBefore.clicksForCrash)
		{
			this.ResetClicks();
		}
		else
		{
			this.clicksSoFar++;
			if (this.buttonAfter == null && this.clicksSoFar >= this.clicksForCrash)
			{
				this.TryToCrash();
			}
		}
	}

	public void TryToCrash()
	{
		Debug.LogWarning("this does nothing!");
	}
}
