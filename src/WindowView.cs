/*
 * Window frame built around a WindowController's content. InstantiateWindowView picks a prefab
 * path from the style, instantiates it from Resources under the scene canvas, optionally moves it
 * to a sibling index, and attaches the controller through SetController. The rest adds a title
 * background that hides when the title is empty, and a switch for the inherited background image.
 */
using UnityEngine;
using System;
using Velrilix.Framework;
using Velrilix.Framework.Casual;

public class WindowView : DialogView
{   static public string StyleDefaultPrefab = "Prefabs/Dialogs/WindowViewDefault";
    static public string StyleBoosterPrefab = "Prefabs/Dialogs/WindowViewBoosterEvent";
    static public string StyleLargePrefab = "Prefabs/Dialogs/LargeWindowView";
    static public string StyleLargeNarrowPrefab = "Prefabs/Dialogs/LargeNarrowWindowView";
    static public string StyleModalPrefab = "Prefabs/Dialogs/ModalView";
    static public string StyleFullscreenPrefab = "Prefabs/Dialogs/FullScreenWindowView";
    static public string StyleTallNarrowPrefab = "Prefabs/Dialogs/TallNarrowWindowView";
    static public string StyleLargeLTOPrefab = "Prefabs/Dialogs/WindowViewLTO";
    static public string StyleEmptyPrefab = "Prefabs/Dialogs/EmptyView";
    static public string StyleSmallPrefab = "Prefabs/Dialogs/SmallWindowView";

    public enum Style
    {
        Normal, Large, LargeNarrow, Modal, Booster, FullScreen, TallNarrow, LTO, Empty, Small
    }
    public enum WindowTheme
    {
        Default,
        HighStakes,
        Platinum,
        Green,
        GoneFishing,
        Unset
    }

    public GameObject titleBackground;
    public float titleBackgroundPadding = 0.5f;

    public static WindowView InstantiateWindowView(WindowController contentController, Style style = Style.Normal, WindowTheme windowTheme = WindowTheme.Default, int overrideSiblingIndex = -1)
    {
        GameObject viewObj;

        string prefab = StyleDefaultPrefab;

        // Normal, and any style without a case, use the default prefab.
        switch (style)
        {
        case Style.Booster:
            prefab = StyleBoosterPrefab;
            break;
        case Style.Large:
            prefab = StyleLargePrefab;
            break;
        case Style.LargeNarrow:
            prefab = StyleLargeNarrowPrefab;
            break;
        case Style.Modal:
            prefab = StyleModalPrefab;
            break;
        case Style.FullScreen:
            prefab = StyleFullscreenPrefab;
            break;
        case Style.TallNarrow:
            prefab = StyleTallNarrowPrefab;
            break;
        case Style.LTO:
            prefab = StyleLargeLTOPrefab;
            break;
        case Style.Empty:
            prefab = StyleEmptyPrefab;
            break;
        case Style.Small:
            prefab = StyleSmallPrefab;
            break;
        }

        viewObj = (GameObject) UnityEngine.Object.Instantiate(Resources.Load(prefab));
        // Passing false keeps the prefab's local layout. Unity appends the object as the last
        // child, drawing it above earlier siblings unless an index other than -1 moves it.
        viewObj.transform.SetParent(CasualSceneManager.GetCanvasTransform(), false);

        if(overrideSiblingIndex != -1)
        {
            viewObj.GetRectTransform().SetSiblingIndex(overrideSiblingIndex);
        }

        WindowView viewComponent = viewObj.GetComponent<WindowView>();

        // Links the controller and parents it under this view's content, so the controller's name
        // becomes the dialog content name.
        viewComponent.SetController(contentController);

        return viewComponent;
    }


    public override void Show(Animation animation = Animation.None, float delay = 0f, float animationDuration = DefaultAnimationDuration, int animationOptions = 0)
    {
        base.Show(animation, delay, animationDuration, animationOptions);
    }

    /// <summary>
    /// An empty title also hides the title background; a non-empty one leaves its active state
    /// unchanged.
    /// </summary>
    public override void SetTitle(string title)
    {
        if(string.IsNullOrEmpty(title) && titleBackground != null)
        {
            titleBackground.SetActive(false);
        }

        base.SetTitle(title);
    }

    /// <summary>
    /// Shows or hides the inherited background object; does nothing when none is assigned.
    /// </summary>
    public virtual void ShowStarburstBackground(bool show)
    {
        if (background != null)
        {
            background.gameObject.SetActive(show);
        }
    }
}
