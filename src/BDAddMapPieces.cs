/*
 * Button delegate that asks the assigned map view to add pieces, and makes its button clickable
 * again whenever it is enabled.
 */
using UnityEngine;
using Bingo.ReferenceData;
using Velrilix.Library.Animation;
using Velrilix.Library;

public class BDAddMapPieces : ButtonDelegate
{
	public PiratesMapView mapView;

	public override void OnClick()
	{
        mapView.AddPieces();	
	}

	void OnEnable()
	{
        uiButton.interactable = true;
	}
}
