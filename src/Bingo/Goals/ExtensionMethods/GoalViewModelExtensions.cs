/*
 * Extension methods give goal views a description that can name the player's highest playable
 * stage, and report the minimum level that a goal's set requires.
 */
using Bingo.Goals.ExtensionMethods;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.Inventory;
using Velrilix.Library.Scoreboards;
using Velrilix.Library.VelrilixTime;

namespace Bingo.Goals.ExtensionMethods {
	public static class GoalViewModelExtensions {
		public static string GetDescriptionWithStageInterpolation(this Goal goal) {
			if (goal.m_goalObjectiveType != (int)BPScoreboardEvents.EventType.PlayHighestStage) {
				return goal.FormattedDescriptionText();
			}

			int userLevel = BingoPop.Get().Inventory.Level;
			Stage stage = BingoPop.Get().stages.GetHighestPlayableStage(userLevel);
			// The placeholders are the requirement, a plural suffix and the stage name. The suffix
			// is empty only when the requirement is exactly 1, so a requirement of 3 gets "s".
			return string.Format(goal.m_descriptionString, goal.m_requirement, goal.m_requirement == 1 ? string.Empty : "s", stage.name);
		}

		public static int GetUserLevelRequirement(this Goal goal) {
			foreach(RDUserSegment segment in goal.m_parentGoalSet.m_userSegments) {
				foreach(UserQualifier qualifier in segment.bingoQualifiers) {
					if(qualifier.bingoFunctionKey == QualifierFunction.LevelEqualOrAbove) {
						// The first level-at-least qualifier found across the set's segments
						// decides; if there is no such qualifier, the result is 0.
						return qualifier.ints == null ? 0 : qualifier.ints[0];
					}
				}
			}

			return 0;
		}
	}
}
