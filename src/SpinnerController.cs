/*
 * Drives a horizontal prize spinner: it owns the spin state machine and the per-frame speed, while
 * the SpinnerViewController it is given moves the tile strip and supplies the tile to land on.
 * Setup must run before anything else; it loads the spinner data and reward list and keeps a daily
 * purchased-spin counter and reset time in an inventory metadata item, zeroing the counter once
 * that time has passed. StartSpinning picks a random reward and records and saves the inventory
 * transaction before any animation runs. Update then spins at full speed for the configured
 * duration, switches to a deceleration rate computed for the target tile, and stops and fires the
 * end callback when the speed reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Library.Inventory;

public class SpinnerController : VelrilixController
{
	public enum State
	{
		Idle,
		Spinning,
		Decelerating,
		Settling,
		Stopped,
	}

	/// <summary>
	/// Trait keys in the metadata item; ResetHour is the hour of day that GetNextCostResetTime
	/// builds into each reset time.
	/// </summary>
	public static string CostResetKey = "CostResetTime";
	public static string PurchasedSpinsKey = "PurchasedSpinCount";
	public static int ResetHour = 11;

	public RDSpinner Data { get; private set; }
	public Reward SelectedReward { get; private set; }
	public DateTime CostResetTime
	{
		get
		{
			// Parse string value of CostResetKey from metadata prefs for when to reset the daily spinner
			var resetTimeString = spinnerPrefs.GetTraitString(CostResetKey);
			var parsedResetTime = BingoPop.Get().m_time.StringToDateTime(resetTimeString, DateTime.MinValue);
			return parsedResetTime;
		}
		set
		{
			spinnerPrefs.SetTraitValue(CostResetKey, value.ToString());
		}
	}

	public int PurchasedSpinCount
	{
		get
		{
			// Parse purchased spin count from metadata
			var purchasedSpinsString = spinnerPrefs.GetTraitString(PurchasedSpinsKey);
			// Int32.Parse throws if the trait does not hold a number, so the count must be written
			// first, as Setup does for a fresh metadata item.
			var purchasedSpins = Int32.Parse(purchasedSpinsString);
			return purchasedSpins;
		}
		set
		{
			spinnerPrefs.SetTraitValue(PurchasedSpinsKey, value.ToString());
		}
	}

	private Action onSpinEnd;
	/// <summary>
	/// Starting in Stopped means Update moves nothing until Setup switches to Idle.
	/// </summary>
	private State state = State.Stopped;
	private Vector2 spinDirection = Vector2.right;
	private Vector3 center = Vector3.zero;
	private float currentSpeed = 0;
	private List<Reward> rewardsList;
	private SpinnerTile targetTile;
	private MetadataItem spinnerPrefs = null;
	private SpinnerViewController viewController;
	private float timeOfSpinStart;
	private float decelerationRate;

	/// <summary>
	/// The result is negative once the reset time has passed; the DateTime.MinValue written for a
	/// new item makes it hugely negative.
	/// </summary>
	public TimeSpan GetTimeToCostReset()
	{
		var currentTime = BingoPop.Get().m_time.UtcNow();
		return CostResetTime - currentTime;
	}

	public void Setup(string spinnerRef, SpinnerViewController view, Vector3 centerPoint, Action onSpinEndCallback = null)
	{
		Initialize();

		viewController = view;
		onSpinEnd = onSpinEndCallback;
		center = centerPoint;

		Data = BingoPop.Get().dataStoreController.Data.M27_SpinnerItems.Get(spinnerRef);

		spinnerPrefs = BingoPop.Get().Inventory.GetItem<MetadataItem>("daily_spinner_metadata");
		rewardsList = PopulateRewardList();

		// Set cost reset time if it hasn't been set yet
		if (string.IsNullOrEmpty(spinnerPrefs.GetTraitString(CostResetKey)))
		{
			CostResetTime = DateTime.MinValue;
			PurchasedSpinCount = 0;
		}

		// Reset purchase count once the reset time has passed
		if (GetTimeToCostReset().TotalSeconds <= 0)
		{
			PurchasedSpinCount = 0;
			CostResetTime = GetNextCostResetTime(BingoPop.Get().m_time.UtcNow());
		}

		StartIdleScrolling();
	}

	private List<Reward> PopulateRewardList()
	{
		var rewardList = BingoPop.Get().m_rewardGroups.GetRewardGroup(Data.rewardGroupName).Rewards;
		return rewardList;
	}

	public List<Reward> GetRewardList()
	{
		return rewardsList;
	}

	private void StartIdleScrolling()
	{
		SetState(State.Idle);
		// Speed is multiplied by the canvas scaleFactor so the strip moves in screen units
		// consistent with the canvas scale.
		currentSpeed = Data.idleSpinSpeed * spinDirection.x * CasualSceneManager.GetCanvas().scaleFactor;
	}

	public void StartSpinning()
	{
		// The prize is decided and granted here; the spin animation only shows a result that is
		// already in the inventory.
		SelectedReward = RewardGroup.GetRandomReward(rewardsList);
		var rewardDict = new Dictionary<string, int>
		{
			{SelectedReward.ItemName, SelectedReward.GetQuantity()}
		};
		BingoPop.Get().Inventory.Transaction(rewardDict, "daily_spinner", "daily_spinner");
		BingoPop.Get().Inventory.Save();

		// The tile chosen must show the same item and quantity as the reward, so the strip can
		// stop on a matching picture.
		targetTile = viewController.GetRandomTileForPrize(SelectedReward);

		SetState(State.Spinning);
		// Spin duration is measured from this Time.time stamp in Update.
		timeOfSpinStart = Time.time;
	}

	public void StopSpinning()
	{
		SetState(State.Stopped);
		currentSpeed = 0;

		if (onSpinEnd != null)
		{
			onSpinEnd();
		}
	}

	/// <summary>
	/// For example, with ResetHour 11, a time of 14:30 is past the hour, so the result is 11:00 AM
	/// the next day; 09:00 gives 11:00 AM the same day.
	/// </summary>
	private DateTime GetNextCostResetTime(DateTime lastResetTime)
	{
		var nextResetTime = lastResetTime;
		if (lastResetTime.Hour >= ResetHour)
		{
			nextResetTime = nextResetTime.AddDays(1);
		}

		// The date is rebuilt as month/day/year followed by ResetHour on the hour with an AM/PM
		// suffix, then parsed back into a DateTime.
		var timeString = nextResetTime.Month + "/" + nextResetTime.Day + "/" + nextResetTime.Year + " " + ResetHour + ":00:00 ";
		timeString += ResetHour <= 12 ? "AM" : "PM";

		return DateTime.Parse(timeString);
	}

	public override void Update(float deltaTime)
	{
		base.Update(deltaTime);

		// A stopped spinner keeps zero speed and does not call MoveSpinner.
		if (state == State.Stopped)
		{
			currentSpeed = 0;
      return;
		}

		if (state == State.Spinning)
		{
			// During Spinning the speed is fixed at the active speed until the configured duration
			// has elapsed.
			currentSpeed = Data.activeSpinSpeed * CasualSceneManager.GetCanvas().scaleFactor;

			var currentDeltaTime = Time.time - timeOfSpinStart;
			if (currentDeltaTime >= Data.activeSpinDuration)
			{
				// Collects the target tile's screen x, the screen centre x, the current speed and
				// the scaled content width and passes them to Data.GetDecelRate; the resulting
				// rate is subtracted from the speed on every later call.
				var scrollRect = viewController.tileScroller.scrollRect;
				var targetPosition = targetTile.GetRectTransform().position.x;
				var screenXCenter = Screen.width / 2f;
				var contentWidth = LayoutUtility.GetMinSize(viewController.tileScroller.scrollRect.content, 0) * CasualSceneManager.GetCanvas().scaleFactor;

				decelerationRate = Data.GetDecelRate(targetPosition, screenXCenter, currentSpeed, contentWidth);
				// Because the state changes within the same call, the deceleration block below
				// already runs this frame.
				SetState(State.Decelerating);
			}
		}

		if (state == State.Decelerating)
		{
			// The rate is subtracted once per Update call; deltaTime is not used.
			currentSpeed -= decelerationRate;
			if (currentSpeed <= 0)
			{
				// When speed reaches zero or below the spin ends without a final move, and
				// StopSpinning fires the end callback.
				StopSpinning();
				return;
			}
		}

		if (state == State.Idle)
		{
			currentSpeed = Data.idleSpinSpeed * CasualSceneManager.GetCanvas().scaleFactor;
		}

		// spinDirection is Vector2.right, so the delta is positive x only.
		var currentMoveDelta = currentSpeed * spinDirection;
		viewController.MoveSpinner(currentMoveDelta);
	}

	private void SetState(State newState)
	{
		// Setting the same state again does nothing.
		if (state == newState) { return; }

		state = newState;
	}
}
