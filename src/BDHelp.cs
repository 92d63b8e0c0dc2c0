/*
 * Opens the rules window on click and caches it, so repeat clicks do nothing while it exists; the
 * cached view is destroyed with this button.
 */
using System;
using UnityEngine;

public class BDHelp : ButtonDelegate
{
	private GameRulesView view;

	public override void OnClick()
	{
		if (this.view == null)
		{
			this.view = (GameRulesView)WindowController.InstantiateWindowController(GameRulesView.WindowPrefab, -1, WindowView.WindowTheme.Unset);
			this.view.Setup();
			this.view.Show();
		}
	}

	private void OnDestroy()
	{
		if (this.view != null)
		{
			UnityEngine.Object.Destroy(this.view);
		}
	}
}
