/*
 * Builds one payout row per payout entry by cloning the template row. Each row takes the maximum
 * quantity and icon of the first reward in its reward group, or 0 and the cash icon when the group
 * is missing or empty. It then sets up the row with its index, the shared silhouette and the
 * scaled amount, and hides the template afterwards.
 */
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using UnityEngine;
using System.Collections.Generic;

public class SpecialObjectRarityPayoutPanel : RarityPayoutPanelView
{
    [SerializeField] public BPText m_RarityTitle;
	[SerializeField] public GameObject m_ObjectParent;
	[SerializeField] public SpecialObjectPayoutView m_TemplatePayoutView;

	public override void Setup(Color _color, Color _titleColor, string _title, string _silhouetteImage, List< SpecialObjectItemPayout > _payouts, List<RDSpecialObjectItem> _items, float payoutModifier)
	{
		base.Setup(_color, _titleColor, _title, _silhouetteImage, _payouts, _items, payoutModifier);

        m_RarityTitle.SetText( _title, false, false );
        m_RarityTitle.GetTextComponent().color = _titleColor;

        for (int i = 0; i < _payouts.Count; i++)
        {
            GameObject template = Instantiate(m_TemplatePayoutView.gameObject) as GameObject;

            RewardGroup group = BingoPop.Get().m_rewardGroups.GetRewardGroup(_payouts[i].m_rewardGroup);
            int highestPayout;
            string payoutIconPath;
            
            // This covers both a null group and a group with no rewards for the current inventory;
            // both fall to the cash default.
            if(group != null && group.GetRewards(BingoPop.Get().Inventory).Count > 0)
            {
                Reward reward = group.GetRewards(BingoPop.Get().Inventory)[0];
                highestPayout = reward.QuantityMax;
                payoutIconPath = InventoryHelper.GetInventoryItemSpritePath(reward.ItemName, false);
            }
            else
            {
                highestPayout = 0;
                payoutIconPath = InventoryHelper.GetInventoryItemSpritePath("cash", false);
            }

            // The amount is floor(max × modifier), but at least 1. For example, 7 × 0.5 = 3.5
            // gives 3, and a missing group's 0 gives 1, so a row never shows 0. The loop index i
            // also picks the star and the striping.
            template.GetComponent<SpecialObjectPayoutView>().Setup(i, _silhouetteImage,
                Mathf.Max(Mathf.FloorToInt( highestPayout * payoutModifier ), 1), payoutIconPath );

            template.transform.SetParent( m_ObjectParent.transform, false );
        }

		m_TemplatePayoutView.gameObject.SetActive( false );
	}
}
