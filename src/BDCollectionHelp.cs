/*
 * Opens the collection help window on click and passes it this button's url before showing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDCollectionHelp : ButtonDelegate
{
	public string url;

	public override void OnClick()
	{
		CollectionHelpView helpView = (CollectionHelpView)WindowController.InstantiateWindowController(CollectionHelpView.prefab, -1, WindowView.WindowTheme.Unset);
		helpView.Setup(url);
		helpView.Show();
	}
}
