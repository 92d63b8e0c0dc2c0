/*
 * Window that hides its loading indicator and sets up the spinner view for the "gacha_spinner"
 * spinner.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinnerWindow : WindowController
{
	public SpinnerViewController spinnerView;
	public GameObject loadingSpinner;

	public override void Setup()
	{
		base.Setup();

		loadingSpinner.SetActive(false);
		spinnerView.Setup("gacha_spinner");
	}

	public override void Hide(float delay = 0)
	{
		base.Hide(delay);
	}
}
