/// <summary>
/// Button handler that creates the options window, sets it up and shows it.
/// </summary>
public class BDOpenOptions : ButtonDelegate
{
	public override void OnClick()
	{
		OptionsWindowView dialogController = (OptionsWindowView)WindowController.InstantiateWindowController(OptionsWindowView.PrefabPath);
		dialogController.Setup();
		dialogController.Show();
	}
}
