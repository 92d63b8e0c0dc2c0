/*
 * Click opens the forced update's appUrl through Application.OpenURL.
 */
using UnityEngine;

public class BDUpdateGame : ButtonDelegate
{
	public ForcedUpdate update;

	public override void OnClick()
	{
		Application.OpenURL(this.update.appUrl);
	}
}
