public class BDSubmitAge : ButtonDelegate
{
	public ConfirmAgeWindowView confirmAgeWindowView;

	public override void OnClick()
	{
		// Counts the attempt before submitting, so it is recorded even if the submit is rejected.
		ConfirmAgeWindowView.IncrementTriedSetAge();
		this.confirmAgeWindowView.SubmitAge();
	}
}
