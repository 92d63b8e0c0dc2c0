/*
 * A badge that shows how many gifts were received, polled every 1.5 seconds rather than every
 * frame. It appears only when the network is available and at least one gift exists; otherwise the
 * text resets to "0" and the background is hidden. currentRefreshInterval starts at 0, so the
 * first Update refreshes immediately.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberOfGiftsLabelView : MonoBehaviour
{
	public Image LabelBackground;

	public BPText labelText;

	private int currentGiftsCount;

	private const float refreshInterval = 1.5f;

	private float currentRefreshInterval;

	public void Update()
	{
		this.currentRefreshInterval -= Time.deltaTime;
		if (this.currentRefreshInterval <= 0f)
		{
			this.currentRefreshInterval = NumberOfGiftsLabelView.refreshInterval;
			bool networkAvailable = BingoPop.Get().m_networkStatus.IsNetworkAvailable();
			this.currentGiftsCount = BingoPop.Get().gifting.receivedGifts.Count;
			if (networkAvailable && this.currentGiftsCount > 0)
			{
				this.labelText.SetText(this.currentGiftsCount.ToString(), false, false);
				this.LabelBackground.gameObject.SetActive(true);
			}
			else
			{
				this.labelText.SetText("0", false, false);
				this.LabelBackground.gameObject.SetActive(false);
			}
		}
	}
}
