/*
 * Base for the rarity payout panels; Setup here only tints the background with _color, and both
 * subclasses call it before handling the title, payouts, items and modifier.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;

public class RarityPayoutPanelView : MonoBehaviour
{
    [SerializeField] public Image m_BG;

    public virtual void Setup( Color _color, Color _titleColor, string _title, string silhouetteImage, List<SpecialObjectItemPayout> _payouts, List<RDSpecialObjectItem> _items, float payoutModifier)
    {
        m_BG.color = _color;

    }
}
