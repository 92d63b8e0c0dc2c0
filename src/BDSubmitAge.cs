/// <summary>
/// Click records an attempt through IncrementTriedSetAge, then submits the confirm window's age.
/// </summary>
public class BDSubmitAge : ButtonDelegate
{
	public ConfirmAgeWindowView confirmAgeWindowView;

	public override void OnClick()
	{
		BingoPop.Get().googlePlayFileController.IncrementTriedSetAge();
		this.confirmAgeWindowView.SubmitAge();
	}
}
