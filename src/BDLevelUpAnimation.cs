/// <summary>
/// Button handler that forwards the click to the linked level-up animation.
/// </summary>
public class BDLevelUpAnimation : ButtonDelegate
{
	public LevelUpAnimation levelUpAnimation;

	public override void OnClick()
	{
		levelUpAnimation.ClickOn();
	}
}
