/*
 * Shows a currency count read from the player's inventory, chosen by itemType, and animates
 * changes by counting from the old value to the new one over two seconds. Every 0.1 s, Update
 * re-reads the quantity and the online status. The status drives the offline banner, and
 * SetStoreOpen drives the closed banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudItemView : MonoBehaviour
{
	const string HudItemViewPrefab = "Prefabs/LobbyView/HudItem";

	public string tooltipText;
	public BPText bottomTextMesh;
	public BPDynamicImage icon;
	public GameObject closedBanner;
	public GameObject offlineBanner;
	public Image notificationIcon;

	/// <summary>
	/// Starts at -1 so the first RefreshItems always sees a change.
	/// </summary>
	int currentValue = -1;
	int realValue;
	int startingValue;
	/// <summary>
	/// Length of the count-up animation in seconds.
	/// </summary>
	readonly float valueRevealTime = 2;
	float currentValueAnimTime;
	float timeSinceUpdate;
	float RefreshRate = 0.1f;

	public bool isClosed;

	public enum HudItemType
	{
		Generic,
		Coins,
		Cherries,
		Snacks,
		Tickets,
	}

	public enum NetworkStatus
	{
		Offline,
		Online,
	}


	public HudItemType itemType;
	
	
	void Start()
	{
		// Skips the count-up so the first value appears at once.
		RefreshItems (true);
		RefreshOnlineStatus ();
	}

	/// <summary>
	/// Starts false, so while offline no change is seen and the banner keeps its prefab state until
	/// the status first flips.
	/// </summary>
	private bool lastOnlineStatus = false;
	void RefreshOnlineStatus()
	{
		bool onlineStatus = BingoPop.Get () != null && BingoPop.Get ().m_networkStatus.IsOnlineAndTimeValid ();
		if (onlineStatus != lastOnlineStatus)
		{
			lastOnlineStatus = onlineStatus;
			NetworkStatusChanged (onlineStatus);
		}
	}

	public void Update()
	{
		timeSinceUpdate += Time.deltaTime;
		if (timeSinceUpdate >= RefreshRate)
		{
			RefreshItems(false);
			RefreshOnlineStatus();
		}
		if (currentValue != realValue && currentValueAnimTime <= 0)
		{
			currentValueAnimTime = valueRevealTime;
		}
		if (currentValueAnimTime > 0)
		{
			currentValueAnimTime -= Time.deltaTime;
			if (currentValueAnimTime <= 0)
			{
				currentValueAnimTime = 0;
			}
			if (currentValue != realValue)
			{
				// timeRatio rises from 0 to 1 as the timer runs down. Counting from 100 to 300,
				// one second into two shows 200, and the final frame lands exactly on 300.
				float timeRatio = 1.0f - (currentValueAnimTime/valueRevealTime);
				OnValueChanged ((int)Mathf.Lerp(startingValue, realValue, timeRatio));
	
			}
		}
	}

	void OnValueChanged(int newValue)
	{
		currentValue = newValue;
		// Values of a million and up are abbreviated; smaller ones get thousands separators.
		if (currentValue >= 1000000)
		{
			SetBottomText(TextHelper.AbbreviateWithThousandsThreshold(currentValue, 1000000));
		}
		else
		{
			SetBottomText(TextHelper.AddThousandsSeperators((currentValue)));
		}
	}

	public void RefreshItems(bool skipAnimation)
	{
		timeSinceUpdate = 0;
		// Generic items keep their current value, so they never animate.
		int newValue = currentValue;
		switch(itemType)
		{
		case HudItemType.Cherries:
			newValue = BingoPop.Get().Inventory.QuantityOfItem("tokens");
			break;
		case HudItemType.Coins:
			newValue = BingoPop.Get().Inventory.QuantityOfItem("cash");
			break;
		case HudItemType.Snacks:
			newValue = BingoPop.Get().Inventory.QuantityOfItem("pet_snacks");
			break;
		case HudItemType.Tickets:
			newValue = BingoPop.Get().Inventory.QuantityOfItem("gacha_tickets");
			break;
		case HudItemType.Generic:
			break;
		}
		realValue = newValue;

		if  (realValue != currentValue)
		{
			if (skipAnimation)
			{
				OnValueChanged(realValue);
			}
			else if (currentValueAnimTime <= 0)
			{
				startingValue = currentValue;
				currentValueAnimTime = valueRevealTime;
			}
		}
	}

	public void ToggleNotificationIcon(bool isVisible)
	{
		if (notificationIcon == null)
			return;
		
		notificationIcon.gameObject.SetActive(isVisible);
	}

	public void SetStoreOpen(bool status)
	{
		if (closedBanner == null)
		{
			return;
		}

		if (!status)
		{
			closedBanner.SetActive(true);
			isClosed = true;
		}
		else
		{
			closedBanner.SetActive(false);
			isClosed = false;
		}
	}

	public void NetworkStatusChanged(bool status)
	{
		if (offlineBanner == null)
		{
			return;
		}

		if (!status)
		{
			offlineBanner.SetActive(true);
		}
		else
		{
			offlineBanner.SetActive(false);
		}
	}


	public static HudItemView InstantiateHudItemView()
	{
		HudItemView hudItemView = ((GameObject)Instantiate(Resources.Load(HudItemViewPrefab))).GetComponent<HudItemView>();
		return hudItemView;
	}

	public void HideBottomText()
	{
		if (bottomTextMesh != null)
		{
			bottomTextMesh.gameObject.SetActive(false);
		}
	}

	private void SetBottomText(string text)
	{
		if (bottomTextMesh != null)
		{
			bottomTextMesh.SetText(text, true, false);

			if (text != null && text.Length > 0)
			{
				bottomTextMesh.gameObject.SetActive(true);
			}
			else
			{
				HideBottomText();
			}
		}
	}
}
