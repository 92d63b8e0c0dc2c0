/*
 * Runs a limited-time sale window. Setup stores the sale item, and Start fills the background and
 * price through Initialize. DownloadAndShow fetches every image the sale lists before handing the
 * window to the dialog queue, and showing it logs an open event and records a view on the sale
 * item. The buy button disables close and buy, shows a pending transaction window and starts the
 * purchase. Its callback logs the result, then either hides the window and runs the subclass's
 * TriggerAnimations on success, or re-enables the buttons on any other result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Core.Extensions;
using Velrilix.Library;
using Velrilix.Library.Localization;
using Velrilix.Library.Web;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.IAP;
using Velrilix.Library.VelrilixTime;

public abstract class DynamicSaleItemView : WindowController, ISaleView
{
    #region Fields
    [Header("Base Saleable Components")]
    public Image m_backgroundImage;
    public BPText m_priceText;
    public Button m_buyButton;

    protected VelrilixImageCacher m_imageCacher;
    protected DynamicSaleItem m_saleable;
    /// <summary>
    /// Set just before the last download request is issued. Together with m_imageRequestsInProgress
    /// it tells OnDownloadComplete that a zero count is final rather than a gap between requests.
    /// </summary>
    protected bool m_requestedAllImageDownloads;
    protected int m_imageRequestsInProgress;
    protected float m_showDelay;
    protected bool m_isQueued;
    protected const float REFRESH_INTERVAL = 1f;
    protected float m_timeToNextRefresh;
    protected const string mc_sLogType = "limited_offer";
    protected GenericWindowView m_purchasePendingWindow;
    protected VelrilixTimeController time;
#endregion

#region Abstracts
    protected abstract void TriggerAnimations();
    #endregion
    #region Saleable Setup


    public virtual void Setup(DynamicSaleItem saleable, float showDelay = 0f)
    {
        // Base setup runs first and the sale fields are assigned after it. Initialize reads
        // m_saleable when Start runs, so Setup with a sale item has to come before Start.
        Setup();
        m_saleable = saleable; 
        m_imageCacher = new VelrilixImageCacher();
        m_showDelay = showDelay;
        time = BingoPop.Get().m_time;
    }

    public virtual bool IsValid()
    {
        if (m_saleable == null)
        {
            return false;
        }
        return m_saleable.IsValid();
    }

    public virtual void Initialize()
    {
        // URL backgrounds load asynchronously through the image cacher, and Sprite backgrounds
        // load at once from Resources. An empty Sprite path leaves the prefab's sprite in place.
        switch (m_saleable.GetBackgroundImageSourceType())
        {
            case ImageSourceType.URL:
                SetImageFromCache(m_saleable.GetBackgroundImageSourcePath(), m_backgroundImage);
                break;
            case ImageSourceType.Sprite:
                if (!string.IsNullOrEmpty(m_saleable.GetBackgroundImageSourcePath()))
                {
					m_backgroundImage.sprite = Resources.Load<Sprite>(m_saleable.GetBackgroundImageSourcePath());
                }
                break;
            default: break;
        }
        m_priceText.SetText(m_saleable.GetDisplayText(SaleItemDisplayText.Price));
    }

    public void DownloadAndShow()
    {
        DownloadImages();
    }
    
    protected virtual void DownloadImages()
    {
        List<string> requiredImageURLS = m_saleable.GetImageURLs();
        // With no images to fetch, the window is queued immediately; otherwise queuing waits for
        // the last download callback.
        if (requiredImageURLS.Count <= 0)
        {
            m_isQueued = true;
            DialogController.ShowInQueue(this);
        }
        else
        {
            for (int i = 0; i < requiredImageURLS.Count; i++)
            {
                m_imageRequestsInProgress++;
                
                if (i == requiredImageURLS.Count - 1)
                {
                    m_requestedAllImageDownloads = true;
                }

                m_imageCacher.DownloadImage(requiredImageURLS[i], OnDownloadComplete);
            }
        }
    }

	/// <summary>
	/// Failed downloads still count down, so one failure does not stop the window from being
	/// queued. For example, three URLs raise the count to 3, and the third callback queues the
	/// window whether or not it succeeded.
	/// </summary>
	protected virtual void OnDownloadComplete(bool success, Sprite sprite)
	{
        m_imageRequestsInProgress--;
        if (m_imageRequestsInProgress == 0 && m_requestedAllImageDownloads)
        {
            m_isQueued = true;
            DialogController.ShowInQueue(this);
        }
	}
    #endregion

    private void LogLTOAction(LTOAction action, string purchase_result = "")
    {
        //log an event to analytics
        Dictionary<string, object> data = new Dictionary<string, object>();
        // An exception while reading the sale leaves data partly filled, and the event is still
        // sent with whatever was added.
        try
        {
            data.Add("lto_name", m_saleable.GetReference());
            data.Add("purchase_result", purchase_result);
            data.Add("price", m_saleable.Price());
            data.Add("duration", m_saleable.GetCurrentDuration());
            int i = 0;
            Dictionary<string, int> items = m_saleable.GetItems();
            // Items are numbered from 1 in dictionary order; for example, two entries give item_1,
            // amount_1, item_2 and amount_2.
            foreach (string s in items.Keys)
            {
                i++;
                data.Add("item_" + i, s);
                data.Add("amount_" + i, items[s]);
            }
        }
        catch (Exception)
        {
        }
        
        switch (action)
        {
            case LTOAction.Open: BingoPop.Get().analytics.SendLegacyLog(mc_sLogType, "open", data); break;
            case LTOAction.Purchase: BingoPop.Get().analytics.SendLegacyLog(mc_sLogType, "purchase_start", data); break;
            case LTOAction.PurchaseComplete: BingoPop.Get().analytics.SendLegacyLog(mc_sLogType, "purchase_complete", data); break;
            default: break;
        }
    }

    public override void Show(float delay = 0f)
    {
        // The larger delay wins; for example, Show(0.2f) with a show delay of 1 waits 1 second.
        base.Show(Mathf.Max(delay, m_showDelay));
        LogLTOAction(LTOAction.Open);
		m_saleable.RecordView();
    }

    #region Monobehaviour Functions

    public override void Start()
    {
        base.Start();
        Initialize();
    }

    #endregion

    protected void SetImageFromCache(string url, Image image)
    {
        if (m_imageCacher == null)
        {
            m_imageCacher = new VelrilixImageCacher();
        }
        // The sprite is assigned only on success, so a failed download keeps the image's current
        // sprite.
        m_imageCacher.DownloadImage(url, (bool success, Sprite sprite) =>
        {
            if (success)
            {
                image.sprite = sprite;
            }
        });
    }

    public bool IsQueued()
    {
        return m_isQueued;
    }

    private enum LTOAction : int
    {
        Open = 0,
        Purchase = 1,
        PurchaseComplete = 2
    }

    #region Button Handling

    protected virtual void EnableCloseAndBuyButtons(bool buttonsEnabled)
    {
        SetCloseButtonEnabled(buttonsEnabled);
        m_buyButton.interactable = buttonsEnabled;
    }

    public virtual void OnBuyButtonClick()
    {
        // The buttons stay disabled until OnPurchaseComplete, which blocks a second purchase or
        // closing while one is pending.
        EnableCloseAndBuyButtons(false);

        m_purchasePendingWindow = GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Started);

        m_saleable.Purchase(OnPurchaseComplete);

        LogLTOAction(LTOAction.Purchase);
    }

    protected virtual void OnPurchaseComplete(VelrilixPurchaseResult result)
    {
        if (m_purchasePendingWindow != null)
        {
            m_purchasePendingWindow.Hide(0f);
        }
        
        LogLTOAction(LTOAction.PurchaseComplete, result.ToString());

        GenericWindowView.ShowTransactionResult(result);

        if (result == VelrilixPurchaseResult.Success)
        {
            Hide();
            TriggerAnimations();
        }
        else
        {
            // Any result other than success re-enables the buttons so the player can retry or
            // close.
            EnableCloseAndBuyButtons(true);
        }
    }
    #endregion
}
