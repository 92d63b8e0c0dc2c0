/*
 * Builds and drives the farm's plots. Setup clones the template plot once per plot in the
 * collection event and alternates the clones between the top and bottom rows. It gives each clone
 * a crop view when the event records a crop there, and may place the tutorial hand on the first
 * plot. Plot views call back here on clicks. An empty plot opens the purchase view, a growing crop
 * toggles its buyout button, and a finished crop is harvested: the score is posted to the
 * leaderboard, the progression view is refreshed, prizes are redeemed, and an unlock popup appears
 * when the tier changes. Timing, cost and resource questions are forwarded to the collection
 * event, which holds the farm state.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;

public class FarmPlotController : MonoBehaviour
{
	public RectTransform m_TopRowTransform;
	public RectTransform m_BottomRowTransform;
	public GameObject m_TemplatePlot;
	public FarmPurchaseView m_PurchaseView;
	public FarmProgressionView m_ProgressionView;

	private FarmCollectionEvent m_CollectionData;
	private GameObject m_tutorialHand;

	/// <summary>
	/// Plot views are kept in creation order, so a view's position in this list equals its plot
	/// index.
	/// </summary>
	private List<FarmPlotView> m_plots = new List<FarmPlotView>();

	public void Setup( FarmCollectionEvent collectionData )
	{
		if ( collectionData == null )
		{
			Debug.Log( "Warning: FarmPlotController::Setup, collectionData is null" );
		}
		m_CollectionData = collectionData;

		// The template is activated first so that every clone starts active.
		m_TemplatePlot.SetActive(true);
		for ( int i = 0, len = collectionData.PlotCount; i < len; ++i )
		{
			GameObject newPlot = (GameObject)Instantiate(m_TemplatePlot);
			// Even indices go to the top row and odd indices to the bottom; with 6 plots, 0, 2 and
			// 4 are on top and 1, 3 and 5 below.
			newPlot.transform.SetParent(i % 2 == 0 ? m_TopRowTransform : m_BottomRowTransform, false);

			var plotView = newPlot.GetComponent<FarmPlotView>();
			plotView.Setup(this, m_CollectionData, i);
			AddCropToPlot(plotView);
			m_plots.Add(plotView);
			// Only the first plot is considered for the tutorial hand, and the full plot count is
			// passed for positioning.
			if(i == 0)
			{
				SpawnTutorialHand(plotView, len);
			}
		}
	}

	public void SpawnTutorialHand( FarmPlotView plot, int plotCount )
	{
		TutorialController tutorialController = BingoPop.Get().tutorialController;
		// The hand appears only while the plot-click tutorial step is unfinished and the player
		// can afford a first crop.
		if ( !tutorialController.IsTutorialStepComplete( TutorialController.TutorialStep.ClickedFarmPlot ) 
			&& m_CollectionData.HasEnoughFarmBucksForFirstCrop() )
		{
			m_tutorialHand = (GameObject)tutorialController.InstantiateArrow( TutorialController.TutorialStep.ClickedFarmPlot, 0.0f, 0.0f, 70.0f );
			m_tutorialHand.transform.SetParent(plot.transform, false);

			//these two lines will essentially reparent the transform to the master FarmPlotController as a child.plot is assumed to be much smaller than master controller
			//so it would have size issues. we do this 2 step process to get it in the right position and then move it to the right size
			m_tutorialHand.transform.SetParent(transform, true);

			// The x position is the controller width divided by half the plot count (integer
			// division) plus half the hand's width. For example, a width of 1200 with 6 plots and
			// a 100-wide hand gives -1200/3 + 50 = -350; y is kept.
			m_tutorialHand.GetRectTransform().anchoredPosition = new Vector2( -this.GetRectTransform().rect.width / (plotCount / 2) + (m_tutorialHand.GetRectTransform().rect.width * 0.5f), m_tutorialHand.GetRectTransform().anchoredPosition.y );
		}
	}

	/// <summary>
	/// The null check and the reset make repeated calls, including the one from OnDestroy, do
	/// nothing after the first.
	/// </summary>
	public void RemoveTutorialHand()
	{
		if ( m_tutorialHand != null )
		{
			BingoPop.Get().tutorialController.RemoveSpecificArrow( TutorialController.TutorialStep.ClickedFarmPlot, m_tutorialHand );
			m_tutorialHand = null;
		}
	}

	void OnDestroy()
	{
		RemoveTutorialHand();
	}

	public void HideAllBuyoutButtons()
	{
		for ( int i = 0; i < m_plots.Count; i++ )
		{
			m_plots[i].HideBuyoutButton();
		}
	}

	public void AddCropToPlot(FarmPlotView plot)
	{
		FarmCropView newCrop = CreateCropForPlot(plot);
		plot.AddCropToPlot( newCrop );
	}

	/// <summary>
	/// Returns null when the plot already holds a crop or the event reports no crop type or the
	/// empty type; AddCropToPlot passes that null on to the plot.
	/// </summary>
	private FarmCropView CreateCropForPlot(FarmPlotView plot)
	{
		if ( plot.m_Crop != null )
		{
			return null;
		}

		string cropRef = m_CollectionData.GetPlotType( plot.m_PlotIndex );
		if ( !string.IsNullOrEmpty( cropRef ) && cropRef != RDFarmCollectionEvent.PlotTypeEmpty )
		{
			RDFarmCrop cropData = m_CollectionData.GetFarmCropByReference( cropRef );
			// The prefab path comes from the crop reference data and is loaded from Unity's
			// Resources folders.
			var prefab = Resources.Load<GameObject>(cropData.prefabPath);
			GameObject newCrop = Instantiate(prefab);
			var cropView = newCrop.GetComponent<FarmCropView>();
			if(cropView == null)
			{
				Debug.Log("Warning: no FarmCropView script found on prefab: " + cropData.prefabPath);
			}
			// The crop view is bound to this controller and to the plot's index, so its growth
			// queries are answered here.
			cropView.Setup( this, cropData, plot.m_PlotIndex );
			return cropView;
		}

		return null;
	}

	/// <summary>
	/// The fraction returned here is what FarmCropView turns into a growth image index.
	/// </summary>
	public float GetLerpForCropGrowth( int plotIndex, RDFarmCrop cropData )
	{
		return m_CollectionData.GetTimeLeftAsLerpOfTotalTimeForPlot( plotIndex, cropData );
	}

	public int GetBuyoutCost(int plotIndex)
	{
		return m_CollectionData.GetBuyoutCost( plotIndex );
	}

	public TimeSpan GetTimeRemainingForPlot(int plotIndex)
	{
		TimeSpan timeLeft = m_CollectionData.GetTimeLeftForPlot( plotIndex );
		// Negative remaining time is clamped to zero, so countdowns and completion checks never
		// see a negative value.
		if ( timeLeft.TotalSeconds < 0 )
		{
			timeLeft = new TimeSpan( 0 );
		}
		return timeLeft;
	}

	public void OnPlotClicked( FarmPlotView farmPlotView )
	{
		if ( farmPlotView.m_Crop == null ) //empty plot
		{
			farmPlotView.HideBuyoutButton();
			BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnEmptyFarmPlotClicked);
			m_PurchaseView.Show( farmPlotView );
		}
		else
		{
			TimeSpan timeRemaining = m_CollectionData.GetTimeLeftForPlot( farmPlotView.m_PlotIndex );
			// Any positive remaining time counts as still growing; zero or less goes on to
			// harvest.
			if ( timeRemaining.TotalSeconds > 0 ) //Crop is still growing, show buyout  button
			{
				farmPlotView.ToggleBuyoutButton();
			}
			else //Crop is done, collect reward and remove from plot
			{
				farmPlotView.HideBuyoutButton();

				// The tier is captured before harvesting so that it can be compared with the tier
				// afterwards.
				FarmCollectionReward previousReward = m_CollectionData.GetCurrentTier();

				//Gather rewards for hit and clear the crop from the plot
				FarmCollectionEvent.CropHarvestSummary cropHarvestSummary = m_CollectionData.CollectRewardForCropInPlot( farmPlotView.m_PlotIndex );
				// A null summary means nothing was collected; the crop and the displays are then
				// left as they were.
				if ( cropHarvestSummary != null )
				{
					m_CollectionData.LogCropHarvest( cropHarvestSummary.cropReference, cropHarvestSummary.rewardCurrency, cropHarvestSummary.rewardQuantity );

					// The crop view is destroyed only after the event has collected the reward and
					// cleared the plot.
					farmPlotView.DestroyCrop();
					PostLeaderboard();
					m_ProgressionView.RefreshProgressLine( true );

					// Prizes are redeemed before the new tier is read, so the comparison sees the
					// state after redemption.
					m_CollectionData.RedeemPrizes(null);

					//check if we unlocked a crop for the first time
					FarmCollectionReward newCurrentReward = m_CollectionData.GetCurrentTier();
					// The two tiers are compared by reference; any difference counts as an unlock.
					HandleCropTierUnlock( previousReward, newCurrentReward );

					//Play sound
					BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnCompleteFarmPlotClicked);

					//Fly the rewards to our wallet
					BingoPop.Get().rewardWalletController.AnimateToRewardWallet( cropHarvestSummary.rewardCurrency, cropHarvestSummary.rewardQuantity, farmPlotView.m_ParticlePosition.transform.position );

					//Add BP+ text
					farmPlotView.AnimateCollectText( cropHarvestSummary.progressQuantity );
				}
			}
		}
	}

	/// <summary>
	/// If there are new crops that can be unlocked
	/// Show a popup indicating the unlock
	/// </summary>
	/// <param name="previousNextCrop">Reward before user collects new crop</param>
	/// <param name="currentNextCrop">Reward after user collects new crop</param>
	private void HandleCropTierUnlock(FarmCollectionReward previousNextCrop, FarmCollectionReward currentNextCrop)
	{
		if ( previousNextCrop != currentNextCrop )
		{
			// The unlocked crop is taken from the previous tier, the one just passed; if no such
			// crop exists, no popup or analytics entry is made.
			RDFarmCrop cropReward = m_CollectionData.GetFarmCropByReference( previousNextCrop.cropUnlock );
			if ( cropReward == null )
			{
				return;
			}

			List<RewardScreenView.RewardItem> rewards = new List<RewardScreenView.RewardItem>
			{
				new RewardScreenView.RewardItem( cropReward.storeImagePath, 1, cropReward.displayName, null )
			};

			RewardScreenView unlockCropView = RewardScreenView.InstantiateWindowView( rewards, RewardScreenView.ScreenType.Default );
			unlockCropView.Setup();

			unlockCropView.Show();

			// The analytics entry records the passed tier's reward group name and its required
			// amount.
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add( "slot_type_id", previousNextCrop.rewardGroupName );
			data.Add( "unlock_cost", previousNextCrop.amountRequired );
			BingoPop.Get().analytics.SendLegacyLog( GameLogType.Lobby, "crop_unlocked", data );
		}
	}

	private void PostLeaderboard()
	{
		int progressQuantity = m_CollectionData.GetProgressQuantity();
		// A progress of zero or less is not posted to the leaderboard.
		if ( progressQuantity > 0 )
		{
			BingoPop.Get().m_leaderboards.PostEvent( m_CollectionData.GetLeaderboardConfig(), BingoPop.Get().GetUserID(), progressQuantity, null );
		}
	}

	public void OnPlotBuyoutClicked(FarmPlotView farmPlotView)
	{
		// Buyout applies only while time remains; for a crop that has already finished, the click
		// does nothing.
		TimeSpan timeRemaining = m_CollectionData.GetTimeLeftForPlot( farmPlotView.m_PlotIndex );
		if ( timeRemaining.TotalSeconds > 0 )
		{
			if ( m_CollectionData.HasEnoughResourcesForBuyout(farmPlotView.m_PlotIndex) )
			{
				// Only a successful buyout hides the button and plays the sound; a failed buyout
				// changes nothing on screen.
				if ( m_CollectionData.BuyoutCropInPlot(farmPlotView.m_PlotIndex) == true )
				{
					farmPlotView.HideBuyoutButton();
					BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnSuccessfulFarmPlotBuyoutButtonClicked);
				}
			}
			else
			{
				ShowNotEnoughFarmBucksPopup();
			}
		}
	}

	public GenericWindowView ShowNotEnoughFarmBucksPopup()
	{
		// The dialog is returned so that callers can adjust it further after it is shown.
		GenericWindowView informationDialog = WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset) as GenericWindowView;
		informationDialog.Setup("You do not have enough Farm Bucks.\nPlay Bingo to collect more!", "Sprites/Icons/iconNoMoney", false, "BP#Ok!",null,null,null,false);
		informationDialog.messageLabel.SetAlignment(TextAnchor.MiddleCenter);  // UI Builder-created window allows text centering.
		informationDialog.showCloseButton = DialogController.ConditionalBool.False;
		informationDialog.SetAutoCloseOnConfirm(true);
		informationDialog.Show();

		return informationDialog;
	}
}
