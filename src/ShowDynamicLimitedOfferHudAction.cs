/*
 * Shows a dynamic limited-time offer from a HUD icon. The data must be present and unexpired, and
 * Initialize then deletes old iteration items, adds an image component to the icon and starts its
 * background animation. Clicks show a tutorial popup instead until a specific tutorial step is
 * complete.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Bingo.Deprecated;

public enum DynamicLimitedOfferPrefabType
{
	Standard,
	Fancy,
	PiggyBank
}

public class ShowDynamicLimitedOfferHudAction : HudIconAction
{
	private DynamicLimitedOfferData m_dltoData;

	public override void Initialize(object refDataObj, HudIconData hudIconData, HudIconView hudIconView)
	{
		if (HasValidRefData(refDataObj))
		{
			base.Initialize(refDataObj, hudIconData, hudIconView);

			m_dltoData = refDataObj as DynamicLimitedOfferData;
			m_dltoData.DeleteOldIterationItems();

			m_hudIconView.gameObject.AddComponent<DynamicLTOImages>();
			m_hudIconView.StartBackgroundAnimation();
		}
	}

	public override bool IsExpired()
	{
		// Expired when the user end time is now or past, or once the offer has been accepted.
		return m_dltoData.userEnd - BingoPop.Get().m_time.UtcNow() <= TimeSpan.Zero || m_dltoData.acceptedLTO;
	}

	public override void RefreshAction()
	{

	}

	public override void OnClick()
	{
		if (!BingoPop.Get().tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.ClickedJakesShakes))
		{
			BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
			return;
		}

		ShowLTO();
	}

	public override DateTime GetResourceEndTime()
	{
		return m_dltoData.userEnd;
	}

	public void ShowLTO()
	{
		LTOFactory.ShowAfterDownloads(Bingo.ReferenceData.RDDynamicLimitedOffer.ConvertFromND(m_dltoData), m_hudIconView);
	}

	public override bool HasValidRefData(object refDataObj)
	{
		m_dltoData = refDataObj as DynamicLimitedOfferData;

		// IsExpired reads m_dltoData, so the field must be assigned first, as it is just above.
		return m_dltoData != null && !IsExpired();
	}
}
