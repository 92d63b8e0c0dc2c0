/*
 * Window that stacks daily bonus panels loaded from prefabs by panel type. Setup(view, panels)
 * replaces the type list and then calls Setup(view). That method stores the view, runs the base
 * Setup, builds the panels and fires OnOpen. OnClose fires when hiding completes, before the base
 * handler. ConstructPanels can run again at any time to rebuild. A Video entry is swapped for
 * Bingus when ads are unsupported on the platform, or for VideoUnavailable when no video ad can be
 * shown or no views remain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyBonusPopUp : WindowController
{
    public const string TitleText = "Bonus Cherries";
    public const string FeatureName = "increased_precieved_daily_bonus_value";

    public enum EPanelType
    {
        Cherry,
        Video,
        VideoUnavailable,
        Bingus
    }

    public Action OnOpen;
    public Action OnClose;
    public List<EPanelType> m_panels;

    /// <summary>
    /// Maps each panel type to its prefab path; a type not listed, or listed with an empty path, is
    /// skipped.
    /// </summary>
    private static Dictionary<EPanelType, string> ms_dictSupportedPanels = new Dictionary<EPanelType, string>()
    {
        {EPanelType.Cherry, DailyBonusCherryPanel.Prefab },
        {EPanelType.Video, DailyBonusVideoPanel.Prefab },
        {EPanelType.VideoUnavailable, DailyBonusVideoUnavailablePanel.Prefab },
        {EPanelType.Bingus, DailyBonusBingusPanel.Prefab},
    };

    DailyBonusView m_view;
    List<GameObject> panels = new List<GameObject>();

    public void Setup(DailyBonusView view)
    {
        m_view = view;
        // The base window setup runs before any panel is created and parented under this window.
        Setup();
        ConstructPanels();

        OnOpen?.Invoke();
    }

    protected override void OnHideComplete()
    {
        OnClose?.Invoke();
        base.OnHideComplete();
    }

    public void Setup(DailyBonusView view, IEnumerable<EPanelType> panels)
    {
        if (m_panels == null)
            m_panels = new List<EPanelType>();
        else
            m_panels.Clear();

        m_panels.AddRange(panels);
        Setup(view);
    }

    public void ConstructPanels()
    {
        if (m_panels == null)
            return;

        // Panel objects from an earlier build are destroyed before the list is rebuilt.
        foreach (var panel in panels)
        {
            GameObject.Destroy(panel);
        }

        for (int i = 0; i < m_panels.Count; ++i)
        {
            EPanelType panelType = m_panels[i];

            // The type is swapped only for this build; m_panels keeps Video, so a later rebuild
            // checks the ad state again.
            if (panelType == EPanelType.Video)
            {
                if (!BingoPop.Get().adController.IsCurrentPlatformSupported())
                {
                    panelType = EPanelType.Bingus;
                }
                else
                {
                    bool adUnavailable = !BingoPop.Get().adController.CanDisplayAds(AdsController.WatchType.Video);
                    int videoViewsRemaining = BingoPop.Get().userController.VideoAdCherryViewsRemaining();
                    if (adUnavailable || videoViewsRemaining <= 0)
                    {
                        panelType = EPanelType.VideoUnavailable;
                    }

                }
            }
            if (!ms_dictSupportedPanels.ContainsKey(panelType))
                continue;

            string sPrefabPath = ms_dictSupportedPanels[panelType];

            if (string.IsNullOrEmpty(sPrefabPath))
                continue;

            // Each prefab must have an IDailyBonusPanel component on its root, or the InitPanel
            // call below throws.
            GameObject panel = Instantiate(Resources.Load(sPrefabPath, typeof(GameObject))) as GameObject;
            panels.Add(panel);
            // Passing false keeps the prefab's own layout values under this window.
            panel.GetRectTransform().SetParent(gameObject.GetRectTransform(), false);

            IDailyBonusPanel controller = panel.GetComponent<IDailyBonusPanel>();
            controller.InitPanel(this);
        }
    }

    public override void Show(float delay = 0f)
    {
        base.Show(delay);
    }

    public override void Hide(float delay = 0f)
    {
        base.Hide(delay);
    }

}
