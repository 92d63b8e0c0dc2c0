/*
 * Builds the pet selection list for one adventure slot and starts an adventure when a card is
 * picked. Setup stores the controllers. Populate then groups owned pets by species, orders each
 * species by rarity and creates a PetSpeciesGroupView of PetDetailsCardView cards. A card tap
 * returns to OnPetSelect, which charges the Snack cost, starts the adventure in the stored slot
 * and then calls the window's callback.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Advertisements;

using Bingo.ReferenceData;

public class PetSelectionViewController : MonoBehaviour
{
	public static string HelpPrefab = "Prefabs/Pets/PetSelectionHelpView";

	public GameObject           petDetailsPrefab;
	public GameObject           speciesGroupPrefab;
	public GameObject           speciesGroupContainer;

	private Action              petSelectCallback;
	private int                 slotNumber;
	private PetAdventureController adventureController;
	private PetDataController         dataController;
	private PetAdventureSceneController sceneController;

	/// <summary>
	/// Never cleared, so calling Setup a second time adds the same pets and groups again.
	/// </summary>
	private Dictionary<string, List<RDPetItem>> petsBySpecies = new Dictionary<string,List<RDPetItem>>();


	public void Setup( int slotNumber, PetAdventureSceneController sceneController
		              , PetDataController dataController, PetAdventureController adventureController
	                  , Action petSelectCallback = null )
	{
		this.slotNumber        = slotNumber;
		this.dataController    = dataController;
		this.adventureController = adventureController;
		this.sceneController       = sceneController;
		this.petSelectCallback = petSelectCallback;

		Populate();

		// The flag is cleared after the help view is shown, so later Setup calls with the same
		// scene controller skip it.
		if ( this.sceneController.isFirstVisit ) 
		{
			ShowHelpView();
			this.sceneController.isFirstVisit = false;
		}
	}

	private void Populate()
	{
		List<PetItem> ownedPets = adventureController.dataController.GetAllInventoryPets();
		for ( int j = 0; j < ownedPets.Count; j++ )
		{
			RDPetItem pet = dataController.GetPet( ownedPets[j].m_reference );
			// Pets with no reference data, or whose adventure cannot be found, are left out of the
			// list.
			if ( pet == null || dataController.GetAdventure( pet.adventureReference ) == null )
				continue;

			string speciesName = pet.species;
			if ( !petsBySpecies.ContainsKey( speciesName ) )
				petsBySpecies.Add( speciesName, new List<RDPetItem>() );

			petsBySpecies[ speciesName ].Add( pet );
		}

		foreach ( string speciesName in petsBySpecies.Keys )
		{
			GameObject speciesGroup = CreateSpeciesGroup( speciesName, petsBySpecies[ speciesName ] );
			// localScale is reset after parenting because SetParent keeps world space by default,
			// which can leave the group scaled to match its old parent.
			speciesGroup.transform.SetParent( speciesGroupContainer.transform );
			speciesGroup.transform.localScale = Vector3.one;
		}
	}

	private GameObject CreateSpeciesGroup( string speciesName, List<RDPetItem> petList )
	{
		petList = SortByRarity( petList );

		GameObject speciesGroup      = (GameObject)Instantiate(speciesGroupPrefab);
		PetSpeciesGroupView groupView = speciesGroup.GetComponent<PetSpeciesGroupView>();
		// If the prefab has no PetSpeciesGroupView, the group object is returned with no cards.
		if ( groupView != null )
		{
			List<PetDetailsCardView> cards = new List<PetDetailsCardView>();
			foreach ( RDPetItem petData in petList )
			{
				PetDetailsCardView card = CreatePetDetailsCard( petData );
				cards.Add( card );
			}

			groupView.Setup( speciesName, cards );
		}

		return speciesGroup;
	}

	/// <summary>
	/// Stable insertion sort by ascending rarity: each pet goes before the first pet of strictly
	/// higher rarity, so equal rarities keep their original order. Example: rarities 2a, 1a, 2b, 1b
	/// become 1a, 1b, 2a, 2b.
	/// </summary>
	private List<RDPetItem> SortByRarity( List<RDPetItem> unsortedList )
	{
		List<RDPetItem> sortedList = new List<RDPetItem>();

		for ( int i = 0; i < unsortedList.Count; i++ )
		{
			RDPetItem compareItem = unsortedList[i];
			bool inserted = false;

			for ( int j = 0; j < sortedList.Count; j++ )
			{
				RDPetItem sortedItem = sortedList[j];
				if ( sortedItem.rarity > compareItem.rarity )
				{
					sortedList.Insert( j, compareItem );
					inserted = true;
					break;
				}
			}

			if ( !inserted )
				sortedList.Add( compareItem );
		}	

		return sortedList;
	}

	private PetDetailsCardView CreatePetDetailsCard( RDPetItem petData )
	{
		GameObject card             = (GameObject)Instantiate(petDetailsPrefab);
		PetDetailsCardView cardView = card.GetComponent<PetDetailsCardView>();

		// The inventory pet tells the card whether this pet is already away on an adventure.
		PetItem petItem = adventureController.GetInventoryPet( petData.reference );
		cardView.Setup( sceneController, dataController, petData, petItem, OnPetSelect );

		return cardView;
	}

	#region Event Handlers
	public void OnPetSelect( RDPetItem petData )
	{
		int cost = dataController.GetAdventureCost( petData.reference );
		// With too few pet_snacks the alert is shown and nothing is charged or started.
		if ( BingoPop.Get().Inventory.QuantityOfItem("pet_snacks") < cost )
		{
			sceneController.ShowInsufficientSnacksAlert();
			return;
		}

		// The negative amount in the transaction is the deduction of the adventure cost.
		BingoPop.Get().Inventory.Transaction(new Dictionary<string, int>()
				{{ "pet_snacks", -cost }}, "pet_adventure", "adventure_start");

		dataController.OnPetSnacksSpent( petData.reference, cost, false );

		// Runs only after the charge, so a started adventure has always been paid for.
		adventureController.StartAdventure( petData.reference, slotNumber, BingoPop.Get().m_time.UtcNow() );
		dataController.OnPetAdventureStart( petData.reference );

		// Called last, once the adventure is running; PetSelectionWindow uses it to hide itself.
		if ( petSelectCallback != null )
			petSelectCallback();
	}
	#endregion

	#region Help View
	public void ShowHelpView()
	{
		// The pet help prefab must carry a PowerCardsHelpView, or the as-cast yields null and the
		// calls below fail.
		PowerCardsHelpView helpView = WindowController.InstantiateWindowController( HelpPrefab, -1, WindowView.WindowTheme.Unset ) as PowerCardsHelpView;   
		helpView.Setup();
		helpView.Show();
		// Last sibling draws above the other UI under the same parent.
		helpView.SetViewAsLastSibling();
	}
	#endregion
}
