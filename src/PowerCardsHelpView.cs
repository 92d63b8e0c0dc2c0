/*
 * Help window for power cards, opened from the prefab path below; PetSelectionViewController also
 * casts its pet help window to this type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Facebook.Unity;

using Bingo;
using Bingo.ReferenceData;

using Velrilix.Library.Analytics;

public class PowerCardsHelpView : WindowController
{
    public static string PowerCardsHelpPrefab = "Prefabs/LobbyView/PowerCards/PowerCardsHelpView";
    
    public override void Setup()
    {
        base.Setup();

        // Back button for help is actually close button
        SetBackButtonAsCloseButton();
    }
}
