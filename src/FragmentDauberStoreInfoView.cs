/*
 * Store popup that shows a dauber's construction progress as a percentage and as a
 * FragmentDauberView fill. Initialize must run before the window is shown, because OnViewShown
 * uses the dauber view it creates. When the window is shown, the fill animates only if progress
 * differs from the last-seen value stored through DauberItem, and that value is then updated. On
 * reaching near-full, DauberFillCompletion flashes the effect, hides the window and refreshes the
 * parent list item.
 */
using UnityEngine.UI;
using UnityEngine;
using Bingo.ReferenceData;

public class FragmentDauberStoreInfoView : WindowController
{

    public Transform dauberViewParent;
    public Text progressText;
    public static string prefab = "Prefabs/LobbyView/Store/FragmentDauberStoreInfoView";

    FragmentDauberView m_dauberView;
    DauberItem m_dauberItem;
    float quantity;
    float lastSeenQuantity;
    DauberListViewItem m_parentListViewItem;

    public void Initialize(DauberItem dauberItem, string itemRef, DauberListViewItem parentListViewItem)
    {
        m_dauberItem = dauberItem;
        m_parentListViewItem = parentListViewItem;

        // Progress at or above CompleteDauberProgress counts as full. The text truncates, so 0.456
        // shows "45%", and a null item shows 0%.
        float progress = m_dauberItem != null ? m_dauberItem.GetConstructionProgress() : 0;
        if(progress >= DauberItem.CompleteDauberProgress)
        {
            progress = 1;
        }
        progress = Mathf.Clamp(progress, 0, 1);
        progressText.text = ((int)(progress * 100)) + "%";

        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(FragmentDauberView.prefab));
        go.transform.SetParent(dauberViewParent, false);
        m_dauberView = go.GetComponent<FragmentDauberView>();
        m_dauberView.Initialize(itemRef);
    }

    public override void OnViewShown(DialogView view)
    {
        base.OnViewShown(view);

        // With a null item both values keep their default of 0, so nothing animates.
        if (m_dauberItem != null)
        {
            quantity = m_dauberItem.GetConstructionProgress();
            lastSeenQuantity = DauberItem.LastSeenQuantity(m_dauberItem);
        }

        if (lastSeenQuantity != quantity)
        {
            float progress = m_dauberItem != null ? m_dauberItem.GetConstructionProgress() : 0;
            if(progress >= DauberItem.CompleteDauberProgress)
            {
                progress = 1;
            }
            m_dauberView.SetFillAmount(progress, true, DauberFillCompletion);
            // Stores the capped value rather than the raw quantity, so anything at or above
            // CompleteDauberProgress is saved as 1.
            DauberItem.SetLastSeenQuantity(m_dauberItem, progress);
            // A fill short of complete refreshes the parent right away; a complete one refreshes
            // it only after the completion animation.
            if(m_parentListViewItem != null && m_dauberView.m_currentFillAmount < DauberItem.CompleteDauberProgress)
            {
                m_parentListViewItem.UpdateState();
            }
        }
    }

    public void DauberFillCompletion()
    {
        // Only a fill of 0.99 or more plays the effect: 0.5 s to opaque white, then a 0.8 s fade
        // to transparent. After that the window hides and the parent item refreshes.
        if (m_dauberView.m_currentFillAmount >= 0.99f)
        {
            var imageAnimation = Velrilix.Library.Animation.VelrilixAnim.Get().GenerateChangeColor(m_dauberView.dauberEffect, new Color(1f, 1f, 1f, 1f), 0.5f, null, 0f, Velrilix.Library.Animation.VelrilixAnimEaseType.EaseOutCubic);
            var imageFadeAway = Velrilix.Library.Animation.VelrilixAnim.Get().GenerateChangeColor(m_dauberView.dauberEffect, new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), 0.8f, null, 0f, Velrilix.Library.Animation.VelrilixAnimEaseType.EaseInCubic);

            var chain = new Velrilix.Library.Animation.VelrilixAnimChain(0f, 0f);
            chain.Append(imageAnimation, imageFadeAway);
            chain.OnComplete = delegate {
                Hide();
                if(m_parentListViewItem != null)
                {
                    m_parentListViewItem.UpdateState();
                }
            };

            Velrilix.Library.Animation.VelrilixAnim.Get().AddAnimation(chain);
        }
    }
}
