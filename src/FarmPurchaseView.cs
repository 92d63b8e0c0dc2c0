/*
 * Runs the window in which the player picks a crop for an empty plot. Setup creates one purchase
 * button per crop in the collection event, saves the overlay's configured colour and starts with
 * the window hidden and the overlay clear. Show refreshes every button, records the plot being
 * filled and reveals the window. A button click comes back as MakePurchase, which hides the window
 * and checks the plot index, the plot's availability and the player's resources. It then buys the
 * crop through the collection event and asks the plot controller to add the crop view.
 */
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Inventory;

public class FarmPurchaseView : MonoBehaviour
{
    public Image m_Overlay;
    public GameObject m_WindowRoot;
    public FarmCropPurchaseButton m_CropTemplate;
    public RectTransform m_CropsParent;
    public FarmPlotController m_PlotController;
    public FarmPlotView m_plotForCurrentPurchase;
    private Color m_OverlayColor;

    private FarmCollectionEvent m_CollectionData;
    private InventoryController m_Inventory;

    private List<FarmCropPurchaseButton> cropButtons = new List<FarmCropPurchaseButton>();

    public void Setup(InventoryController inventory, FarmCollectionEvent collectionData)
    {
        m_Inventory = inventory;
        // The configured overlay colour is saved before it is cleared, so that Show can restore
        // it.
        m_OverlayColor = m_Overlay.color;
        m_Overlay.color = Color.clear;

        m_CollectionData = collectionData;
        CreateCropItems( m_CollectionData );

        m_WindowRoot.SetActive( false );
    }

	public void UpdateCropsState()
	{
		int progresQuantity = m_CollectionData.GetProgressQuantity();
		for ( int i = 0; i < cropButtons.Count; i++ )
		{
			cropButtons[i].UpdateState( progresQuantity );
		}
	}

    public void Show(FarmPlotView plotView)
    {
		// The buttons are refreshed on every Show, so lock state matches the current progress.
		UpdateCropsState();

        m_plotForCurrentPurchase = plotView;
        m_Overlay.color = m_OverlayColor;
        m_WindowRoot.SetActive( true );
    }

    public void Hide()
    {
        m_Overlay.color = Color.clear;
        m_WindowRoot.SetActive( false );
    }

    private void CreateCropItems(FarmCollectionEvent collectionData)
    {
        // The template is active while it is cloned so that the copies start active, and it is
        // then turned off so that only the copies appear.
        m_CropTemplate.gameObject.SetActive( true );
        foreach ( var crop in collectionData.FarmCrops )
        {
            FarmCropPurchaseButton cropView = (FarmCropPurchaseButton)Instantiate( m_CropTemplate );
            cropView.Setup(crop, collectionData, this);
            cropView.transform.SetParent( m_CropsParent, false );
			cropButtons.Add(cropView);
        }
        m_CropTemplate.gameObject.SetActive( false );
    }

	public void MakePurchase(RDFarmCrop crop)
	{
		Hide();

		// A plot view keeps the index -1 until its Setup has run.
		if ( m_plotForCurrentPurchase.m_PlotIndex < 0 )
		{
			Debug.Log("Warning: no plot index set!");
			return;
		}

		if ( !m_CollectionData.IsPlotFreeForPurchase( m_plotForCurrentPurchase.m_PlotIndex ) )
		{
			Debug.Log("Warning: trying to make a purchase on an occupied plot index. This should not be possible!");
			return;
		}

		if ( !m_CollectionData.HasEnoughResourcesForPurchase( crop ) )
		{
			m_PlotController.ShowNotEnoughFarmBucksPopup();
			return;
		}

		if ( m_CollectionData.BuyCropInPlot(crop, m_plotForCurrentPurchase.m_PlotIndex) == true )
		{
			// The tutorial hand is removed only when the purchase succeeds.
			m_PlotController.RemoveTutorialHand();
		}

		// This runs whatever BuyCropInPlot returned; a crop view is created only if the event now
		// records a crop for this plot.
		m_PlotController.AddCropToPlot(m_plotForCurrentPurchase);
		// The plot is cleared, so another purchase needs Show to be called again.
		m_plotForCurrentPurchase = null;
	}
}
