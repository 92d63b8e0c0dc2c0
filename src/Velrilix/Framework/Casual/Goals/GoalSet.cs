/*
 * Holds one configured set of goals and its progress. The reference goal list is laid out
 * loopingIterations + 1 times in a flat array, and each copy is tagged with its iteration so
 * requirements and rewards can scale per iteration. A single index marks the current goal:
 * redeeming moves it forward, and cycling resets it to zero and rescales every goal with fresh
 * times from the injected timer. Events reach goals only while the timer is active and every user
 * segment evaluates true. Requirements and reward quantities come from reference data through
 * set-level scale sets keyed by iteration and goal or reward scale sets keyed by a level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Scoreboards;
using Velrilix.Library.VelrilixTime;
using Velrilix.Framework.Casual.UserProfilers;

namespace Velrilix.Framework.Casual.Goals {
	public class GoalSet {
    //
    //  Public instance methods

		public GoalSet(GoalsController goalsController, RDGoalSet goalSetData, IGoalSetTimer goalSetTimer, GoalSetSaveData goalSetSaveData, List<RDUserSegment> userSegments) {
			m_goalsController = goalsController;
			m_goalSetData = goalSetData;
			// Cycling sets become Daily or Weekly depending on whether the cycle schedule has a
			// fixed start weekday; the schedule is only consulted for Cycling.
			m_length = GetGoalLength(m_goalSetData.scheduleType, m_goalsController.GetCycleSchedule(m_goalSetData));
			// Restores progress from save data; a value equal to the goal count makes the set
			// complete from the start.
			m_currentGoalIndex = goalSetSaveData.CurrentGoalIndex;
			m_timer = goalSetTimer;
      // Seeds the recorded start from the timer at construction, so ReadyForCycle stays false
      // until the timer reports a later start than this one.
      m_lastRecordedStartTime = m_timer.GetLatestStartTime(GetUnixSecondsSinceEpoch());
			m_userSegments = userSegments;

			//  Create goals
			int totalNumGoals = GetTotalGoalsAcrossIterations();
			// Goals are laid out iteration by iteration, and every goal is built at the saved
			// scale level.
			m_goals = new Goal[totalNumGoals];
			for (int goalIndex = 0; goalIndex < totalNumGoals; goalIndex++) {
				// Wraps the reference list: with 3 reference goals and loopingIterations 1 there
				// are 6 goals, and goalIndex 4 uses reference goal 1 with iteration 4/3 = 1.
				int goalDataIndex = (goalIndex % goalSetData.goals.Count);
				m_goals[goalIndex] = 
					CreateGoalFromReferenceData(goalSetData.goals[goalDataIndex], 
					                            this, 
					                            goalIndex,
					                            goalIndex/goalSetData.goals.Count, 
					                            goalSetSaveData.ScaleLevel);
			}
		}

    public string m_reference {
      get { return m_goalSetData.reference; }
    }

    public string m_saveDataReference {
      get { return m_goalSetData.goalSetItem; }
    }

		public bool m_isCycling {
			get { return m_goalSetData.scheduleType == GoalSetScheduleType.Cycling; }
		}

		public bool m_isTrackingInactiveGoals {
			get { return m_goalSetData.trackInactiveGoals; }
		}

		public bool m_hidden {
			get { return m_goalSetData.hidden; }
		}

		public GoalLength m_length { get; protected set; }

		public int m_currentGoalIndex { get; protected set; }

		public string m_rewardsScaleSetReference {
			get { return m_goalSetData.rewardsScaleSet; }
		}

		public string m_requirementsScaleSetReference {
			get { return m_goalSetData.requirementsScaleSet; }
		}

		public Goal CurrentGoal {
			// Once every goal is redeemed the index equals the array length, so the last goal
			// stands in instead of reading past the end.
			get { return IsComplete ? m_goals[m_goals.Length - 1] : m_goals[m_currentGoalIndex]; }
		}

		public int TotalGoals {
			get { return m_goals.Length; }
		}

		public int IterationSize {
			get { return m_goalSetData.goals.Count; }
		}

    public bool IsActive {
      get { return m_timer.IsActive(GetUnixSecondsSinceEpoch()); }
    }

		public bool IsComplete {
			// True once the index has moved past the last goal, e.g. after redeeming goal 5 of 6.
			get { return m_currentGoalIndex >= m_goals.Length; }
		}

		/// <summary>
		/// Each read queries the timer with the clock at that moment, so two reads can differ.
		/// </summary>
		public double GetLatestStartTime {
			get { return m_timer.GetLatestStartTime(GetUnixSecondsSinceEpoch()); }
		}

		public double GetEndTime {
			get { return m_timer.GetEndTime(GetUnixSecondsSinceEpoch()); }
		}

    public IGoalSetTimer Timer {
      get { return m_timer; }
    }

    public List<RDUserSegment> m_userSegments { get; protected set; }

    public List<Goal> GetGoalsForObjective(int goalObjective, int progress) {
      List<Goal> goalsForObjective = new List<Goal> ();
      // Returns an empty list rather than null when the timer is inactive or a precondition fails.
      if (!IsActive || !ArePreconditionsSatisfied()) {
        return goalsForObjective;
      }

      List<Goal> trackedGoals = GetTrackedGoals();
      for (int i = 0; i < trackedGoals.Count; i++) {
        if (ShouldGoalReceiveEvent(trackedGoals[i], goalObjective)) {
          goalsForObjective.Add(trackedGoals[i]);
        }
      }
      return goalsForObjective;
    }

    public List<Goal> GetTrackedGoals() {
      List<Goal> trackedGoals = new List<Goal>();
      // With inactive-goal tracking, every goal of the current iteration receives events;
      // otherwise only the current goal does.
      if (m_isTrackingInactiveGoals) {
        trackedGoals.AddRange(GetCurrentIterationGoals());
      } else {
        trackedGoals.Add(CurrentGoal);
      }
      return trackedGoals;
    }

    public List<Goal> GetCurrentAndCompletedGoals() {
      List<Goal> trackedGoals = new List<Goal> ();
      // Walks from the current goal down to index 0, newest first. The Min clamp keeps a completed
      // set in range, so with 6 goals and index 6 it returns goals 5 through 0.
      for (int goalIndex = Math.Min (m_currentGoalIndex, m_goals.Length - 1); goalIndex >= 0; goalIndex--) {
        trackedGoals.Add (m_goals [goalIndex]);
      }
      return trackedGoals;
    }

    public List<Goal> GetCurrentIterationGoals() {
		  List<Goal> iterationGoals = new List<Goal> ();
  		// Rounds the index down to the start of its iteration: with IterationSize 3, index 4 gives
  		// 3 and goals 3 to 5. A complete set of 6 goals returns its last iteration, 3 to 5.
  		int iterationIndex = IsComplete ? (TotalGoals - IterationSize) : Math.Max(( m_currentGoalIndex / IterationSize) * IterationSize, 0);
      int iterationUpperBound = Math.Min (iterationIndex + IterationSize, m_goals.Length);
		  for (int goalIndex = iterationIndex; goalIndex < iterationUpperBound; goalIndex++) {
  			iterationGoals.Add (m_goals [goalIndex]);
      }
		  return iterationGoals;
    }

		public void RedeemCurrentGoal() {
			// The goal is marked redeemed before the index moves, because CurrentGoal reads the
			// index.
			CurrentGoal.SetRedemptionStatus(true);
			m_currentGoalIndex += 1;

      // Without inactive-goal tracking, the goal that just became current is rescaled at the
      // user's present level; tracked sets keep the scale they were built with. This is skipped
      // when complete, because CurrentGoal would then be the already redeemed last goal.
      if (!IsComplete && !m_isTrackingInactiveGoals) {
        ScalableGoalData nextGoalScalableData = GetScalableDataForGoal(CurrentGoal.m_reference, CurrentGoal.m_iteration, m_goalsController.GetUserLevel());
        CurrentGoal.RefreshScalableData(nextGoalScalableData.Requirement, nextGoalScalableData.Rewards);
      }
		}

		public bool ReadyForCycle() {
			// Only cycling sets can be ready, and only once the timer's latest start has moved
			// past the start recorded at construction or at the last cycle.
			return m_isCycling && m_lastRecordedStartTime < GetLatestStartTime;
		}

		public bool IsValidForRedemption() {
			// Requires an active timer, a remaining goal, and a current goal that is complete but
			// not yet redeemed.
			return IsActive && !IsComplete && CurrentGoal != null && CurrentGoal.IsComplete && !CurrentGoal.m_isRedeemed;
		}

    public void CycleGoals() {
      m_currentGoalIndex = 0;
      // Recorded before the goals are rescaled, so ReadyForCycle turns false for this start time.
      m_lastRecordedStartTime = GetLatestStartTime;
      // The controller hook receives the goals before they are rescaled and given new times.
      OnBeforeGoalSetCycle();
      for (int goalIndex = 0; goalIndex < m_goals.Length; goalIndex++) {
        Goal goal = m_goals[goalIndex];
        // Each goal is rescaled for its own iteration at the current user level, then given the
        // timer's current start and end times.
        ScalableGoalData scalableGoalData = GetScalableDataForGoal(goal.m_reference, goal.m_iteration, m_goalsController.GetUserLevel());
        goal.Cycle(scalableGoalData.Requirement, GetLatestStartTime, GetEndTime, scalableGoalData.Rewards);
      }
    }
	
		public float GetIterationProgressPercentage() {
			// Goals before the current one count as whole fractions and the current goal adds its
			// share: IterationSize 4, PositionInParentSet 1 and completion 0.5 give 0.25 + 0.125 =
			// 0.375, capped at 1.
			float iterationPercentFromCompleteGoals = (float)CurrentGoal.PositionInParentSet / (float)IterationSize;
			float iterationPercentFromCurrentGoal = CurrentGoal.GetCompletionPercentage() * (1f/IterationSize);
			return Math.Min (iterationPercentFromCompleteGoals + iterationPercentFromCurrentGoal, 1f);
		} 

		//
		//  Protected methods

		protected GoalLength GetGoalLength(GoalSetScheduleType goalSetScheduleType, GoalSetCycleSchedule cycleSchedule) {
			// Unmatched schedule types fall through to GoalLength.Invalid.
			switch (goalSetScheduleType) {
				case GoalSetScheduleType.Event:
					return GoalLength.Event;
				case GoalSetScheduleType.AllTime:
					return GoalLength.AllTime;
				case GoalSetScheduleType.Cycling:
					return cycleSchedule.CyclesDaily() ? GoalLength.Daily : GoalLength.Weekly;
			}
			return GoalLength.Invalid;
		}

		/// <summary>
		/// Virtual so a subclass can build its own goal type; scaleLevel here is the saved level
		/// passed from the constructor.
		/// </summary>
		protected virtual Goal CreateGoalFromReferenceData(string goalReference, GoalSet parentGoalSet, int positionInParentSet, int iteration, int scaleLevel) {
			RDGoal data = m_goalsController.GetGoalData(goalReference);
			ScalableGoalData scaledData = GetScalableDataForGoal(goalReference, iteration, scaleLevel);
			return new Goal(m_goalsController, 
											data, 
											parentGoalSet, 
											scaledData.Requirement, 
											positionInParentSet, 
											iteration,
											scaledData.Rewards);
		}

		protected int GetGoalRequirement(int userLevel, int baseRequirement, string requirementScaleSetReference, float setRequirementsScalar) {
			// Applies the iteration scalar first, truncating toward zero, then the level scalar:
			// base 10, set scalar 1.5 and level scalar 1.2 give 15, then 18. A missing scale set
			// leaves the earlier value.
			int requirement = (int)((float)baseRequirement * setRequirementsScalar);
			ScaleSets allScaleSets = m_goalsController.m_scaleSets;
			if (allScaleSets != null) {
				ScaleSet requirementsScaleSet = allScaleSets.GetSafeScaleSet(requirementScaleSetReference);
				if (requirementsScaleSet != null) {
					requirement = (int) (requirementsScaleSet.GetScalarForBoundsValue(userLevel) * ((float)requirement));
				}
			}
			return requirement;
		}

		protected RewardGroup GetGoalRewardsDictionary(List<Framework.Casual.RewardGroup> goalRewardGroups) {
			RewardGroup rewardGroup = new RewardGroup();
			rewardGroup.Rewards = new List<Framework.Casual.Reward>();
			//  Collect regular rewards and scaled rewards
			Dictionary<string, int> collectedRewards = new Dictionary<string, int>();
			// Sums quantities by item name across all groups, so two groups granting the same item
			// yield one reward with the total, e.g. 5 + 3 = 8.
			for (int rewardGroupIndex = 0; rewardGroupIndex < goalRewardGroups.Count; rewardGroupIndex++) {
				Framework.Casual.RewardGroup rewardGroupData = goalRewardGroups[rewardGroupIndex];
        CollectScaledRewards (goalRewardGroups[rewardGroupIndex].Rewards, collectedRewards);
			}

			//  Create a combined reward group
			foreach (string rewardName in collectedRewards.Keys) {
				// Creates one new Reward per distinct item name, in the dictionary's key
				// enumeration order.
				Reward reward = new Reward (rewardName);
				reward.SetQuantity (collectedRewards [rewardName]);
				rewardGroup.Rewards.Add (reward);
			}
			return rewardGroup;
		}

		protected void CollectScaledRewards(List<Reward> goalRewards, Dictionary<string, int> collectedRewards) {
			for (int rewardIndex = 0; rewardIndex < goalRewards.Count; rewardIndex++) {
				Reward reward = goalRewards [rewardIndex];
				string rewardItemName = reward.ItemName;
				int rewardQuantity = reward.GetQuantity ();
				// The first occurrence of a name inserts it, and later ones add to its quantity.
				if (collectedRewards.ContainsKey (rewardItemName)) {
					collectedRewards [rewardItemName] += rewardQuantity;
				} else {
					collectedRewards.Add (rewardItemName, rewardQuantity);
				}
			}
		}

		protected ScalableGoalData GetScalableDataForGoal(string goalReference, int iterationInSet, int scaleLevel) {
			RDGoal goalData = m_goalsController.GetGoalData(goalReference);
			float setRequirementsScalar;
			float setRewardsScalar;
			// Set-level scalars depend on the goal's iteration within the set, while scaleLevel
			// drives the goal and reward scale sets.
			GetSetScalars(iterationInSet, out setRequirementsScalar, out setRewardsScalar);
			return 
				new ScalableGoalData(
          GetGoalRequirement(scaleLevel,
					                   goalData.baseRequirement,
					                   goalData.requirementScaleSetReference,
					                   setRequirementsScalar),

          GetGoalRewardsDictionary(GetGoalRewardGroups(goalReference,
          		                                         scaleLevel, 
          		                                         setRewardsScalar))
        );
		}

		protected List<RewardGroup> GetGoalRewardGroups(string goalReference, int scaleLevel, float setRewardsScalar) {
      List<RewardGroup> outRewardGroups = new List<RewardGroup>();
			RDGoal goalData = m_goalsController.GetGoalData(goalReference);
			ScaleSets allScaleSets = m_goalsController.m_scaleSets;
			// Reward group references the controller cannot resolve are skipped, so a goal can end
			// up with fewer groups than configured.
			for (int rewardGroupIndex = 0; rewardGroupIndex < goalData.goalRewards.Count; rewardGroupIndex++) {
				RDGoalRewardGroup goalRewardData = goalData.goalRewards[rewardGroupIndex];
				RewardGroup rewardGroup = m_goalsController.m_rewardGroups.GetRewardGroup(goalRewardData.rewardGroupReference);
				// A reward-specific scale set is optional; without one, only the set rewards
				// scalar applies.
				ScaleSet rewardSpecificScaleSet = allScaleSets != null ? allScaleSets.GetSafeScaleSet(goalRewardData.scaleSetReference) : null;
				if (rewardGroup != null) {
					for (int rewardIndex = 0; rewardIndex < rewardGroup.Rewards.Count; rewardIndex++) {
						int basicGroupReward = rewardGroup.Rewards[rewardIndex].GetQuantity();
						float combinedScalar = setRewardsScalar;
						if (rewardSpecificScaleSet != null) {
              combinedScalar *= rewardSpecificScaleSet.GetScalarForBoundsValue(scaleLevel);
						}
						// Quantity becomes round(base × set scalar × level scalar): 10 × 1.2 × 1.1
						// = 13.2 gives 13. The result is written into the group returned by the
						// controller.
						rewardGroup.Rewards[rewardIndex].SetQuantity((int)(Mathf.RoundToInt(((float)basicGroupReward) * combinedScalar)));
					}
          outRewardGroups.Add(rewardGroup);
				}
			}
			return outRewardGroups;
		}

		protected bool ShouldGoalReceiveEvent(Goal goal, int goalObjective) {
			//  Check if Goal objective matches the one for the event
			return goal.UsesGoalObjective(goalObjective);
		}

    protected bool ArePreconditionsSatisfied() {
      // An empty segment list satisfies the preconditions; after the first failing segment, &&
      // stops evaluating the rest.
      bool evaluatesPreconditions = true;
      for (int conditionIndex = 0; conditionIndex < m_userSegments.Count; conditionIndex++) {
        evaluatesPreconditions = evaluatesPreconditions && m_userSegments[conditionIndex].Evaluates (m_goalsController.m_userProfiler);
      }
      return evaluatesPreconditions;
    }

    protected void GetSetScalars(int iteration, out float requirementsScalar, out float rewardsScalar) {
			// Defaults of 1 leave values unscaled when no set-level scale set is configured or
			// found.
			requirementsScalar = 1f;
			rewardsScalar = 1f;
			if (!string.IsNullOrEmpty(m_rewardsScaleSetReference)) {
				ScaleSet setRewardsScaleSet = m_goalsController.m_scaleSets.GetSafeScaleSet(m_rewardsScaleSetReference);
				if (setRewardsScaleSet != null) {
					// Set-level scale sets are looked up by iteration number, not by user level.
					rewardsScalar = setRewardsScaleSet.GetScalarForBoundsValue(iteration);
				}
			}
			if (!string.IsNullOrEmpty(m_requirementsScaleSetReference)) {
				ScaleSet setRequirementsScaleSet = m_goalsController.m_scaleSets.GetSafeScaleSet(m_requirementsScaleSetReference);
				if (setRequirementsScaleSet != null) {
					requirementsScalar = setRequirementsScaleSet.GetScalarForBoundsValue(iteration);
				}
			}
		}

		protected int GetTotalGoalsAcrossIterations() {
			// There is at least one iteration, even for zero or negative loopingIterations; 4
			// reference goals with loopingIterations 2 give 12 goals.
			int totalIterations = Math.Max(1, m_goalSetData.loopingIterations + 1);
			int iterationSize = m_goalSetData.goals.Count;
			return iterationSize * totalIterations;
		}

    protected double GetUnixSecondsSinceEpoch() {
      return m_goalsController.GetUnixSecondsSinceEpoch();
    }

    protected void OnBeforeGoalSetCycle() {
      m_goalsController.OnBeforeGoalSetCycle(m_goals);
    }

		//
		//  Private members

		private RDGoalSet m_goalSetData;
		/// <summary>
		/// The array never changes after construction, but the goals in it are changed by redeem
		/// and cycle.
		/// </summary>
		protected readonly Goal[] m_goals;
		protected readonly IGoalSetTimer m_timer;
    /// <summary>
    /// Start time of the cycle the goals were last set up for; ReadyForCycle compares the timer
    /// against it.
    /// </summary>
    protected double m_lastRecordedStartTime;
		private GoalsController m_goalsController;
	}
}
