/*
 * Row for a dauber assembled from fragments. The list calls Initialize before Start, which turns
 * off the style prefab and records whether the dauber is in an active collection event. SetDauber
 * adds a FragmentDauberView and records the last-seen progress as a baseline. UpdateState runs the
 * base logic and may override it with BuildingFragments; it then updates the fill, the
 * notification icon, a one-time completion pop and the event banner.
 */
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Library.Animation;

public class FragmentDauberListViewItem : DauberListViewItem
{
    public GameObject eventBanner;
    public GameObject notificationIcon;
    public FragmentDauberView m_dauberView;

    /// <summary>
    /// Progress at which the completion pop last played, or the baseline from SetDauber.
    /// </summary>
    private float m_previousQuantity;
    private bool m_isActive;

    public void Initialize(bool isActive)
    {
        usesDauberStyleDauberPrefab = false;
        m_isActive = isActive;
    }

    protected override void SetDauber()
    {
        base.SetDauber();

        var fragmentDauberGO = (GameObject)Instantiate(Resources.Load(FragmentDauberView.prefab));
        fragmentDauberGO.transform.SetParent(this.daubAnchor.transform, false);

        m_dauberView = fragmentDauberGO.GetComponent<FragmentDauberView>();
        m_dauberView.Initialize(Dauber.inventoryName);

        if (this.dauberInventoryItem == null)
        {
            this.dauberInventoryItem = (BingoPop.Get().Inventory.GetItem(Dauber.inventoryName) as DauberItem);
        }

        // Start calls SetDauber before UpdateState, so a dauber that is already complete matches
        // this baseline and does not pop on open.
        m_previousQuantity = DauberItem.LastSeenQuantity(dauberInventoryItem);
    }

    public override void UpdateState()
    {
        base.UpdateState();

        float quantity = DauberItem.LastSeenQuantity(this.dauberInventoryItem);
        // BuildingFragments applies when there is no inventory item, or when progress is below
        // complete and the player either owns none or the item has the fragment-progress trait; it
        // overrides the state the base chose.
        if (this.dauberInventoryItem == null || ((this.dauberInventoryItem.Quantity < 1 || this.dauberInventoryItem.HasFragmentProgressTrait()) && quantity < DauberItem.CompleteDauberProgress))
        {
            if (Dauber.currency == "fragment")
            {
                SetState(State.BuildingFragments);
            }
        }

        m_dauberView.SetFillAmount(quantity, false, null);
        UpdateNotificationIcon();

        // The pop plays only when progress has changed since the last recorded value and has
        // reached complete; the greyed layer is also hidden.
        if (quantity != m_previousQuantity && quantity >= DauberItem.CompleteDauberProgress)
        {
            m_dauberView.dauberGreyedImage.enabled = false;
            VelrilixAnim.Get().PopAndJiggle(m_dauberView.dauberImage.gameObject, 0.6f, null, 0.6f);
            m_previousQuantity = quantity;
        }

        // The banner shows only while the dauber is incomplete and belongs to an active event.
        eventBanner.SetActive(quantity < DauberItem.CompleteDauberProgress && m_isActive);
    }

    void UpdateNotificationIcon()
    {
        float quantity = 0;
        float constructionProgress = 0;

        if (this.dauberInventoryItem != null)
        {
            quantity = DauberItem.LastSeenQuantity(this.dauberInventoryItem);
            constructionProgress = this.dauberInventoryItem.GetConstructionProgress();
        }

        // The icon shows when last-seen progress differs from actual construction progress;
        // without an inventory item both are 0, so it stays hidden.
        notificationIcon.SetActive(quantity != constructionProgress);
    }
}
