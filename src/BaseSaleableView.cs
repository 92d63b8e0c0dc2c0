/*
 * Shared base for sale offer windows. Setup stores the offer, an image cacher and a minimum show
 * delay, DownloadAndShow fetches the offer's images and queues the window with DialogController
 * once they finish, and Start fills in the background and price. Show logs an analytics event and
 * records a view every time it runs. Buying disables the close and buy buttons and shows a pending
 * window; the purchase callback either re-enables the buttons or hides the window and runs the
 * subclass animations.
 */
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.Animation;
using Velrilix.Library.IAP;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Web;

public abstract class BaseSaleableView : WindowController, ISaleableView
{
	[Header("Base Saleable Components")]
	public Image m_backgroundImage;
	public BPText m_priceText;
	public Button m_buyButton;

	protected VelrilixImageCacher m_imageCacher;
	protected SaleableItem m_saleable;
	/// <summary>
	/// Download bookkeeping: whether the last request has been issued and how many requests still
	/// await their callback. Both conditions must hold before the window queues.
	/// </summary>
	protected bool m_requestedAllImageDownloads;
	protected int m_imageRequestsInProgress;

	protected float m_showDelay;

	protected bool m_isQueued;

	//IMPORTANT - Update function period must be tuned to account for bankables where partial time can be awarded.
	protected const float REFRESH_INTERVAL = 1.0f;
	/// <summary>
	/// Countdown used by the subclasses' Update; it starts at 0, so the first frame refreshes.
	/// </summary>
	protected float m_timeToNextRefresh;

	protected const string mc_sLogName = "lto_open";
	protected const string mc_sEventName = "lto_name";

	protected GenericWindowView m_purchasePendingWindow;

	/// <summary>
	/// Must run before Start, since Initialize reads m_saleable.
	/// </summary>
	public virtual void Setup(SaleableItem saleable, float showDelay = 0.0f)
	{
		//ISelfQueuing property required by DialogController.ShowInQueue
		base.Setup();

		m_saleable = saleable;

		m_imageCacher = new VelrilixImageCacher();

		m_showDelay = showDelay;
	}

	public virtual void Initialize()
	{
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
		}
		
		m_priceText.SetText(m_saleable.GetDisplayText(SaleableDisplayTextType.Price));
	}

	public abstract bool IsValid();

	public void DownloadAndShow()
	{
		DownloadImages();
	}

	protected virtual void DownloadImages()
	{
		//Download background image and product image(s)
		List<string> imageURLs = m_saleable.GetImageURLs();

		// With no images to fetch, the window is queued right away.
		if (imageURLs.Count <= 0)
		{
			m_isQueued = true;

			DialogController.ShowInQueue(this);
		}
		else
		{
			// The count is raised and the last-request flag set before each request is issued.
			// Callbacks that fire immediately therefore cannot reach zero with the flag set until
			// the final one returns; with 3 URLs, the window queues on the third completion.
			for (int index = 0; index < imageURLs.Count; ++index)
			{
				m_imageRequestsInProgress++;

				if (index == imageURLs.Count - 1)
				{
					m_requestedAllImageDownloads = true;
				}

				m_imageCacher.DownloadImage(imageURLs[index], OnDownloadComplete);
			}
		}
	}

	protected virtual void OnDownloadComplete(bool success, Sprite sprite)
	{
		// Failed downloads count as finished too; success is not checked here.
		m_imageRequestsInProgress--;

		//This is not a reliable way to wait for all downloads, since empty string URLs callback as successful before assets load
		if (m_imageRequestsInProgress == 0 && m_requestedAllImageDownloads)
		{
			m_isQueued = true;

			DialogController.ShowInQueue(this);
		}
	}

	/// <summary>
	/// With a delay of 0 and m_showDelay of 2, the window shows after 2.
	/// </summary>
	public override void Show(float delay = 0.0f)
	{
		//Ensure we're not showing too early
		base.Show(Mathf.Max(delay,m_showDelay));

        BPAnalyticsLogger.Get()
            .Create(GameLogType.Lobby, mc_sLogName)
            .EventData(mc_sEventName, m_saleable.GetReference())
            .Send();

		m_saleable.RecordView();
	}

	public override void Start()
	{
		base.Start();

		Initialize();
	}

	protected void SetImageFromCache(string url, Image image)
	{
		if (m_imageCacher == null)
		{
			m_imageCacher = new VelrilixImageCacher();
		}

		m_imageCacher.DownloadImage(url, (bool success, Sprite sprite) =>
		{
			if (success == true)
			{
				image.sprite = sprite;	
			}
		});
	}

	public bool IsQueued()
	{
		return m_isQueued;
	}

	protected virtual void EnableCloseAndBuyButtons(bool buttonsEnabled)
	{
		this.SetCloseButtonEnabled(buttonsEnabled);
		m_buyButton.interactable = buttonsEnabled;
	}

	public virtual void OnBuyButtonClick()
	{
		EnableCloseAndBuyButtons(false);

		m_purchasePendingWindow = GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Started);

		m_saleable.Purchase(OnPurchaseComplete);
	}

	protected abstract void TriggerAnimations();

	protected virtual void OnPurchaseComplete(VelrilixPurchaseResult result)
	{
		if (m_purchasePendingWindow != null)
		{
			m_purchasePendingWindow.Hide(0);
		}

		GenericWindowView.ShowTransactionResult(result);

		if (result != VelrilixPurchaseResult.Success)
		{
			EnableCloseAndBuyButtons(true);
			return;
		}

		Hide(0);
		TriggerAnimations();
	}
}
