/*
 * A summary card that shows an icon and a title for one kind of winnings. Setup stores the icon
 * and text choices, and Initialize must follow it: Initialize places the card, sets the icon, and
 * builds the title from rewards already added. The title shows collection points, a singular or
 * plural count, or plain text.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Core;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;

public class GameSummaryWinningsView : GameSummaryCardView
{
    public BPText amountTitle;
    public BPText title;
    public bool extraCallsContext;
    public int order;
    public BPDynamicImage image;

    private string _iconName;
    private string _text;
    private string _pluralText;
    private bool _useCount;
    private string _collection;

    public void Setup(string iconName, string text, string pluralText = "", bool useCount = false, string collectionName = "")
    {
        _iconName = iconName;
        _text = text;
        _pluralText = pluralText;
        _useCount = useCount;
        _collection = collectionName;
    }

    public override void Initialize(GameObject parent, Transform startingTransform)
    {
        AddToParent(parent, startingTransform);
        SetIcon();
        SetTitle();
    }

    /// <summary>
    /// Fills the parent's next free medal slot, indexed by how many medals it already holds.
    /// medalTransforms therefore needs more entries than the number of medals added so far.
    /// </summary>
    public void InitializeAsMedal(GameSummaryWinningsView parent, string iconName)
    {
        _iconName = iconName;

        transform.SetParent(parent.medalTransforms[parent.medals.Count], false);
        transform.localPosition = Vector3.zero;

        SetIcon();

        parent.medals.Add(gameObject);
    }

    private void SetTitle()
    {
        try
        {
            // Collection mode sums the catalog points of each reward's item and skips items
            // missing from the catalog. For example, items worth 5 and 10 show "15" and "Points".
            if (!string.IsNullOrEmpty(_collection))
            {
                int totalPoints = 0;
                foreach (var reward in rewards)
                {
                    RDCollectionItem collectionItem = null;
                    if (BingoPop.Get() != null)
                    {
                        collectionItem = BingoPop.Get().Catalogs.GetCollectionItem(reward.m_rewardData.ItemName);
                    }

                    if (collectionItem == null)
                    {
                        continue;
                    }

                    totalPoints += collectionItem.points;
                }

                amountTitle.SetText(totalPoints.ToString());
                title.SetText("Points", true);
            }
            else if (_useCount && amountTitle != null && title != null)
            {
                amountTitle.SetText(rewardCount.ToString());
                // The singular text is used only for exactly one reward; zero uses the plural.
                title.SetText(rewardCount == 1 ? _text : _pluralText);
            }
            else
            {
                title.SetText(_text);
            }
        }
        catch (System.Exception ex)
        {
            // Any failure while setting the title is logged as a warning, leaving the title as far
            // as it got.
            Debug.LogWarning("caught: " + ex);
        }
    }

    private void SetIcon()
    {
        image.SetBaseSprite(_iconName);
    }
}
