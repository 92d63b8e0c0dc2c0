/*
 * Click shows the confirm window's age scroll list by activating its container.
 */
using UnityEngine;

public class BDOpenAgeScroll : ButtonDelegate
{
	public ConfirmAgeWindowView confirmAgeWindowView;

	public override void OnClick()
	{
		this.confirmAgeWindowView.ageScrollContainer.SetActive(true);
	}
}
