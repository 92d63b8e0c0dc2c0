/*
 * Displays one selectable age: setting age also rewrites the label text, and selecting lights its
 * highlight and reports itself to the confirm window.
 */
using UnityEngine;

public class AgeView : MonoBehaviour
{
	public ConfirmAgeWindowView confirmAgeWindowView;

	public TextMesh ageText;

	public GameObject currentSelection;

	private int _age;

	public int age
	{
		get
		{
			return this._age;
		}
		set
		{
			this._age = value;
			this.ageText.text = this._age.ToString();
		}
	}

	public void SelectAge()
	{
		this.SetCurrent(true);
		this.confirmAgeWindowView.UpdateAgeView(this);
	}

	public void SetCurrent(bool isCurrent = true)
	{
		this.currentSelection.SetActive(isCurrent);
	}
}
