using Bingo.ReferenceData;
using Bingo;
using Velrilix.Library.IAP;
using Velrilix.Library;

/// <summary>
/// StoreView - The Bingo Pop Store Window Controller class
/// </summary>
public class StoreView : WindowController
{
    public static string StorePrefab = "Prefabs/LobbyView/Store/StoreView";

    public enum StoreMenu
    {
        MainStore,
        DauberStore,
        PowerupStore
    }

    public UnityEngine.GameObject spinner;

    public string storeName;

    /// <summary>
    /// Registering makes the store close itself when the network drops.
    /// </summary>
    public override void Setup()
    {
        base.Setup();

		OfflineWarningHelper.RegisterOnlineOnlyWindow(this);

        // hide the spinner by default
        spinner.SetActive(false);
    }

    /// <summary>
    /// The title and name are always Daubers, whichever StoreMenu is meant.
    /// </summary>
    public override void Start()
    {
        storeName = "Daubers";

        // Localize the title..
        SetTitle(LM.Text("BP#Daubers"));
    }

    /// <summary>
    /// Logs the close on every hide, including hides forced by going offline.
    /// </summary>
    public override void Hide(float delay)
    {
		StoreLogger.LogStoreClose(storeName); 
		
		base.Hide(delay); 
	}
}
