/*
 * Builds goal sets from reference data, keeps their progress and save state, and pays out rewards.
 * OnDataUpdated must run first: it reads the feature flag, registers for scoreboard events, and
 * creates the progress and inventory save helpers that most other methods use; it builds sets only
 * when enabled. Scheduled sets come from RefreshLocalGoalData, while event-driven sets are created
 * on demand by GetActiveGoalEvent using the event's own timer. Scoreboard events push progress
 * into matching goals, and redemption grants rewards, writes save data and may dispatch meta-goal
 * counts back onto the event bus.
 */
using System;
using Velrilix.Library.Inventory;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.UserProfilers;
using System.Collections.Generic;
using System.Linq;
using Velrilix.Library.ReferenceData;
using Velrilix.Library.Scoreboards;

namespace Velrilix.Framework.Casual.Goals
{
	public class GoalsController :
		DepotController,
		IScoreboardEventBusListener
	{
		/// <summary>
		/// Feature flag key read in OnDataUpdated to switch the whole system on or off.
		/// </summary>
		public const string GOAL_FEATURE_NAME = "goals_system";
		/// <summary>
		/// Inventory item name of the metadata item that stores goal traits.
		/// </summary>
		public const string GOAL_METADATA = "goals_metadata";
		/// <summary>
		/// Trait on the metadata item holding the display name of the most recently redeemed
		/// all-time goal.
		/// </summary>
		private const string LAST_ALL_TIME_GOAL = "most_recent_all_time_goal";

		/// <summary>
		/// Must hold the same sets as m_goalSetLookup, which is keyed by set reference;
		/// RegisterGoalSet and DestroyGoalSet update both together.
		/// </summary>
		protected readonly List<GoalSet> m_goalSets = new List<GoalSet>();
		public readonly Dictionary<string, GoalSet> m_goalSetLookup = new Dictionary<string, GoalSet>();

		public RewardGroups m_rewardGroups { get; protected set; }
		public ScaleSets m_scaleSets { get; protected set; }
		public UserSegmentController m_userSegments { get; protected set; }
		public BaseUserProfiler m_userProfiler { get; protected set; }
		protected MetadataItem m_goalsMetaData;
		protected InventoryController m_inventory;
		protected Velrilix.Library.Scoreboards.ScoreboardController m_scoreboardController;
		protected ScoreboardEventBusController m_scoreboardEventBusController;
		protected Velrilix.Library.VelrilixTime.VelrilixTimeController m_timeController;
		protected EventSchedules m_scheduleController;
		protected GoalSetProgressData m_goalSetProgressData;
		protected GoalSetInventorySaveData m_goalSetInventorySaveData;
		
		/// <summary>
		/// Each access re-reads the store's base data, so these properties always reflect the
		/// latest load; the cast requires the store model to be a CasualDataStoreModel.
		/// </summary>
		protected DepotEntity<RDGoal> m_goalsData
		{
			get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).Goals; }
		}
		protected DepotEntity<RDGoalSet> m_goalSetsData
		{
			get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).GoalSets; }
		}
		protected DepotEntity<RDGoalEvent> m_goalEventData
		{
			get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).GoalEvents; }
		}
		
		public bool m_bEnabled { get; protected set; }

		public virtual void OnBeforeGoalSetCycle(Goal[] lastCycleGoals) {}
		
		/// <summary>
		/// A negative id turns off the matching dispatch in UpdateMetaGoalProgress; a subclass
		/// returns an event id to turn it on.
		/// </summary>
		protected virtual int MetaDailyGoalEvent 		{ get { return -1; } }
		protected virtual int MetaWeeklyGoalEvent 		{ get { return -1; } }
		protected virtual int MetaAllTimeGoalEvent 		{ get { return -1; } }

		public virtual int CollectionItemAddGoalEvent { get { return -1; } }

		//
		// Public API
		//
		
		public GoalsController(
			UserSegmentController userSegments,
			RewardGroups rewardGroups,
			ScoreboardEventBusController scoreboardEventBusController,
			BaseUserProfiler userProfiler,
		    InventoryController inventory,
			Velrilix.Library.VelrilixTime.VelrilixTimeController timeController,
			ScaleSets scaleSets,
			Velrilix.Library.Scoreboards.ScoreboardController scoreboardController,
			EventSchedules scheduleController,
			DataStoreController dataStoreController
		) : base(dataStoreController)
		{
			m_userSegments = userSegments;
			m_rewardGroups = rewardGroups;
			m_scoreboardEventBusController = scoreboardEventBusController;
			m_userProfiler = userProfiler;
			m_inventory = inventory;
			m_scaleSets = scaleSets;
			m_timeController = timeController;
			m_scoreboardController = scoreboardController;
			m_scheduleController = scheduleController;
		}

		public void SetEnabled(bool value)
		{
			m_bEnabled = value;
		}
		
		/// <summary>
		/// Recreates both helpers on every data update, before InitializeGoalSets clears and
		/// rebuilds all sets, so GoalSet objects from the previous load are dropped. The listener
		/// is registered on every call, whatever the flag says.
		/// </summary>
		public override void OnDataUpdated()
		{
			base.OnDataUpdated();

			SetEnabled(CasualGame.Get().m_features.GetValue(GOAL_FEATURE_NAME));
			
			m_scoreboardEventBusController.RegisterListener(this);
			
			m_goalsMetaData = CasualGame.Get().m_inventory.GetItem<MetadataItem>(GOAL_METADATA);
			
			// Time is supplied through a lambda, so the helper reads the clock each time it needs
			// it rather than once here.
			m_goalSetProgressData = new GoalSetProgressData(
				m_scoreboardController,
				CasualGame.Get().GetScoreboardUserData,
				() => GetUnixSecondsSinceEpoch());
			
			m_goalSetInventorySaveData = new GoalSetInventorySaveData(
				m_inventory, 
				() => GetUserLevel());
			
			if (m_bEnabled)
			{
				InitializeGoalSets();
			}
		}

		/// <summary>
		/// Asks every registered set, not only active ones, for goals matching the event type and
		/// value, then sends a single increment call carrying the event value for all of them.
		/// Nothing is sent when the system is disabled or no goal matches.
		/// </summary>
		public virtual void OnScoreboardEventBusDispatch(ScoreboardEventBusEvent scoreboardEventBusEvent)
		{
			if (!m_bEnabled)
				return;

			List<Goal> goalsWithContributions = new List<Goal>();
			for (int i = 0; i < m_goalSets.Count; ++i)
			{
				GoalSet goalSet = m_goalSets[i];
				List<Goal> goals = goalSet.GetGoalsForObjective(scoreboardEventBusEvent.EventType, scoreboardEventBusEvent.EventValue);
				goalsWithContributions.AddRange(goals);
			}
			
			if (goalsWithContributions.Count > 0)
				m_goalSetProgressData.IncrementProgressForGoals(GetUserID(), goalsWithContributions, scoreboardEventBusEvent.EventValue);
		}

		/// <summary>
		/// Reads a field of the progress helper, so it needs OnDataUpdated to have run first.
		/// </summary>
		public virtual double GetLastGoalProgressUpdateTime()
		{
			return m_goalSetProgressData.m_lastGoalProgressUpdateTime;
		}

		/// <summary>
		/// Current and completed goals of active sets only, concatenated in registration order.
		/// </summary>
		public virtual List<Goal> GetActiveGoals()
		{
			List<Goal> activeGoals = new List<Goal>();
			List<GoalSet> activeGoalSets = GetActiveGoalSets();
			
			for (int i = 0; i < activeGoalSets.Count; ++i)
			{
				GoalSet activeGoalSet = activeGoalSets[i];
				activeGoals.AddRange(activeGoalSet.GetCurrentAndCompletedGoals());
			}
			
			return activeGoals;
		}

		/// <summary>
		/// Builds fresh GoalEvent objects on every call; GetActiveGoalEvent may also create and
		/// register goal sets as a side effect.
		/// </summary>
		public List<GoalEvent> GetActiveGoalEvents()
		{
			List<GoalEvent> goalEvents = new List<GoalEvent>();
			List<RDGoalEvent> goalEventDatas = GetAllGoalEventData();
			
			for (int i = 0; i < goalEventDatas.Count; ++i)
			{
				GoalEvent goalEvent = GetActiveGoalEvent(goalEventDatas[i]);
				
				if (goalEvent != null)
					goalEvents.Add(goalEvent);
			}
			
			return goalEvents;
		}

		/// <summary>
		/// Rebuilds all active events and scans them linearly, so only a currently active event can
		/// be found; a null or empty reference returns null.
		/// </summary>
		public GoalEvent GetGoalEvent(string goalEventReference)
		{
			if (string.IsNullOrEmpty(goalEventReference))
				return null;

			var activeGoalEvents = GetActiveGoalEvents();
			for (int i = 0; i < activeGoalEvents.Count; ++i)
			{
				if (activeGoalEvents[i].m_reference == goalEventReference)
					return activeGoalEvents[i];
			}

			return null;
		}
		
		public virtual List<Goal> GetActiveAllTimeGoals()
		{
			List<Goal> activeAllTimeGoals = new List<Goal>();
			List<GoalSet> activeGoalSets = GetActiveGoalSets();
			
			for (int i = 0; i < activeGoalSets.Count; ++i)
			{
				GoalSet activeGoalSet = activeGoalSets[i];
				
				if (activeGoalSet.m_length == GoalLength.AllTime)
					activeAllTimeGoals.AddRange(activeGoalSet.GetCurrentAndCompletedGoals());
			}
			
			return activeAllTimeGoals;
		}
		
		/// <summary>
		/// Yields one goal per set ready for redemption: that set's current goal.
		/// </summary>
		public virtual List<Goal> GetCompleteUnredeemedGoals()
		{
			List<Goal> completedUnredeemedGoals = new List<Goal>();
			List<GoalSet> readyForRedemptionGoalSets = GetReadyForRedemptionGoalSets();
			
			for (int i = 0; i < readyForRedemptionGoalSets.Count; ++i)
			{
				GoalSet goalSet = readyForRedemptionGoalSets[i];
				completedUnredeemedGoals.Add(goalSet.CurrentGoal);
			}

			return completedUnredeemedGoals;
		}

		/// <summary>
		/// Counts the same sets that GetReadyForRedemptionGoalSets returns, across every registered
		/// set.
		/// </summary>
		public int GetTotalUnclaimedGoals()
		{
			int totalUnclaimed = 0;
			for (int i = 0; i < m_goalSets.Count; i++)
			{
				var goalSet = m_goalSets[i];
				if (goalSet.IsValidForRedemption())
					totalUnclaimed++;
			}

			return totalUnclaimed;
		}
		
		/// <summary>
		/// With no registered sets the callback gets (true, 0) at once and no sync runs; otherwise
		/// the local refresh runs and the callback is handed to the progress sync.
		/// </summary>
		public virtual void RefreshGoalData(System.Action<bool, int> onRefreshComplete = null)
		{
			if (m_goalSets.Count > 0)
				HardRefreshGoalData(onRefreshComplete);
			else if (onRefreshComplete != null)
				onRefreshComplete(true, 0);
		}
		
		public virtual void RedeemGoalReward(Goal goal)
		{
			RedeemGoalReward(new List<Goal> {goal});
		}
		
		/// <summary>
		/// Sets that are not valid for redemption are skipped; only goals actually redeemed are
		/// passed to OnGoalsRedeemed.
		/// </summary>
		public virtual void RedeemGoalReward(List<Goal> goals)
		{
			List<Goal> redeemedGoals = new List<Goal>();
			for (int i = 0; i < goals.Count; ++i)
			{
				GoalSet goalSet = goals[i].m_parentGoalSet;

				if (goalSet == null)
					return;
				
				if (goalSet.IsValidForRedemption())
				{
					RedeemGoalSet(goalSet);
					redeemedGoals.Add(goals[i]);
				}
			}
			
			OnGoalsRedeemed(redeemedGoals);
		}
		
		/// <summary>
		/// Answers from inventory save data rather than from registered sets, so it also works for
		/// sets that are not loaded.
		/// </summary>
		public virtual bool IsGoalSetCompleteAndRedeemed(string reference)
		{
			if (m_goalSets != null)
				return CheckSaveDataForRedeemedGoalSet(reference);
			
			return false;
		}
		
		public string GetLastAchievementCompleted()
		{
			if (m_goalsMetaData != null)
				return m_goalsMetaData.GetTraitString(LAST_ALL_TIME_GOAL);
			
			return string.Empty;
		}
		
		public GoalSetCycleSchedule GetCycleSchedule(RDGoalSet goalSetData)
		{
			return new GoalSetCycleSchedule(goalSetData.cycleSchedule);
		}
		
		//
		// Semi-Public Calls
		//
		
		public virtual string CreateUniqueGoalIdentifier(string goalSetReference, string goalReference, int positionInParentSet, double startTime)
		{
			// For example set "A", goal "g", position 2 and start time 3600 give "A_g_2_3600".
			return goalSetReference + "_" + goalReference + "_" + positionInParentSet + "_" + startTime;
		}
		
		//
		// Controller API
		//
		
		public virtual string GetUserID()
		{
			return m_inventory.GetUserID();
		}
		
		public virtual int GetUserLevel()
		{
			return m_inventory.GetUserLevel();
		}
		
		public virtual RDGoal GetGoalData(string reference)
		{
			return m_goalsData.Get(reference);
		}

		public virtual double GetUnixSecondsSinceEpoch()
		{
			return m_timeController.UnixSecondsSinceEpoch();
		}
		
		//
		// Data and State Management Utilities
		//
		
		protected void HardRefreshGoalData(Action<bool, int> onRefreshComplete)
		{
			RefreshLocalGoalData();
			SyncGoalProgress(onRefreshComplete);
		}
		
		protected void SyncGoalProgress(Action<bool, int> onGoalProgressSynced)
		{
			m_goalSetProgressData.SyncGoalSetProgress(GetUserID(), m_goalSets, onGoalProgressSynced);
		}
		
		protected void InitializeGoalSets()
		{
			ClearRegisteredGoalSets();
			RefreshLocalGoalData();
		}
		
		protected void ClearRegisteredGoalSets()
		{
			m_goalSets.Clear();
			m_goalSetLookup.Clear();
		}
		
		/// <summary>
		/// If two active sets share an inventory item, the whole refresh aborts and registered sets
		/// stay as they were. Registered sets are revalidated and then cycled or destroyed; the
		/// rest are created with a timer chosen by schedule type. Event-type sets get a null timer
		/// and fail validation, so they appear only through GetActiveGoalEvent.
		/// </summary>
		protected void RefreshLocalGoalData()
		{
			List<RDGoalSet> goalSetData = GetAllGoalSetsData();
			
			if (!ValidateForInventoryItemExclusivity(goalSetData))
				return;
			
			for (int i = 0; i < goalSetData.Count; ++i)
			{
				RDGoalSet goalSetRefData = goalSetData[i];
				
				if (IsGoalSetInitialized(goalSetRefData))
				{
					UpdateGoalSet(goalSetRefData, m_goalSetLookup[goalSetRefData.reference]);
				}
				else
				{
					InitializeGoalSet(goalSetRefData, GetGoalSetTimer(goalSetRefData));
				}
			}
		}
		
		/// <summary>
		/// Validation comes before linking, so invalid or inactive sets never touch save data.
		/// </summary>
		protected void InitializeGoalSet(RDGoalSet goalSetData, IGoalSetTimer goalSetTimer)
		{	
			if (GoalSetDataIsValid(goalSetData, goalSetTimer))
			{
				GoalSetSaveData saveData = LinkGoalSetToSaveData(goalSetData, goalSetTimer);
				
				GoalSet goalSet = CreateGoalSetFromReferenceData(goalSetData, goalSetTimer, saveData);
				
				RegisterGoalSet(goalSet);
			}
		}
		
		/// <summary>
		/// Dictionary.Add throws on a duplicate reference, so callers check IsGoalSetInitialized
		/// before registering.
		/// </summary>
		protected void RegisterGoalSet(GoalSet goalSet)
		{
			m_goalSets.Add(goalSet);
			m_goalSetLookup.Add(goalSet.m_reference, goalSet);
		}
		
		protected void UpdateGoalSet(RDGoalSet goalSetData, GoalSet goalSet)
		{
			if (GoalSetDataIsValid(goalSetData, goalSet.Timer))
			{
				RefreshGoalSet(goalSet);
			}
			else
			{
				DestroyGoalSet(goalSet);
			}
		}
		
		/// <summary>
		/// Cycling and the save update happen together so stored state follows the new cycle.
		/// </summary>
		protected void RefreshGoalSet(GoalSet goalSet)
		{
			bool goalSetShouldBeCycled = goalSet.ReadyForCycle();

			if (goalSetShouldBeCycled)
			{
				goalSet.CycleGoals();
				UpdateSaveDataForCycledGoalSet(goalSet);
			}
		}
		
		/// <summary>
		/// Removes the set from both collections; GoalEvents that already bound it keep their own
		/// reference to it.
		/// </summary>
		protected void DestroyGoalSet(GoalSet goalSet)
		{
			m_goalSetLookup.Remove(goalSet.m_reference);
			m_goalSets.Remove(goalSet);
		}
		
		/// <summary>
		/// Links the set's goalSetItem to save data using the latest start time the timer gives for
		/// the current time.
		/// </summary>
		protected GoalSetSaveData LinkGoalSetToSaveData(RDGoalSet goalSetData, IGoalSetTimer goalSetTimer)
		{
			return m_goalSetInventorySaveData.LinkGoalSetToSaveData(
				goalSetData.goalSetItem, 
				goalSetTimer.GetLatestStartTime(GetUnixSecondsSinceEpoch()));
		}

		protected void UpdateSaveDataForCycledGoalSet(GoalSet goalSet)
		{
			m_goalSetInventorySaveData.UpdateSaveDataForCycledGoalSet(goalSet.m_saveDataReference, GetUserLevel(), goalSet.GetLatestStartTime);
		}
		
		protected bool CheckSaveDataForRedeemedGoalSet(string goalSetReference)
		{
			RDGoalSet goalSetData = GetGoalSetData(goalSetReference);

			// Null reference data gives false; otherwise the save helper is given the item and the
			// set's goal count.
			return goalSetData != null && m_goalSetInventorySaveData.IsGoalSetRedeemed(goalSetData.goalSetItem, goalSetData.goals.Count);
		}
		
		/// <summary>
		/// Only sets with a goalSetItem and an active timer take part, so event-type sets with a
		/// null timer are ignored. If active sets X and Y both use item "I", an error naming both
		/// is logged and false is returned, which stops RefreshLocalGoalData from registering
		/// anything. Sharing an item is allowed when at most one of the sets is active.
		/// </summary>
		protected bool ValidateForInventoryItemExclusivity(List<RDGoalSet> goalSetData)
		{
			Dictionary<string, RDGoalSet> itemToActiveGoalSet = new Dictionary<string, RDGoalSet>();

			for (int i = 0; i < goalSetData.Count; ++i)
			{
				RDGoalSet goalSet = goalSetData[i];
				if (String.IsNullOrEmpty(goalSet.goalSetItem))
					continue;

				IGoalSetTimer goalSetTimer = GetGoalSetTimer(goalSet);
				if (goalSetTimer == null || !goalSetTimer.IsActive(GetUnixSecondsSinceEpoch()))
					continue;

				if (itemToActiveGoalSet.ContainsKey(goalSet.goalSetItem))
				{
					UnityEngine.Debug.LogError(
						"All Goals Disabled!\n" +
						String.Format("GoalSetItem {0} duplicated between two GoalSets, {1} and {2}", 
						              goalSet.goalSetItem,
						              goalSet.reference,
						              itemToActiveGoalSet[goalSet.goalSetItem].reference));

					return false;
				}

				itemToActiveGoalSet.Add(goalSet.goalSetItem, goalSet);
			}
			
			return true;
		}
		
		/// <summary>
		/// All three checks run even when one has already failed, so both error logs can fire for
		/// one set; an inactive or null timer alone logs nothing. A set with zero goals counts as
		/// invalid.
		/// </summary>
		protected bool GoalSetDataIsValid(RDGoalSet goalSetData, IGoalSetTimer goalSetTimer)
		{
			double currentTime = GetUnixSecondsSinceEpoch();
			
			bool goalSetIsActive = goalSetTimer != null && goalSetTimer.IsActive(currentTime);
			bool saveDataIsValid = m_goalSetInventorySaveData.IsValidSaveDataReference(goalSetData.goalSetItem);
			
			bool goalsAreValid = goalSetData.goals.Count > 0;
			for (int i = 0; i < goalSetData.goals.Count; ++i)
			{
				if (GetGoalData(goalSetData.goals[i]) == null)
				{
					goalsAreValid = false;
					break;
				}
			}
			
			if (!goalsAreValid)
				UnityEngine.Debug.LogError(String.Format("GoalSet {0} cannot be used, because it has invalid Goals. Confirm that it has goals, and they are not disabled or missing.", goalSetData.reference));
			
			if (!saveDataIsValid)
				UnityEngine.Debug.LogError(String.Format("GoalSet {0} cannot be used, because linked GoalSetItem {1} is not valid!", goalSetData.reference, goalSetData.goalSetItem));
			
			return goalSetIsActive && saveDataIsValid && goalsAreValid;
		}
		
		/// <summary>
		/// Passes this controller to the set, plus only the user segments that exist and are valid;
		/// subclasses may override this to return a different GoalSet.
		/// </summary>
		protected virtual GoalSet CreateGoalSetFromReferenceData(
			RDGoalSet goalSetData, 
			IGoalSetTimer goalSetTimer, 
			GoalSetSaveData goalSetSaveData
		)
		{
			GoalSet goalSet = new GoalSet(
				this, 
				goalSetData, 
				goalSetTimer, 
				goalSetSaveData, 
				GetUserSegments(goalSetData.userSegmentPreconditions));
			
			return goalSet;
		}
		
		protected bool IsGoalSetInitialized(RDGoalSet goalSetData)
		{
			return m_goalSetLookup.ContainsKey(goalSetData.reference);
		}
		
		/// <summary>
		/// True when an active registered set already uses this set's save item; GetActiveGoalEvent
		/// uses this to avoid creating a second set over the same save data.
		/// </summary>
		protected bool IsSaveDataInUse(RDGoalSet goalSetData)
		{
			for (int i = 0; i < m_goalSets.Count; ++i)
			{
				GoalSet existingGoalSet = m_goalSets[i];
				
				if (existingGoalSet.IsActive && existingGoalSet.m_saveDataReference == goalSetData.goalSetItem)
					return true;
			}
			
			return false;
		}
		
		protected List<GoalSet> GetActiveGoalSets()
		{
			List<GoalSet> activeGoalSets = new List<GoalSet>();
			
			for (int i = 0; i < m_goalSets.Count; ++i)
			{
				GoalSet goalSet = m_goalSets[i];
				
				if (goalSet.IsActive)
					activeGoalSets.Add(goalSet);
			}
			
			return activeGoalSets;
		}
		
		protected List<GoalSet> GetReadyForRedemptionGoalSets()
		{
			List<GoalSet> readyForRedemptionGoalSets = new List<GoalSet>();
			
			for (int i = 0; i < m_goalSets.Count; ++i)
			{
				GoalSet goalSet = m_goalSets[i];
				
				if (goalSet.IsValidForRedemption())
					readyForRedemptionGoalSets.Add(goalSet);
			}
			
			return readyForRedemptionGoalSets;
		}
		
		/// <summary>
		/// Returns null when the schedule is missing, the event is not active now (UTC) for this
		/// user, or a connected set has no reference data; in that last case, sets created earlier
		/// in the loop stay registered. Unregistered connected sets whose save item is free are
		/// created with the event's fixed timer, and the event then binds to whatever the lookup
		/// holds.
		/// </summary>
		protected GoalEvent GetActiveGoalEvent(RDGoalEvent goalEventData)
		{
			var schedule = m_scheduleController.Get(goalEventData.eventSchedule);
			if (schedule == null)
				return null;

			GoalEvent goalEvent = new GoalEvent(goalEventData, m_userProfiler, GetUserSegments(goalEventData.userSegmentPreconditions), schedule);

			if (!goalEvent.IsResourceActive(m_timeController.UtcNow()))
				return null;
			
			for (int i = 0; i < goalEvent.m_connectedGoalSetRefs.Count; ++i)
			{
				RDGoalSet goalSetRefData = GetGoalSetData(goalEvent.m_connectedGoalSetRefs[i]);
				
				if (goalSetRefData == null)
					return null;

				if (!IsGoalSetInitialized(goalSetRefData) && !IsSaveDataInUse(goalSetRefData))
					InitializeGoalSet(goalSetRefData, goalEvent.GetGoalSetTimer());
			}

			goalEvent.BindGoalSets(m_goalSetLookup);

			return goalEvent;
		}
		
		/// <summary>
		/// Rewards are granted from the current goal before RedeemCurrentGoal moves the set on;
		/// save data is then written from the set's new index and completion state.
		/// </summary>
		protected virtual void RedeemGoalSet(GoalSet goalSet)
		{
			Goal goal = goalSet.CurrentGoal;

			GrantGoalRewards(goal);
			
			goalSet.RedeemCurrentGoal();
			
			UpdateSaveDataForRedeemedGoalSet(goalSet);
		}
		
		/// <summary>
		/// Rewards with the same item name are summed, so rewards of 50 and 25 "coins" become one
		/// entry of 75; the transaction is tagged with the goal reference and "goal".
		/// </summary>
		protected virtual void GrantGoalRewards(Goal goal)
		{
			Dictionary<string, int> rewards = new Dictionary<string, int>();

			foreach (var reward in goal.m_rewards.Rewards)
			{
				if (!rewards.ContainsKey(reward.ItemName))
					rewards[reward.ItemName] = 0;
				
				rewards[reward.ItemName] += reward.GetQuantity();
			}

			m_inventory.Transaction(rewards, goal.m_reference, "goal");
		}
		
		protected virtual void OnGoalsRedeemed(List<Goal> goals)
		{
			UpdateMetaGoalProgress(goals);
		}
		
		/// <summary>
		/// Counts redeemed goals per length. Each all-time goal also overwrites the
		/// last-achievement trait, so the last one in the list wins. Each length sends at most one
		/// dispatch carrying its count, so 3 daily goals produce one event with value 3.
		/// </summary>
		protected void UpdateMetaGoalProgress(List<Goal> goals)
		{
			int dailyGoalsRedeemed = 0;
			int weeklyGoalsRedeemed = 0;
			int allTimeGoalsRedeemed = 0;
			
			for (int i = 0; i < goals.Count; ++i)
			{
				Goal goal = goals[i];
				switch (goal.m_goalLength)
				{
				case GoalLength.Daily:
					dailyGoalsRedeemed++;
					break;
					
				case GoalLength.Weekly:
					weeklyGoalsRedeemed++;
					break;
					
				case GoalLength.AllTime:
					allTimeGoalsRedeemed++;
					ReportAllTimeGoalCompleted(goal);
					break;
				
				}
				
			}
			
			if (MetaDailyGoalEvent >= 0 && dailyGoalsRedeemed > 0)
				m_scoreboardEventBusController.DispatchEvent(MetaDailyGoalEvent, dailyGoalsRedeemed);

			if (MetaWeeklyGoalEvent >= 0 && weeklyGoalsRedeemed > 0)
				m_scoreboardEventBusController.DispatchEvent(MetaWeeklyGoalEvent, weeklyGoalsRedeemed);

			if (MetaAllTimeGoalEvent >= 0 && allTimeGoalsRedeemed > 0)
				m_scoreboardEventBusController.DispatchEvent(MetaAllTimeGoalEvent, allTimeGoalsRedeemed);
		}
		
		protected void UpdateSaveDataForRedeemedGoalSet(GoalSet goalSet)
		{
			m_goalSetInventorySaveData.UpdateSaveDataForRedeemedGoalSet(
				goalSet.m_saveDataReference, 
				goalSet.m_currentGoalIndex, 
				goalSet.IsComplete, 
				goalSet.m_isTrackingInactiveGoals);
		}
		
		protected void ReportAllTimeGoalCompleted(Goal goal)
		{	
			if (m_goalsMetaData != null)
				m_goalsMetaData.SetItemTrait(LAST_ALL_TIME_GOAL, goal.m_displayName);
		}

		protected virtual List<RDGoalSet> GetAllGoalSetsData()
		{
			return m_goalSetsData.GetDocuments();
		}

		protected virtual RDGoalSet GetGoalSetData(string reference)
		{
			return m_goalSetsData.Get(reference);
		}
			
		protected virtual List<RDGoalEvent> GetAllGoalEventData()
		{
			return m_goalEventData.GetDocuments();
		}

		/// <summary>
		/// Unknown or invalid segment references are dropped without a log.
		/// </summary>
		protected List<RDUserSegment> GetUserSegments(List<string> userSegmentReferences)
		{
			List<RDUserSegment> userSegments = new List<RDUserSegment>();
			
			for (int i = 0; i < userSegmentReferences.Count; ++i)
			{
				RDUserSegment userSegmentData = m_userSegments.GetUserSegment(userSegmentReferences[i]);
				
				if (userSegmentData != null && userSegmentData.IsValid())
					userSegments.Add(userSegmentData);
			}
			
			return userSegments;
		}
		
		/// <summary>
		/// Cycling sets get a timer built from their cycle schedule, and all-time sets get a fixed
		/// window from the start and end timestamps in Unix seconds. Event sets and any other type
		/// get null, which fails validation in the scheduled refresh.
		/// </summary>
		protected IGoalSetTimer GetGoalSetTimer(RDGoalSet goalSetData)
		{
			switch (goalSetData.scheduleType)
			{
			case GoalSetScheduleType.Cycling:
				GoalSetCycleSchedule cycleSchedule = GetCycleSchedule(goalSetData);
				
				return cycleSchedule.CreateGoalSetTimer(goalSetData.startTimestamp, goalSetData.endTimestamp);
				
			case GoalSetScheduleType.AllTime:
				return new FixedGoalSetTimer(
					m_timeController.UnixSecondsSinceEpoch(goalSetData.startTimestamp),
					m_timeController.UnixSecondsSinceEpoch(goalSetData.endTimestamp));
				
			case GoalSetScheduleType.Event:
				return null;
			}
			
			return null;
		}
	}
}
