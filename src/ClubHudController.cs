/*
 * Keeps the club screen's HUD icons in step with active collection events and visible dynamic
 * sales. Awake and then a once-a-second timer call UpdateHud, which checks whether the shown icons
 * are stale or a new club icon has appeared. If so, it destroys every icon view and rebuilds the
 * whole set rather than patching it. Rebuilt icons are split between two scroll views by their
 * location, ClubTop for events and ClubBottom for limited-time items. Clicks come back through
 * OnClick from the icon views and either open a club leaderboard on the way to the collection
 * scene or show a sale.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Core;
using Velrilix.Library.Clubs;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Events.Collections;
using CollectionEvent = Velrilix.Framework.Casual.Events.Collections.CollectionEvent;
using Velrilix.Framework.Casual.Leaderboards;
using Velrilix.Framework.Casual.Sales;

public class ClubHudController : MonoBehaviour, IHudController
{
	public HudIconView hudIconViewPrefab;
	public HudIconScrollView eventScrollView;
	public HudIconScrollView limitedTimeScrollView;
	public BPText emptyEventText;
	public BPText emptyLimitedTimeText;
	/// <summary>
	/// The countdown starts full, so the first timed refresh comes one second after the build in
	/// Awake.
	/// </summary>
	private float m_timeToNextRefresh = REFRESH_INTERVAL_IN_SECONDS;
	/// <summary>
	/// Cap on the number of icon views; both the rebuild loop and the new-event check stop at this
	/// count.
	/// </summary>
	private int m_maxHudIcons = 20;
	private List<HudIconView> m_hudIconViews = new List<HudIconView>();

	private const float REFRESH_INTERVAL_IN_SECONDS = 1f;

	public void Awake()
	{
		// Both scroll views are sized from the prefab's width, so they need the prefab before any
		// icon is added.
		eventScrollView.SetInitialWidth(hudIconViewPrefab.GetRectTransform().rect.width);
		limitedTimeScrollView.SetInitialWidth(hudIconViewPrefab.GetRectTransform().rect.width);
		// Runs as a coroutine on the shared subroutine controller, not on this component, showing
		// any sales tied to the club home page.
		VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.ClubHomePage));

		UpdateHud();
	}

	public void Update()
	{
		// Counts down by frame time; with an interval of 1, a 0.3 second frame left at 0.1 still
		// waits for the next frame.
		m_timeToNextRefresh -= Time.deltaTime;
		if (m_timeToNextRefresh <= 0f) {
			m_timeToNextRefresh = REFRESH_INTERVAL_IN_SECONDS;
			UpdateHud();
		}
	}

	public void UpdateHud()
	{
		bool needsRecreation = false;
		HudIcons hudIconReferences = BingoPop.Get().hudIcons;
		DateTime nowTime = BingoPop.Get().m_time.UtcNow();
		// A shown icon is stale when it needs the network while offline, has expired, or its
		// reference no longer resolves; one stale icon is enough to rebuild all.
		foreach (HudIconView icon in m_hudIconViews) {
			if ((icon.IsOnlineOnly && !BingoPop.Get().m_networkStatus.IsNetworkAvailable()) 
			    || icon.IsExpired(nowTime)) 
			{
				needsRecreation = true;
				break;
			}
			if (hudIconReferences.Get(icon.Reference) == null) {
				needsRecreation = true;
				break;
			}
		}

		// At the cap nothing new can be shown, so the search for new events is skipped.
		if (!needsRecreation && m_hudIconViews.Count < m_maxHudIcons) {
			var activeEvents = GetActiveClubEvents();
			foreach (var activeEvent in activeEvents) {
				string iconReference = activeEvent.GetIconReference();

				// Here found ends false when an existing view already uses this event's icon
				// reference, so only events without a view go on.
				bool found = true;
				foreach (HudIconView icon in m_hudIconViews) {
					if (icon.Reference == iconReference) {
						found = false;
					}
				}

				if (!found) {
					continue;
				}

				HudIcon hudIcon = BingoPop.Get().hudIcons.Get(iconReference);
				if (hudIcon == null) {
					found = false;
				} else if (hudIcon.IsOnlineOnly && !BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
					found = false;
				}

				if (!found) {
					continue;
				}

				// An unseen, usable club icon means the set has changed, so a full rebuild is
				// triggered.
				if (IsClubHudIcon(hudIcon, activeEvent)) {
					needsRecreation = true;
					break;
				}
			}
		}

		if (needsRecreation) {
			DestroyHudIcons();
			CreateHudIcons();
			eventScrollView.UpdateScrollView();
			limitedTimeScrollView.UpdateScrollView();
		}

		// Runs on every call, rebuild or not, so badges track inventory every second.
		RefreshHudNotifications();
	}

	/// <summary>
	/// Has a side effect: a collection event with club leaderboards forces its icon to ClubTop
	/// before the location test.
	/// </summary>
	private bool IsClubHudIcon(HudIcon hudIcon, IEvent activeEvent)
	{
		CollectionEvent collectionEvent = activeEvent as CollectionEvent;
		if (collectionEvent != null && collectionEvent.HasClubLeaderboards()) {
			hudIcon.OverrideIconLocation(HudIconLocation.ClubTop);
		}

		return (hudIcon.IconLocation == HudIconLocation.ClubTop ||
		        hudIcon.IconLocation == HudIconLocation.ClubBottom);
	}

	/// <summary>
	/// Gathers collection events active now plus dynamic sales of type BPDynamicSaleItem that are
	/// visible at the same time.
	/// </summary>
	private List<IEvent> GetActiveClubEvents() {
		var time = BingoPop.Get().m_time.UtcNow();

		List<IEvent> events = new List<IEvent>();
		foreach (var collectionEvent in BingoPop.Get().m_collectionEvents.GetAllActiveCollections(time))
		{
			events.Add(collectionEvent);
		}

		foreach (var dynamicItem in BingoPop.Get().dynamicSaleItems.GetActiveDynamicSales())
		{
			var dynamicSale = dynamicItem as BPDynamicSaleItem;
			if (dynamicSale != null && dynamicSale.IsVisible(time)) {
				events.Add (dynamicSale);
			}
		}

		return events;
	}

	public void RefreshHudIcon(HudIconView icon)
	{
		icon.StartBackgroundAnimation();
	}

	private void DestroyHudIcons()
	{
		foreach (var icon in m_hudIconViews) {
			Destroy(icon.gameObject);
		}
		m_hudIconViews.Clear();

		eventScrollView.ClearHudIcons();
		limitedTimeScrollView.ClearHudIcons();
	}

	private void CreateHudIcons()
	{
		// Lower display priority comes first, and ties go to the earlier end time: priorities 1, 1
		// and 2 ending at 5, 3 and 1 give the order 1 ending 3, 1 ending 5, then 2.
		var orderedEvents = GetActiveClubEvents().OrderBy(evt => evt.GetDisplayPriority()).ThenBy(evt => evt.ResourceEndTime()).ToList();

		foreach (var activeEvent in orderedEvents) {
			if (m_hudIconViews.Count >= m_maxHudIcons) {
				break;
			}

			string iconReference = activeEvent.GetIconReference();
			HudIcon hudIcon = BingoPop.Get().hudIcons.Get(iconReference);
			if (hudIcon == null 
			    || (hudIcon.IsOnlineOnly && !BingoPop.Get().m_networkStatus.IsNetworkAvailable())) 
			{
				continue;
			}

			if (IsClubHudIcon(hudIcon, activeEvent)) {
				HudIconView icon = Instantiate<HudIconView>(hudIconViewPrefab);
				// Each view gets a DynamicLTOImages component before Initialize runs.
				icon.gameObject.AddComponent<DynamicLTOImages>();
				icon.Initialize(hudIcon, this, activeEvent);
				icon.StartBackgroundAnimation();
				m_hudIconViews.Add(icon);
			}
		}

		// An empty-section text shows whenever no icon landed in that section; icons in any other
		// location go to neither scroll view.
		bool hasNoEvents = true;
		bool hasNoLimitedTimeEvents = true;
		foreach (var icon in m_hudIconViews) {
			switch (icon.IconLocation) {
			case HudIconLocation.ClubBottom:
				hasNoLimitedTimeEvents = false;
				limitedTimeScrollView.AddHudIcon(icon);
				break;
			case HudIconLocation.ClubTop:
				hasNoEvents = false;
				eventScrollView.AddHudIcon(icon);
				break;
			}
		}

		emptyEventText.gameObject.SetActive(hasNoEvents);
		emptyLimitedTimeText.gameObject.SetActive(hasNoLimitedTimeEvents);
	}

	public void OnClick(HudIconView iconClicked)
	{
		switch (iconClicked.ResourceType) {
		case HudResourceType.CollectionEvent:
			OnCollectionClicked(iconClicked);
			break;
		case HudResourceType.DynamicSaleItem:
			OnDynamicSaleItemClicked(iconClicked);
			break;
		default:
			Debug.Log("Warning: Unsupported Club HUD Resource Type: " + iconClicked.ResourceType);
			break;
		}
	}

	private void OnCollectionClicked(HudIconView icon)
	{
		// The network check comes before the Facebook check, so an offline player sees only the
		// internet message.
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
			return;
		}

		if (!BingoPop.Get().authenticator.IsFacebookConnected()) {
			ShowFacebookRequiredPopup();
			return;
		}

		var collectionEvent = BingoPop.Get().m_collectionEvents.Get(icon.ResourceReference);
		// A collection event without club leaderboards does nothing on click.
		if (collectionEvent != null && collectionEvent.HasClubLeaderboards()) {
			collectionEvent.GetV1HackyClubLeaderboards(leaderboardData => {
				// The scene change waits for the callback that the leaderboard window receives.
				ClubsLeaderboardWindowView.CreateWindow(leaderboardData, () => {
					GotoCollectionEvent(icon);
				});
			});
		}
	}

	private void ShowFacebookRequiredPopup()
	{
		GenericWindowView window = WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab) as GenericWindowView;
		if (window != null) {
			window.Setup("You must connect to Facebook to participate in Club Leaderboard Events!",
			             "Sprites/Dialogs/Modals/somethingWentWrong",
			             false, "BP#Ok");
			window.SetAutoCloseOnConfirm(true);
			window.Show();
		}
	}

	private void GotoCollectionEvent(HudIconView icon)
	{
		// The previous lobby key is saved under fallback_lobby_key before the scene loads.
		PlayerPrefs.SetInt("fallback_lobby_key", (int)BingoPop.Get().lobbyController.previousSceneLobbyKey);
		var sceneData = new Dictionary<string, object>();
		sceneData.Add(CollectionSceneController.PARAM_EVENT_REF, icon.ResourceReference);
		sceneData.Add(CollectionSceneController.PARAM_PREV_SCENE, ClubSceneController.sceneName);
		BingoPop.Get().m_sceneManager.LoadScene("CollectionEventScene", null, sceneData);
	}

	private void OnDynamicSaleItemClicked(HudIconView icon)
	{
		// Looks the sale up by the icon's reference and calls Show on the result directly.
		BingoPop.Get().dynamicSaleItems.Get(icon.ResourceReference).Show();
	}

	private void RefreshHudNotifications()
	{
		foreach (var icon in m_hudIconViews) {
			bool showNotification = false;
			// Only collection events can raise a badge, shown when the player has unredeemed
			// items; every icon gets sorting order -1.
			int animationSortingOrder = -1;

			switch (icon.ResourceType) {
			case HudResourceType.CollectionEvent:
				var collectionEvent = BingoPop.Get().m_collectionEvents.Get(icon.ResourceReference);
				if (collectionEvent != null) {
					showNotification = collectionEvent.PlayerHasUnredeemedItems(BingoPop.Get().Inventory);
				}
				break;
			}

			icon.ToggleNotificationIcon(showNotification, animationSortingOrder);
		}
	}
}
