/*
 * Runs one farm collection event from its reference data. Each plot's state lives as two string
 * traits on an inventory metadata item, one for the crop type and one for the finish time, both
 * keyed by plot index. Buying, speeding up and harvesting read and rewrite those traits, and pay
 * or grant items through the inventory. Farm bucks buy crops, and harvesting grants the crop's
 * reward group plus progress items. Progress is measured against collectionRewards, which the
 * constructor sorts by amountRequired so that tier walks can stop at the first threshold not yet
 * met. Timing comes from the schedule, and reward distribution ends RewardCutoffDays before the
 * schedule does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Inventory;
using Velrilix.Library.VelrilixTime;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;

namespace Bingo.ReferenceData
{
	/// <summary>
	/// Most event state lives in the inventory, not in fields, so quantities and plot traits are
	/// read again on every call.
	/// </summary>
	public class FarmCollectionEvent : IEvent 
	{
		public InventoryController m_inventory;
		RDFarmCollectionEvent m_eventData;
		List<RDFarmCrop> m_farmCrops;
		RDRewardDistributor m_rewardDistributor;
		LeaderboardConfigs m_leaderboardConfigs;
		/// <summary>
		/// Supplies the start and end times from which both the activity window and the
		/// distribution window are built.
		/// </summary>
		EventSchedule m_schedule;

		/// <summary>
		/// Both incoming lists are sorted in place, so the caller's lists are reordered too. Crops
		/// are sorted by purchaseCost, which makes m_farmCrops[0] the cheapest crop.
		/// </summary>
		public FarmCollectionEvent(InventoryController inventory, LeaderboardConfigs leaderboardConfigs, 
		                           RDFarmCollectionEvent eventData, RDRewardDistributor rewardDistributor, 
		                           EventSchedule schedule, List<RDFarmCrop> farmCrops)
		{
			m_rewardDistributor = rewardDistributor;

			// Sort the data by amount required for sanity and so that the UI code can work with it
			eventData.collectionRewards.Sort( (FarmCollectionReward x, FarmCollectionReward y) => {return x.amountRequired.CompareTo(y.amountRequired);} );
			// Crops with equal cost fall back to progressQuantity: two 10-cost crops that yield 5
			// and 3 progress are ordered 3 then 5.
			farmCrops.Sort( (RDFarmCrop x, RDFarmCrop y) => {
				if(x.purchaseCost == y.purchaseCost)
				{
					return x.progressQuantity.CompareTo(y.progressQuantity);
				}
				return x.purchaseCost.CompareTo(y.purchaseCost);
			});
			
			m_inventory 		= inventory;
			m_eventData 		= eventData;
			m_farmCrops 		= farmCrops;
			m_leaderboardConfigs = leaderboardConfigs;
			m_schedule 			= schedule;
		}
		public string CollectionItemRef
		{
			get { return (m_eventData.collectionItem); }
		}

		public int Iteration
		{
			get { return (m_eventData.iteration); }
		}

		public string FarmBucksItemName
		{
			get { return (m_eventData.farmBucksItemName); }
		}

		public string ProgressItemName
		{
			get { return (m_eventData.progressItemName); }
		}

		public string PlotsMetaDataItemName
		{
			get { return (m_eventData.plotsMetadataItemName); }
		}

		public string reference
		{
			get { return (m_eventData.reference); }
		}

		public string StageShortcut
		{
			get { return (m_eventData.stageShortcut); }
		}

		public string BackgroundImage
		{
			get { return (m_eventData.backgroundImage); }
		}

		public string PopupWindow
		{
			get { return (m_eventData.popupWindow); }
		}

		public string DisplayName
		{
			get { return (m_eventData.summaryDisplayName); }
		}

		public string PointsItemImage
		{
			get { return (m_eventData.pointsItemImage); }
		}

		public string PlotImagePath
		{
			get { return (m_eventData.plotImagePath); }
		}

		/// <summary>
		/// Any non-empty leaderboardConfig string counts as a leaderboard; GetLeaderboardConfig
		/// returns null when there is none.
		/// </summary>
		public bool HasLeaderboard
		{
			get { return (!string.IsNullOrEmpty(m_eventData.leaderboardConfig)); }
		}

		/// <summary>
		/// Sets the loop bound in ShouldShowNotificationIcon and the quantity transacted when the
		/// plots metadata item is first created.
		/// </summary>
		public int PlotCount
		{
			get { return (m_eventData.plotCount); }
		}

		public float pointsScaleFactor
		{
			get { return (m_eventData.pointsScaleFactor); }
		}

		public float rewardScaleFactor
		{
			get { return (m_eventData.rewardScaleFactor); }
		}

		public string assetBundle
		{
			get { return (m_eventData.bundle); }
		}

		/// <summary>
		/// Returns the sorted list itself rather than a copy, so changes made by callers affect
		/// lookups here.
		/// </summary>
		public List<RDFarmCrop> FarmCrops
		{
			get { return (m_farmCrops); }
		}

		/// <summary>
		/// A schedule ending on day 30 with RewardCutoffDays of 2 stops distribution on day 28,
		/// while IsActiveByTime still reports the event live until day 30.
		/// </summary>
		public DateTime distributorEnd
		{
			get { return (m_schedule.EndTime().AddDays(-m_eventData.RewardCutoffDays)); }
		}

		public string GetStageIcon()
		{
			return (m_rewardDistributor.stageBoosterIcon);
		}

		/// <summary>
		/// True only inside the distribution window and when the stage's mode has a positive point
		/// multiplier.
		/// </summary>
		public bool IsActiveForStage(string stageRef, DateTime currentTime)
		{
			if(!IsDistributionActive(currentTime)) return false;

			return (GetPointsPerCherryForStage(stageRef) > 0);
		}

		public LeaderboardConfig GetLeaderboardConfig()
		{
			if (!HasLeaderboard)
			{
				return null;
			}

			// Looks the config up through CasualGame's shared leaderboard configs, keyed by config
			// name and event reference, with a LeaderboardEvent built from this event's schedule.
			var config = CasualGame.Get().m_leaderboardConfigs.Get(m_eventData.leaderboardConfig, m_eventData.reference, new LeaderboardEvent(m_eventData.reference, m_schedule));
			return (config);
		}

		public float GetPointsPerCherryForStage(string stageRef)
		{
			// Resolves the stage's modeKey through BingoPop's stage data; the distributor's
			// multiplier for that mode is the points per cherry.
			string modeKey = BingoPop.Get().stages.GetStage(stageRef).modeKey;
			return m_rewardDistributor.GetModePointMultiplier(modeKey);
		}

		public string GetIconReference()
		{
			return m_eventData.hudIconReference;
		}


		public int GetDisplayPriority()
		{
			return 2;
		}

		public string EventReference()
		{
			return m_eventData.reference;
		}

		public bool ArePackagesDownloaded()
		{
			// An empty bundle name counts as not downloaded and is never passed to the asset
			// controller.
			if(string.IsNullOrEmpty(m_eventData.bundle))
			{
				Debug.Log("ArePackagesDownloaded: Error bundle name is empty!");
				return false;
			}
			return BingoPop.Get().m_assetController.IsBundleDownloaded(m_eventData.bundle);
		}

		public bool IsActiveByTime(DateTime currentTime)
		{
			return m_schedule.IsActive(currentTime);
		}

		public bool IsDistributionActive(DateTime currentTime)
		{
			// Half-open window: the schedule start is inclusive and distributorEnd is exclusive.
			return currentTime >= ResourceStartTime() && currentTime < distributorEnd;
		}

		/// <summary>
		/// A crop unlocks once progress reaches the scaled amountRequired of the reward whose
		/// cropUnlock names it. For example, amountRequired 100 with pointsScaleFactor 1.5 needs
		/// 150 progress.
		/// </summary>
		public bool IsCropUnlocked(RDFarmCrop crop)
		{
			FarmCollectionReward reward = GetCollectionRewardForCrop(crop);

			//crop is always unlocked if not attached to the mountain climb
			if (reward == null)
				return true;

			return GetProgressQuantity() >= GetScaledUnlockQuantity(reward);
		}

		/// <summary>
		/// Returns the first match in sorted order, so when several rewards name the same crop, the
		/// lowest threshold wins.
		/// </summary>
		private FarmCollectionReward GetCollectionRewardForCrop(RDFarmCrop crop)
		{
			for (var i = 0; i < m_eventData.collectionRewards.Count; i++)
				if (m_eventData.collectionRewards [i].cropUnlock == crop.reference)
					return m_eventData.collectionRewards [i];
			return null;
		}

		/// <summary>
		/// Returns the stored crop reference lowercased, or null when the metadata item or the
		/// trait is missing. Reading the metadata item may create it as a side effect.
		/// </summary>
		public string GetPlotType(int plotIndex)
		{
			MetadataItem meta = GetPlotsMetadataItem();
			if(meta == null) return (null);
			string plotRef = meta.GetTraitString(PlotTypeTraitKey(plotIndex));
			if(plotRef == null) return (null);
			return (plotRef.ToLower());
		}

		public int GetScaledUnlockQuantity(FarmCollectionReward collectionReward)
		{
			// Scales, then rounds up: amountRequired 7 with factor 1.5 gives 10.5, returned as 11.
			return (Mathf.CeilToInt((float)collectionReward.amountRequired * m_eventData.pointsScaleFactor));
		}

		public bool IsPlotFreeForPurchase(int plotIndex)
		{
			string plotRef = GetPlotType(plotIndex);
			// A plot is free if it has no type trait or holds the "empty" marker; any other value
			// means planted, whether the crop is still growing or ready.
			return (string.IsNullOrEmpty(plotRef) || plotRef == RDFarmCollectionEvent.PlotTypeEmpty);
		}

		public bool HasEnoughResourcesForPurchase(RDFarmCrop crop)
		{
			// Points here means farm bucks, read fresh from the inventory.
			return (GetPointsQuantity() >= crop.purchaseCost);
		}

		public bool HasEnoughResourcesForBuyout(int plotIndex)
		{
			int cost = GetBuyoutCost(plotIndex);
			// GetBuyoutCost returns -1 for an empty plot or an unknown crop.
			if(cost < 0)
			{
				Debug.Log("Warning: checking buyout cost on invalid plot");
				return (false);
			}

			return (GetPointsQuantity() >= cost);
		}

		/// <summary>
		/// Walks the rewards in ascending order and stops at the first scaled threshold not yet
		/// met, returning that next target. It returns the last reward once all are met, and null
		/// for an empty list. With thresholds 10, 20 and 30 and 25 progress, it returns the 30
		/// tier.
		/// </summary>
		public FarmCollectionReward GetCurrentTier()
		{
			int points = GetProgressQuantity();

			FarmCollectionReward current = null ;

			for(int i = 0 ; i < m_eventData.collectionRewards.Count ; ++i)
			{
				current = m_eventData.collectionRewards[i];
				if(points < GetScaledUnlockQuantity(m_eventData.collectionRewards[i])) 
					break;
			}
			return current;
		}

		/// <summary>
		/// The cost is the minutes remaining times the crop's buyoutMultiplier, truncated and then
		/// raised to at least 1. For example, 90 seconds left with multiplier 2 gives 3, and a
		/// finished crop, whose remaining time is negative, still costs 1. Returns -1 for empty
		/// plots and unknown crops.
		/// </summary>
		public int GetBuyoutCost(int plotIndex)
		{
			// This is complicated...
			MetadataItem meta = GetPlotsMetadataItem();
			if(meta == null || IsPlotFreeForPurchase(plotIndex)) 
			{
				Debug.Log("Warning: farm buyout cost was invalid!!!");
				return (-1);
			}

			string plotRef   = GetPlotType(plotIndex); 
			RDFarmCrop crop = GetFarmCropByReference(plotRef);
			if(crop == null)
			{
				Debug.Log("Warning: farm buyout cost was invalid!!!");
				return (-1);
			}

			// Get the timespan the crop is growing for
			TimeSpan timeleft = GetTimeLeftForPlot(plotIndex);

			// Multiply the timespan minutes by the buyout multiplier
			int buyoutCost = (int)(timeleft.TotalMinutes * crop.buyoutMultiplier);

			// Return the amount rounded up; this ensures we won't return 0!
			return (Mathf.Max(1, buyoutCost));
		}

		/// <summary>
		/// Gives growth progress from 0 at planting to 1 at completion. Planting time is rebuilt as
		/// the finish time minus growTime, so the total span equals growTime. With growTime 600
		/// seconds and 150 left, it returns 0.75; InverseLerp clamps, so a finished crop reads 1.
		/// </summary>
		public float GetTimeLeftAsLerpOfTotalTimeForPlot(int plotIndex, RDFarmCrop cropData)
		{
			//This is how far away we are from this crops completion compared to the total time for that crop
			
			// This is complicated...
			MetadataItem meta = GetPlotsMetadataItem();

			string plotTime   = meta.GetTraitString(PlotTimeTraitKey(plotIndex));

			//Planted time is equal to the time complete minus grow time
			DateTime currentTime = BingoPop.Get().m_time.UtcNow(); 
			DateTime doneTime = BingoPop.Get().m_time.StringToDateTime(plotTime, DateTime.UtcNow);
			DateTime plantedTime = doneTime.AddSeconds(-cropData.growTime);
			
			TimeSpan totalTime =  doneTime - plantedTime;
			TimeSpan timeSinceStart = currentTime - plantedTime;
			
			return Mathf.InverseLerp(0,(float)totalTime.TotalSeconds,(float)timeSinceStart.TotalSeconds);
		}

		public TimeSpan GetTimeLeftForPlot(int plotIndex)
		{
			// This is complicated...
			MetadataItem meta = GetPlotsMetadataItem();

			// The trait holds the finish time as a string, written by BuyCropInPlot or set to the
			// epoch by BuyoutCropInPlot.
			string plotTime   = meta.GetTraitString(PlotTimeTraitKey(plotIndex));
			DateTime currentTime = BingoPop.Get().m_time.UtcNow(); 
			DateTime doneTime = BingoPop.Get().m_time.StringToDateTime(plotTime, DateTime.UtcNow);
			// Turns negative once the crop is done; callers treat a value at or below zero as
			// ready to harvest.
			TimeSpan timeLeft =  doneTime - currentTime;
			
			return (timeLeft);
		}
		
		/// <summary>
		/// The upfront checks require farm bucks and an empty plot. The method then writes the crop
		/// type and finish time traits, completes the ClickedFarmPlot tutorial step, charges
		/// purchaseCost in farm bucks and logs the purchase.
		/// </summary>
		public bool BuyCropInPlot(RDFarmCrop crop, int plotIndex)
		{
			MetadataItem meta = GetPlotsMetadataItem();
			if(meta == null || !HasEnoughResourcesForPurchase(crop) || !IsPlotFreeForPurchase(plotIndex))
			{
				Debug.Log("Warning: BuyCropInPlot called for invalid plot!!!");
				return (false);
			}
			meta.SetItemTrait(PlotTypeTraitKey(plotIndex), crop.reference);
			
			// Stores the finish time as current UTC plus growTime seconds in DateTime's string
			// form, which GetTimeLeftForPlot parses back.
			meta.SetItemTrait(PlotTimeTraitKey(plotIndex), BingoPop.Get().m_time.UtcNow().AddSeconds(crop.growTime).ToString());
			// Transact to pay for it
			BingoPop.Get().tutorialController.CompleteTutorialStep(TutorialController.TutorialStep.ClickedFarmPlot);
			m_inventory.Transaction(FarmBucksItemName, -crop.purchaseCost, "slot_type_purchased_payment", "slot_type_purchased");
			
			LogCropPurchase(crop.reference, crop.purchaseCost, crop.growTime);

			return (true);
		}

		public bool HasEnoughFarmBucksForFirstCrop()
		{
			// Unredeemed collection items count alongside farm bucks, because RedeemCollectibles
			// converts them one for one.
			return m_farmCrops.Count > 0 && GetPointsQuantity() + GetPotentialPointsQuantity() >= m_farmCrops[0].purchaseCost;
		}

		public bool ShouldShowNotificationIcon()
		{
			//Plot 1 Tutorial condition.
			if (!BingoPop.Get().tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.ClickedFarmPlot) && HasEnoughFarmBucksForFirstCrop())
				return true;

			//get the current farmbucks we currently have.
			var farmBucks = GetPointsQuantity() + GetPotentialPointsQuantity();

			//get the cost of the most expensive crop.
			var mostExpensive = 8; // just a little inflation out of the gate...
			// Scans from the most expensive crop down and takes the first unlocked crop costing
			// more than 8; if none does, the threshold stays at 8. Unlocked crops costing 5 and 12
			// plus a locked one costing 20 give 12.
			for (var i = m_farmCrops.Count - 1; i >= 0; i--)
				if (IsCropUnlocked(m_farmCrops[i]) && m_farmCrops[i].purchaseCost > mostExpensive)
				{
					mostExpensive = m_farmCrops[i].purchaseCost;
					break;
				}
			//Loop through each plot and check if the plot is available and if we have more farmbucks than the most expensive crop.
			for(var i = 0; i < m_eventData.plotCount; ++i)
			{
				// Any empty plot with enough farm bucks, or any planted plot whose time has run
				// out, makes the icon show.
				var plotType = GetPlotType(i);
				
				//If the plot is empty we can pay for a crop.
				if (string.IsNullOrEmpty(plotType) || plotType == RDFarmCollectionEvent.PlotTypeEmpty)
					if (farmBucks >= mostExpensive)
						return true;
				
				//If we are done growing we show the icon.
				if (!string.IsNullOrEmpty(plotType) && plotType != RDFarmCollectionEvent.PlotTypeEmpty)
					if (GetTimeLeftForPlot(i).TotalSeconds <= 0)
						return true;
			}
			
			//otherwise don't.
			return false;
		}

		public CropHarvestSummary CollectRewardForCropInPlot(int plotIndex)
		{
			// This is complicated...
			// Here's the quick rundown
			//
			// 1) Get the metadata property from the PlotsMetadataItem corresponding to trait key listed in plot index 
			// 2) Get the value of that property as a string; if null, is empty slot, if not, is slot type id
			// 3) Get the ref value (slot type id) for this id
			// 4) use slot type data to get _ref_ the RN_RewardGroup (not name b'cuz of the renaming!) which contains the data for the reward
			// 5) Get the downloaded rewards group by name using the ref ( _ref_ the RN_RewardGroup ) gotten from the slot type data
			// 6) Get the reward(s) data by getting the list of rewards from that downloaded rewards group

			MetadataItem meta = GetPlotsMetadataItem();
			// Empty plots, unknown crops, unfinished crops and missing reward groups each return
			// null, and nothing is granted.
			if(meta == null || IsPlotFreeForPurchase(plotIndex)) 
			{
				Debug.Log("Warning: CollectRewardForCropInPlot called for invalid plot!!!!");
				return (null);
			}

			string tk = PlotTypeTraitKey(plotIndex);
			string plotRef   = GetPlotType(plotIndex); 

			RDFarmCrop crop = GetFarmCropByReference(plotRef);

			if(crop == null)
			{
				Debug.Log("Warning: CollectRewardForCropInPlot called for invalid plot!!!!");
				return (null);
			}
			
			TimeSpan timeleft = GetTimeLeftForPlot(plotIndex);
			if(timeleft.TotalSeconds > 0)
			{
				Debug.Log("Warning: CollectRewardForCropInPlot called too early!!!");
				return (null);
			}

			RewardGroup rg = BingoPop.Get().m_rewardGroups.GetRewardGroup(crop.completionRewardGroup);
			if(rg == null)
			{
				Debug.Log("Warning: CollectRewardForCropInPlot had invalid rewardgroup reference!!!");
				return (null);
			}

			// Get reward
			List<Reward> rewards = rg.GetRewards(BingoPop.Get().Inventory);
			
			// For transact call
			Dictionary<string, int> values = new Dictionary<string, int>();

			// For returned struct
			string firstRewardName = null;
			int firstRewardQuantity = 0;
			// Sums quantities per item name, so duplicate items in the group become one
			// transaction entry, while the summary reports only the first reward. GetQuantity is
			// read once per reward, so the grant and the summary use the same value.
			for(int i = 0 ; i < rewards.Count ; ++i)
			{ 
				int rewardQuantity = rewards[i].GetQuantity();
				if(i == 0)
				{
					firstRewardName = rewards[i].ItemName;
					firstRewardQuantity = rewardQuantity;
				}
				
				//Save to pending transact
				if (!values.ContainsKey(rewards[i].ItemName))
					values.Add(rewards[i].ItemName, 0);
				values[rewards[i].ItemName] += rewardQuantity;
			}

			m_inventory.Transaction(values, "slot_type_harvest_reward", "slot_type_harvested");
			// Progress items come from the crop's progressQuantity and are granted separately from
			// the reward group.
			m_inventory.Transaction(ProgressItemName, crop.progressQuantity, "slot_type_harvest_reward", "slot_type_harvested");

			CropHarvestSummary st = new CropHarvestSummary();
			st.cropReference = crop.reference;
			st.rewardCurrency = firstRewardName;
			st.rewardQuantity = firstRewardQuantity;
			st.progressQuantity = crop.progressQuantity;

			// The plot is marked empty only after granting. Its time trait stays as it is until
			// the next purchase overwrites it.
			meta.SetItemTrait(tk, RDFarmCollectionEvent.PlotTypeEmpty);
			
			return (st);
		}
		
		/// <summary>
		/// Captures the seconds left and the buyout cost before setting the finish time to the
		/// epoch. Afterwards the plot reads as finished, and GetBuyoutCost would return 1.
		/// </summary>
		public bool BuyoutCropInPlot(int plotIndex)
		{
			MetadataItem meta = GetPlotsMetadataItem();
			int hasAmount = GetPointsQuantity();
			if(meta == null || IsPlotFreeForPurchase(plotIndex)) 
			{
				Debug.Log("Warning: BuyoutCropInPlot called for invalid plot!!!");
				return (false);
			}
			
			string tk = PlotTimeTraitKey(plotIndex);
			
			TimeSpan timeleft = GetTimeLeftForPlot(plotIndex);
			int timeLeftInSeconds = (int)(timeleft.TotalSeconds);
			int buyoutCost = GetBuyoutCost(plotIndex);
			// Fails without changes when the plot is invalid (-1) or the farm bucks held on entry
			// are below the cost.
			if(buyoutCost < 0 || buyoutCost > hasAmount)
			{
				Debug.Log("Warning: BuyoutCropInPlot called with insufficient funds!!!");
				return (false);
			}
			// With the epoch as the finish time, the remaining time is negative, so the plot can
			// be harvested at once.
			meta.SetItemTrait(tk, VelrilixTimeController.Epoch.ToString());

			string cropReference = GetPlotType(plotIndex);

			LogCropBuyOut(cropReference, timeLeftInSeconds, buyoutCost);
			
			// Transact to pay for it
			m_inventory.Transaction(FarmBucksItemName, -buyoutCost, "slot_type_speed_up_payment", "slot_type_speed_up");
			
			return (true);
		}
		
		/// <summary>
		/// Creates the plots item on first use by transacting plotCount of it, then looks it up
		/// again and returns whatever that second lookup finds.
		/// </summary>
		public MetadataItem GetPlotsMetadataItem()
		{
			MetadataItem val = m_inventory.GetItem<MetadataItem>(m_eventData.plotsMetadataItemName);
			if(val == null)
			{
				m_inventory.Transaction(m_eventData.plotsMetadataItemName, m_eventData.plotCount, "seed_initial_plots_item", "GetPlotsMetadataItem");
			}
			else
			{
				return (val);
			}

			val = m_inventory.GetItem<MetadataItem>(m_eventData.plotsMetadataItemName);

			return (val);
		}

		/// <summary>
		/// Linear lookup by exact reference match; a null or empty reference returns null.
		/// </summary>
		public RDFarmCrop GetFarmCropByReference(string reference)
		{
			if(string.IsNullOrEmpty(reference)) return (null);
			
			for(int i = 0 ; i < m_farmCrops.Count ; ++i)
				if(m_farmCrops[i].reference == reference) return (m_farmCrops[i]);

			return (null);
		}

		// Helpers for getting information about stuff...
		public string PlotTimeTraitKey(int plotIndex)
		{
			// Trait keys are built from the plot index: plot 3 uses plot_3_plant_time here and
			// plot_3_plant_type below.
			return "plot_"+plotIndex+"_plant_time";
		}

		public string PlotTypeTraitKey(int plotIndex)
		{
			return "plot_"+plotIndex+"_plant_type";
		}

		public static string resourceType = "FarmCollectionEvent";

		/// <summary>
		/// Sends a Lobby legacy analytics event, with amount fixed at 1 for each purchase.
		/// </summary>
		void LogCropPurchase(string cropReference, int cost, int growTimeInSeconds)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			
			parameters.Add("slot_type_id", cropReference);
			parameters.Add("plant_cost", cost);
			parameters.Add("grow_time_in_seconds", growTimeInSeconds);
			parameters.Add("amount", 1);
			
			BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, "slot_type_purchased", parameters);
		}
		
		public void LogCropHarvest(string cropReference, string rewardCurrency, int rewardQuantity)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			
			parameters.Add("slot_type_id", cropReference);
			parameters.Add("reward_currency", rewardCurrency);
			parameters.Add("reward_quantity", rewardQuantity);
			
			BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, "slot_type_harvested", parameters);
		}
		
		public void LogCropBuyOut(string cropReference, int timeLeftInSeconds, int cost)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			
			parameters.Add("slot_type_id", cropReference);
			parameters.Add("seconds_remaining", timeLeftInSeconds);
			parameters.Add("cost", cost);
			
			BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, "slot_type_speed_up", parameters);
		}
		
		/// <summary>
		/// Written into a plot's type trait after harvest, and compared against the lowercased
		/// trait value.
		/// </summary>
		public static string PlotTypeEmpty = "empty";

		public bool IsActive(DateTime currentTime)
		{
			return IsActiveByTime(currentTime);
		}

		public string GetEventNameWithIteration()
		{
			// A reference of farm with iteration 3 gives farm_itr3, which serves as the
			// transaction item reference for redemptions and prizes.
			return m_eventData.reference + "_itr" + m_eventData.iteration;
		}

		public int GetPointsQuantity()
		{
			return BingoPop.Get().Inventory.QuantityOfItem(FarmBucksItemName);
		}

		public int GetProgressQuantity()
		{
			return BingoPop.Get().Inventory.QuantityOfItem(ProgressItemName);
		}

		public int GetPotentialPointsQuantity()
		{
			return BingoPop.Get().Inventory.QuantityOfItem(m_eventData.collectionItem);
		}

		public bool IsCollectionComplete()
		{
			int numPoints = GetProgressQuantity();
			int totalPoints = GetTotalPointsForCollection();
			if (numPoints >= totalPoints)
				return (true);
			return (false);
		}

		/// <summary>
		/// Picks the reward with the highest mountain, then the highest tier within it, regardless
		/// of list order, and returns its scaled requirement. Expects at least one reward.
		/// </summary>
		public int GetTotalPointsForCollection()
		{
			FarmCollectionReward lastReward = null;
			foreach(FarmCollectionReward step in m_eventData.collectionRewards)
			{
				if(lastReward == null)
				{
					lastReward = step;
					continue;
				}

				if(lastReward.mountain < step.mountain
				   || (lastReward.mountain == step.mountain && lastReward.tier < step.tier))
				{
					lastReward = step;
				}
			}

			return lastReward.GetScaledAmountRequired(this);
		}

		public int GetTierCost(FarmCollectionReward tier)
		{
			return tier.GetScaledAmountRequired(this);
		}

		/// <summary>
		/// Same walk as GetCurrentTier, but scaled through the reward's own
		/// GetScaledAmountRequired; returns the first unmet tier, or the last one.
		/// </summary>
		public FarmCollectionReward GetCurrentMountainTier()
		{
			int points = GetProgressQuantity();

			FarmCollectionReward currentTier = null;
			foreach(FarmCollectionReward step in m_eventData.collectionRewards)
			{
				currentTier = step;

				if(points < step.GetScaledAmountRequired(this))
					break;
			}

			return currentTier;
		}

		/// <summary>
		/// Returns the highest tier among rewards on the given mountain, or null if none match.
		/// </summary>
		public FarmCollectionReward GetFinalMountainTier(int mountainNumber)
		{
			int mountain = mountainNumber;
			FarmCollectionReward finalTier = null;
			foreach(FarmCollectionReward step in m_eventData.collectionRewards)
			{
				if(step.mountain != mountain)
					continue;

				if(finalTier == null || step.tier > finalTier.tier)
					finalTier = step;
			}

			return finalTier;
		}

		public List<FarmCollectionReward> GetCollectionRewardData()
		{
			return m_eventData.collectionRewards;
		}

		/// <summary>
		/// Collects the rewards on the current tier's mountain, sorted by tier. Expects a non-empty
		/// reward list, since the current tier must exist.
		/// </summary>
		public List<FarmCollectionReward> GetMountainRewards()
		{
			int mountain = GetCurrentMountainTier().mountain;
			List<FarmCollectionReward> mountainRewards = new List<FarmCollectionReward>();
			foreach(FarmCollectionReward step in m_eventData.collectionRewards)
			{
				if(step.mountain == mountain)
					mountainRewards.Add(step);
			}
			mountainRewards.Sort( (FarmCollectionReward x, FarmCollectionReward y) => {return x.tier.CompareTo(y.tier);} );
			return mountainRewards;
		}

		// Handles all package related logic
		public void DownloadPackages()
		{
			BingoPop.Get().m_assetController.DownloadAssetBundle(m_eventData.bundle);
		}

		/// <summary>
		/// Converts every held collection item into farm bucks one for one, so 40 items become 40
		/// farm bucks.
		/// </summary>
		public void RedeemCollectibles()
		{
			string itemRef = GetEventNameWithIteration();
			int numPoints = BingoPop.Get().Inventory.QuantityOfItem(m_eventData.collectionItem);

			BingoPop.Get().Inventory.Transaction(m_eventData.collectionItem, -numPoints, itemRef, "redeem_collectibles");
			BingoPop.Get().Inventory.Transaction(FarmBucksItemName, numPoints, itemRef, "redeem_collectibles");
		}

		public int NumberOfMountains()
		{
			// The last reward's mountain number plus one, so mountains count from 0, and the last
			// entry in the amount-sorted list must sit on the top mountain.
			return m_eventData.collectionRewards[m_eventData.collectionRewards.Count - 1].mountain + 1;
		}

		public float OverallProgress()
		{
			int currentProgress = GetProgressQuantity();
			int totalPointsRequired = m_eventData.collectionRewards [m_eventData.collectionRewards.Count - 1].GetScaledAmountRequired(this);
			// Not clamped: 300 progress against a final requirement of 200 gives 1.5.
			float percentageCompleted = (float)currentProgress / (float)totalPointsRequired;
			return percentageCompleted;
		}

		/// <summary>
		/// Gives the fraction of the way from the last threshold passed to the next one on the
		/// current mountain. The baseline starts at the previous mountain's final cost and moves
		/// past each tier already exceeded. With the previous mountain ending at 100, tiers at 150
		/// and 200, and 170 progress, the result is (170-150)/(200-150) = 0.4. Progress beyond
		/// every tier logs a message and returns 0.
		/// </summary>
		public float TierProgress()
		{
			int currentProgress = GetProgressQuantity();
			List<FarmCollectionReward> mountainTiers = GetMountainRewards();

			int currentRequirement = 0; //assume no progress
			int mountain = GetCurrentMountainTier().mountain;
			if (mountain > 0)
				currentRequirement = GetMountainCost(mountain - 1);

			for (int i = 0; i < mountainTiers.Count; ++i)
			{
				if (currentProgress > mountainTiers[i].GetScaledAmountRequired(this))
				{
					currentRequirement = mountainTiers[i].GetScaledAmountRequired(this);
				}
				else
				{
					currentProgress -= currentRequirement;
					int tierRequirement = mountainTiers[i].GetScaledAmountRequired(this) - currentRequirement;
					
					return (float)currentProgress / (float)tierRequirement;
				}
			}
			Debug.Log("Tier Progress Failed");
			return 0f;
		}

		public int GetNumerOfTiers()
		{
			return GetCollectionRewardData().Count;
		}

		public int GetPointsRequired(FarmCollectionReward tier)
		{
			return tier.GetScaledAmountRequired(this);
		}

		public int GetMountainCost(int mountainNumber)
		{
			FarmCollectionReward mountain = GetFinalMountainTier(mountainNumber);
			return mountain.GetScaledAmountRequired(this);
		}

		/// <summary>
		/// Grants each reached tier that has a reward group and lies above the collection item's
		/// last confirmed amount, going in ascending order. After each tier, the confirmed amount
		/// moves up to that tier's requirement, so later calls skip it. Nothing is granted when the
		/// progress item is not a CollectionItem.
		/// </summary>
		public bool RedeemPrizes(Action onComplete = null)
		{
			int currentProgress = GetProgressQuantity();
			BPRewardWindowQueue queue = new BPRewardWindowQueue(null, BingoPop.Get().Inventory);
			int lastCollectedQty = 0;
			CollectionItem collectible = BingoPop.Get().Inventory.GetItem<CollectionItem>(ProgressItemName);
			if (collectible != null)
			{
				lastCollectedQty = collectible.GetLastConfirmedRewardAmount();
			}

			foreach(FarmCollectionReward reward in m_eventData.collectionRewards)
			{
				if(string.IsNullOrEmpty(reward.rewardGroupName) || currentProgress < reward.GetScaledAmountRequired(this)) continue;
				string itemName = GetEventNameWithIteration();
				string logName = m_eventData.reference + "_mountain" + reward.mountain + "_tier_" + reward.tier;
				int rewardAmount = reward.GetScaledAmountRequired(this);
				if (collectible == null || lastCollectedQty >= rewardAmount)
					continue;

				RewardGroup group = BingoPop.Get().m_rewardGroups.GetRewardGroup(reward.rewardGroupName);
				List<Reward> rewards = group.GetRewards(BingoPop.Get().Inventory);
				if (rewards != null)
				{
					Dictionary<string, int> rewardCurrencies = new Dictionary<string, int>();
					foreach (Reward rewardCurrency in rewards)
					{
						// Only scalable rewards pass rewardScaleFactor to the display queue; the
						// inventory transaction below uses GetQuantity.
						float scaleFactor = 1f;
						//if the reward is scalable apply the reward modifier
						if (rewardCurrency.IsScalable)
							scaleFactor = m_eventData.rewardScaleFactor;

						//add it so queue
						queue.AddReward(rewardCurrency, itemName, logName, scaleFactor);

						if (!rewardCurrencies.ContainsKey(rewardCurrency.ItemName))
						{
							rewardCurrencies.Add(rewardCurrency.ItemName, 0);
						}
						rewardCurrencies[rewardCurrency.ItemName] += rewardCurrency.GetQuantity();
					}

					m_inventory.Transaction(rewardCurrencies,itemName,logName);
				}

				//mark collection item last claimed point..
				collectible.SetLastConfirmedRewardAmount(rewardAmount, false);
			}

			bool hadRewards = false;
			if (queue.GetRewardQueueCount() > 0)
			{
				hadRewards = true;
			}

			// ShowNext runs even when the queue is empty; the return value only reports whether
			// anything was queued.
			queue.ShowNext(onComplete);

			return hadRewards;
		}

		/// <summary>
		/// Tiers with a reward group use the sprite of the group's first reward item; tiers without
		/// one are crop unlocks and use that crop's store image.
		/// </summary>
		public string GetRewardImagePath(FarmCollectionReward reward)
		{
			string icon;
			if(!string.IsNullOrEmpty(reward.rewardGroupName))
			{
				RewardGroup rg = BingoPop.Get().m_rewardGroups.GetRewardGroup(reward.rewardGroupName);
				List<Reward> rewards = rg.GetRewards(BingoPop.Get().Inventory);
				icon = InventoryHelper.GetInventoryItemSpritePath(rewards[0].ItemName);
			}
			else
			{
				RDFarmCrop crop = GetFarmCropByReference(reward.cropUnlock);
				icon = crop.storeImagePath;
			}

			return (icon);
		}

		public RDRewardDistributor GetRewardDistributor()
		{
			return (m_rewardDistributor);
		}

		public DateTime ResourceStartTime()
		{
			return m_schedule.StartTime();
		}

		/// <summary>
		/// Ends at the distribution cutoff, not at the schedule end.
		/// </summary>
		public DateTime ResourceEndTime()
		{
			return (distributorEnd);
		}

		/// <summary>
		/// Needs both the schedule window and the downloaded bundle; distribution timing is checked
		/// separately by IsDistributionActive.
		/// </summary>
		public bool IsResourceActive(DateTime currentTime)
		{
			return IsActiveByTime(currentTime) && ArePackagesDownloaded();
		}

		public string GetResourceType()
		{
			return resourceType;
		}

		/// <summary>
		/// Result of one harvest: the first reward item and its quantity, plus the progress
		/// granted.
		/// </summary>
		public class CropHarvestSummary
		{
			public string cropReference = string.Empty;
			public string rewardCurrency = string.Empty;
			public int rewardQuantity;
			public int progressQuantity;
		}
	}
}
