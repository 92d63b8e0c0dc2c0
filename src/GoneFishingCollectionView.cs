using UnityEngine;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Library.Inventory;

/// <summary>
/// Collection window for the current stage; it reopens returnToPrefab once hidden.
/// </summary>
public class GoneFishingCollectionView : WindowController
{
    /// The Game Collection View Prefab Path
    public static string CollectionViewPrefab = "Prefabs/CollectionView/GoneFishin/GoneFishinCollectionView";

    /// The Star Progress Bar
    public GoneFishinStarProgressBar StarMeter;

    /// Prefab of the window to return to when this one is hidden
    private string returnToPrefab = HighStakesCardSelectView.HighStakesCardSelectPrefab;

    /// Fish Rows
    public GoneFishingCardRow[] CardRows;

    /// Set this when creating a new instance
    public void Setup(string returnToDialogPrefab)
    {
        // Null or empty keeps the default return window.
        if (!string.IsNullOrEmpty(returnToDialogPrefab))
        {
            returnToPrefab = returnToDialogPrefab;
        }

       this.Setup();
    }

    /// Method to set up the game collection
    public override void Setup()
    {
        base.Setup();

        // Grab the data
        InventoryController inventoryItems = BingoPop.Get().Inventory;
        Stage stageData = BingoPop.Get().lobbyController.currentStage;

        // Set the title of the collection.
        title = stageData.genericGameSummaryName + " Collection";
        this.SetBackButtonAsCloseButton();

        // Access the special object items
        List<RDSpecialObjectItem> fishDictionary = stageData.GetSpecialObjectItems();

        // Loop for number of card rows to set.
        for (int rowIndex = 0; rowIndex < CardRows.Length; rowIndex++)
        {
            // Cards are filled in row-major order: row r, column i takes item r * cardsInRow + i,
            // so the stage item list must hold at least rows × cards entries in that order.
            CardRows[rowIndex].PopulateSelf();

            //  Loop for the number of cards in each row
            for (int i = 0; i < CardRows[rowIndex].cardsInRow.Length; i++) 
            {
                // Whether the player owns this fish
                bool cardHasFish = inventoryItems.QuantityOfItem(fishDictionary[(rowIndex * CardRows[rowIndex].cardsInRow.Length) + i].reference) > 0;

                // The fish in this position
                RDSpecialObjectItem fishAtIndex = fishDictionary[(rowIndex * CardRows[rowIndex].cardsInRow.Length) + i];  // Fish Type in that slot

                // Set the card up
                CardRows[rowIndex].cardsInRow[i].SetFish(stageData, fishAtIndex, cardHasFish);
            }
        }

        // Set the status bar to the right value.
        StarMeter.SetFishProgressBar(stageData);
    }

    /// A static method to get a fishing reward group, and all of its reward group pointers, then return the dictionary to use.
    public static Dictionary<string, Reward> GetDictionaryOfAllFish(string fishRewardGroup)
    {
        // The reward group to parse
        RewardGroup fishGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(fishRewardGroup);

        // The list of all the fish
        List<Reward> allFish = new List<Reward>();

        // Merge reward data in reward group
        foreach (Reward item in fishGroup.Rewards)
        {
            // Merge the allFish
            allFish.AddRange(BingoPop.Get().m_rewardGroups.GetRewardGroup(item.ItemName).Rewards);
        }

        // The dictionary
        Dictionary<string, Reward> fishDictionary = new Dictionary<string, Reward>();

        // Populate the dictionary
        foreach (Reward fish in allFish)
        {
            // Dictionary.Add throws on a duplicate ItemName, so a fish listed in two subgroups
            // fails the whole call.
            fishDictionary.Add(fish.ItemName, fish);
        }

        return fishDictionary;
    }

    public override void Show(float delay = 0f)
    {
        base.Show(delay);
    }

    protected override void OnHideComplete()
    {
        // Opens the return window before the base hide completes, so closing this view always
        // leads back to it.
        WindowController nextView = WindowController.InstantiateWindowController(returnToPrefab, -1, WindowView.WindowTheme.Unset);
        nextView.Setup();
        nextView.Show();

        base.OnHideComplete();
    }
}
