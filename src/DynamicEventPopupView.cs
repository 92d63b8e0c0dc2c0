/*
 * Shows a popup announcing a collection event. Setup stores the event, loads its stage icon,
 * background and first mountain image asynchronously, fills three reward slots and records the
 * event's end time. Update then keeps the time-left text current, which depends on Setup having
 * completed the base window setup. Clicking the popup saves a fallback lobby key and loads the
 * collection event scene with the event reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Events.Collections;
using CollectionEvent = Velrilix.Framework.Casual.Events.Collections.CollectionEvent;

public class DynamicEventPopupView : WindowController
{
	public static string DynamicEventPopupViewPrefab = "Prefabs/Dialogs/DynamicEventView";
	
	private CollectionEvent m_collectionEvent;
	
	private DateTime m_displayTimerEndTime;
	/// <summary>
	/// Countdown to the next timer-text refresh; because it is reset to zero, the text is refreshed
	/// every frame once set up.
	/// </summary>
	private float timerRefresh = 0.0f;
	
	/// <summary>
	/// Text shown once the event has ended, taken from the event's HUD icon in Setup.
	/// </summary>
	private string endedText = String.Empty;
	
	public Text EventBannerText;
	public Image RewardIcon1;
	public Image RewardIcon2;
	public Image RewardIcon3;
	public Text RewardText1;
	public Text RewardText2;
	public Text RewardText3;
	public Image CollectibleIcon;
	public Image EventBackground;
	public Image EventMountain;
	public Text TimeLeftText;
	
	public void Setup(CollectionEvent collectionEvent)
	{
		m_collectionEvent = collectionEvent;
		this.showCloseButton = ConditionalBool.True;
		this.EventBannerText.text = collectionEvent.displayName + " NOW OPEN!";
		// Hidden until its sprite loads; a failed load leaves it hidden.
		CollectibleIcon.gameObject.SetActive(false);
		BingoPop.Get().Resources.LoadSprite(collectionEvent.GetStageIcon(), delegate(bool success, Sprite sprite) {
			if (success) {
				CollectibleIcon.sprite = sprite;
				CollectibleIcon.gameObject.SetActive(true);
			}
		}
		);
		
		// The rewards shown belong to the last tier of each of the final three mountains. With 5
		// mountains and 4 tiers per mountain, mountainTier starts at 2 and the indices are 11, 15
		// and 19. Fewer than 3 mountains clamps the start to mountain 0.
		int mountainTier = collectionEvent.GetNumberOfMountains() - 3;
		if (mountainTier < 0) {
			mountainTier = 0;
		}
		int index = (mountainTier * collectionEvent.tiersPerMountain)+(collectionEvent.tiersPerMountain - 1);
		RewardGroup rewards1 = collectionEvent.GetRewardForTier(index);
		SetRewardData(rewards1, RewardIcon1, RewardText1);
		
		mountainTier++;
		index = (mountainTier * collectionEvent.tiersPerMountain)+(collectionEvent.tiersPerMountain - 1);
		RewardGroup rewards2 = collectionEvent.GetRewardForTier(index);
		SetRewardData(rewards2, RewardIcon2, RewardText2);
		
		mountainTier++;
		index = (mountainTier * collectionEvent.tiersPerMountain)+(collectionEvent.tiersPerMountain - 1);
		RewardGroup rewards3 = collectionEvent.GetRewardForTier(index);
		SetRewardData(rewards3, RewardIcon3, RewardText3);
		
		HudIcon hudIcon = BingoPop.Get().hudIcons.Get(collectionEvent.GetIconReference());
		endedText = hudIcon.IconText;
		
		
		EventBackground.gameObject.SetActive(false);
		BingoPop.Get().Resources.LoadSprite(collectionEvent.backgroundImage, delegate(bool success, Sprite sprite) {
			if (success) {
				EventBackground.sprite = sprite;
				EventBackground.gameObject.SetActive(true);
			}
		});
		
		EventMountain.gameObject.SetActive(false);
		if (null != collectionEvent.mountainImages && collectionEvent.mountainImages.Count > 0) {
			BingoPop.Get().Resources.LoadSprite(collectionEvent.mountainImages[0], delegate(bool success, Sprite sprite) {
				if (success) {
					EventMountain.sprite = sprite;
					EventMountain.gameObject.SetActive(true);
				}
			});
		}
		
		m_displayTimerEndTime = collectionEvent.ResourceEndTime();
		
		// Base setup must come before RefreshTimerText, which returns early until IsSetup is true.
		Setup();
		RefreshTimerText();
	}
	
	/// <summary>
	/// Shows only the first reward of the group. A null group hides both the icon and the quantity;
	/// otherwise the icon stays hidden until its sprite loads.
	/// </summary>
	private void SetRewardData(RewardGroup rewards, Image rewardIcon, Text rewardQuantity) 
	{
		rewardIcon.gameObject.SetActive(false);
		if (null == rewards) {
			rewardQuantity.gameObject.SetActive(false);
		} else {			
			BingoPop.Get().Resources.LoadSprite(InventoryHelper.GetInventoryItemSpritePath(rewards.Rewards[0].ItemName, false), delegate(bool success, Sprite sprite) {
				if (success) {
					rewardIcon.sprite = sprite;
					rewardIcon.gameObject.SetActive(true);
				}
			});
			
			Reward reward = rewards.Rewards[0];
			int quantity = reward.GetQuantity();
			if (reward.IsScalable) {
				// Scalable rewards are multiplied by the event's scale factor and rounded; for
				// example, 3 × 1.4 = 4.2 shows 4.
				quantity = Mathf.RoundToInt(quantity * m_collectionEvent.rewardScaleFactor);
			}
			
			// A quantity of one or less shows no number, only the icon.
			if (quantity > 1)
			{
				rewardQuantity.text = quantity.ToString();
			}
			else 
			{
				rewardQuantity.text = string.Empty;
			}
		}
	}
	
	private void RefreshTimerText()
	{
		if (!IsSetup())
		{
			return;
		}
		
		// Remaining time is measured against the game clock's UtcNow.
		TimeSpan span = m_displayTimerEndTime - BingoPop.Get().m_time.UtcNow();

		// Negative means ended. Over 48 hours shows days and hours, over 1 hour shows hours and
		// minutes, and 0 to 1 hour shows minutes and seconds; for example, 30 hours left selects
		// the hours-and-minutes format.
		if (span.TotalHours < 0)
		{
			TimeLeftText.text = endedText;
		}
		else if (span.TotalHours > 48.0f) 
		{
			TimeLeftText.text = BingoPop.Get().m_time.TimeSpanToDaysHoursString(span);
		}
		else if (span.TotalHours <= 48.0f && span.TotalHours > 1.0f)
		{
			TimeLeftText.text = BingoPop.Get().m_time.TimeSpanToHoursMinutesString(span);
		}
		else if (span.TotalHours <= 1.0f && span.TotalHours >= 0.0f)
		{
			TimeLeftText.text = BingoPop.Get().m_time.TimeSpanToMinutesSecondsString(span);
		}
	}
	
	public void OnClick() {
		// Saves the lobby controller's previous scene lobby key under fallback_lobby_key before
		// leaving for the collection scene.
		PlayerPrefs.SetInt("fallback_lobby_key", (int)(BingoPop.Get().lobbyController.previousSceneLobbyKey));
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add(CollectionSceneController.PARAM_EVENT_REF, m_collectionEvent.reference);
		parameters.Add(CollectionSceneController.PARAM_PREV_SCENE, LobbySceneController.sceneName);
		BingoPop.Get().m_sceneManager.LoadScene("CollectionEventScene", null, parameters);
	}
		
	protected override void Update ()
	{
		base.Update ();
		if (IsSetup())
		{
			timerRefresh -= Time.deltaTime;
			if (timerRefresh <= 0.0f)
			{
				timerRefresh = 0.0f;
				RefreshTimerText();
			}
		}
	}
}
