/*
 * Fills a pirate-stage rarity panel. After the base tints the background, it sets the coloured
 * title and shows the first reward of the first payout's reward group, with its icon and a
 * quantity scaled by payoutModifier. It then clones the template once per item, loads each item
 * image into its clone, and hides the template so only the clones show.
 */
using Bingo.ReferenceData;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using UnityEngine;
using UnityEngine.UI;

public class PiratesRarityPayoutPanel : RarityPayoutPanelView
{
    [SerializeField] public BPText m_RarityTitle;
    [SerializeField] public GameObject m_ObjectParent;
    [SerializeField] public GameObject m_TemplatePayoutView;
    [SerializeField] public Image m_rewardIcon;
    [SerializeField] public Text m_quantity;

    public override void Setup(Color _color, Color _titleColor, string _title, string _silhouetteImage, List<SpecialObjectItemPayout> _payouts, List<RDSpecialObjectItem> _items, float payoutModifier)
    {
        base.Setup(_color, _titleColor, _title, _silhouetteImage, _payouts, _items, payoutModifier);

        m_RarityTitle.SetText( _title, false, false );
        m_RarityTitle.GetTextComponent().color = _titleColor;

        // Only _payouts[0] is read; any later payout entries do not affect this panel.
        if (_payouts.Count > 0)
        {
            RewardGroup rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup( _payouts[ 0 ].m_rewardGroup );

            if ( rewardGroup.GetRewards( BingoPop.Get().Inventory ).Count > 0 )
            {
                Reward reward = rewardGroup.GetRewards( BingoPop.Get().Inventory )[ 0 ];

                BingoPop.Get().Resources.LoadSprite( InventoryHelper.GetInventoryItemSpritePath( reward.ItemName, false ),
                    ( bool success, Sprite sprite ) =>
                    {
                        if ( success )
                        {
                            m_rewardIcon.sprite = sprite;
                        }
                    } );

                // Scales the reward's own quantity before it is read back for display. For
                // example, a quantity of 10 with a modifier of 1.5 sets 15.
                reward.SetQuantity( reward.GetQuantity() * payoutModifier );

                m_quantity.text = reward.GetQuantity().ToString();
            }
        }

        for (int i = 0; i < _items.Count; i++)
        {
            // payoutView is declared inside the loop body, so each load callback captures its own
            // clone rather than the last one.
            GameObject payoutView = Instantiate(m_TemplatePayoutView) as GameObject;
            BingoPop.Get().Resources.LoadSprite(_items[i].m_image, (bool success, Sprite sprite) =>
            {
                if (success)
                {
                    payoutView.GetComponent<Image>().sprite = sprite;
                }
            });


            // Passing false keeps the clone's local transform values instead of preserving its
            // world position under the new parent.
            payoutView.transform.SetParent(m_ObjectParent.transform, false);
        }

        m_TemplatePayoutView.SetActive(false);
    }
}
