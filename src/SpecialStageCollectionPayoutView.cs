/*
 * Window listing a stage's special object payouts grouped by rarity. Setup with a stage sets the
 * title color and text, then the parameterless Setup picks a panel prefab, finds a display image
 * and instantiates one rarity panel per supported rarity that has both payouts and items. Hiding
 * the window opens the high stakes card select window in its place.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;

public class SpecialStageCollectionPayoutView : WindowController
{
	public GameObject m_specialObjectRarityPanelPrefab;
	public GameObject m_pirateRarityPanelPrefab;
	GameObject m_rarityPanelPrefab;
	public GameObject m_PanelParent;
	Stage m_stageData;
	string returnToPrefab = HighStakesCardSelectView.HighStakesCardSelectPrefab;
	public BPText m_TitleText;
	public Image m_TitleImage;
	public Color[] m_Colors;
	public Color[] m_TitleColors;
	public string[] m_Titles;
	/// <summary>
	/// Order matters: index i also selects m_Colors, m_TitleColors and m_Titles, so those arrays
	/// need at least five entries.
	/// </summary>
	string[] m_supportedRarityKeys = new string[]{"common","uncommon", "rare", "very_rare", "legendary"};

	public void Setup(Stage _stageData, String _titleName)
	{
		m_stageData = _stageData;
		m_TitleImage.color = ColorHelper.HexToRGB(_stageData.mainFrameColor);
		m_TitleText.SetText(_titleName, false, false);
		Setup();
	}
	
	public override void Setup()
	{
		// Stages with star tiers use the special object panel; all others use the pirate panel.
		if(m_stageData.GetStarTiers().Count > 0)
		{
			m_rarityPanelPrefab = m_specialObjectRarityPanelPrefab;
		}
		else
		{
			m_rarityPanelPrefab = m_pirateRarityPanelPrefab;
		}
		SetBackButtonAsCloseButton();
		string image = null;
		List<RDSpecialObjectItem> specialItems = m_stageData.GetSpecialObjectItems();
		Dictionary<string, List<RDSpecialObjectItem>> sorted = m_stageData.GetItemsSortedByRarity();
		
		if (specialItems.Count > 0)
		{
			RDSpecialObjectItem item = specialItems[0];
			
			if (item != null)
			{
				image = item.m_image;
			}
		}
		
		// Falls back to a fixed sprite path when the stage has no items or the first item is null.
		if (image == null)
		{
			image = "Assets/Bundles/Auto/Sprites/Collectibles/Bird/gouldian_finch.png";
		}
		float specialObjectPayoutModifier = m_stageData.GetSpecialObjectPayoutModifier();
		for(int i = 0; i < m_supportedRarityKeys.Length; i++)
		{
			List<SpecialObjectItemPayout> payouts = m_stageData.GetSpecialItemPayoutsForRarity(m_supportedRarityKeys[i]);
			if (payouts != null)
			{
				if (sorted.ContainsKey(m_supportedRarityKeys[i]))
				{
					// A rarity gets a panel only when payouts exist and the stage has items of
					// that rarity; for example, having no legendary items skips the fifth panel.
					GameObject rarityPanel = (GameObject)GameObject.Instantiate(m_rarityPanelPrefab);
					rarityPanel.GetComponent<RarityPayoutPanelView>().Setup(m_Colors[i], m_TitleColors[i], m_Titles[i], image, payouts, sorted[m_supportedRarityKeys[i]], specialObjectPayoutModifier);
	
					// Passing false keeps the panel's local layout instead of its world position.
					rarityPanel.transform.SetParent(m_PanelParent.transform, false);
				}	
			}

		}
	
		
		base.Setup();
	}
	
	protected override void OnHideComplete()
	{
		// Instantiate the destination prefab
		WindowController window = InstantiateWindowController(returnToPrefab);
		window.Setup();
		window.Show();
		
		base.OnHideComplete();
	}
}
