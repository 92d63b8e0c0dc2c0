using System;
using UnityEngine;
using UnityEngine.Events;

public class ShowCollectionHudAction : HudIconAction
{
	private CollectionData m_collectionData;

	public override void Initialize(object refDataObj, HudIconData hudIconData, HudIconView hudIconView)
	{
		if (HasValidRefData(refDataObj))
		{
			base.Initialize(refDataObj, hudIconData, hudIconView);

			m_collectionData = refDataObj as CollectionData;

			var collectionsController = BingoPop.Get().collectionsController;
			// Clears items left from earlier iterations of this collection each time a valid icon
			// is set up.
			collectionsController.DeleteOldIterationItems(m_collectionData, m_collectionData.iteration, m_collectionData.collectiblesRewardGroupName);
		}
	}

	public override bool IsExpired()
	{
		// Mirrors the checks in HasValidRefData. The icon expires once the time window closes or
		// the packages are no longer downloaded.
		return (!m_collectionData.IsActiveByTime() || !m_collectionData.ArePackagesDownloaded());
	}

	public override void RefreshAction()
	{
		ToggleNotificationIcon();
	}

	public override void OnClick()
	{
		ShowCollection();
	}

	public void ShowCollection()
	{
		// The tutorial lock is checked before the network, so an unfinished tutorial shows its
		// popup even when offline.
		if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen())
		{
			BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
			return;
		}

		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
			return;
		}

		// The prefab at this path must carry a BaseCollectionView, or this cast throws.
		var collectionViewPrefab = (BaseCollectionView)WindowController.InstantiateWindowController(m_collectionData.GetCollectionViewPrefabPath(), -1);
		collectionViewPrefab.Setup(m_collectionData);
		collectionViewPrefab.Show();
		// When the window starts hiding, unredeemed goals are triggered and the notification badge
		// is re-evaluated.
		collectionViewPrefab.OnHideStarted_Event.AddListener(OnCollectionWindowHide);
	}

	private void ToggleNotificationIcon()
	{
		m_hudIconView.ToggleNotificationIcon( m_collectionData.ShouldShowNotificationIcon());
	}

	private void OnCollectionWindowHide()
	{
		var goals = BingoPop.Get().networkDataController.goals;
		goals.GetActiveStore().TriggerUnredeemedGoals();

		ToggleNotificationIcon();
	}

	public override DateTime GetResourceEndTime()
	{
		return m_collectionData.distributorEnd;
	}

	public override bool HasValidRefData(object refDataObj)
	{
		m_collectionData = refDataObj as CollectionData;

		return m_collectionData != null && m_collectionData.ArePackagesDownloaded() && m_collectionData.IsActiveByTime();
	}
}
