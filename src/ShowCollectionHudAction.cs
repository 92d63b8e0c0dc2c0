/*
 * HUD icon action for a collection event. Initialize accepts only an event that is active now and
 * clears old iteration items from the inventory. A click opens a collection window unless the
 * tutorial locks lobby actions or the network is unavailable. The notification badge is recomputed
 * on refresh and again when that window starts hiding, by comparing held currency plus unredeemed
 * item value with the current tier cost.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Velrilix.Framework.Casual.Events.Collections;

public class ShowCollectionHudAction : HudIconAction
{
	private CollectionEvent m_collectionData;

	public override void Initialize(object refDataObj, HudIconData hudIconData, HudIconView hudIconView)
	{
		if (HasValidRefData(refDataObj))
		{
			base.Initialize(refDataObj, hudIconData, hudIconView);

			m_collectionData = refDataObj as CollectionEvent;

			m_collectionData.ClearOldIterationItems(BingoPop.Get().Inventory);
		}
	}

	public override bool IsExpired()
	{
		// Expired once the event is no longer active at the current UTC time, so an action that
		// passed validation can expire later.
		return !m_collectionData.IsResourceActive(BingoPop.Get().m_time.UtcNow());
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
		// The tutorial lock is checked before the network, so its popup takes precedence over the
		// offline message.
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

		var collectionViewPrefab = (GlobalCollectionView)WindowController.InstantiateWindowController(GlobalCollectionView.WindowPrefab, -1);
		collectionViewPrefab.Setup(m_collectionData);
		collectionViewPrefab.Show();
		// When the window starts hiding, the notification badge is re-evaluated.
		collectionViewPrefab.OnHideStarted_Event.AddListener(OnCollectionWindowHide);
	}

	private void ToggleNotificationIcon()
	{
		m_hudIconView.ToggleNotificationIcon( ShouldShowNotificationIcon());
	}

	/// <summary>
	/// Shown when redeeming the held collectibles would pass the current tier, or, once complete,
	/// when there are collectibles left and a leaderboard to feed.
	/// </summary>
	private bool ShouldShowNotificationIcon()
	{
		int points = BingoPop.Get().Inventory.QuantityOfItem(m_collectionData.currency);
		int potential = m_collectionData.GetUnredeemedItemValue(BingoPop.Get().Inventory);
		bool complete = m_collectionData.IsComplete(points);
		// Example: not complete, 40 points held, 30 potential and a current tier cost of 60 gives
		// 60 < 70, so the badge shows. A complete collection needs potential above zero and a
		// leaderboard.
		return (!complete && m_collectionData.GetTierCost(m_collectionData.GetTier(points)) < points + potential) || (complete && potential > 0 && m_collectionData.hasLeaderboard);
	}

	private void OnCollectionWindowHide()
	{
		ToggleNotificationIcon();
	}

	public override DateTime GetResourceEndTime()
	{
		// Uses the distributor end time, not the per-user expiry check used by IsExpired.
		return m_collectionData.distributorEnd;
	}

	public override bool HasValidRefData(object refDataObj)
	{
		m_collectionData = refDataObj as CollectionEvent;

		return m_collectionData != null && m_collectionData.IsResourceActive(BingoPop.Get().m_time.UtcNow());
	}
}
