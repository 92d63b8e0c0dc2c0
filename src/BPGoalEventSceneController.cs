/*
 * Goal-event scene controller that, after the base per-frame update, sends the player back to the
 * previous scene once auto-kick is enabled and the game is not online with a valid time.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual;

public class BPGoalEventSceneController : GoalEventSceneController 
{
    /// <summary>
    /// Set when the kick starts so later frames don't call GoToPrevScene again; nothing in this
    /// class clears it.
    /// </summary>
    private bool transitionInProgress = false;

	public virtual string GetBackgroundSpritePath()
	{
		return "Sprites/Lobby/standardLobbyBG";
	}

	public virtual string LastBackgroundSprite
	{
		get
		{
			return "Sprites/Lobby/standardLobbyBG";
		}

		set
		{
		}
	}

    public virtual void Update()
    {
        base.Update();

        if (autoKickOffline && !CasualGame.Get().IsOnlineAndTimeValid() && !transitionInProgress)
        {
            transitionInProgress = true;
            GoToPrevScene();
        }
    }
}
