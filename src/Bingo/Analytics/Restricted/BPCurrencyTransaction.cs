/*
 * Currency transaction event that adds balance, source, after-values and active collection events
 * to the base fields, plus a helper that maps a credit flag onto the transaction type.
 */
using System;
using Velrilix.Library.Analog.Events;
using System.Collections.Generic;

namespace Bingo.Analytics.Restricted
{
	public class BPCurrencyTransaction : CurrencyTransaction
	{
		public BPCurrencyTransaction(string eventName, Type type, long quantity, string currency, string transaction_id, string current_amount,string source_sink, List<string> active_collection_events,string tokens_after,string cash_after) : base(eventName, type, quantity, currency)
		{
			this.AddEventData("current_amount", current_amount);
			this.AddEventData("source_sink", source_sink);
			this.SetSource(source_sink);
			this.AddEventData("tokens_after", tokens_after);
            this.AddEventData("cash_after", cash_after);
            this.AddEventData("stage_name", "not available");
			// Keys are zero-based, so two events give collection_event_0 and collection_event_1.
			for(int i=0;i<active_collection_events.Count;i++)
			{
				AddEventData("collection_event_"+i,active_collection_events[i]);
			}
		}

		public static Type GetTransactionType(bool isCredit)
		{
			if(isCredit) {
				return Type.credit;
			}
			return Type.debit;
		}
	}
}
