/*
 * Runs the pet adventure scene. It grants starter items on a first visit, loads the pet data and
 * hands it to the view controller, and returns to the lobby when the player presses back or
 * escape, or when the network drops. The exiting flag makes leaving happen only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetAdventureSceneController : BaseSceneController
{
	private static string FirstPetKey = "owl_1";

	public static string sceneName = "PetAdventureScene";

	public PetAdventureViewController viewController;

	public Color[] petRarityColours;

	public bool isFirstVisit;

	private bool exiting;

	public override void Initialize()
	{
		base.Initialize();
		// A first visit is detected by owning none of the starter pet.
		this.isFirstVisit = (BingoPop.Get().Inventory.QuantityOfItem(PetAdventureSceneController.FirstPetKey) == 0);
		if (this.isFirstVisit)
		{
			// The starter items are granted before the data is fetched and the view is built, so
			// the starter pet already counts as owned when the slots are filled.
			this.AwardDefaultPetData();
		}
		PetDataController petDataController = BingoPop.Get().petDataController;
		petDataController.FetchData();
		PetAdventureController adventureController = new PetAdventureController(petDataController);
		this.viewController.Setup(this, petDataController, adventureController);
	}

	public void ShowInsufficientSnacksAlert()
	{
		GenericWindowView genericWindowView = WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset) as GenericWindowView;
		string message = "You don't have enough Pet Snacks.\nPlay Bingo to earn more!";
		string buttonText = "Okay!";
		string resourceSpritePath = "Assets/Resources/Sprites/Icons/iconWarning.png";
		genericWindowView.Setup(message, resourceSpritePath, false, buttonText, null, null, null, false);
		genericWindowView.SetAutoCloseOnConfirm(true);
		genericWindowView.Show();
	}

	public override void HandleBackButtonPress()
	{
		if (this.exiting)
		{
			return;
		}
		// Setting the flag before the transition stops later presses and Update checks from
		// starting a second one.
		this.exiting = true;
		Game.viewStackController.TransitionTo(LobbySceneController.sceneName, true, null, false);
		Game.audioManager.SetBackgroundMusic("Audio/Music/MenuMusic", true, 2f);
	}

	private void AwardDefaultPetData()
	{
		Dictionary<string, int> starterItems = new Dictionary<string, int>();
		starterItems.Add(PetAdventureSceneController.FirstPetKey, 1);
		starterItems.Add("pet_snacks", 1000);
		BingoPop.Get().Inventory.Transaction(starterItems, "pet_adventure", "first_pet");
	}

	protected override void Update()
	{
		if (this.exiting)
		{
			return;
		}
		// Losing the network sends the player back to the lobby.
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			this.HandleBackButtonPress();
		}
		// Escape counts only when this scene's object is in front of every overlay, so an open
		// window in front of it keeps the press.
		if (InputHelper.isEscapedPressed() && BingoPop.Get().overlayManager.IsObjectInFrontOfAllOverlays(base.gameObject))
		{
			this.HandleBackButtonPress();
		}
		base.Update();
	}
}
