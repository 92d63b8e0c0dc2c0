/*
 * Builds currency transaction analytics events with the item, credit or debit type, absolute
 * amount, balance, source, an after-balance for tokens or cash, the matching stage name and every
 * active collection event.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using System.Security.Cryptography;

using Velrilix.Library.Analytics;
using Bingo.ReferenceData;
using Velrilix.Core;


public class BPAnalyticsLogger : AnalyticsLogger
{
	public BPAnalyticsLogger () : base ()
	{
	}

	/// <summary>
	/// Returns null if the shared instance is not a BPAnalyticsLogger, because it uses an as-cast.
	/// </summary>
	public static BPAnalyticsLogger Get()
	{
		return _self as BPAnalyticsLogger;
	}

	public AnalyticsEventLog CurrencyTransaction(string itemReference, int delta, string event_name, string source_sink, int currentAmount, bool isCredit)
	{
		AnalyticsEventLog eventLog = this.FindOrCreate ("currency_transaction", event_name);
		eventLog.EventData ("item", itemReference);
		// The type follows isCredit, not the sign of delta, while the after-values add delta as
		// given: currentAmount 100 and delta -30 log amount 30 and an after-value of 70.
		eventLog.EventData ("type", (isCredit ? "credit" : "debit"));
		eventLog.EventData ("amount", System.Math.Abs(delta));
        eventLog.EventData("current_amount", currentAmount);
        eventLog.EventData("source_sink", source_sink);
		if(itemReference == "tokens") {
			eventLog.ContextData("tokens_after", currentAmount + delta);
		}
        if (itemReference == "cash")
        {
            eventLog.ContextData("cash_after", currentAmount + delta);
        }

		var niceName = GetStageNiceName (source_sink);
		if (!System.String.IsNullOrEmpty(niceName))
		{
			eventLog.EventData("stage_name", niceName);
		}

		// Keys are indexed from zero: collection_event_0, collection_event_1, and so on.
		List<string> activeCollectionEvents = BingoPop.Get().collectionsController.GetAllActiveCollectionNamesWithIteration(BingoPop.Get().m_time.UtcNow());

		for(int i = 0; i<activeCollectionEvents.Count;i++) {
			eventLog.EventData("collection_event_"+i, activeCollectionEvents[i]);
		}

		return eventLog;
	}



    /// <summary>
    /// Returns null when source_sink names no stage, which keeps stage_name off the event.
    /// </summary>
    public string GetStageNiceName(string source_sink)
	{
		Stage stage = BingoPop.Get().stages.GetStage (source_sink);
		if(stage != null)
		{
			return stage.name;
		}
		return null;
	}


}
