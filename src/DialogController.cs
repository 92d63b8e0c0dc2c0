/*
 * Base controller that drives a DialogView, pushing its settings to the view on show and hide, and
 * shows dialogs one at a time through named static queues. ShowInQueue appends a dialog and shows
 * it only when it is the sole entry. When the view reports it has hidden, OnHideComplete runs the
 * hidden callback, shows the next queued dialog and destroys this object. Setup should precede
 * Start and Show, and SetChildView must assign a view before Show, Hide or most view utilities.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DialogController : MonoBehaviour
{
    /// <summary>
    /// Unset keeps the view's own setting; False or True overwrite it in Show or Hide.
    /// </summary>
    public enum ConditionalBool
    {
        Unset = -1,
        False = 0,
        True = 1
    }

    DialogView view;

    /// <summary>
    /// Queue this dialog was added to; stays empty when shown directly, so its completion advances
    /// only a queue registered under the empty key.
    /// </summary>
    [HideInInspector]
    public string currentQueue = string.Empty;

    public ConditionalBool showOverlay = ConditionalBool.Unset;
    public ConditionalBool showCloseButton = ConditionalBool.Unset;
    public ConditionalBool showBackButton = ConditionalBool.Unset;

    public bool localized = false;
    public string title;
    /// <summary>
    /// Static and shared by all dialogs; the head of each list is the dialog currently shown.
    /// </summary>
    protected static Dictionary<string, List<DialogController>> DialogViewQueues = new Dictionary<string, List<DialogController>>();
    protected GameFlowStep activeGameFlowStep;

    public DialogView.Animation showAnimation;
    public float showAnimationDuration = 0.3f;
    public ConditionalBool animateOverlayOnShow = ConditionalBool.Unset;
    public ConditionalBool autoSeamlessOverlay = ConditionalBool.Unset;

    public DialogView.Animation hideAnimation;
    public float hideAnimationDuration = 0.3f;
    public ConditionalBool animateOverlayOnHide = ConditionalBool.Unset;
    public Action onDialogHidden;
    public bool bDisableSoundEvents = false;
    private bool bIsSetup = false;
    private bool m_closeOnExitKey;

    /// <summary>
    /// Example: "default" holds A; adding B makes the count 2, so B waits until A hides and
    /// ShowNextInQueue shows it.
    /// </summary>
    public static void ShowInQueue(DialogController dialogController, string queueKey = "default")
    {
        dialogController.currentQueue = queueKey;

        if (DialogViewQueues.ContainsKey(queueKey))
        {
            List<DialogController> dialogViews = DialogViewQueues[queueKey];
            // dialogViews is the same list object, so the count check below already includes the
            // new entry.
            DialogViewQueues[queueKey].Add(dialogController);

            if (dialogViews.Count == 1)
            {
                dialogController.Show();
            }
        }
        else
        {
            List<DialogController> newDialogViewQueue = new List<DialogController>();
            newDialogViewQueue.Add(dialogController);

            DialogViewQueues.Add(queueKey, newDialogViewQueue);
            dialogController.Show();
        }
    }

    /// <summary>
    /// Dialogs already showing stay up; when they hide, ShowNextInQueue finds no queue and shows
    /// nothing.
    /// </summary>
    public static void ClearAllQueues()
    {
        if (DialogViewQueues != null)
        {
            DialogViewQueues.Clear();
        }
    }

    public static void ClearQueue(string queue)
    {
        if (DialogViewQueues.ContainsKey(queue))
        {
            DialogViewQueues.Remove(queue);
        }
    }

    /// <summary>
    /// Removes the head, the dialog that just hid, and shows the new head if one exists. An emptied
    /// list stays registered, so the next ShowInQueue on that key shows at once.
    /// </summary>
    public static void ShowNextInQueue(string queue)
    {
        if (DialogViewQueues.ContainsKey(queue))
        {
            List<DialogController> dialogViews = DialogViewQueues[queue];
            if (dialogViews.Count == 1)
            {
                dialogViews.RemoveAt(0);
            }
            else if (dialogViews.Count > 1)
            {
                dialogViews.RemoveAt(0);
                dialogViews[0].Show();
            }
        }
    }

    /// <summary>
    /// Hides the head immediately without animating its overlay and marks the next for a seamless
    /// overlay. The advance itself happens when that hide completes, through OnHideComplete and
    /// ShowNextInQueue.
    /// </summary>
    public static void SwapToNextInQueue(string queue)
    {
        if (DialogViewQueues.ContainsKey(queue))
        {
            List<DialogController> dialogViews = DialogViewQueues[queue];
            if (dialogViews.Count > 1)
            {
                dialogViews[1].autoSeamlessOverlay = ConditionalBool.True;
                dialogViews[0].animateOverlayOnHide = ConditionalBool.False;
                dialogViews[0].Hide(0);
            }
        }
    }

    public string TranslationKey
    {
        get
        {
            return null;
        }
    }

    public virtual void Awake()
    {
        if (view != null)
        {
            view.SetParentController(this);
        }
    }

    public bool IsSetup()
    {
        return bIsSetup;
    }

    public void SetActiveGameFlow(GameFlowStep gameFlowStep)
    {
        activeGameFlowStep = gameFlowStep;
    }

    public bool IsGameFlowStep()
    {
        return activeGameFlowStep != null;
    }

    public virtual void Setup()
    {
        bIsSetup = true;
    }

    public void SetChildView(DialogView _childView)
    {
        view = _childView;
        view.SetParentController(this);
    }

    /// <summary>
    /// A second callback replaces the first after the log message; only one is ever invoked.
    /// </summary>
    public void SetOnHidden(Action OnHidden)
    {
        if (onDialogHidden != null)
        {
            Debug.Log("Error multiple OnHidden callbacks is not permitted!");
        }

        onDialogHidden = OnHidden;
    }

    public virtual void OnViewShown(DialogView view)
    {
        OnShowComplete();
    }

    public virtual void OnViewHidden(DialogView view)
    {
        OnHideComplete();
    }

    protected virtual void OnShowComplete()
    {
        // nothing in here
    }

    /// <summary>
    /// Order: callback, then next queued dialog, then destroy; an override that skips base loses
    /// both the queue advance and the destroy.
    /// </summary>
    protected virtual void OnHideComplete()
    {
        if (onDialogHidden != null)
        {
            onDialogHidden();
        }

        ShowNextInQueue(currentQueue);
        Destroy(gameObject);
    }

    public virtual bool ShouldSkip()
    {
        return false;
    }

    public virtual void Start()
    {
        RefreshCulture();

        if (!bIsSetup)
        {
            Debug.Log("ERROR DIALOG CREATED WITHOUT SETUP BEING CALLED!! " + gameObject.name);
        }
    }

    public virtual void Show()
    {
        Show(0.0f);
    }
    /// <summary>
    /// Missing Setup only logs; the dialog still shows. Overrides reach the view before view.Show
    /// so they apply to this showing.
    /// </summary>
    public virtual void Show(float delay)
    {
        if (!bIsSetup)
        {
            Debug.Log("Setup not called on DialogController: " + this);
        }

        RefreshTitle();

        if (showOverlay != ConditionalBool.Unset)
        {
            view.showOverlay = (showOverlay == ConditionalBool.True);
        }
        if (showCloseButton != ConditionalBool.Unset)
        {
            view.showCloseButton = (showCloseButton == ConditionalBool.True);
        }
        if (showBackButton != ConditionalBool.Unset)
        {
            view.showBackButton = (showBackButton == ConditionalBool.True);
        }

        if (animateOverlayOnShow != ConditionalBool.Unset)
        {
            view.animateOverlayOnShow = (animateOverlayOnShow == ConditionalBool.True);
        }
        if (autoSeamlessOverlay != ConditionalBool.Unset)
        {
            view.autoSeamlessOverlay = (autoSeamlessOverlay == ConditionalBool.True);
        }

        view.Show(showAnimation, delay, showAnimationDuration);

        if (!bDisableSoundEvents)
        {
            BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewShow);
        }
    }

    public virtual void Hide(float delay = 0)
    {
        // Only the overlay-hide override is pushed here; the others were applied in Show.
        if (animateOverlayOnHide != ConditionalBool.Unset)
        {
            view.animateOverlayOnHide = (animateOverlayOnHide == ConditionalBool.True);
        }

        view.Hide(hideAnimation, delay, 0.3f);

        if (!bDisableSoundEvents)
        {
            BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewHide);
        }
    }

    public void SetTitle(string title, bool localized)
    {
        this.title = title;
        this.localized = localized;
        RefreshTitle();
    }

    private void RefreshCulture()
    {
		RefreshTitle();
    }

    /// <summary>
    /// When localized, title is treated as a key and passed through LM.Text.
    /// </summary>
    private void RefreshTitle()
    {
        // Both branches skip the call while no view has been assigned.
        if (localized && view != null)
        {
            view.SetTitle(LM.Text(title));
        }
        else if (view != null)
        {
            view.SetTitle(title);
        }
    }

    #region View Utilities

    public RectTransform GetViewTransform()
    {
        return view.transform as RectTransform;
    }

    public RectTransform GetContentTransform()
    {
        return view.content.transform as RectTransform;
    }

    public void SetAlwaysOnTop()
    {
        // Each call adds another AlwaysOnTop component.
        view.gameObject.AddComponent<AlwaysOnTop>();
    }

    public void AddToForeground(GameObject gameObj)
    {
        if (view != null)
        {
            view.AddToForeground(gameObj);
        }
    }

    public void InstantiateInForground(string foregroundPrefab)
    {
        // A missing path makes Resources.Load return null, and Instantiate then throws.
        GameObject gameobj = (GameObject)Instantiate(Resources.Load(foregroundPrefab));
        AddToForeground(gameobj);
    }

    public void ToggleContentMask(bool masked)
    {
        // Both Mask and Image must exist on the content object; they are switched together.
        UnityEngine.UI.Mask mask = view.content.GetComponent<UnityEngine.UI.Mask>();
        UnityEngine.UI.Image image = view.content.GetComponent<UnityEngine.UI.Image>();
        mask.enabled = masked;
        image.enabled = masked;
    }

    public void CloseDialog()
    {
        Hide(0.0f);
        // This click sound ignores bDisableSoundEvents, unlike the window sounds in Show and Hide.
        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnButtonClick);
    }

    public void SetBackButtonAsCloseButton()
    {
        // The back button now hides the dialog just as the close button does.
        view.m_backButtonCallback = CloseDialog;
    }

    /// <summary>
    /// Makes the back button return the given state controller to its default state (the caller
    /// passes the controller to Setup).
    /// </summary>
    public BDWindowStateControllerBackButton AddStateControllerComponentToBackButton()
    {
        return view.backButton.gameObject.AddComponent<BDWindowStateControllerBackButton>();
    }

    public void SetCloseButtonEnabled(bool enabled)
    {
        view.closeButton.gameObject.GetComponent<UnityEngine.UI.Button>().interactable = enabled;
    }

    [Obsolete]
    public virtual void SetTitleActive(bool titleActive)
    {
        view.title.SetActive(titleActive);

        WindowView windowView = view as WindowView;
        if (windowView != null)
        {
            windowView.titleBackground.SetActive(titleActive);
        }
    }

    [Obsolete]
    public void SetTitle(string title)
    {
        view.SetTitle(title);
    }

    public void SetBackgroundSprite(Sprite frameSprite)
    {
        view.background.image.sprite = frameSprite;
    }

    public void SetTitleBackgroundSprite(Sprite headerSprite)
    {
        WindowView windowView = view as WindowView;
        if (windowView != null)
        {
            windowView.titleBackground.GetComponent<BPDynamicImage>().image.sprite = headerSprite;
        }
    }

    public void ShowStarburstBackground(bool active)
    {
        WindowView windowView = view as WindowView;
        if (windowView != null)
        {
            windowView.ShowStarburstBackground(active);
        }
    }

    public void SetOverlayColor(Color color)
    {
        view.overlayColor = color;
    }

    public void SetViewAsLastSibling()
    {
        view.transform.SetAsLastSibling();
    }
    #endregion

    /// <summary>
    /// Escape closes the dialog when this object is in front of all overlays or its view is the top
    /// dialog.
    /// </summary>
    public void CheckForEscape()
    {
        if (InputHelper.isEscapedPressed())
        {
            OverlayManager manager = BingoPop.Get().overlayManager;

            if (manager.IsObjectInFrontOfAllOverlays(gameObject))
            {
                CloseDialog();
            }
            else if (manager.IsTopDialog(view))
            {
                CloseDialog();
            }
        }
    }

    protected virtual void Update() {
        // Only an explicit True enables escape handling; Unset leaves it off.
        if (showBackButton == ConditionalBool.True || showCloseButton == ConditionalBool.True) {
            CheckForEscape();
        }
    }
}
