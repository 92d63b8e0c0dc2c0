/*
 * Receives scoreboard events that an event bus dispatches, through one method.
 */
using UnityEngine;

namespace Velrilix.Framework.Casual
{	
	public interface IScoreboardEventBusListener
    {
        void OnScoreboardEventBusDispatch( ScoreboardEventBusEvent scoreboardEventBusEvent );
    }
}
