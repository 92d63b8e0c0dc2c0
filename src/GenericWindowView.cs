/*
 * A message window controller with an icon, a message and up to two buttons. Setup stores the
 * texts and configures buttons, icon and starburst before the window starts; Start then reapplies
 * the texts with their localization flags and moves the icon if asked. When the view reports it is
 * shown, the icon's Animator is enabled and the starburst animator starts after a short timer.
 * Button clicks run the stored callback, then close the window when auto-close was requested.
 * ShowTransactionResult builds, fills and shows such a window for a purchase result in one call.
 */
using System;
using UnityEngine;

public class GenericWindowView : WindowController
{
    static public string windowViewGenericPrefab = "Prefabs/Dialogs/GenericWindowView";

    public BPDynamicImage iconImage;
    public GameObject iconAnimation;
    public BPText messageLabel;
    public BPUIButton confirmButton;
    public BPUIButton rejectButton;
    public Animator starburst;

    public RectTransform iconImageLocation;
    bool m_shiftContentUp;
    public GameObject pixel;
    public float imageBoarderSize;
    public GameObject pulseContainer;
    protected float m_shiftTextBy;
    bool m_showStarburst;

    public Transform confirmButtonTransform;
    public Transform messageLabelNoIconTransform;

    private string m_message;
    private string m_confirmButtonText;
    private string m_rejectButtonText;

    public bool localizedMessage = true;
    public bool localizedConfirmButtonText = true;
    public bool localizedRejectButtonText = true;

    /// <summary>
    /// Maps the result to a message and an auto-close delay of 3 seconds. Started gets 0, so that
    /// window is not hidden by a timer. Results without a case use the cancelled text.
    /// </summary>
    public static GenericWindowView ShowTransactionResult(Velrilix.Library.IAP.VelrilixPurchaseResult transactionResult)
    {
        string txt = string.Empty;
        int autoExit = 3;

        switch(transactionResult)
        {
        case Velrilix.Library.IAP.VelrilixPurchaseResult.Success:
            {
                txt = "BP#Transaction Successful.\nYou will receive your items momentarily.";
                autoExit = 3;
                break;
            }

        case Velrilix.Library.IAP.VelrilixPurchaseResult.Failed:
            {
                txt = "BP#Transaction Failed.\nPlease try again.";
                autoExit = 3;
                break;
            }

        case Velrilix.Library.IAP.VelrilixPurchaseResult.Started:
            {
                txt = "Please wait while we contact the store.";
                autoExit = 0;
                break;
            }

        case Velrilix.Library.IAP.VelrilixPurchaseResult.InProgress:
            {
                txt = "Your payment has been submitted!\nYou will receive your items momentarily.";
                autoExit = 3;
                break;
            }

        case Velrilix.Library.IAP.VelrilixPurchaseResult.Claimed:
            {
                txt = "Your purchased items have arrived!\nYou will receive your items momentarily.";
                autoExit = 3;
                break;
            }

        default:
            {
                txt = "BP#Transaction Cancelled.\nYou were not charged.";
                autoExit = 3;
                break;
            }
        }

        GenericWindowView view = (GenericWindowView) WindowController.InstantiateWindowController( windowViewGenericPrefab );
        // Setup activates the confirm button because a text is given, and HideConfirmButton then
        // switches it off, so the window shows only the icon and the message.
        view.Setup(txt, "Sprites/LobbyView/Store/shoppingBag", false, "BP#Ok");

        if(autoExit > 0)
        {
            view.SetAutoCloseOnDelay(autoExit);
        }

        view.HideConfirmButton();
        view.Show();

        return view;
    }

    /// <summary>
    /// Calls the base setup, then configures each button the same way. It sets an icon when a name
    /// is given and text only when non-empty. The button is active when either the text or the icon
    /// name is non-null, so an empty text still shows it.
    /// </summary>
    public void Setup(string message, string iconName = null, bool showStarburst = false, string confirmButtonText = "BP#Ok", string confirmButtonImageName = null, string rejectButtonText = null, string rejectButtonImageName = null, bool shiftContentUp = false)
    {
        base.Setup();

        m_message = message;
        m_shiftContentUp = shiftContentUp;

        m_confirmButtonText = confirmButtonText;

        if (confirmButtonImageName != null)
        {
            this.confirmButton.SetIcon(confirmButtonImageName);
        }

        if (!string.IsNullOrEmpty(m_confirmButtonText))
        {
            this.confirmButton.SetText(m_confirmButtonText);
        }

        if (m_confirmButtonText != null || confirmButtonImageName != null)
        {
            this.confirmButton.gameObject.SetActive(true);
        }
        else
        {
            this.confirmButton.gameObject.SetActive(false);
        }

        m_rejectButtonText = rejectButtonText;

        if (rejectButtonImageName != null)
        {
            this.rejectButton.SetIcon(rejectButtonImageName);
        }

        if (!string.IsNullOrEmpty(m_rejectButtonText))
        {
            this.rejectButton.SetText(m_rejectButtonText);
        }

        // A visible reject button moves the confirm button to the position of
        // confirmButtonTransform, used when both buttons show.
        if (m_rejectButtonText != null || rejectButtonImageName != null)
        {
            this.rejectButton.gameObject.SetActive(true);
            this.confirmButton.transform.position = confirmButtonTransform.position;
        }
        else
        {
            this.rejectButton.gameObject.SetActive(false);
        }

        // A true flag is only stored here; OnViewShown shows the starburst.
        if (showStarburst)
        {
            m_showStarburst = showStarburst;
        }
        else
        {
            this.starburst.enabled = false;
            this.starburst.gameObject.SetActive(false);
        }

        if (iconName != null)
        {
            iconImage.SetBaseSprite(iconName);
            iconImage.gameObject.SetActive(true);
        }
        else
        {
            // Without an icon, the message label takes the position of
            // messageLabelNoIconTransform.
            this.messageLabel.gameObject.transform.position = messageLabelNoIconTransform.position;
        }
    }

    /// <summary>
    /// Replaces the icon with a custom object placed at the icon's local position under the same
    /// parent. Storing it as iconAnimation lets OnViewShown enable its Animator. Null is ignored.
    /// </summary>
    public void SetContent(GameObject contentGameObject)
    {
        if (contentGameObject != null)
        {
            this.iconImage.gameObject.SetActive(false);

            contentGameObject.transform.SetParent(iconImage.GetRectTransform().parent, false);
            this.iconAnimation = contentGameObject;
            iconAnimation.transform.localPosition = iconImage.transform.localPosition;
        }
    }

    public override void Start()
    {
        base.Start();

        RefreshCulture();

        if (m_shiftContentUp)
        {
            this.iconImage.GetRectTransform().localPosition = iconImageLocation.localPosition;
        }
    }

    /// <summary>
    /// Sets the stored texts again, now passing each localization flag; null or empty texts are
    /// left untouched.
    /// </summary>
    void RefreshCulture()
    {
        if(!string.IsNullOrEmpty(m_message))
        {
            messageLabel.SetText(m_message, localizedMessage);
        }

        if(!string.IsNullOrEmpty(m_confirmButtonText))
        {
            confirmButton.SetText(m_confirmButtonText, localizedConfirmButtonText);
        }

        if(!string.IsNullOrEmpty(m_rejectButtonText))
        {
            rejectButton.SetText(m_rejectButtonText, localizedRejectButtonText);
        }
    }

    /// <summary>
    /// Seconds between showing the starburst object and enabling its Animator.
    /// </summary>
    private float m_animationDelay = 0.5f;

    /// <summary>
    /// iconAnimation must reference an object here, from the prefab or from SetContent. The timer
    /// callback checks the window and the starburst again because either may be destroyed before it
    /// fires.
    /// </summary>
    public override void OnViewShown(DialogView view)
    {
        Animator anim = iconAnimation.GetComponent<Animator>();

        if(anim != null)
        {
            anim.enabled = true;
        }

        if (m_showStarburst)
        {
            this.starburst.gameObject.SetActive(true);

            BPTimerController.ScheduleTimer( m_animationDelay,
                ()=>
                {
                    if (this && starburst != null)
                    {
                        starburst.enabled = true;
                    }
                },
                0,
                "_timer" );
        }
        else
        {
            this.starburst.enabled = false;
            this.starburst.gameObject.SetActive(false);
        }
    }

    public System.Action m_confirmButtonCallback;
    public System.Action m_rejectButtonCallback;
    bool m_shouldCloseOnConfirm;
    bool m_shouldCloseOnReject;
    public void SetConfirmButtonCallback(System.Action action)
    {
        m_confirmButtonCallback = action;
    }

    public void SetRejectButtonCallback(System.Action action)
    {
        m_rejectButtonCallback = action;
    }

    /// <summary>
    /// The callback runs before CloseDialog when closing on confirm is turned on; rejection follows
    /// the same order.
    /// </summary>
    public void OnConfirmButtonClicked()
    {
        if (m_confirmButtonCallback != null)
        {
            m_confirmButtonCallback();
        }
        
        if (m_shouldCloseOnConfirm)
        {
            CloseDialog();
        }
    }

    public void OnRejectButtonClicked()
    {
        if (m_rejectButtonCallback != null)
        {
            m_rejectButtonCallback();
        }

        if (m_shouldCloseOnReject)
        {
            CloseDialog();
        }
    }

    /// <summary>
    /// Adds a new component of type T to the button's object and returns it.
    /// </summary>
    public T AddConfirmButtonComponent<T>() where T : Component
    {
        return (confirmButton.gameObject.AddComponent(typeof(T))) as T;
    }

    public T AddRejectButtonComponent<T>() where T : Component
    {
        return (rejectButton.gameObject.AddComponent(typeof(T))) as T;
    }

    /// <summary>
    /// Sets the flag that makes OnConfirmButtonClicked close the window after its callback.
    /// </summary>
    public void SetAutoCloseOnConfirm(bool shouldCloseOnExitPressed = true)
    {
        m_shouldCloseOnConfirm = true;
    }

    public void SetAutoCloseOnReject(bool shouldCloseOnExitPressed = true)
    {
        m_shouldCloseOnReject = true;
    }

    /// <summary>
    /// Schedules the window's Hide after delay seconds, 5 by default; WindowController.Hide ignores
    /// further calls while a hide is running.
    /// </summary>
    public void SetAutoCloseOnDelay(float delay = 5.0f)
    {
        Hide(delay);
    }

    public void HideConfirmButton()
    {
        this.confirmButton.gameObject.SetActive(false);
    }

}
