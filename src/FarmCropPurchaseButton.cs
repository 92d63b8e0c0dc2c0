/*
 * Fills in one crop entry of the crop purchase window. Setup stores the crop's reference data, the
 * collection event and the owning purchase view. UpdateState then shows or hides the lock art from
 * the event's unlock check and writes the crop name, grow time, purchase cost and payout text.
 * Icons for the crop, the cost currency and the first payout reward are requested through the
 * sprite loader and assigned in callbacks when they arrive. A click hands the crop back to the
 * purchase view. Setup must run before UpdateState or OnClick, because both read the stored
 * references.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;

public class FarmCropPurchaseButton : MonoBehaviour
{
	public Image m_LockOverlay;
	public GameObject m_LockImage;

	public BPText m_VeggieTitle;
	public Image m_VeggieIcon;

	public BPText m_PayoutAmount;
	public Image m_PayoutCurrencyIcon;

	public BPText m_Duration;

	public Image m_CostCurrencyIcon;
	public BPText m_CostAmount;

	private FarmPurchaseView m_farmPurchaseView;
	private RDFarmCrop m_CropData;
	private FarmCollectionEvent m_CollectionData;

	/// <summary>
	/// Only stores references; nothing on screen changes until UpdateState runs.
	/// </summary>
	public void Setup( RDFarmCrop cropData, FarmCollectionEvent collectionData, FarmPurchaseView purchaseView )
	{
		m_CropData = cropData;
		m_CollectionData = collectionData;
		m_farmPurchaseView = purchaseView;
	}

	public void UpdateState( int _progresQuantity )
	{
		// The lock state is recomputed on every call, so the entry reflects unlocks earned since
		// the window was last shown.
		bool isUnlocked = m_CollectionData.IsCropUnlocked( m_CropData );

		m_LockOverlay.gameObject.SetActive( !isUnlocked );
		m_LockImage.gameObject.SetActive( !isUnlocked );

		m_VeggieTitle.SetText(m_CropData.displayName);
		BingoPop.Get().Resources.LoadSprite( m_CropData.storeImagePath, OnCropImageLoaded );

		// growTime is held in seconds and is converted to a TimeSpan before it is formatted as
		// hours, minutes and seconds.
		TimeSpan growTime = BingoPop.Get().m_time.SecondsToTimeSpan(m_CropData.growTime);
		m_Duration.SetText(BingoPop.Get().m_time.TimeSpanToHoursMinutesSecondsString(growTime));

		BingoPop.Get().Resources.LoadSprite( m_CollectionData.PointsItemImage, OnPointsItemImageLoaded );
		m_CostAmount.SetText(m_CropData.purchaseCost.ToString());

		// The payout comes from the crop's completion reward group, evaluated against the player's
		// inventory; only the first reward's icon and quantity are shown.
		RewardGroup group = (BingoPop.Get().m_rewardGroups.GetRewardGroup(m_CropData.completionRewardGroup));
		List<Reward> payoutRewards = group.GetRewards(BingoPop.Get().Inventory);
		BingoPop.Get().Resources.LoadSprite( InventoryHelper.GetIconPath(payoutRewards[0].ItemName, string.Empty), OnPayoutImageLoaded );
		// A first reward with quantity 50 shows "PAYS 50".
		m_PayoutAmount.SetText("PAYS " + payoutRewards[0].GetQuantity());
	}

	/// <summary>
	/// When loading fails, the previous sprite stays in place and only a log line is written.
	/// </summary>
	private void OnCropImageLoaded(bool success, Sprite sprite)
	{
		if (success)
		{
			m_VeggieIcon.sprite = sprite;
		}
		else
		{
			Debug.Log( "FarmVeggieView - Couldn't load plot sprite!" );
		}
	}

	private void OnPointsItemImageLoaded(bool success, Sprite sprite)
	{
		if (success)
		{
			m_CostCurrencyIcon.sprite = sprite;
		}
		else
		{
			Debug.Log( "FarmVeggieView - Couldn't load plot sprite!" );
		}
	}

	private void OnPayoutImageLoaded(bool success, Sprite sprite)
	{
		if (success)
		{
			m_PayoutCurrencyIcon.sprite = sprite;
		}
		else
		{
			Debug.Log( "FarmVeggieView - Couldn't load plot sprite!" );
		}
	}

	/// <summary>
	/// The purchase view decides whether the purchase goes through.
	/// </summary>
	public void OnClick()
	{
		m_farmPurchaseView.MakePurchase(m_CropData);
	}
}
