/// <summary>
/// Click selects its age view, then hides the age scroll list.
/// </summary>
public class BDSelectAge : ButtonDelegate
{
	public AgeView ageView;

	public override void OnClick()
	{
		this.ageView.SelectAge();
		this.ageView.confirmAgeWindowView.ageScrollContainer.SetActive(false);
	}
}
