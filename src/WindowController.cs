/*
 * Base controller for windows. InstantiateWindowController loads a content prefab, resolves its
 * theme, builds the surrounding WindowView by style and moves listed objects into its foreground.
 * While the window is active, Update polls network status and hides an online-only window when the
 * device goes offline. Show and Hide wrap the base calls with HUD ordering and a guard against
 * repeated hides, and Unity events fire when a show completes and when a hide starts.
 */
using UnityEngine;
using System;

public class WindowController : DialogController
{
    public enum HudVisibility {
        None,
        StoreHud
    }

    public HudVisibility showHUDItems = HudVisibility.None;
    public GameObject[] objectsForForegroundOnInstantiate;
    public WindowView.Style windowStyle = WindowView.Style.Normal;
    public WindowView.WindowTheme windowtheme = WindowView.WindowTheme.Default;

    public bool RequiresInternet=false;

    private bool isHiding = false;
    /// <summary>
    /// Starts false, so a device already offline at start is noticed only by the forced refresh in
    /// Show.
    /// </summary>
    private bool lastOnlineStatus;
    private float timeSinceLastCheck;

    #region Unity Events

    public UnityEngine.Events.UnityEvent OnShowComplete_Event = new UnityEngine.Events.UnityEvent();
    public UnityEngine.Events.UnityEvent OnHideStarted_Event = new UnityEngine.Events.UnityEvent();

    #endregion Unity Events

    /// <summary>
    /// Loads contentPrefab from Resources, instantiates it and builds a WindowView around its
    /// controller. The theme argument wins unless it is Unset; otherwise the controller's own theme
    /// is used, and Unset falls back to Default. An Unset argument with a prefab theme of Platinum
    /// gives Platinum. Returns null when the prefab has no WindowController.
    /// </summary>
    public static WindowController InstantiateWindowController(string contentPrefab, int overrideSiblingIndex = -1, WindowView.WindowTheme windowTheme = WindowView.WindowTheme.Unset)
    {
        GameObject viewObj = (GameObject) UnityEngine.Object.Instantiate(Resources.Load(contentPrefab));
        WindowController controller = viewObj.GetComponent<WindowController>();

        if (null == controller)
        {
            Debug.LogError("Controller for prefab not created: " + contentPrefab);
            return null;
        }
        if (windowTheme != WindowView.WindowTheme.Unset)
        {
            controller.windowtheme = windowTheme;
        }
        if (controller.windowtheme == WindowView.WindowTheme.Unset)
        {
            controller.windowtheme = WindowView.WindowTheme.Default;
        }
        

        WindowView view = WindowView.InstantiateWindowView(controller, controller.windowStyle, controller.windowtheme, overrideSiblingIndex);
        view.title.SetActive(false);

        // Each listed object is reparented into the view's foreground.
        if (controller.objectsForForegroundOnInstantiate != null && controller.objectsForForegroundOnInstantiate.Length > 0)
        {
            for (int i = 0; i < controller.objectsForForegroundOnInstantiate.Length; ++i)
            {
                view.AddToForeground(controller.objectsForForegroundOnInstantiate[i]);
            }
        }

        return controller;
    }

    public override void Setup() {
        base.Setup();
    }

    public void SetOnlineOnly(bool onlyShowOnline)
    {
        RequiresInternet = onlyShowOnline;
    }

    /// <summary>
    /// Going offline hides an online-only window at once after showing the warning; Hide's guard
    /// stops later checks from hiding it twice.
    /// </summary>
    public void NetworkStatusChanged(bool status)
    {
        if(!status && RequiresInternet)
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
            Hide(0);
        }
    }

    protected override void Update()
    {
        timeSinceLastCheck += Time.deltaTime;
        // Check every 1/2 second.
        if (timeSinceLastCheck > (600.0f / 1200.0f))
        {
            RefreshOnlineStatus();
            timeSinceLastCheck = 0;
        }

        base.Update();
    }

    void RefreshOnlineStatus(bool forceRefresh = false)
    {
        // A missing app singleton counts as offline. Only a change from the last status, or a
        // forced refresh, calls NetworkStatusChanged.
        bool bNetworkStatus = BingoPop.Get() != null && BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid();
        if (forceRefresh || bNetworkStatus != lastOnlineStatus)
        {
            lastOnlineStatus = bNetworkStatus;
            NetworkStatusChanged(bNetworkStatus);
        }
    }

    public override void Show(float delay = 0f)
    {
        if (BingoPop.Get() != null)
        {
            RefreshOnlineStatus(true);

            if (showHUDItems == HudVisibility.StoreHud)
            {
                BingoPop.Get().hudItemController.BringItemsToFront();
            }
        }

        base.Show(delay);
    }

    public override void Hide(float delay = 0f)
    {
        // Calls made while a hide is running return early, so OnHideStarted_Event fires once per
        // hide.
        if (isHiding)
        {
            return;
        }
        OnHideStarted_Event.Invoke();
        isHiding = true;

        base.Hide(delay);
    }

    /// <summary>
    /// Clears the guard and sends back the HUD items that Show brought to the front for StoreHud
    /// windows.
    /// </summary>
    protected override void OnHideComplete()
    {
        isHiding = false;

        if (BingoPop.Get() != null && showHUDItems == HudVisibility.StoreHud)
        {
            BingoPop.Get().hudItemController.SendItemsToBack();
        }

        base.OnHideComplete();
    }

    /// <summary>
    /// Windows that hold something to release when destroyed override this.
    /// </summary>
    public virtual void OnDestroy()
    {
    }

    public override void OnViewShown(DialogView view)
    {
        base.OnViewShown(view);

        OnShowComplete_Event.Invoke();
    }

} //class WindowController
