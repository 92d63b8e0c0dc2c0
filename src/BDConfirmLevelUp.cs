/// <summary>
/// Button handler that forwards the click to the level-up animation, if one is linked, then hides
/// the dialog immediately.
/// </summary>
public class BDConfirmLevelUp : ButtonDelegate
{
	public LevelUpAnimation levelUpAnimation;
	public DialogController dialogController;

	public override void OnClick()
	{
		if (levelUpAnimation != null)
		{
			levelUpAnimation.ClickOn();
		}
		dialogController.Hide(0);
	}
}
