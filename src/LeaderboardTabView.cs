/*
 * A single tab button. Setup sets the label and stores a selection callback. SetSelected shows
 * either the selected image or the unselected image. OnTabSelected passes this tab to the stored
 * callback, so a click before Setup does nothing.
 */
using Bingo.ReferenceData;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardTabView : MonoBehaviour
{
    public Image m_selectedTabImage;
    public Image m_unselectedTabImage;
    public BPText m_tabText;

    protected Action<LeaderboardTabView> m_onTabSelected;

    public void Setup(string tabText, Action<LeaderboardTabView> onTabSelected)
    {
        m_tabText.SetText(tabText);
        m_onTabSelected = onTabSelected;
    }

    public void SetSelected(bool selected)
    {
        m_selectedTabImage.gameObject.SetActive(selected);
        m_unselectedTabImage.gameObject.SetActive(!selected);
    }

    public void OnTabSelected()
    {
        if (m_onTabSelected != null)
        {
            m_onTabSelected.Invoke(this);
        }
    }
}
