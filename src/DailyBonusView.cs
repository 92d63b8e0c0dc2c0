/*
 * Drives the cherry daily-bonus widget for either the lobby or a club. Every half second it polls
 * the network status and the matching bonus controller, then pushes the counts into
 * change-detecting properties whose setters refresh the label, the fill animation and the collect
 * visuals. OnAvailableBonusChanged decides the display state and writes the backing field
 * directly, so the state setter does not run it again. Each bonusType switch treats any unlisted
 * type as Lobby. A click either redeems at once or opens a single tracked popup, depending on a
 * feature flag.
 */
using UnityEngine;
using UnityEngine.UI;



using System;



public class DailyBonusView : MonoBehaviour
{

	public DailyBonusType bonusType;

	public BPText countdownLabel;
	public BPText bonusAvailableLabel;
	public BPText fullLabel;
	public BPText collectText;
	public Image starburst;
	public BPText HUDCherryText;

	protected CherryAnimator cherryAnimator;

	public Image cherryBowl;
	public Image cherryFill;
	public RectTransform cherryFillTarget;

	public BPParticleWell cherryParticles;

	public GameObject TooltipObject;
	public BPText TooltipText;
	public GameObject iconFree;

	public float cherryHudDelay = 2f;

	DailyBonusPopUp m_popUp = null; // hold popup to track if open

	public bool PopUpActive()
	{
		return m_popUp != null;
	}

	/// <summary>
	/// Runs as the popup's OnClose callback. Unhooking it and dropping the reference makes
	/// PopUpActive false again, so the next OnClick may open a new popup.
	/// </summary>
	private void OnPopUpClose()
	{
		m_popUp.OnClose = null;
		m_popUp = null;
	}

	/// <summary>
	/// Marks the popup as the open one and hooks its close event; OnClick calls this after Show.
	/// </summary>
	public void SetActivePopUp(DailyBonusPopUp pop)
	{
		m_popUp = pop;
		pop.OnClose = OnPopUpClose;
	}

	public static string PopUpPrefab = "Prefabs/LobbyView/DailyBonusPopUp";

	private string tapText = "BP#Tap to Collect!";

	public enum DailyBonusState { Collectable, Uncollectable, Full, Offline };
	private DailyBonusState _state;
	/// <summary>
	/// Only an actual change reruns OnAvailableBonusChanged, and status is false only when the new
	/// state is Offline. That method then overwrites _state with Uncollectable, Collectable or
	/// Full, so each later offline poll counts as a change again.
	/// </summary>
	private DailyBonusState state
	{
		get { return _state; }
		set
		{
			if (_state != value)
			{
				_state = value;
				OnAvailableBonusChanged(_state != DailyBonusState.Offline);
			}
		}
	}

	private int _maximumBonus;
	/// <summary>
	/// A change only rewrites the label. The fill and the visuals wait for availableBonus,
	/// videoBonus or state to change.
	/// </summary>
	public int maximumBonus
	{
		get { return _maximumBonus; }
		set
		{
			if (value != _maximumBonus)
			{
				_maximumBonus = value;
				UpdateAvailableText();
			}
		}
	}

	private int _availableBonus;
	/// <summary>
	/// A change reruns the whole display decision in OnAvailableBonusChanged with status true.
	/// </summary>
	public int availableBonus
	{
		get { return _availableBonus; }
		set
		{
			if (value != _availableBonus)
			{
				_availableBonus = value;
				OnAvailableBonusChanged();
			}
		}
	}

	private int _videoBonus;
	/// <summary>
	/// Remaining video-ad cherry views, set to 0 for clubs. A change also reruns
	/// OnAvailableBonusChanged.
	/// </summary>
	public int videoBonus
	{
		get { return _videoBonus; }
		set
		{
			if (value != _videoBonus)
			{
				_videoBonus = value;
				OnAvailableBonusChanged();
			}
		}
	}

	private long timeLeft;
	/// <summary>
	/// Fill image y positions for an empty and a full bowl. Start captures them and
	/// AnimateCherryLevel interpolates between them.
	/// </summary>
	private float minFill;
	private float maxFill;

	private Vector2 countdownStartScale;
	private Vector2 collectTextStartScale;
	private Vector2 fullStartScale;
	private bool bEnabled;

	private bool bInitialized = false;

	/// <summary>
	/// minFill comes from the fill image's starting y, so that pose counts as empty. Update waits
	/// for bInitialized, so polling starts only after these bounds and the flag are read.
	/// </summary>
	private void Start()
	{
		bInitialized = true;
		fullLabel.gameObject.SetActive(false);
		collectText.gameObject.SetActive(false);
		starburst.gameObject.SetActive(false);

		minFill = cherryFill.GetRectTransform().anchoredPosition.y;
		maxFill = cherryFillTarget.anchoredPosition.y;

		TooltipObject.SetActive(false);
		iconFree.SetActive(false);

		countdownStartScale = countdownLabel.GetRectTransform().localScale;
		collectTextStartScale = collectText.GetRectTransform().localScale;
		fullStartScale = fullLabel.GetRectTransform().localScale;

		// Read once here; it selects which branch of OnAvailableBonusChanged this view uses.
		bEnabled = BingoPop.Get().features.GetValue("increased_precieved_daily_bonus_value");

		UpdateDailyBonusTimer();
	}

	private float timeSinceUpdate = 0.0f;
	private void Update()
	{
		if (!bInitialized)
			return;

		timeSinceUpdate += Time.deltaTime;
		// Polls once more than half a second has passed, then restarts the count from zero.
		if (timeSinceUpdate > 0.5f)
		{
			timeSinceUpdate = 0;
			UpdateDailyBonusTimer();
		}
	}

	bool connection = true;
	/// <summary>
	/// Connection result from the previous poll, used to detect the offline-to-online step.
	/// </summary>
	bool prevConnection = true;

	private void UpdateDailyBonusTimer()
	{
		connection = BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid();
		// While offline nothing else is polled and the countdown is not updated; the state setter
		// handles the visuals.
		if (!connection)
		{
			state = DailyBonusState.Offline;
			prevConnection = connection;
			return;
		}

		switch (bonusType)
		{
			case DailyBonusType.Club:
				maximumBonus = BingoPop.Get().clubsDailyBonusController.CurrentBonusQuantity();
				break;

			default:
			case DailyBonusType.Lobby:
				maximumBonus = BingoPop.Get().userController.dailyBonusData.MaximumBonus();
				break;
		}

		// With a maximum of zero the available count is not polled and keeps its last value.
		if (maximumBonus > 0)
		{
			switch (bonusType)
			{
				case DailyBonusType.Club:
					// Clubs are all-or-nothing: the whole current quantity or none, e.g. quantity
					// 5 gives 5/5 or 0/5.
					availableBonus = BingoPop.Get().clubsDailyBonusController.CanCollectBonus() ? maximumBonus : 0;
					break;

				default:
				case DailyBonusType.Lobby:
					availableBonus = BingoPop.Get().userController.dailyBonusData.GetNumberOfCherriesAvailable();
					break;
			}
		}

		switch (bonusType)
		{
			case DailyBonusType.Club:
				videoBonus = 0;
				break;

			default:
			case DailyBonusType.Lobby:
				videoBonus = BingoPop.Get().userController.VideoAdCherryViewsRemaining();
				break;
		}

		// Setters fire only on changed values. After reconnecting with the same counts, this call
		// is what moves the view out of its offline look.
		if (connection && !prevConnection) // Offline to Online
			OnAvailableBonusChanged();

		prevConnection = connection;

		UpdateTimerView();
	}

	/// <summary>
	/// Picks the state and the visuals from _availableBonus, _maximumBonus and _videoBonus. status
	/// is read only in the bEnabled branch. Setting _state directly skips the setter's change
	/// check, so this method cannot recurse through it.
	/// </summary>
	private void OnAvailableBonusChanged(bool status = true)
	{
		bool adFree;
		switch (bonusType)
		{
			case DailyBonusType.Club:
				adFree = true; //adfree always for club
				break;

			default:
			case DailyBonusType.Lobby:
				adFree = !BingoPop.Get().adController.CanDisplayAds(AdsController.WatchType.Video);
				break;
		}

		if (bEnabled)
		{
			// Shows the countdown when no regular cherry is left and no video can be offered
			// (ad-free views never offer one), or when status is false.
			if ((_availableBonus <= 0 && ((adFree) || (_videoBonus <= 0))) || !status) //if no regular or video ad available
			{
				_state = DailyBonusState.Uncollectable;
				starburst.gameObject.SetActive(false);
				collectText.gameObject.SetActive(false);
				countdownLabel.gameObject.SetActive(true);
				// Make sure the cherry fill is set to the end of current
				AnimateCherryLevel();
				iconFree.SetActive(false);
			}
			else if (adFree == false && _availableBonus <= 0) //if only regular ad not available but there is 1 video available
			{
				_state = DailyBonusState.Uncollectable;
				starburst.gameObject.SetActive(false);
				collectText.gameObject.SetActive(false);
				countdownLabel.gameObject.SetActive(false);
				// Make sure the cherry fill is set to the end of current
				AnimateCherryLevel();
				iconFree.SetActive(true);
			}
			else //if there is regular or video ad available
			{
				_state = DailyBonusState.Collectable;
				starburst.gameObject.SetActive(_availableBonus == _maximumBonus);
				collectText.gameObject.SetActive(false);
				countdownLabel.gameObject.SetActive(false);
				// Animate to new collected level
				AnimateCherryLevel();
				iconFree.SetActive(true);
			}
		}
		else
		{
			// Tested before the full case, so 0/0 counts as uncollectable rather than full.
			if (availableBonus <= 0)
			{
				// Leaving Full hides the label that the Full branch's completion callback showed.
				if (state == DailyBonusState.Full)
					fullLabel.gameObject.SetActive(false);

				_state = DailyBonusState.Uncollectable;
				starburst.gameObject.SetActive(false);
				collectText.enabled = false;
				countdownLabel.enabled = true;

				// Make sure the cherry fill is set to the end of current
				AnimateCherryLevel();
			}
			else if (availableBonus == maximumBonus)
			{
				// Full when every cherry is available, e.g. 5/5. The label, bounce, starburst and
				// tooltip appear only after the one-second fill ends, and only if the network is
				// still reachable then. The null checks catch objects destroyed before the tween
				// finishes.
				_state = DailyBonusState.Full;
				collectText.enabled = false;
				countdownLabel.enabled = false;

				// Animate to full
				AnimateCherryLevel(() =>
				{
					if (BingoPop.Get().m_networkStatus.IsNetworkAvailable() == false)
						return;

					if (fullLabel != null && starburst != null)
					{
						fullLabel.gameObject.SetActive(true);

						TextHelper.BounceText(bonusAvailableLabel, 0.0f, 0.5f, Velrilix.Library.Animation.VelrilixAnimEaseType.BounceIn);

						starburst.gameObject.SetActive(true);
						ShowCollectToolTip();
					}
				});
			}
			else
			{
				// Partial amount, e.g. 2/5: the collect text turns on and the fill moves to two
				// fifths.
				_state = DailyBonusState.Collectable;
				starburst.gameObject.SetActive(false);
				collectText.enabled = true;
				
				// Animate to new collected level
				AnimateCherryLevel();
			}
		}
		UpdateAvailableText();
	}

	private void UpdateAvailableText()
	{
		// Shows available over maximum, e.g. 2/5.
		bonusAvailableLabel.SetText(availableBonus + "/" + maximumBonus);
	}

	/// <summary>
	/// Moves the fill image's y, keeping x, to availableBonus/maximumBonus of the way from minFill
	/// to maxFill over one second, then runs onComplete if given. Example: minFill -100, maxFill 0
	/// and 2 of 5 available give -60. A zero maximum is first raised to 1, through the setter,
	/// which also rewrites the label. Mathf.Lerp clamps the ratio to 0..1.
	/// </summary>
	private void AnimateCherryLevel(System.Action onComplete = null)
	{
		if (maximumBonus == 0)
			maximumBonus = 1;
		
		float tween = Mathf.Lerp(minFill, maxFill, ((float) availableBonus) / ((float) maximumBonus));
		
		float x = cherryFill.GetRectTransform().anchoredPosition.x;
		
		Velrilix.Library.Animation.VelrilixAnim.Get().AnchoredTranslate(cherryFill.gameObject, new Vector3(x, tween, 0f), 1f, () => { if (onComplete != null) { onComplete(); } }, 1f, Velrilix.Library.Animation.VelrilixAnimEaseType.EaseInOutQuad);
		
	}

	/// <summary>
	/// Shown when the bowl is full; TryRedeemCherries hides it again.
	/// </summary>
	private void ShowCollectToolTip() {
		TooltipObject.SetActive(true);
		TooltipText.SetText(tapText);
	}

	private void UpdateTimerView()
	{
		// The countdown text is left as it is while full or offline.
		if (state == DailyBonusState.Full || state == DailyBonusState.Offline)
			return;

		long timeLeft;
		// The lobby always advertises +1; clubs advertise their current bonus quantity.
		int quantity = 1;
		switch (bonusType)
		{
			case DailyBonusType.Club:
				timeLeft = (long)BingoPop.Get().clubsDailyBonusController.SecondsUntilNextCollect();
				quantity = BingoPop.Get().clubsDailyBonusController.CurrentBonusQuantity();
				break;
			
			default:
			case DailyBonusType.Lobby:
				timeLeft = (long)BingoPop.Get().userController.dailyBonusData.GetTimeLeftUntilNextBonus();
				break;
		}

		// Negative remaining time displays as 0:00:00.
		if (timeLeft < 0)
			timeLeft = 0;

		// Example: 3725 seconds gives 1 h, 2 min, 5 s, shown as +1 in 1:02:05 for the lobby. Hours
		// are not wrapped, so 30 hours shows as 30.
		long seconds = timeLeft % 60;
		long minutes = timeLeft / 60 % 60;
		long hours = timeLeft / 3600;

		countdownLabel.SetText(string.Format("+{0} in {1:D1}:{2:D2}:{3:D2}", quantity, hours, minutes, seconds));
	}

	/// <summary>
	/// Hides the tooltip, asks the matching controller how many cherries are collectable now, and
	/// redeems only a positive count.
	/// </summary>
	public void TryRedeemCherries() {
		TooltipObject.SetActive(false);

		int numberOfCherries;
		switch (bonusType)
		{
			case DailyBonusType.Club:
				numberOfCherries = BingoPop.Get().clubsDailyBonusController.CurrentBonusQuantity();
			break;
			
			default:
			case DailyBonusType.Lobby:
				numberOfCherries = BingoPop.Get().userController.dailyBonusData.GetNumberOfCherriesAvailable();
			break;
		}

		if (numberOfCherries > 0) {
			RedeemCherries(numberOfCherries);
		}
	}

	/// <summary>
	/// Claims through the controller for bonusType. Only a successful claim animates
	/// numberOfCherries tokens from this widget's position into the reward wallet. The claim calls
	/// themselves take no count.
	/// </summary>
	public void RedeemCherries(int numberOfCherries) {
		
		switch (bonusType)
		{
			case DailyBonusType.Club:
				if (BingoPop.Get().clubsDailyBonusController.ClaimClubBonus())
				{
					BingoPop.Get().rewardWalletController.AnimateToRewardWallet("tokens", numberOfCherries, this.GetRectTransform().position);
				}
				break;

			default:
			case DailyBonusType.Lobby:
				if (BingoPop.Get().userController.dailyBonusData.ClaimDailyBonus())
				{
					BingoPop.Get().rewardWalletController.AnimateToRewardWallet("tokens", numberOfCherries, gameObject.GetRectTransform().position);
				}
				break;
		}
	}

	/// <summary>
	/// Creates the cherry animator from its prefab on first use and reuses it afterwards. The end
	/// location is the HUD cherry text's position relative to the start.
	/// </summary>
	private void PlayAnimatedCherries(int numberOfCherries)
	{
		if(cherryAnimator == null)
		{
			Vector3 animationStart = gameObject.GetRectTransform().position;

			cherryAnimator = ((GameObject)Instantiate(Resources.Load("Prefabs/LobbyView/CherryAnimator"))).GetComponent<CherryAnimator>();
			cherryAnimator.startPoint = new Vector3(animationStart.x, animationStart.y, 0 - 9);

			Vector3 animationEnd = HUDCherryText.GetRectTransform().position - animationStart;
			animationEnd.z = 0;
			cherryAnimator.SetAnimationEndLocation(animationEnd);

			cherryAnimator.durationBetweenStartOfAnimations = 0.1f;
			cherryAnimator.durationOfEachAnimation = 2;
		}

		int numberOfAnimationLoops = numberOfCherries;
		// Above four cherries, only every second extra cherry gets its own animation. With integer
		// division, 10 gives 4 + 3 = 7 and 9 gives 4 + 2 = 6.
		if(numberOfCherries > 4)
		{
			numberOfAnimationLoops = 4 + (numberOfCherries - 4) / 2;
		}

		cherryAnimator.numberOfAnimations = numberOfAnimationLoops;

		cherryAnimator.StartAnimations();
	}

	public void OnClick()
	{
		// Reachability is checked before time validity. A reachable network with invalid time
		// forces a logout instead of a redeem.
		if (BingoPop.Get().m_networkStatus.IsNetworkAvailable() == false)
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
			return;			
		}

		if (BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid() == false)
		{
			BingoPop.Get().updatesController.ShowForcedLogout("DailyBonusLogout", "Time was invalid... daily bonus reboot");
			return;
		}

		switch (bonusType)
		{
			case DailyBonusType.Club:
				TryRedeemCherries();
				break;

			default:
			case DailyBonusType.Lobby:
				// With the flag off the lobby redeems at once. With it on, the popup handles
				// collection and only one popup is open at a time.
				var hasDailyBonusFeature = BingoPop.Get().features.GetValue("increased_precieved_daily_bonus_value");

				if (!hasDailyBonusFeature)
				{
					TryRedeemCherries();
				}
				else
				{
					if (PopUpActive() == false)
					{
						DailyBonusPopUp dailyBonusPopUp = (DailyBonusPopUp)WindowController.InstantiateWindowController(PopUpPrefab);
						dailyBonusPopUp.Setup(this);
						dailyBonusPopUp.SetTitle("Bonus Cherries");
						dailyBonusPopUp.Show();
						SetActivePopUp(dailyBonusPopUp);
					}
				}
				break;
		}
	}

	public enum DailyBonusType { Lobby, Club };
}
