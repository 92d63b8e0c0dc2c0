/*
 * A scene controller for goal event screens: it hands back the first active goal event after a
 * goal data refresh, and on back returns to the scene named in its parameters.
 */
using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Goals;
using UnityEngine;

namespace Velrilix.Framework.Casual.Events {
	public class GoalEventSceneController : CasualSceneController {
		public static string PARAM_PREV_SCENE = "prevSceneName";

		public bool autoKickOffline;

		public void GetCurrentGoalEvent(Action<GoalEvent> onComplete) {
			// Without a callback there is nothing to report, so nothing is fetched.
			if (onComplete == null) {
				return;
			}

			if (m_ActiveGame == null || m_parameters == null) {
				onComplete(null);
				return;
			}
			
            List<GoalEvent> currentEvents = CasualGame.Get().m_goals.GetActiveGoalEvents();
            if(currentEvents.Count <= 0){
                Debug.LogError("no active goal events");
                onComplete(null);
                return;
            }
			else{
				// Only the first active event is used; the callback receives it only if the goal
				// data refresh succeeds, and null otherwise.
				GoalEvent currentEvent = currentEvents[0]; 
				CasualGame.Get().m_goals.RefreshGoalData((success, unclaimedGoals) => {
					if (success) {
						onComplete(currentEvent);
					}
					else {
						onComplete(null);
					}
				});
			}
		}

		public override void HandleBackButtonPress() {
			GoToPrevScene();
		}

		public void GoToPrevScene() {
			// The previous scene's name must be passed as a scene parameter under
			// PARAM_PREV_SCENE; without it the scene stays where it is and an error is logged.
			if (m_parameters.ContainsKey(PARAM_PREV_SCENE)) {
				string nextSceneName = m_parameters[PARAM_PREV_SCENE] as string;
				GoToScene(nextSceneName);
			}
			else {
				Debug.LogError("No prevSceneName passed as scene parameter");
			}
		}
	}
}
