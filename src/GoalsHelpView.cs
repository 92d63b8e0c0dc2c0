/*
 * Sets up a help window whose back button acts as its close button.
 */
using UnityEngine;

public class GoalsHelpView : WindowController
{
    public static string prefabPath = AssetConstants.PrefabDirectory + "Goals/GoalsHelp";

    public override void Setup()
    {
        base.Setup();
        base.SetBackButtonAsCloseButton();
    }
}
