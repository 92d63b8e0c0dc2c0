/*
 * Button delegate that runs a callback supplied at runtime; clicks before SetOnClick do nothing.
 */
using System;

public class BDAction : ButtonDelegate
{
	private System.Action onClick;

	public void SetOnClick(System.Action action)
	{
		this.onClick = action;
	}

	public override void OnClick()
	{
		if (this.onClick != null)
		{
			this.onClick();
		}
	}
}
