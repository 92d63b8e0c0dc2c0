using System;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Library.Animation;
using UnityEngine;

/// <summary>
/// ViewStackController - A controllers responsibility is to load transition
///  to a new ViewController(UIView's Main Script).  The ViewStackController
///  will ask for an instance of the new view, load it, and tell the OldView
///  to transition it's ViewController off the view stack.
/// </summary>
public class ViewStackController : CasualSceneManager
{
    public enum Event
    {
        LoadComplete,
    };

    private Dictionary<string, StackableViewController> views = new Dictionary<string, StackableViewController>();
    private Dictionary<string, StackableViewData> viewData = new Dictionary<string, StackableViewData>();

    private string loadingScene = string.Empty;
    private string currentViewPath = string.Empty;
    private string nextViewPath = string.Empty;

    private StackableViewController currentView;
    private StackableViewController loadedView;
    private bool wasViewAnimated = false;

    /// <summary>
    /// Allows the stack controller to not pop back if the specified view is currently the top view of the UKViewStack
    /// </summary>
    /// <param name="viewName">Scene name.</param>
    public bool IsLastView(string viewName)
    {
        return currentViewPath == viewName;
    }

    private Action<bool> m_onSceneLoaded;

    public void TransitionTo(string scene, bool animated = true, Action<bool> onSceneLoaded = null, bool allowReload = false)
    {
        // Compared with the last requested path, not the loaded one. A repeat request for a scene
        // is therefore refused even after it has loaded, unless allowReload is set.
        if (nextViewPath == scene && allowReload == false)
        {
            Debug.Log("Skipping double call to go to view: " + scene);
            if (onSceneLoaded != null)
            {
                onSceneLoaded(false); // false here means no load complete was actually executed.
            }
            return;
        }

        // Only one callback is held. A newer request replaces the earlier one, which is then never
        // called.
        m_onSceneLoaded = onSceneLoaded;
        nextViewPath = scene;
        wasViewAnimated = animated;

        // Queued dialogs are dropped before the scene changes.
        DialogController.ClearAllQueues();
        LoadScene(scene);
    }

    public void RegisterViewController(StackableViewController view)
    {
        loadedView = view;
        // Stored under the pending path, so this must run after TransitionTo and before the next
        // TransitionTo.
        views[nextViewPath] = view;
    }

    protected override bool OnSceneLoaded()
    {
        if (base.OnSceneLoaded())
        {
            return true;
        }

        // When the base call does not handle the load, the old view transitions out first and the
        // base call is repeated. The new view is finished only if that repeat returns true.
        StackableViewController oldView = null;
        if (m_ActiveSceneController != null)
        {
            oldView = m_ActiveSceneController.gameObject.GetComponent<StackableViewController>();
        }

        if (oldView != null)
        {
            oldView.TransitionOut(() =>
            {
                if (base.OnSceneLoaded())
                {
                    FinishLoadingStackableView(wasViewAnimated);
                }
            }, wasViewAnimated);
        }
        else
        {
            if (base.OnSceneLoaded())
            {
                FinishLoadingStackableView(wasViewAnimated);
            }
        }

        return true;
    }

    private void FinishLoadingStackableView(bool useAnimations)
    {
        StackableViewController newView = m_ActiveSceneController.gameObject.GetComponent<StackableViewController>();
        // Memory is tidied before the new view transitions in.
        TidyMemory();
        newView.TransitionIn(null, useAnimations);
    }

    public void OnLoadViewComplete(bool success)
    {
        if (success)
        {
            // Throws KeyNotFoundException if no view was registered for the pending path.
            StackableViewController toView = views[nextViewPath];
            StackableViewController fromView = currentView;
            currentView = toView;

            if (fromView == null || String.IsNullOrEmpty(fromView.LastBackgroundSprite))
            {
                toView.LastBackgroundSprite = StackableViewController.DefaultBackgroundSprite;
                toView.BackgroundOffset = Vector3.zero;
            }
            else
            {
                // The new view's last background is the old view's current one, and its offset
                // carries over.
                toView.LastBackgroundSprite = fromView.CurrentBackgroundSprite;
                toView.BackgroundOffset = fromView.BackgroundOffset;
            }

            if (fromView != null)
            {
                // The old view finishes transitioning out before the new one starts. Memory is
                // tidied and the callback fires with true only after both are done.
                fromView.TransitionOut(() =>
                {
                    toView.TransitionIn(() =>
                    {
                        TidyMemory();
                        if (m_onSceneLoaded != null)
                        {
                            m_onSceneLoaded(true);
                        }
                    }, wasViewAnimated);
                }, wasViewAnimated);
            }
            else
            {
                toView.TransitionIn(() =>
                {
                    TidyMemory();
                    if (m_onSceneLoaded != null)
                    {
                        m_onSceneLoaded(true);
                    }
                }, wasViewAnimated);
            }
        }
    }

    private AsyncOperation levelLoadingOperation;

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
    }

    private void TidyMemory()
    {
        // UnloadUnusedAssets runs asynchronously, while GC.Collect blocks for a full collection.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}

/// <summary>
/// StackableViewData - Uniqueifier of a view.  Scene name is something
///  we can change if needed, however using the SceneName we can easily
///  hook our scene name to the AssetBundleIndex and ensure we downloaded
///  all the assets we need.  By keying against the scene name we can
///  also ensure we don't add a scene to the stack twice.
/// </summary>
internal class StackableViewData
{
    public string scene;
}
