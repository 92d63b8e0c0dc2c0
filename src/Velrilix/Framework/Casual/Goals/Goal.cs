/*
 * Holds the runtime state of one goal inside a goal set. Some values are read straight through
 * from the reference data and the parent set; others (progress, requirement, rewards, timing and
 * redemption) change as the set cycles. The constructor works out the redeemed state and a unique
 * identifier from the goal's position in the set and the set's start time. Cycle resets the goal
 * for a new period and rebuilds that identifier, while RefreshScalableData replaces only the
 * requirement and rewards.
 */
using System;
using UnityEngine;

namespace Velrilix.Framework.Casual.Goals {

    public class Goal {

        public string m_reference { get { return m_goalData.reference; } }
        public string m_displayName { get { return m_goalData.displayName; } }
        public string m_descriptionString { get { return m_goalData.descriptionFormatString; } }
        /// <summary>
        /// Length and hidden are read from the parent set, so every goal in a set shares them.
        /// </summary>
        public GoalLength m_goalLength { get { return m_parentGoalSet.m_length; } }
        public string m_iconPath { get { return m_goalData.iconImageSourcePath; } }
        public int m_goalObjectiveType { get { return m_goalData.GoalObjectiveType(); } }
        public bool m_hidden { get { return m_parentGoalSet.m_hidden; } }

        public GoalSet m_parentGoalSet { get; private set; }
        public RewardGroup m_rewards { get; protected set; }
        public string m_uniqueIdentifier { get; protected set; }

        public double m_startTime { get; protected set;  }
        public double m_endTime { get; protected set;  }


        public int m_progress { get; protected set; }
        public bool m_isRedeemed { get; protected set; }
        public int m_requirement { get; protected set; }
        public int m_iteration { get; protected set; }
        public int m_indexInParentSet { get; protected set; }

        private RDGoal m_goalData;

        private GoalsController m_goalsController;

        public Goal(GoalsController goalsController, RDGoal goalData, GoalSet parentGoalSet, int requirement, int indexInParentSet, int iteration, RewardGroup modifiedRewards) {
            m_goalsController = goalsController;

            m_goalData = goalData;
            m_parentGoalSet = parentGoalSet;
            m_indexInParentSet = indexInParentSet;
            m_iteration = iteration;
            m_requirement = requirement;
            m_rewards = modifiedRewards;

            m_startTime = m_parentGoalSet.GetLatestStartTime;
            m_endTime = m_parentGoalSet.GetEndTime;
            // A goal whose index is behind the set's current index starts as redeemed; with the
            // set at index 2, goals 0 and 1 start redeemed.
            m_isRedeemed = m_parentGoalSet.m_currentGoalIndex > m_indexInParentSet; // goalSet is ahead of this instance

            // The identifier is built from the start time, so it changes whenever Cycle gives the
            // goal a new start time.
            m_uniqueIdentifier = goalsController.CreateUniqueGoalIdentifier(m_parentGoalSet.m_reference, m_reference, m_indexInParentSet, m_startTime);  
        }

        public Reward FirstReward {
            // Requires the reward group to hold at least one reward.
            get { return m_rewards.Rewards[0]; }
        }

        public bool IsComplete {
            // Progress at or above the requirement counts as complete, including any overshoot.
            get { return m_progress >= m_requirement; }
        }

        public int SizeOfParentSet {
            get { return m_parentGoalSet.IterationSize; }
        }

        public int PositionInParentSet {
            // Folds the index into a single iteration of the set: with an iteration size of 5,
            // index 7 is position 2.
            get { return m_indexInParentSet % m_parentGoalSet.IterationSize; }
        }

        public virtual float GetCompletionPercentage() {
            // Progress is cast to float before dividing, so 3 of 4 gives 0.75 rather than 0, and
            // the result is capped, so 12 of 10 reports 1.0.
            return Math.Min(1f, ((float)m_progress / m_requirement));
        }

        public bool IsCurrentGoal() {
            return m_indexInParentSet == m_parentGoalSet.m_currentGoalIndex;
        }

        public bool IsFinalGoalInParentSet() {
            return m_indexInParentSet == m_parentGoalSet.TotalGoals - 1;
        }

        public string FormattedDescriptionText() {
            // The plural suffix is empty only when the requirement is exactly 1, so "Get {0}
            // Bingo{1}" reads "Get 1 Bingo" or "Get 3 Bingos"; the third format argument is always
            // empty.
            string singlePluralString = (m_requirement == 1) ? string.Empty : "s";
            string thirdString = string.Empty;

            return string.Format(m_goalData.descriptionFormatString, m_requirement, singlePluralString, thirdString);
        }

        public bool UsesGoalObjective(int goalObjective) {
            return m_goalObjectiveType == goalObjective;
        }

        public void SetRedemptionStatus(bool status) {
            m_isRedeemed = status;
        }

        public void SetProgress(int progress) {
            m_progress = progress;
        }

        public void Cycle(int requirement, double startTime, double endTime, RewardGroup modifiedRewards) {
            // Starts a new period: progress and redemption are cleared and the times, requirement
            // and rewards are replaced before the identifier is rebuilt from the new start time.
            m_progress = 0;
            m_isRedeemed = false;
            m_startTime = startTime;
            m_endTime = endTime;
            m_requirement = requirement;
            m_rewards = modifiedRewards;
            m_uniqueIdentifier = m_goalsController.CreateUniqueGoalIdentifier(m_parentGoalSet.m_reference, m_reference, m_indexInParentSet, m_startTime);
        }

        public void RefreshScalableData(int requirement, RewardGroup modifiedRewards) {
            // Unlike Cycle, this keeps progress, redemption, times and identifier as they are.
            m_requirement = requirement;
            m_rewards = modifiedRewards;
        }
    }
}
