/*
 * Keeps goal progress in remote scoreboards, one per goal, named by its unique identifier and
 * spanning its start and end times. Syncing collects each set's current goal, queries the
 * scoreboards for one entity, writes the returned scores into the goals and reports how many are
 * complete but unredeemed. Posting sends one progress amount to the scoreboards of several goals
 * at once. Scoreboard definitions are cached by goal identifier for the lifetime of this object.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.Scoreboards;

namespace Velrilix.Framework.Casual.Goals {
	public class GoalSetProgressData {
		public GoalSetProgressData(ScoreboardController scoreboardController, Func<string> getScoreboardEntityData, Func<double> getUnixSecondsSinceEpoch) {
			m_scoreboardController = scoreboardController;
			m_getScoreboardEntityData = getScoreboardEntityData;
			m_getUnixSecondsSinceEpoch = getUnixSecondsSinceEpoch;
		}

		/// <summary>
		/// Clock value of the last successful post; stays 0 until one succeeds, and is never set
		/// when no clock was supplied.
		/// </summary>
		public double m_lastGoalProgressUpdateTime { get; protected set; }

		public void SyncGoalSetProgress(string entityId, List<GoalSet> goalSets, Action<bool, int> onSyncComplete = null) {
			List<ScoreboardDefinition> scoreboardDefinitions;
			Dictionary<string, Goal> scoreboardNameToGoalMap;
			GetScoreboardQueryData(goalSets, out scoreboardDefinitions, out scoreboardNameToGoalMap);
			SyncGoalProgressWithScoreboards(entityId, scoreboardDefinitions, scoreboardNameToGoalMap, onSyncComplete);
		}

		public void IncrementProgressForGoals(string entityId, List<Goal> goals, int progress) {
			IncrementScoreboardProgressForGoals(entityId, goals, progress);
		}

		protected void GetScoreboardQueryData(List<GoalSet> goalSets, out List<ScoreboardDefinition> scoreboardDefinitions, out Dictionary<string, Goal> scoreboardNameToGoalMap) {
			scoreboardDefinitions = new List<ScoreboardDefinition>();
			scoreboardNameToGoalMap = new Dictionary<string, Goal>();

			for (int goalSetIndex = 0; goalSetIndex < goalSets.Count; goalSetIndex++) {
				// Only the current goal of each set is synced; a complete set contributes its last
				// goal.
				Goal goal = goalSets[goalSetIndex].CurrentGoal;
				if (goal != null) {
					ScoreboardDefinition scoreboardDefinition = GetScoreboardDefinition (goal);
					scoreboardDefinitions.Add (scoreboardDefinition);
					// Dictionary.Add throws if two sets' current goals share a unique identifier.
					scoreboardNameToGoalMap.Add (scoreboardDefinition.name, goal);
				}
			}
		}

		protected virtual void SyncGoalProgressWithScoreboards(string entityId, List<ScoreboardDefinition> scoreboardDefinitions, Dictionary<string, Goal> scoreboardNameToGoalMap, Action<bool, int> onSyncComplete) {
			int goalsReadyToRedeem = 0;
			m_scoreboardController.QueryScoreboards(scoreboardDefinitions, new List<string>(){entityId}, 0, 0, 0, 
			(success, response) => {
                // Scores are applied only to scoreboards that were requested, matched by name.
                if (IsQueryResponseValid(success, response, entityId)) {
                    List<ScoreboardScoreData> scoreboardScoreData = GetScoreboardScoreDataFromResponse(response, entityId);
                    for (int scoreboardDataIndex = 0; scoreboardDataIndex < scoreboardScoreData.Count; scoreboardDataIndex++) {
                        ScoreboardScoreData scoreboardFetchData = scoreboardScoreData[scoreboardDataIndex];
                        if (scoreboardFetchData.IsValid() && scoreboardNameToGoalMap.ContainsKey(scoreboardFetchData.leaderboard.name)) {
                            Goal goal = scoreboardNameToGoalMap[scoreboardFetchData.leaderboard.name];
                            goal.SetProgress(scoreboardFetchData.selfEntity.score);
                            // Counts goals whose IsComplete is true after the new score and that
                            // are not yet redeemed.
                            goalsReadyToRedeem += goal.IsComplete && !goal.m_isRedeemed ? 1 : 0;
                        }
                    }
                }
				// Also runs on failure, passing the success flag and a count of 0.
				if (onSyncComplete != null) {
					onSyncComplete(success, goalsReadyToRedeem);
				}
			});
		}

		protected void IncrementScoreboardProgressForGoals(string entityId, List<Goal> goals, int progress) {
			PostProgressToScoreboardForGoals(entityId, goals, progress);
		}

		protected void SetScoreboardProgressForGoal(string entityId, Goal goal, int progress) {
			// Passes absolute as true, unlike IncrementProgressForGoals, which leaves it false.
			PostProgressToScoreboardForGoals(entityId, new List<Goal>(){goal}, progress, true);
		}

        protected void PostProgressToScoreboardForGoals(string entityId, List<Goal> goals, int progress, bool absolute = false) {
            // Entity data is empty when no provider was given.
            string entityData = GetScoreboardEntityData();
            List<ScoreboardDefinition> scoreboardDefinitions = new List<ScoreboardDefinition>();
            for (int goalsIndex = 0; goalsIndex < goals.Count; goalsIndex++) {
                scoreboardDefinitions.Add (GetScoreboardDefinition (goals[goalsIndex]));
            }

            m_scoreboardController.PostEvent(scoreboardDefinitions, entityId, entityData, progress, (success, response) => {
                if (success && m_getUnixSecondsSinceEpoch != null) {
                    m_lastGoalProgressUpdateTime = m_getUnixSecondsSinceEpoch();
                }
            }, absolute);
        }

        protected ScoreboardDefinition GetScoreboardDefinition(Goal goal){
            // Reuses the definition made the first time this identifier was seen, so later changes
            // to the goal's start or end time do not reach it.
            if (m_goalIdentifierToScoreboardDefinitionMap.ContainsKey(goal.m_uniqueIdentifier)) {
                return m_goalIdentifierToScoreboardDefinitionMap [goal.m_uniqueIdentifier];
            }
            ScoreboardDefinition scoreboardDefinition = new ScoreboardDefinition(goal.m_uniqueIdentifier, goal.m_startTime, goal.m_endTime, GetScoreboardExpiry(goal));
            m_goalIdentifierToScoreboardDefinitionMap.Add (goal.m_uniqueIdentifier, scoreboardDefinition);
            return scoreboardDefinition;
        }

        protected List<ScoreboardScoreData> GetScoreboardScoreDataFromResponse(ScoreboardScoreQueryResponse response, string entityId) {
            // The indexer throws if the entity is missing; SyncGoalProgressWithScoreboards checks
            // IsQueryResponseValid first.
            return response.entityResults [entityId];
        }

        protected string GetScoreboardEntityData() {
            return m_getScoreboardEntityData != null ? m_getScoreboardEntityData () : string.Empty;
        }

        protected bool IsQueryResponseValid(bool success, ScoreboardScoreQueryResponse response, string entityId) {
            // Also rejects a response whose result list for the entity is empty.
            return success && response.IsValid() && response.entityResults.ContainsKey(entityId) && response.entityResults[entityId].Count > 0;
        }

        protected double GetScoreboardExpiry(Goal goal) {
            const double DEFAULT_EXPIRY_DURATION_IN_HOURS = 24.0;
            double defaultExpiryDurationInSeconds = DEFAULT_EXPIRY_DURATION_IN_HOURS * 60.0 * 60.0;
            // Scoreboards expire 24 hours after the goal ends: an end time of 1000 gives 87400.
            return goal.m_endTime + defaultExpiryDurationInSeconds;
        }

        protected ScoreboardController m_scoreboardController;
        protected Func<string> m_getScoreboardEntityData;
        protected Func<double> m_getUnixSecondsSinceEpoch;
        /// <summary>
        /// Grows with every distinct goal identifier seen and is never cleared in this class.
        /// </summary>
        protected Dictionary<string, ScoreboardDefinition> m_goalIdentifierToScoreboardDefinitionMap = new Dictionary<string, ScoreboardDefinition>();
	}
}
