/*
 * Card select panel showing a stage's collection progress. Setup loads the stage's help and
 * collection icons by stageRef and shows the star count out of 250 and the distinct owned items
 * out of 50. ShowCollectionScreen hides the parent and opens the collection window, which returns
 * to high stakes card select.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;

public class SpecialStageCollectionView : MonoBehaviour 
{
	public BPText collectionLabel;
	BaseCardSelectView m_parentView;	
	public BPDynamicImage m_BigCollectionIcon;
	public BPDynamicImage m_CollectiblesIcon;
	public BPText m_StarsText;
	public BPText m_CollectiblesText;

	public void Setup(BaseCardSelectView parentCard)
	{
		m_parentView = parentCard;
		// Without a big icon, no part of the panel is filled.
		if (m_BigCollectionIcon != null)
		{
			string stageRef = m_parentView.GetStageData().stageRef;
			m_BigCollectionIcon.SetBaseSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageRef + "/HelpIcon.png");
			m_CollectiblesIcon.SetBaseSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageRef + "/CollectionImage.png");
			Stage stageData = m_parentView.GetStageData();
			m_StarsText.SetText(stageData.GetStarCount().ToString() + "/250", false, false);
			m_CollectiblesText.SetText(GetUniqueFishCount().ToString() + "/50", false, false);
		}
	}

	public void ShowCollectionScreen()
	{
		m_parentView.TemporarilyHide();		
		GoneFishingCollectionView window = (GoneFishingCollectionView)WindowController.InstantiateWindowController(GoneFishingCollectionView.CollectionViewPrefab);
		window.Setup(HighStakesCardSelectView.HighStakesCardSelectPrefab);
		window.Show();
	}

	/// <summary>
	/// Counts the stage's items held at least once; quantities of 0, 2 and 5 give 2.
	/// </summary>
	int GetUniqueFishCount()
	{
		List<RDSpecialObjectItem> items = m_parentView.GetStageData().GetSpecialObjectItems();
		int count = 0;
		foreach (RDSpecialObjectItem item in items) 
		{
			int itemCount = BingoPop.Get().Inventory.QuantityOfItem (item.reference);
			if(itemCount > 0)
			{
				count++;
			}	
		}

		return count;
	}
}
