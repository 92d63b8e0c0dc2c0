/*
 * Adapts one dynamic limited offer record to the HUD icon interface. Initializing first resets
 * piggy-bank banked values when the offer's name and iteration have changed, then adds the image
 * component and starts the background animation. Clicking opens the offer only after the welcome
 * tutorial step, and the icon stays valid until userEnd while the offer is unaccepted.
 */
using System;

namespace Bingo.ReferenceData
{
	public class DynamicLimitedOffer : IHudable
	{
		Bingo.ReferenceData.RDDynamicLimitedOffer m_dynamicLimitedOfferData;

		public DynamicLimitedOffer(Bingo.ReferenceData.RDDynamicLimitedOffer dynamicLimitedOfferData)
		{
			m_dynamicLimitedOfferData = dynamicLimitedOfferData;
		}

		public void HudIconInitialize(RDHudIcon hudIconData, HudIconView hudIconView)
		{
			//dynamic limited offers start out using spin animation
			BingoPop.Get().dynamicLimitedOffers.DeleteOldIterationItems(m_dynamicLimitedOfferData);
			hudIconView.gameObject.AddComponent<DynamicLTOImages>();
			hudIconView.StartBackgroundAnimation();
		}

		public void HudIconClick(HudIconView hudIconView)
		{
			if (!BingoPop.Get().tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawWelcomeMessage))
			{
				BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
			}
			else
			{
				LTOFactory.ShowAfterDownloads(m_dynamicLimitedOfferData, hudIconView);
			}
		}

		public void HudIconRefresh(HudIconView hudIconView)
		{
			//dynamic limited offers start out using spin animation
			hudIconView.StartBackgroundAnimation();
		}

		public DateTime HudIconResourceEndTime()
		{
			return m_dynamicLimitedOfferData.userEnd;
		}

		public bool HudIconIsActiveAndValid()
		{
			// The bound is inclusive, so at exactly userEnd the icon is still valid.
			return BingoPop.Get().time.UtcNow() <= m_dynamicLimitedOfferData.userEnd && !m_dynamicLimitedOfferData.acceptedLTO;
		}
	}
}
