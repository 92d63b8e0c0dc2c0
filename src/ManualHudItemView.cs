/*
 * A HUD counter that shows a number and an offline banner. SetValue records the target and either
 * writes it at once or starts a count animation. Update then interpolates that animation from the
 * starting value to the target over the duration. Update also polls the network status every
 * RefreshRate seconds and toggles the banner only when the status changes.
 */
using UnityEngine;

public class ManualHudItemView : MonoBehaviour
{
	public enum NetworkStatus
	{
		Offline,
		Online
	}

	private const string HudItemViewPrefab = "Prefabs/LobbyView/HudItem";

	public BPText bottomTextMesh;

	public GameObject closedBanner;

	public GameObject offlineBanner;

	public bool isClosed;

	/// <summary>
	/// realValue is the target, currentValue is what is displayed, and startingValue is where the
	/// running animation began.
	/// </summary>
	private int realValue;

	private int currentValue;

	private int startingValue;

	private float currentValueAnimTime;

	private float RefreshRate = 0.1f;

	private float valueRevealTime = 2.0f;

	/// <summary>
	/// Starts false, so if the game is offline at Start no change is detected and the banner keeps
	/// its prefab state.
	/// </summary>
	private bool lastOnlineStatus;

	private float timeSinceUpdate;

	public void SetValue(int value, bool animate, float duration = 2.0f)
	{
		this.realValue = value;
		if (this.realValue != this.currentValue)
		{
			if (!animate)
			{
				this.OnValueChanged(this.realValue);
			}
			else if (this.currentValueAnimTime <= 0f)
			{
				this.startingValue = this.currentValue;
				this.valueRevealTime = duration;
				this.currentValueAnimTime = duration;
			}
		}
	}

	private void Start()
	{
		this.RefreshOnlineStatus();
	}

	private void RefreshOnlineStatus()
	{
		bool isOnline = BingoPop.Get() != null && BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid();
		if (isOnline != this.lastOnlineStatus)
		{
			this.lastOnlineStatus = isOnline;
			this.NetworkStatusChanged(isOnline);
		}
	}

	public void Update()
	{
        this.timeSinceUpdate += Time.deltaTime;
		// Polling uses accumulated frame time, e.g. at 60 fps a check runs about every 6 frames.
		if (this.timeSinceUpdate >= this.RefreshRate)
		{
			this.timeSinceUpdate = 0f;
			this.RefreshOnlineStatus();
		}
		if (this.currentValueAnimTime > 0f)
		{
            this.currentValueAnimTime -= Time.deltaTime;
			if (this.currentValueAnimTime <= 0f)
			{
				this.currentValueAnimTime = 0f;
			}
			// Once the timer reaches 0, t equals 1 and the display lands exactly on realValue.
			if (this.currentValue != this.realValue)
			{
				// Example: start 0, target 1000, duration 2, 0.5 seconds left gives t = 0.75 and
				// displays 750; the int cast truncates fractions.
				float t = 1f - this.currentValueAnimTime / this.valueRevealTime;
				this.OnValueChanged((int)Mathf.Lerp((float)this.startingValue, (float)this.realValue, t));
			}
		}
	}

	private void OnValueChanged(int newValue)
	{
		this.currentValue = newValue;
		// Values of one million or more are abbreviated; smaller ones get thousands separators.
		if (this.currentValue >= 1000000)
		{
			this.SetBottomText(TextHelper.AbbreviateWithThousandsThreshold(this.currentValue, 1000000, 2, 0));
		}
		else
		{
			this.SetBottomText(TextHelper.AddThousandsSeperators(this.currentValue));
		}
	}

	public void NetworkStatusChanged(bool status)
	{
		if (this.offlineBanner == null)
		{
			return;
		}
		if (!status)
		{
			this.offlineBanner.SetActive(true);
		}
		else
		{
			this.offlineBanner.SetActive(false);
		}
	}

	private void SetBottomText(string text)
	{
		if (this.bottomTextMesh != null)
		{
			this.bottomTextMesh.SetText(text, true, false);
			// Null or empty text hides the label.
			this.bottomTextMesh.gameObject.SetActive(text != null && text.Length > 0);
		}
	}
}
