/*
 * Panel on a card select view that labels a stage's special collection payout and opens the full
 * payout window. Setup must run first, since ShowCollectionPayoutScreen uses the parent view and
 * stage data it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialStageCollectionPayoutPanelView : MonoBehaviour 
{
	string m_viewPrefablLocation = "Prefabs/CardSelect/SpecialStageCollectionPayoutView";
	BaseCardSelectView m_parentView;
	Stage m_stageData;
	public BPText m_CollectionPayoutLabel;
	public BPDynamicImage m_CollectionPayoutImage;

	public void Setup(BaseCardSelectView parentCard)
	{
		m_stageData = parentCard.GetStageData();
		m_parentView = parentCard;

		string stageRef = m_parentView.GetStageData().stageRef;
		m_CollectionPayoutLabel.SetText(string.Format("Earn more cherries collecting rare {0}", m_stageData.GetSpecialSummaryNamePlural()), false, false);
		m_CollectionPayoutImage.SetBaseSprite(m_stageData.GetSpecialPayoutImage());
	}

	public void ShowCollectionPayoutScreen()
	{
		m_parentView.TemporarilyHide();		
		// The parent is hidden before the window opens, and the stage's name is passed as the
		// window title.
		SpecialStageCollectionPayoutView window = WindowController.InstantiateWindowController(m_viewPrefablLocation) as SpecialStageCollectionPayoutView;
		window.Setup(m_stageData, m_stageData.name);
		window.Show();
	}	
}
