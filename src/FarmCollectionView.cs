/*
 * Window for one farm collection event. Setup(collectionData) must run before Show, because Show
 * logs the event's reference. Setup stores the event, redeems pending collectibles, passes the
 * event to the progression, plot and purchase subviews, and starts loading the background and
 * points sprites. Update refreshes the point labels once a second and closes the window on Escape
 * when it is front-most. The leaderboard button appears only when the flag, the event and the user
 * all allow it; it fetches data and opens a leaderboard window, and a flag blocks repeat clicks
 * until that window hides.
 */
using UnityEngine;
using Velrilix.Library.Inventory;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Leaderboards;
using UnityEngine.UI;
using System;

public class FarmCollectionView : WindowController
{
	public static string WindowPrefab = "Prefabs/FarmCollection/FarmCollectionView";

	public Image m_backgroundImage;
	protected Bingo.ReferenceData.FarmCollectionEvent m_collection;

	/// <summary>
	/// Both icons receive the same points sprite once it loads.
	/// </summary>
	[Space(10), Header("Prefab Hookups")]
	public Image m_FarmPointsIcon;
	public Image m_FarmPointsPurchaseIcon;
	
	public BPText m_FarmPointsCount;
	public BPText m_FarmPointsPurchaseCount;

	public BPText m_TotalPointsCollectedText;

	public FarmProgressionView m_ProgressionView;
	public FarmPlotController m_FarmPlotController;
	public FarmPurchaseView m_PurchaseView;

	public GameObject leaderboardButton;
	
	private string m_helpButtonUrl;
	
	/// <summary>
	/// True from a leaderboard click until the leaderboard window reports hidden; while it is set,
	/// further clicks are ignored.
	/// </summary>
	private bool m_openingLeaderboards = false;
	
	public void HelpButtonClicked(){
		URLWindowController w = WindowController.InstantiateWindowController(URLWindowController.prefab) as URLWindowController;
		w.Setup(m_helpButtonUrl);
		w.Show();
	}
	
	public void BackButtonClicked(){
		Hide();
	}
	
	public void LeaderboardsButtonClicked(){
		
		if (m_openingLeaderboards)
		{
			return;
		}
		
		if (BingoPop.Get().m_networkStatus.IsNetworkAvailable() == false)
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
			return;
		}
		
		// Set before the request, so a second click during the fetch returns early.
		m_openingLeaderboards = true;
		GetLeaderboardData(OnLeaderboardDataLoaded);
	}

	protected void OnLeaderboardDataLoaded(Leaderboard leaderboardData)
	{
		ShowLeaderboardPopup(leaderboardData);
	}
	
	protected void ShowLeaderboardPopup(Leaderboard leaderboardData)
	{
		m_openingLeaderboards = true;
		
		LeaderboardWindowView leaderboardWindow = LeaderboardWindowView.CreateWindow(new System.Collections.Generic.List<Leaderboard>{leaderboardData});
		// Clearing the flag on hide lets the button open a new leaderboard window.
		leaderboardWindow.SetOnHidden(() => {
			
			m_openingLeaderboards = false;
			
		});
	}

	/// <summary>
	/// Retrieve the leaderboard for the specified farm collection event.
	/// </summary>
	protected void GetLeaderboardData( System.Action<Leaderboard> onComplete )
	{
		// First check if leaderboard data is defined in config; thus a leaderboard exists for this event.
		LeaderboardConfig leaderboardConfig = m_collection.GetLeaderboardConfig();
		// IF the config is available, THEN request leaderboard data from the leaderboard manager.
		if( leaderboardConfig != null )
		{
			// Only events with a leaderboard config send a request; onComplete receives the board
			// the manager returns for the current user.
			CasualGame.Get().m_leaderboards.GetLeaderboardData( leaderboardConfig, CasualGame.Get().GetUserID(), true, 
				( Leaderboard boardData )=>
				{
					onComplete( boardData );
				});
		}
	}

	private float updateCountTime = 0;
	
	protected override void Update(){
		base.Update();
		
		// Time.time limits the refresh to once per second. The first frame always refreshes
		// because the timer starts at zero.
		if (updateCountTime < Time.time){
			updateCountTime = Time.time + 1;
			UpdateUICounts();
		}
		
		if (InputHelper.isEscapedPressed()){
			//if the window is in front, close
			if(BingoPop.Get().overlayManager.IsObjectInFrontOfAllOverlays(gameObject)){
				BackButtonClicked();
			}
		}
	}
	
	private void UpdateUICounts(){
		m_FarmPointsCount.SetText(m_collection.GetPointsQuantity().ToString());
		// The main and purchase-panel labels show the same points balance; the total reads e.g.
		// 120 PTS.
		m_FarmPointsPurchaseCount.SetText(m_collection.GetPointsQuantity().ToString());
		
		m_TotalPointsCollectedText.SetText(m_collection.GetProgressQuantity().ToString() + " PTS");
	}
	
	private void OnPointsIconLoaded(bool success, UnityEngine.Object sprite)
	{
		// On failure the icons keep the sprite they already had.
		if (success == false)
		{
			Debug.Log("FarmCollectionView - Couldn't load points sprite!");
			return;
		}
		
		m_FarmPointsIcon.sprite = sprite as Sprite;
		m_FarmPointsPurchaseIcon.sprite = sprite as Sprite;
	}

	protected void OnBackgroundLoaded(bool success, UnityEngine.Object sprite)
	{
		if (success == false)
		{
			Debug.Log("GlobalCollectionView - Couldn't load backgroup sprite!");
			return;
		}
		
		m_backgroundImage.sprite = sprite as Sprite;
	}
	
	public override void Show(float delay = 0)
	{
		base.Show( delay );

		// The analytics payload uses the event's reference, so Setup must already have set
		// m_collection.
		var d = new System.Collections.Generic.Dictionary<string, object>();
		d.Add("collection_event", m_collection.reference);
		BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, "collection_open", d);
	}

	public virtual void Setup(Bingo.ReferenceData.FarmCollectionEvent collectionData)
	{
		// Base setup runs before m_collection is assigned.
		Setup();
		
		m_collection = collectionData;

		BingoPop.Get().Resources.LoadSprite(m_collection.BackgroundImage, OnBackgroundLoaded);

		OfflineWarningHelper.RegisterOnlineOnlyWindow(this);
		
		// Make sure everything is collected
		collectionData.RedeemCollectibles();
		
		var inventory = BingoPop.Get().Inventory;
		
		// Counts are read after collectibles were redeemed, so the labels include them.
		UpdateUICounts();
		
		m_ProgressionView.Setup(collectionData);
		m_FarmPlotController.Setup(collectionData);
		m_PurchaseView.Setup(inventory, collectionData);
		
		m_helpButtonUrl = collectionData.PopupWindow;
		
		BingoPop.Get().Resources.LoadSprite(collectionData.PointsItemImage, OnPointsIconLoaded);

		// The button needs the feature flag, a leaderboard on the event and the leaderboard
		// manager's permission for this config.
		var showLeaderboards = BingoPop.Get().features.GetValue("show_farm_collection_leaderboards") && collectionData.HasLeaderboard && CasualGame.Get().m_leaderboards.CanUserPostEvent( collectionData.GetLeaderboardConfig() );
		leaderboardButton.gameObject.SetActive( showLeaderboards );
	}

}
