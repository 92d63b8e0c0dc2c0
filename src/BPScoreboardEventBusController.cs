/*
 * Adapts the typed scoreboard event enum to the base event bus's integer-keyed dispatch methods.
 * Each enum key is cast to its int value and then forwarded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual;

public class BPScoreboardEventBusController : ScoreboardEventBusController {

    public void DispatchEvents ( IDictionary<BPScoreboardEvents.EventType,int> scoreboardEventBusEvents ) {
        if ( scoreboardEventBusEvents == null ) {
            return;
        }

        // A null map dispatches nothing. Keys come from a dictionary, so they are distinct and Add
        // cannot hit a duplicate.
        Dictionary<int,int> events = new Dictionary<int, int>();
        foreach ( KeyValuePair<BPScoreboardEvents.EventType,int> pair in scoreboardEventBusEvents ) {
            events.Add ( (int)pair.Key, pair.Value );
        }

        DispatchEvents ( events );
    }

    public void DispatchEvent ( BPScoreboardEvents.EventType evt, int scoreboardEventBusEventValue ) {
        DispatchEvent ( (int)evt, scoreboardEventBusEventValue );
    }
}
