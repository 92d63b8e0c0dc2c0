/*
 * Window wrapper for PetSelectionViewController: it sets itself up, passes the slot and
 * controllers on, and closes once a pet has been sent on an adventure.
 */
using UnityEngine;
using UnityEngine.UI;

using Bingo.ReferenceData;

public class PetSelectionWindow : WindowController
{
	public PetSelectionViewController viewController;

	public void SetupViewForSlot( int number, PetAdventureSceneController sceneController
		                        , PetDataController dataController, PetAdventureController adventureController )
	{
		Setup();
		viewController.Setup( number, sceneController, dataController, adventureController, OnPetSelect );
	}

	private void OnPetSelect()
	{
		Hide(0);
	}
}
