/*
 * Displays one HUD icon bound to an event resource. Initialize stores the icon data, the parent
 * controller and the event, maps the event's resource type to a HUD enum, starts the timer label
 * and loads the icon image. Once a second, Update plays the root animation and asks the parent
 * controller to refresh this icon, and clicks are forwarded to the same controller. Initialize
 * must run before the first Update and before any data property is read, since both use the fields
 * it sets. Callers toggle the notification badges, the offline banner and the button lock.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;
using Velrilix.Library.Web;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Events.Collections;
using CollectionEvent = Velrilix.Framework.Casual.Events.Collections.CollectionEvent;

public class HudIconView : MonoBehaviour
{
	private HudIcon m_hudIconData;

	public HudResourceType ResourceType;

	public Animator m_rootAnimator;
	public Animator m_starburstAnimator;

	public BPDynamicImage m_iconImage;

	public GameObject m_notificationIcon;
	public GameObject m_notificationValueIcon;
	public BPText m_notificationValueText;

	public GameObject m_offlineBanner;
	public BPText m_displayText;
	public BPUIButton m_button;

	private VelrilixImageCacher m_cachedImage;
	private bool m_isImageDownloading = false;

	private float m_timeToNextRefresh;
	private const float REFRESH_INTERVAL = 1.0f;

	public HudTimer m_hudTimer;

	private IHudController m_parentController;
	private IEvent m_referenceObject;

	public string Reference { get { return m_hudIconData.Reference; } }
	public string ResourceReference { get { return m_hudIconData.ResourceReference; } }
	public string IconPath { get { return m_hudIconData.IconPath; } }
	public HudIconType IconType { get { return m_hudIconData.IconType; } }
	public HudIconLocation IconLocation { get { return m_hudIconData.IconLocation; } }
	public HudAnimTrigger AnimTrigger { get { return m_hudIconData.AnimTrigger; } }
	public bool IsOnlineOnly { get { return m_hudIconData.IsOnlineOnly; } }

	void Awake()
	{
		// Badges and the offline banner start hidden; each is optional and skipped when not
		// assigned.
		if (m_offlineBanner != null)
		{
			m_offlineBanner.SetActive(false);
		}

		if (m_notificationIcon != null)
		{
			m_notificationIcon.SetActive(false);
		}

		if (m_notificationValueIcon != null)
		{
			m_notificationValueIcon.SetActive(false);
		}
	}

	// This is called to setup the hud icon for the data
	public void Initialize(HudIcon hudIconData, IHudController parent, IEvent referenceObject)
	{
		m_parentController = parent;

		m_hudIconData = hudIconData;
		ResourceType = GetHudResourceType(referenceObject.GetResourceType());
		m_timeToNextRefresh = REFRESH_INTERVAL;
		m_referenceObject = referenceObject;

		// Without a timer the end time is just the current time, and the timer component shows
		// IconText instead.
		var timerEndTime = System.DateTime.Now;
        if (hudIconData.ShowsTimer)
        {
            timerEndTime = m_referenceObject.ResourceEndTime();
        }
		m_hudTimer.Initialize(timerEndTime, hudIconData.ShowsTimer, hudIconData.IconText);

		SetupImage();
	}

	void Update()
	{
		// Counts down instead of working every frame: once a second the root animation is
		// retriggered and the parent controller refreshes this icon.
		m_timeToNextRefresh -= Time.deltaTime;
		if (m_timeToNextRefresh <= 0)
		{
			m_timeToNextRefresh = REFRESH_INTERVAL;
			StartRootAnimation();
			m_parentController.RefreshHudIcon(this);
		}
	}

	void OnDisable()
	{
		// Clearing the flag lets a later SetupImage start a new download after the object was
		// disabled mid-download.
		m_isImageDownloading = false;
	}

	private void SetupImage()
	{
		// Loads only when a path is set, no download is in flight and no sprite is shown yet, so
		// repeated calls never replace an existing image.
		if (!string.IsNullOrEmpty(IconPath) && !m_isImageDownloading && m_iconImage.image.sprite == null)
		{
			// URL icons are fetched asynchronously; other types load the path as a base sprite
			// straight away.
			if (IconType == HudIconType.URL)
			{
				m_isImageDownloading = true;
				m_cachedImage = new VelrilixImageCacher();
				m_cachedImage.DownloadImage(IconPath, (success, sprite) =>
				{
					if (success)
					{
						m_iconImage.image.preserveAspect = true;
						m_iconImage.SetSprite(sprite);
					}
					else
					{
						Debug.LogWarning("Failed to download HudIconIMage at following path: " + IconPath);
					}

					// Cleared on both success and failure, so a failed download can be retried.
					m_isImageDownloading = false;
				});
			}
			else
			{
				m_iconImage.image.preserveAspect = true;
				m_iconImage.SetBaseSprite(IconPath);
			}
		}
	}

	public void OnClick()
	{
		m_parentController.OnClick(this);
	}

	private void StartRootAnimation()
	{
		if (m_rootAnimator != null && AnimTrigger != HudAnimTrigger.None && AnimTrigger != HudAnimTrigger.Invalid)
		{
			m_rootAnimator.enabled = true;
			// The trigger enum's name is used as the Animator bool parameter, so animator
			// parameters must match the enum names.
			m_rootAnimator.SetBool(AnimTrigger.ToString(), true);
		}
	}

	public void StartBackgroundAnimation()
	{
		if (m_starburstAnimator != null && m_hudIconData != null && m_hudIconData.ShowBackgroundStarburst)
		{
			m_starburstAnimator.gameObject.SetActive(true);
			m_starburstAnimator.SetBool("active", true);
			m_starburstAnimator.enabled = true;
		}
	}

	public void ToggleNotificationIcon(bool isVisible, int value=-1)
	{
		if (isVisible)
		{
			// A positive value shows the numbered badge, but only when both badge objects exist;
			// otherwise the plain badge is shown.
			if (value>0 && m_notificationValueIcon != null && m_notificationIcon != null)
			{
				m_notificationValueIcon.SetActive(true);
				m_notificationValueText.SetText(value.ToString(), false, false);
			}
			else if (m_notificationIcon != null)
			{
				m_notificationIcon.SetActive(true);
			}
		}
		else if (m_notificationIcon != null && m_notificationValueIcon != null)
		{
			m_notificationIcon.SetActive(false);
			m_notificationValueIcon.SetActive(false);
		}
	}

	public bool IsNotificationOn()
	{
		return m_notificationIcon.activeSelf || m_notificationValueIcon.activeSelf;
	}

	public void ToggleOfflineBanner(bool isVisible)
	{
		if (m_offlineBanner != null)
		{
			m_offlineBanner.SetActive(isVisible);
		}
	}

	public bool IsExpired(System.DateTime currentTime)
	{
		// Expired means the bound event reports its resource inactive at the given time.
		return !m_referenceObject.IsResourceActive(currentTime);
	}
	// This value is defaulted to the hud icon .json's entry if not set
	// Note: If you set this to an empty string for some reason, you can disable the display text from the .json per platform
	public void SetDisplayText(string text, bool localized = false)
	{
		m_hudTimer.SetDisplayText(text, localized);
	}

	public void ToggleLock(bool shouldLock)
	{
		m_button.interactable = !shouldLock;
	}

	private HudResourceType GetHudResourceType(string casualResourceType)
	{
		// The first match wins, and an unrecognized type maps to Invalid.
		if (casualResourceType == FarmCollectionEvent.resourceType) { return HudResourceType.FarmCollectionEvent; }
		if (casualResourceType == TileBoosterEvent.resourceType) { return HudResourceType.BoosterEvent; }
		if (casualResourceType == BPDynamicSaleItem.resourceType) { return HudResourceType.DynamicSaleItem; }
		if (casualResourceType == CollectionEvent.resourceType) { return HudResourceType.CollectionEvent; }
		if (casualResourceType == MiniEvents.resourceType) { return HudResourceType.MiniEvent; }
		if (casualResourceType == StageEvents.resourceType) { return HudResourceType.StageEvent; }
		if (casualResourceType == GoalEvent.resourceType) { return HudResourceType.GoalEvent;}
		if (casualResourceType == FeatureEvents.resourceType) { return HudResourceType.FeatureEvent;}

		return HudResourceType.Invalid;
	}

	private Sprite iconSprite;
	public void OnDestroy()
	{
		if (iconSprite != null && iconSprite.texture != null)
		{
			Destroy(iconSprite.texture);
		}
	}
}
