/// <summary>
/// Button handler that closes the age menu on the linked ConfirmAgeWindowView.
/// </summary>
public class BDCloseDropdown : ButtonDelegate
{
	public ConfirmAgeWindowView view;
	public override void OnClick()
	{
		view.CloseAgeMenu();
	}
}
